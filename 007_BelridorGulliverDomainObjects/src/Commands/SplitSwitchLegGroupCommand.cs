/*
 * Splits fixture groups within an area. Callers pass the graphical groups chosen on the drawing.
 * On execute, the command maps them to their domain switch leg groups, clusters the selected
 * groups that are associated with one another, and passes those clusters to the area's
 * SplitFixtureGroupCircuitInternal. The clustering runs again on every read of
 * SwitchLegGroupsToSplit and logs each group, so it reflects the associations at execute time
 * rather than at construction.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    [BelridorLogging]
    internal class SplitSwitchLegGroupCommand : CommandBase
    {
        internal IEnumerable<GraphicalSwitchLegGroup> GraphicalSWLGToSplit { get; private set; }

        internal bool CreateNewZone { get; private set; }

        /// <summary>
        /// Not cached: each read rebuilds the dictionary and logs every group again.
        /// </summary>
        internal Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>> SwitchLegGroupsToSplit
        {
            get { return GroupByRelatedSwitchLegGroups(GraphicalSWLGToSplit); }
        }

        public SplitSwitchLegGroupCommand(Area area, IEnumerable<GraphicalSwitchLegGroup> graphicalSWLGToSplit, bool createNewZone = false)
            : base(area)
        {
            GraphicalSWLGToSplit = graphicalSWLGToSplit;
            CreateNewZone = createNewZone;
        }

        protected override void ExecuteDo()
        {
            ((Area)Target).SplitFixtureGroupCircuitInternal(SwitchLegGroupsToSplit, CreateNewZone);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplemented);
        }

        protected override string GetName()
        {
            return "SplitSwitchLegGroupCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, GraphicalSWLGToSplit, CreateNewZone };
            }
        }

        private Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>> GroupByRelatedSwitchLegGroups(IEnumerable<GraphicalSwitchLegGroup> graphicalSwitchLegGroupsToSplit)
        {
            // A deferred query; it is enumerated by the loop and again inside each Intersect.
            IEnumerable<SwitchLegGroup> switchLegGroupsToSplit = graphicalSwitchLegGroupsToSplit.Select(gSWL => gSWL.AssociatedDomainObject);

            Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>> switchLegGroupsSet = new Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>>();

            // Example: with selection A, B, C, where A's associated groups include B and C stands
            // alone, A becomes a key whose value holds B; B is then skipped as a key, and C gets
            // its own entry.
            foreach (SwitchLegGroup swlg in switchLegGroupsToSplit)
            {
                // Only the values are searched, so a group already placed in an earlier cluster is
                // skipped. A group selected twice reaches Add again unless it sits in some value
                // list, and Dictionary.Add then throws for the duplicate key.
                if (!switchLegGroupsSet.Values.SelectMany((Func<IEnumerable<SwitchLegGroup>, IEnumerable<SwitchLegGroup>>)(swlgs => swlgs.ToList())).Contains(swlg))
                {
                    // Intersect keeps only associated groups that are also selected, so unselected
                    // associates never take part in the split; the result is lazy and is evaluated
                    // whenever later iterations search the values.
                    switchLegGroupsSet.Add(swlg, swlg.GetAssociatedSwitchLegGroups().Intersect(switchLegGroupsToSplit));
                }

                // Runs for every selected group, including those skipped as keys.
                Log.LogInformation("switch leg group to split added {SwitchLegGroupName}. Full path - {FullPath}", swlg.Name, swlg.Path.FullPath);
            }

            return switchLegGroupsSet;
        }

        private static ILogger<SplitSwitchLegGroupCommand> Log
        {
            get { return BelridorLogging<SplitSwitchLegGroupCommand>.Log; }
        }
    }
}

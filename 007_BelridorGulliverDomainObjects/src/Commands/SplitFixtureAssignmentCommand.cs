/*
 * Moves selected graphical fixture assignments off a switch leg, optionally into a new zone,
 * through the switch leg's internal split method. The command keeps the selection and the flag as
 * given and reports them with the target as its parameters. Undo is refused with an exception.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.Commands
{
   /// <summary>
    /// Command that splits a set of selected fixture assignment that are assigned to this switch leg from where to a new switch leg.
    /// </summary>
    internal class SplitFixtureAssignmentCommand : CommandBase
    {
        /// <summary>
        /// The graphical fa that are selected.
        /// </summary>
        internal IEnumerable<GraphicalFixtureAssignment> GraphicalFixtureAssignmentsToSplit { get; private set; }
        internal bool CreateNewZone { get; private set; }

        public SplitFixtureAssignmentCommand(SwitchLeg swhichLegFromWhereAssignmentSplit, IEnumerable<GraphicalFixtureAssignment> graphicalFAToSplit, bool createNewZone = false)
            : base(swhichLegFromWhereAssignmentSplit)
        {
            // The sequence is stored without being enumerated, so a lazy query is only evaluated
            // when ExecuteDo runs and sees the state at that time.
            GraphicalFixtureAssignmentsToSplit = graphicalFAToSplit;
            // False when the caller omits the argument.
            CreateNewZone = createNewZone;
        }

        protected override void ExecuteDo()
        {
            ((SwitchLeg)Target).SplitFixtureCircuitInternal(GraphicalFixtureAssignmentsToSplit, CreateNewZone);
        }

        protected override void UndoDo()
        {            
            throw new Infrastructure.ExceptionFramework.BelridorException(Infrastructure.I18N.I18NStringKey.UndoIsNotSupported);
        }

        protected override string GetName()
        {
           return "SplitFixtureAssignmentCommand";
        }

        public override object[] CommandParameters => new object[] { Target, GraphicalFixtureAssignmentsToSplit, CreateNewZone };
    }
}

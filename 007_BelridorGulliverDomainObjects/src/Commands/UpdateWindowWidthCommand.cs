/*
 * Sets a shade leg's window widths, either one entry at a time or by replacing the whole list,
 * then writes the resulting fixture count to the leg's first child fixture assignment and raises a
 * change notification. Which constructor was used decides the mode: a non-null list selects
 * replacement, otherwise the index and value are applied. Both modes make no change when the
 * result matches the current list. A trailing zero is kept as an empty slot until the list reaches
 * the leg's maximum fixture count.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UpdateWindowWidthCommand : CommandBase
    {

        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "UpdateWindowWidthCommand";
        private ShadeSwitchLeg shadeSwitchLeg;
        private int windowWidthIdentifier;
        private double windowWidthValue;
        private List<double> windowWidths;

        internal List<double> WindowWidths
        {
            get { return windowWidths; }
        }

        public double WindowWidthValue
        {
            get { return windowWidthValue; }
        }

        public UpdateWindowWidthCommand(ShadeSwitchLeg shadeSwitchLeg, int windowWidthIdentifier, double windowWidthValue)
            : base(shadeSwitchLeg)
        {
            this.shadeSwitchLeg = shadeSwitchLeg;
            this.windowWidthIdentifier = windowWidthIdentifier;
            this.windowWidthValue = windowWidthValue;
        }

        public UpdateWindowWidthCommand(ShadeSwitchLeg shadeSwitchLeg, List<double> windowWidths)
            : base(shadeSwitchLeg)
        {
            this.shadeSwitchLeg = shadeSwitchLeg;
            this.windowWidths = windowWidths;
        }

        protected override void ExecuteDo()
        {
            if (windowWidths == null)
            {
                // When the index is past the end of the list, this stays -1, so the update is
                // treated as a change.
                double existingWindowWidthValue = -1;

                if (shadeSwitchLeg.WindowWidths.Count > windowWidthIdentifier)
                {
                    existingWindowWidthValue = shadeSwitchLeg.WindowWidths[windowWidthIdentifier];
                }

                if (existingWindowWidthValue != windowWidthValue)
                {
                    // Editing the last slot while below the maximum fills it and appends a new
                    // empty slot. For example, [30, 0] with a maximum of 4, index 1 and value 40
                    // becomes [30, 40, 0], and the fixture count becomes 2.
                    if ((shadeSwitchLeg.WindowWidths.Count == (windowWidthIdentifier + 1))
                        && (shadeSwitchLeg.WindowWidths.Count != shadeSwitchLeg.GetMaxNumOfFixtures()))
                    {
                        shadeSwitchLeg.WindowWidths[windowWidthIdentifier] = windowWidthValue;
                        shadeSwitchLeg.WindowWidths.Add(0);
                        shadeSwitchLeg.ChildFixtureAssignments[0].SetProperty("NumberOfFixtures", ((int)windowWidthIdentifier + 1));
                    }
                    else if ((shadeSwitchLeg.WindowWidths.Count == (windowWidthIdentifier + 1))
                        && (shadeSwitchLeg.WindowWidths.Count == shadeSwitchLeg.GetMaxNumOfFixtures()))
                    {
                        shadeSwitchLeg.WindowWidths[windowWidthIdentifier] = windowWidthValue;
                        shadeSwitchLeg.ChildFixtureAssignments[0].SetProperty("NumberOfFixtures", ((int)windowWidthIdentifier + 1));
                    }
                    else
                    {
                        shadeSwitchLeg.WindowWidths[windowWidthIdentifier] = windowWidthValue;
                    }

                    // A zero truncates everything after the edited slot. For example, [30, 40, 50,
                    // 0] with index 1 and value 0 becomes [30, 0] with a fixture count of 1. Index
                    // 0 also gives 1, so the count never drops to 0.
                    if (windowWidthValue == 0)
                    {
                        for (int i = shadeSwitchLeg.WindowWidths.Count - 1; i > windowWidthIdentifier; i--)
                        {
                            shadeSwitchLeg.WindowWidths.RemoveAt(i);
                        }
                        int fixtureNum = windowWidthIdentifier == 0 ? 1 : windowWidthIdentifier;
                        shadeSwitchLeg.ChildFixtureAssignments[0].SetProperty("NumberOfFixtures", ((int)fixtureNum));
                    }

                    shadeSwitchLeg.RaisePropertyChangeAndMarkDirty(nameof(ShadeSwitchLeg.WindowWidths));
                }
            }
            else
            {
                // A copy is made so the caller's list is never modified when the empty slot is
                // appended.
                List<double> newWindowWidths = windowWidths.ToList();
                if ((newWindowWidths.Count > 0 && newWindowWidths.Count < shadeSwitchLeg.GetMaxNumOfFixtures()) && newWindowWidths[windowWidths.Count - 1] != 0)
                {
                    newWindowWidths.Add(0);
                }

                // Comparison happens after the trailing zero is added, so an input differing only
                // by that slot is a no-op.
                if (!newWindowWidths.SequenceEqual(shadeSwitchLeg.WindowWidths))
                {
                    // The leg's list is refilled in place rather than reassigned.
                    shadeSwitchLeg.WindowWidths.Clear();
                    shadeSwitchLeg.WindowWidths.AddRange(newWindowWidths);
                    int updatedFixtureCount = 1;
                    // A trailing zero is not counted. For example, [30, 40, 0] gives 2, [30, 40,
                    // 50, 60] gives 4, and a single-entry or empty list gives 1.
                    if (shadeSwitchLeg.WindowWidths.Count() > 1)
                        updatedFixtureCount = shadeSwitchLeg.WindowWidths.Last() == 0 ? shadeSwitchLeg.WindowWidths.Count() - 1 : shadeSwitchLeg.WindowWidths.Count();
                    shadeSwitchLeg.ChildFixtureAssignments[0].SetProperty("NumberOfFixtures", updatedFixtureCount);

                    shadeSwitchLeg.RaisePropertyChangeAndMarkDirty(nameof(ShadeSwitchLeg.WindowWidths));
                }
            }
        }

        /// <summary>
        /// No undo step is defined for this command; it throws with its command and method names, as
        /// AddNewFixtureCommand does with the same two constants.
        /// </summary>
        protected override void UndoDo()
        {
            throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { CommandName, UndoDoMethodName }));
        }

        protected override string GetName()
        {
            return CommandName;
        }

    }
}

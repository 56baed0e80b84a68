/*
 * Applies a new circuit order to a switch leg's graphical fixture assignments by passing a map of
 * graphical assignment to position to the leg's graphical data. It is a no-op when the target has
 * no graphical data, and undo is not supported.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UpdateCircuitOrderCommand : CommandBase
    {
        /// <summary>
        /// Position per graphical assignment, e.g. A:0, B:1, C:2 to put A first.
        /// </summary>
        private readonly IDictionary<GraphicalFixtureAssignment, ushort> updatedOrderedGFAs;

        public UpdateCircuitOrderCommand(SwitchLeg switchLeg, IDictionary<GraphicalFixtureAssignment, ushort> newOrderedGFAs)
            : base(switchLeg)
        {
            updatedOrderedGFAs = newOrderedGFAs;
        }

        protected override void ExecuteDo()
        {
            var switchLeg = Target as SwitchLeg;
            // Does nothing when the target is not a SwitchLeg or has no graphical data.
            if (switchLeg != null && switchLeg.GraphicalData != null)
            {
                switchLeg.GraphicalData.Update(updatedOrderedGFAs);
            }
        }

        protected override string GetName()
        {
            return "UpdateCircuitOrderCommand";
        }

        protected override void UndoDo()
        {
            throw new System.NotSupportedException();
        }

        public override object[] CommandParameters => new object[] { updatedOrderedGFAs };
    }
}

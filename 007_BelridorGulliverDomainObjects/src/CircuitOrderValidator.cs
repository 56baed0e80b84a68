/*
 * Checks a proposed circuit renumbering before it is applied to a switch leg. Only an
 * UpdateCircuitOrderCommand aimed at a switch leg is examined; every other command passes. The new
 * order must give a number to every graphical fixture assignment on the leg, and the numbers must
 * form the set 0 to n-1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

    /// <summary>
    /// Validator to be used for Circuit Order changes.
    /// </summary>
    public class CircuitOrderValidator : IGraphicalDataPreValidator
    {
        /// <summary>
        /// Validate the specified command on the specified object.
        /// </summary>
        /// <param name="command">The command information.</param>
        /// <param name="target">Object command refers to.</param>
        /// <returns>
        /// True if the validation succeeds, otherwise false.
        /// </returns>
        public bool Validate(ICommand command, IDomainObject target)
        {
            bool validationSuccessful = true;

            // Commands and targets outside this combination are accepted unchanged.
            if (((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)target).ObjectType == ObjectType.SwitchLeg
                && command is Commands.UpdateCircuitOrderCommand)
            {
                SwitchLeg switchLeg = (SwitchLeg)target;
                // The first command parameter maps each fixture assignment to its proposed circuit
                // number.
                IDictionary<GraphicalFixtureAssignment, ushort> assignmentWithNewOrder = ((object[])command.CommandParameters)[0] as IDictionary<GraphicalFixtureAssignment, ushort>;

                // Any fixture assignment on the leg that is missing from the map fails validation
                // at once.
                foreach (GraphicalFixtureAssignment fixtureAssignment in switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>())
                {
                    if (!assignmentWithNewOrder.Keys.Contains(fixtureAssignment))
                    {
                        validationSuccessful = false;
                        break;
                    }
                }

                if (validationSuccessful)
                {
                    var totalFixtureAssignments = switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().Count();

                    // Validates new circuit numbers.
                    // Max circuit number is totalFixtureAssignments-1.
                    // Number of distinct circuit numbers is equal to totalFixtureAssignments.
                    // Implicitly validates that all numbers are in valid range.
                    validationSuccessful = assignmentWithNewOrder.Values.Distinct().Count() == totalFixtureAssignments && (totalFixtureAssignments == 0 || assignmentWithNewOrder.Values.Max() == (totalFixtureAssignments - 1));
                }
            }

            return validationSuccessful;
        }
    }
}

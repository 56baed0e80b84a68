/*
 * Stops a sequence step from being deleted when its sequence holds exactly as many steps as its
 * type's default count. Unlike most rules here it does not return false to fail. It throws a
 * PreValidationException carrying its own string key, with the sequence type's value string and
 * the default step count as arguments, so failure travels through the exception rather than the
 * result.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents when the last step of sequence must be prevented to delete.
    /// </summary>
    internal class CannotDeleteLastOrDefaultStepsInSequence : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// String identifiers cast to I18NStringKey when throwing. The Exact key is used only for
        /// OpenStopCloseStop sequences, and the Min key for every other type.
        /// </summary>
        private const int StringIdCannotDeleteSequenceStepMin = 14050;
        private const int StringIdCannotDeleteSequenceStepExact = 23751;

        private CannotDeleteLastOrDefaultStepsInSequence(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastOrDefaultStepsInSequence"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastOrDefaultStepsInSequence"/></returns>
        public static CannotDeleteLastOrDefaultStepsInSequence Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastOrDefaultStepsInSequence(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Unchecked casts: the target must be a SequenceStep whose BelridorParent is a
            // Sequence.
            Sequence sequence = (Sequence)((SequenceStep)target).BelridorParent;
            // This is equality, not less-than. If NumberOfDefaultSteps returns 4, deletion is
            // blocked when the sequence has exactly 4 steps, and with 5 steps it proceeds. The
            // count includes the step being deleted.
            if (sequence.SequenceType.NumberOfDefaultSteps() == sequence.GetChildSequenceSteps().Count)
            {
                // OpenStopCloseStop gets its own message key; both branches pass the same kind of
                // arguments.
                if (sequence.SequenceType.Equals(SequenceType.OpenStopCloseStop))
                {
                    // Passes the value string of OpenStopCloseStop and that type's default step
                    // count as message arguments.
                    throw new PreValidationException((I18NStringKey)StringIdCannotDeleteSequenceStepExact, BelridorEnum.GetValueString(SequenceType.OpenStopCloseStop), sequence.SequenceType.NumberOfDefaultSteps());
                }
                else
                {
                    // Same shape as the branch above, but with the Min key and the sequence's
                    // actual type.
                    throw new PreValidationException((I18NStringKey)StringIdCannotDeleteSequenceStepMin, BelridorEnum.GetValueString(sequence.SequenceType), sequence.SequenceType.NumberOfDefaultSteps());
                }
            }

            // Reached only when the step count differs from the type's default count.
            return true;
        }
    }
}

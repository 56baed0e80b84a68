/*
 * Blocks any change of a sequence's type that involves OpenStopCloseStop, whether moving from it
 * or to it.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class OpenStopCloseStopSequenceTypeIsFixed : PreValidationBusinessRuleBase
    {
        private OpenStopCloseStopSequenceTypeIsFixed(Type commandType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(commandType, propertyName, errorMessageStringKey)
        {
        }

        public static OpenStopCloseStopSequenceTypeIsFixed Create(Type commandType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new OpenStopCloseStopSequenceTypeIsFixed(commandType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Target must be a Sequence and propertyValue the requested SequenceType; the casts throw
        /// otherwise.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var sequence = (Sequence)target;
            var sequenceType = (SequenceType)propertyValue;
            // A sequence already set to OpenStopCloseStop can never change, not even to the same
            // value.
            if (sequence.SequenceType == SequenceType.OpenStopCloseStop)
                return false;
            // Changing to OpenStopCloseStop is also refused, so only changes between other types
            // pass.
            if (sequenceType == SequenceType.OpenStopCloseStop)
                return false;
            return true;
        }
    }
}

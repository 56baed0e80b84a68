/*
 * Checks that a programmed off level is either exactly 0 or between 10 and 100 inclusive, before
 * the value is accepted.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class ProgrammedOffLevelWithinRange : PreValidationBusinessRuleBase
    {
        private ProgrammedOffLevelWithinRange(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static ProgrammedOffLevelWithinRange Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProgrammedOffLevelWithinRange(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The value must arrive as a boxed byte, because unboxing a boxed int or another
            // numeric type throws InvalidCastException. For example, 0 passes, 5 fails because it
            // falls in the gap between 1 and 9, 10 and 100 pass, and 101 fails.
            byte value = (byte)propertyValue;
            if (value == 0 || (value >= 10 && value <= 100))
            {
                return true;
            }
            return false;
        }
    }
}

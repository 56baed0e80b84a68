/*
 * Checks a proposed absolute minimum dimming level against the allowed range for the load type of
 * the object being edited, before the value is applied. A switch leg or a fixture uses its own
 * load type, and an emitter uses the load type of its first associated fixture. Zero is always
 * accepted. Any other value outside the range throws a pre-validation exception that carries the
 * range bounds, and an in-range value passes.
 */
using System;
using System.Linq;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class AbsoluteMinimumLevelWithInRange : PreValidationBusinessRuleBase
    {
        private IBelridorI18NReaderInstance stringManager;
        /// <summary>
        /// I18N string key for the out-of-range message; the exception fills it with the lower and
        /// upper bounds, formatted as strings.
        /// </summary>
        const int stringIdAbsoluteMinimumOutOfRange = 10736;
        #region Constructor

        private AbsoluteMinimumLevelWithInRange(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        { stringManager = BelridorI18NReader.GetReader().GetInstance(); }

        public static AbsoluteMinimumLevelWithInRange Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new AbsoluteMinimumLevelWithInRange(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The boxed value is unboxed straight to byte, so this rule only fits a byte-typed
            // property; a value of any other boxed type throws an invalid cast here.
            byte inputValue = (byte)propertyValue;

            byte minAbsoluteMinLevel;
            byte maxAbsoluteMinLevel;
            if (target is SwitchLeg sl)
            {
                minAbsoluteMinLevel = LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(sl.LoadType);
                maxAbsoluteMinLevel = LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(sl.LoadType);
                // Zero skips the range test, so it passes even when the load type's lower bound is
                // above zero. Example with bounds 5..25: 0 passes, 3 throws, 25 passes and 26
                // throws.
                if (inputValue != 0)
                {
                    // Both bounds are inclusive, so a value equal to either bound passes.
                    if (minAbsoluteMinLevel > inputValue || inputValue > maxAbsoluteMinLevel)
                    {
                        throw new PreValidationException((I18NStringKey)stringIdAbsoluteMinimumOutOfRange, minAbsoluteMinLevel.ToString(), maxAbsoluteMinLevel.ToString());
                    }
                }
                return true;
            }

            else if (target is Fixture fix)
            {
                minAbsoluteMinLevel = LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(fix.LoadType);
                maxAbsoluteMinLevel = LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(fix.LoadType);
                if (inputValue != 0)
                {
                    if (minAbsoluteMinLevel > inputValue || inputValue > maxAbsoluteMinLevel)
                    {
                        throw new PreValidationException((I18NStringKey)stringIdAbsoluteMinimumOutOfRange, minAbsoluteMinLevel.ToString(), maxAbsoluteMinLevel.ToString());
                    }
                }
                return true;
            }
            else if (target is Emitter ec)
            {
                // Only the first associated fixture's load type sets the range; any further
                // fixtures are not consulted.
                Fixture fx = ec.GetAssociatedFixtures().FirstOrDefault();
                if (fx != null) // not assigned emitter will not have associated fixture
                {
                    minAbsoluteMinLevel = LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(fx.LoadType);
                    maxAbsoluteMinLevel = LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(fx.LoadType);
                    if (inputValue != 0)
                    {
                        if (minAbsoluteMinLevel > inputValue || inputValue > maxAbsoluteMinLevel)
                        {
                            throw new PreValidationException((I18NStringKey)stringIdAbsoluteMinimumOutOfRange, minAbsoluteMinLevel.ToString(), maxAbsoluteMinLevel.ToString());
                        }
                    }
                    return true;
                }
            }
            // Reached for an emitter with no associated fixture and for any other target type;
            // these return false rather than throwing.
            return false;

        }
    }
}

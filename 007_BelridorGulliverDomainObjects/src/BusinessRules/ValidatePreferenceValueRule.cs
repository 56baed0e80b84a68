/*
 * Checks a new value for a preference domain object against the type and range held in its
 * PreferenceInfo. The raw value is turned into an invariant-culture string and parsed into the
 * preference's value type. A parsed value is then range-checked. A null parse result passes only
 * when the value type is nullable and IsValidValue accepts null. An out-of-range value is rejected
 * with a PreValidationException that reports the allowed minimum and maximum, so the user sees the
 * bounds rather than a bare failure.
 */
using System;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
namespace Belridor.Gulliver.DomainObjects.BusinessRules {
    internal class ValidatePreferenceValueRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="domainObjectType"> domain object type.</param>
        /// <param name="propertyName"> property name.</param>
        /// <param name="errorMessageStringKey"> error message string key.</param>
        private ValidatePreferenceValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
                                     base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        /// <summary>
        /// returns a new instance.
        /// </summary>
        /// <param name="domainObjectType">domain object type.</param>
        /// <param name="propertyName">property name.</param>
        /// <param name="errorMessageStringKey">error message string key.</param>
        /// <returns>new instance.</returns>
        public static ValidatePreferenceValueRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidatePreferenceValueRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// validate rule.
        /// </summary>
        /// <param name="target">domain object.</param>
        /// <param name="propertyValue">property value.</param>
        /// <returns>true, if rule is passed.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Starts false, so a value that neither parses nor belongs to a nullable type fails.
            bool isValid = false;
            // The target must be a PreferenceDomainObjectBase, whose PreferenceInfo supplies the
            // value type, the enumeration type string and the bounds.
            PreferenceDomainObjectBase prefDomainObject = target as PreferenceDomainObjectBase;

            // Formatting with the invariant culture keeps the string independent of the user's
            // culture; for example, 1.5 stays 1.5 rather than becoming 1,5.
            object parsedValue = PreferenceUtilities.ParsePreferenceValue(Convert.ToString(propertyValue, I18NManager.InvariantCulture), prefDomainObject.PreferenceInfo.PreferenceValueType, prefDomainObject.PreferenceInfo.FullEnumerationTypeString, false);
            if (parsedValue != null)
            {
                isValid = PreferenceDomainObjectBase.IsValidValue(parsedValue, prefDomainObject.PreferenceInfo);
                // Out-of-range values throw instead of returning false, so the message can quote
                // the bounds. For the six CommonPreferenceGroupId values tested below, the maximum
                // is shown divided by 4 while the minimum is left as it is: a stored maximum of
                // 400 is reported as 100. Every other preference reports its stored minimum and
                // maximum unchanged.
                if (!isValid)
                {
                    //The Below Code is required because we are traversing the preference streams from all Designer windows in the C# Code.
                    //Any modifications to any of the Traversed Streams need to be accomodated for in the code below namely SmallFloorPlan.PostStream, TinyFloorPlan.PostStream
                    //CommonPreferenceGroup.PostStream, ColorTraversalDefaultsGroup.PostStream and PostStream method of the BlockChartLevel Groups.
                    //Any new addition or Removal of preferences from the above streams have to be reflected below.
                    if (prefDomainObject.Id == (uint)PreferenceKeys.CommonPreferenceGroupId.AreaMode || prefDomainObject.Id == (uint)PreferenceKeys.CommonPreferenceGroupId.OtherAreaMode ||
                        prefDomainObject.Id == (uint)PreferenceKeys.CommonPreferenceGroupId.LowAreaMode || prefDomainObject.Id == (uint)PreferenceKeys.CommonPreferenceGroupId.ScreenWidth ||
                        prefDomainObject.Id == (uint)PreferenceKeys.CommonPreferenceGroupId.ScreenHeight || prefDomainObject.Id == (uint)PreferenceKeys.CommonPreferenceGroupId.BackLightLevel)
                        throw new PreValidationException(I18NStringKey.INVALID_PREFERENCE_VALUE, prefDomainObject.PreferenceInfo.MinValue.Value, (float)(prefDomainObject.PreferenceInfo.MaxValue.Value) / 4);
                    else
                        throw new PreValidationException(I18NStringKey.INVALID_PREFERENCE_VALUE, prefDomainObject.PreferenceInfo.MinValue.Value, prefDomainObject.PreferenceInfo.MaxValue.Value);
                }
            }
            else if (prefDomainObject.PreferenceInfo.PreferenceValueType.IsNullable())
            {
                // parsedValue is null here, so this asks whether null is acceptable for this
                // nullable preference.
                isValid = PreferenceDomainObjectBase.IsValidValue(parsedValue, prefDomainObject.PreferenceInfo);
            }
            return isValid;
        }
    }
}

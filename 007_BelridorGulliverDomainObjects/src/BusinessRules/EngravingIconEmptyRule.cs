/*
 * Checks an EngravingPosition's icon value against its ButtonEngravingOption. Icon and IconAndText
 * require a value, LargeText also fails when the value is null, and Text or SmallText require it
 * to be null; other options and other targets pass. On the first two kinds of failure the option's
 * display name is stored in tokenReplacementValues for the error message, replaced by a localized
 * text string when IsPalladiomKeypad is true.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Built only through Create, which passes the domain type, property name and message key to
    /// the base.
    /// </summary>
    internal class EngravingIconEmptyRule : PreValidationBusinessRuleBase
    {
        #region Constructor
        private EngravingIconEmptyRule( Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey )
            :base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Methods

        public static EngravingIconEmptyRule Create( Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey )
        {
            EngravingIconEmptyRule engravingIconEmptyRule = new EngravingIconEmptyRule( domainObjectType, propertyName, errorMessageStringKey );
            return engravingIconEmptyRule;
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// This method validates raised property changed events with the rule.
        /// Depending on the engraving option an icon is either required or not allowed.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns>
        /// true - if the icon matches what the engraving option requires
        /// false- if a required icon is missing or an icon is set where none is allowed
        /// </returns>
        protected override bool ValidateRule( IDomainObject target, object propertyValue )
        {
            // Starts true; each check below can only apply for one option, since an engraving
            // position has a single ButtonEngravingOption.
            bool status = true;

            if ( target is EngravingPosition )
            {
                EngravingPosition engravingPosition = ( EngravingPosition )target;
                if ( engravingPosition.ButtonEngravingOption == global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.IconOnly ||
                    engravingPosition.ButtonEngravingOption == global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.TextAndIcon )
                {
                    // A missing icon fails for Icon or IconAndText; the token names the option,
                    // taken from GetEnumString.
                    if ( propertyValue == null )
                    {
                        tokenReplacementValues = new object[] { engravingPosition.ButtonEngravingOption.GetEnumString() };
                        status = false;
                    }
                }

                if ( engravingPosition.ButtonEngravingOption ==  global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.LargeText )
                {
                    if ( propertyValue == null )
                    {
                        string tokenReplacementValue = engravingPosition.ButtonEngravingOption.GetEnumString();
                        // Looks up the nearest ControlStationDevice ancestor only to choose the
                        // message token; a missing ancestor keeps the option's name.
                        ControlStationDevice target1 = engravingPosition.GetAncestorObject( ObjectType.ControlStationDevice ) as ControlStationDevice;
                        if ( null != target1 && target1.IsPalladiomKeypad )
                        {
                            tokenReplacementValue = BelridorI18NReader.
                                    GetReader().
                                    GetInstance().
                                    GetString(I18NStringKey.GulliverCommon_CommonErrorMessages_Text);
                        }

                        tokenReplacementValues = new object[] { tokenReplacementValue };
                        status = false;
                    }
                }

                if ( engravingPosition.ButtonEngravingOption == global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.TextOnly ||
                    engravingPosition.ButtonEngravingOption == global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.SmallText )
                {
                    // For Text and SmallText an icon value is not allowed: a null value passes and
                    // any value fails, e.g. setting an icon on a Text button returns false. No
                    // token is set in this case.
                    status = propertyValue == null;
                }
            }
            return status;
        }
        #endregion
    }
}

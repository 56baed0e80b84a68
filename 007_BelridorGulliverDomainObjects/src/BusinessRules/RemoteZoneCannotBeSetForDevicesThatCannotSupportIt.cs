/*
 * Stops the remote-zone flag of a zone control UI from being set to a value that the UI's model
 * info forbids. The rule is bound to a property. When that property is IsRemoteZone, the proposed
 * value is compared with the UI's switch-leg-controller association type. Turning the flag on for
 * an always-local UI, or off for an always-remote UI, throws a PreValidationException. Every other
 * case passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// RemoteZoneCannotBeSetForDevicesThatCannotSupportIt Class
    /// </summary>
    internal class RemoteZoneCannotBeSetForDevicesThatCannotSupportIt : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Private parameterized constructor.
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        private RemoteZoneCannotBeSetForDevicesThatCannotSupportIt(
          Type domainObjectType,
          string propertyName,
          I18NStringKey errorMessageStringKey)
          : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // The error code is fixed here, but the exceptions below are built from a message key
            // alone.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RemoteZoneCanBeSetOnlyForDevicesThatSupportIt;
        }

        #endregion Constructors
        /// <summary>
        /// Factory method to create RemoteZoneCannotBeSetForDevicesThatCannotSupportIt instance for a property.
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        /// <returns>RemoteZoneCannotBeSetForDevicesThatCannotSupportIt</returns>
        public static RemoteZoneCannotBeSetForDevicesThatCannotSupportIt Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new RemoteZoneCannotBeSetForDevicesThatCannotSupportIt(domainObjectType, propertyName, errorMessageStringKey);
        }
        #region Protected Methods
        /// <summary>
        /// ValidateRule.
        /// </summary>
        /// <param name="target">target</param>
        /// <param name="propertyValue">propertyValue</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is ZoneControlUI)
            {
                ZoneControlUI zoneControlUI = (ZoneControlUI)target;
                // The rule acts only when it was created for the property named exactly
                // "IsRemoteZone"; for any other property it always passes.
                if (this.PropertyName == "IsRemoteZone")
                {
                    // The unboxing cast requires a bool, so a null or non-bool value throws here.
                    bool newIsRemoteZoneFlag = (bool)propertyValue;
					if (newIsRemoteZoneFlag)
					{
						// Setting the flag to true is refused only for always-local UIs; every
						// other association type allows it.
						if (zoneControlUI.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType == ZoneControlUISwitchLegControllerAssociationTypes.AlwaysLocal)
						{
							// The same message key, with no arguments, is used for both refused
							// directions.
							throw new PreValidationException((I18NStringKey)22086);
						}
					}
					else if (!newIsRemoteZoneFlag && zoneControlUI.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType == ZoneControlUISwitchLegControllerAssociationTypes.AlwaysRemote)
					{
						// Clearing the flag is refused only for always-remote UIs.
						throw new PreValidationException((I18NStringKey)22086);
					}
				}
			}

            // Targets that are not zone control UIs, other properties, and allowed values all
            // pass.
            return true;
        }

        #endregion Protected Methods
    }
}

/*
 * After a change, warns about a zone control UI that drives its zone remotely while not every
 * switch leg of that zone is assigned to a switch-leg controller. The rule is built with warning
 * severity, and ValidateRule returns either a ValidationError or null. GetErrorReson supplies the
 * second text. It names the catalog number of the device holding the UI, or a fixed label for DMX
 * channel UIs.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;

    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// RemoteOnlyAssignedZones class
    /// </summary>
    internal class RemoteOnlyAssignedZones : PostValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        private RemoteOnlyAssignedZones(Type domainObjectType, I18NStringKey errorMessageStringKey)
           : base(domainObjectType, true, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Create
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        /// <returns>RemoteOnlyAssignedZones</returns>
        public static RemoteOnlyAssignedZones Create(Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new RemoteOnlyAssignedZones(domainObjectType, errorMessageStringKey);
        }

        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// ValidateRule
        /// </summary>
        /// <param name="target">target</param>
        /// <returns></returns>
        protected override ValidationError ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            // The slider and DMX channel checks lead to the same ZoneControlUI cast, so all three
            // types are handled as ZoneControlUI.
            if (target is ZoneControlUI || target is SliderZoneControlUI || target is DMXChannelZoneControlUI)
            {
                ZoneControlUI zoneControlUI = (ZoneControlUI)target;
                // All three conditions must hold: a zone is assigned, the remote flag is set, and
                // at least one of the zone's switch legs is not on a controller. A UI with no
                // zone, or a local one, gives no warning.
                if (zoneControlUI.AssignedZone != null && zoneControlUI.IsRemoteZone && !zoneControlUI.AssignedZone.AreAllSwitchLegsAssignedToSwitchLegController)
                {
                    // The first text names the zone and the second explains the reason. The
                    // severity comes from the base class, which was given Warning in the
                    // constructor.
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)22077, zoneControlUI.AssignedZone.Name), GetErrorReson(zoneControlUI),
                        severity);
                }
            }

            // Null means no warning for this target.
            return null;
        }

        private string GetErrorReson(ZoneControlUI zoneControlUI)
        {
            // DMX channel UIs get a fixed localized label in place of a device catalog number.
            if (zoneControlUI is DMXChannelZoneControlUI)
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)23016, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)25071));
            }

            // For every other UI, the parent device's class type is shown as its long
            // catalog-number text. The cast requires that parent to be a DomainDeviceBase.
            return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)23016, BelridorEnum.GetValueString(((DomainDeviceBase)zoneControlUI.BelridorParent).DeviceClassType, TextFlavor.LongCatalogNumber));
        }

        #endregion Protected Methods
    }
}

/*
 * Exposes a shade group's numbering, shade and fabric types, Hyperion settings and identifiers as
 * processor values. Each set of override settings (shadow, brightness, indirect brightness, hold
 * visor) comes from a separate generic interface that the group implements. Every getter therefore
 * casts the group to the interface for its settings type, and each enabled flag depends on those
 * settings being present. The constructor refuses any object that is not a ShadeGroup.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeGroupData: DataObjectBase
    {
        private ShadeGroup shadeGroup;
        public ShadeGroupData(IDomainObject domainObject) : base(domainObject)
        {
            // The check runs after the base constructor has received the object and throws
            // ArgumentException for null or any non-ShadeGroup, so the field is never null before
            // disposal.
            shadeGroup = (domainObject as ShadeGroup) ?? throw new ArgumentException("domainObject must be a Shade Group", nameof(domainObject));
        }
        
        public Int64? IntegrationID
        {
            get { return GetDefaultValue(shadeGroup.IntegrationId); }
        }
        
        public Int64 ShadeGroupNumber
        {
            get { return shadeGroup.ShadeGroupNumber; }
        }

        public Int64 ShadeTypeGui
        {
            get { return (uint)shadeGroup.ShadeType; }
        }

        public Int64 ControlTypeID
        {
            // The processor control type is derived from both the shade type and the chosen
            // control type, which GetControlTypeForProcessor combines; the control type alone is
            // not sent.
            get { return (int)(ShadeTypeExtensionMethods.GetControlTypeForProcessor(shadeGroup.ShadeType, shadeGroup.ControlType)); }
        }

        public Int64 FabricTypeGui
        {
            get { return (int)shadeGroup.Fabric; }
        }
        
        public Int64? BACNetID
        {
            get { return GetDefaultValue(shadeGroup.BACNetId); }
        }
        
        public Int64 AssociatedHyperionWindowType
        {
            get { return GetDefaultID(shadeGroup.WindowType); }
        }
        
        public Int64 HyperionVisorLevel
        {
            // The visor position is converted to double and then scaled to a processor level by
            // Utilities.CalculateShadeLevelForProcessor.
            get { return Utilities.CalculateShadeLevelForProcessor((double)shadeGroup.VisorPosition); }
        }
        
        public Int64 AssociatedHyperionShadowSettingsID
        {
            get { return GetDefaultID(((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)shadeGroup).Settings); }
        }
        
        public Int64 IsHyperionShadowSensorOverrideEnabled
        {
            // With no shadow settings the flag is 0, whatever the group's enabled value is.
            // Otherwise the enabled value is cast to a nullable int and passed through
            // GetDefaultValue. IHyperionOverrideSettingsRealOwner supplies the settings, and
            // IHyperionOverrideSettingsOwner supplies the flag.
            get { return ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)shadeGroup).Settings == null ? 0 :GetDefaultValue((int?)((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)shadeGroup).IsHyperionSensorOverrideEnabled); }
        }
        
        public Int64 AssociatedBrightnessSettingsID
        {
            get { return GetDefaultID(((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)shadeGroup).Settings); }
        }
        
        public Int64 IsHyperionBrightnessSensorOverrideEnabled
        {
            get { return ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)shadeGroup).Settings == null ? 0 : GetDefaultValue((int?)((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)shadeGroup).IsHyperionSensorOverrideEnabled); }
        }
        
        public Int64 ShadeGroupAttributes
        {
            // The Hyperion behavior is sent as an unsigned number through GetDefaultValue.
            get { return GetDefaultValue((uint?)shadeGroup.HyperionBehavior); }
        }
        
        public Int64 HyperionEveningScene
        {
            get { return shadeGroup.EndOfDayPresetNumber; }
        }
        
        public Int64 AssociatedIndirectBrightnessSettingsID
        {
            get { return GetDefaultID(((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)shadeGroup).Settings); }
        }

        public Int64 AssociatedHoldVisorSettingsID
        {
            get { return GetDefaultID(((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)shadeGroup).Settings); }
        }
        
        public Int64 IsHoldVisorSettingsEnabled
        {
            get { return ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)shadeGroup).Settings == null ? 0 :GetDefaultValue((int?)((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)shadeGroup).IsHyperionSensorOverrideEnabled); }
        }
        
        public string MyProjectsGUID
        {
            // The project object ID comes from the group's project-item map and is sent as a
            // string.
            get { return shadeGroup.GetMyProjectItemsToDomainObjectMap().MyProjectObjectId.ToString() ?? string.Empty; }
        }
        
        public string Xid
        {
            get { return shadeGroup.Xid; }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    shadeGroup = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}

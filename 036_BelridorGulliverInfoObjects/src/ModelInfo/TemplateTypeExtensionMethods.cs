/*
 * Sorts template types into enclosure, sensor, control-station and custom-control groups. The
 * groups do not overlap, and a template type may belong to none of them, in which case every
 * predicate returns false.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class TemplateTypeExtensionMethods
    {
        /// <summary>
        /// True for the six hardware, panel, power-supply and enclosure-color templates. Every
        /// other value returns false.
        /// </summary>
        public static bool IsEnclosureTemplate(this TemplateType templateType)
        {
           return (templateType ==
            TemplateType.HardwareDeviceTemplate
            || templateType == TemplateType.PowerPanelDeviceTemplate
            || templateType == TemplateType.ExternalPowerSupplyDeviceTemplate
            || templateType == TemplateType.QSPanelDeviceTemplate
            || templateType == TemplateType.ThirdPartyPanelDeviceTemplate
            || templateType == TemplateType.EnclosureColorDeviceTemplate);
        }

        public static bool IsSensorTemplate(this TemplateType templateType)
        {
            return (templateType == TemplateType.SensorDeviceTemplate);
        }

        /// <summary>
        /// PowerPackDeviceTemplate counts as a control station here, next to keypads, backlights
        /// and the other station parts.
        /// </summary>
        public static bool IsControlStationTemplate(this TemplateType templateType)
        {
            switch(templateType)
            {
                case TemplateType.KeypadDeviceTemplate:
                case TemplateType.BacklightDeviceTemplate:
                case TemplateType.ColorablePartDeviceTemplate:
                case TemplateType.QSGDeviceTemplate:
                case TemplateType.PicoDeviceTemplate:
                case TemplateType.ColorDeviceTemplate:
                case TemplateType.KeyswitchDeviceTemplate:
                case TemplateType.PowerPackDeviceTemplate:
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsCustomControlTemplate(this TemplateType templateType)
        {
            return (templateType == TemplateType.CustomControlTemplate);
        }
    }
}

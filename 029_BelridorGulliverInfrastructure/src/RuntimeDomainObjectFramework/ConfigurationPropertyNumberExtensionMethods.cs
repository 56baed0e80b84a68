/*
 * Tells whether a configuration property number is one of seven color-category properties:
 * Vibrancy, CIE1931X, CIE1931Y, CCTColor, WarmDimCurveID, ColorSwatchTemplateID and
 * GUIAutoVibrancy return true, and every other value returns false.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public static class ConfigurationPropertyNumberExtensionMethods
    {
        public static bool IsColorCategoryPropertyForOblaniaLoads(this ConfigurationPropertyNumberEnum propertyNumber)
        {
            return propertyNumber == ConfigurationPropertyNumberEnum.Vibrancy
                    || propertyNumber == ConfigurationPropertyNumberEnum.CIE1931X
                    || propertyNumber == ConfigurationPropertyNumberEnum.CIE1931Y
                    || propertyNumber == ConfigurationPropertyNumberEnum.CCTColor
                    || propertyNumber == ConfigurationPropertyNumberEnum.WarmDimCurveID
                    || propertyNumber == ConfigurationPropertyNumberEnum.ColorSwatchTemplateID
                    || propertyNumber == ConfigurationPropertyNumberEnum.GUIAutoVibrancy;
        }
    }
}

/*
 * Resolves a template user's canvas image, preferring the image of its associated template and
 * falling back to the model's own image lookup. Also gives two narrower checks for the LS2_CDT and
 * LS2_CIR ceiling-mount sensor appearances.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is a class that provides extension methods for working with device templates.
    /// </summary>
    public static class DeviceTemplateExtensionMethods
    {
        public static CanvasImage GetCanvasImage(this IDeviceTemplateUser templateUser)
        {
            if (templateUser.AssociatedTemplate != null)
            {
                return templateUser.AssociatedTemplate.CanvasImage;
            }
            // Without an associated template, ModelInfo.GetCanvasImage may still find a factory
            // template for the model before it falls back to the static image.
            return templateUser.ModelInfo.GetCanvasImage();
        }

        internal static bool IsLos2CdtFamily(this ModelInfo modelInfo)
        {
            return modelInfo.ModelAppearance is ModelAppearanceType.CeilingMountOccSensorKits && (ModelAppearanceType.CeilingMountOccSensorKits)modelInfo.ModelAppearance == ModelAppearanceType.CeilingMountOccSensorKits.LS2_CDT;
        }

        internal static bool IsLos2CirFamily(this ModelInfo modelInfo)
        {
            return modelInfo.ModelAppearance is ModelAppearanceType.CeilingMountOccSensorKits && (ModelAppearanceType.CeilingMountOccSensorKits)modelInfo.ModelAppearance == ModelAppearanceType.CeilingMountOccSensorKits.LS2_CIR;
        }
    }
}

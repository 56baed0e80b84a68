/*
 * An extension method that checks whether a value is one of the custom control image shapes (the
 * enum itself is built from DataTypes.cs, which also names Ellipse).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ControlCustomImageTypeMethods //for handling ControlCustomImageType for Device
    {
        /// <summary>
        /// Method determine whether the image type of the device is eligible for the Control Device
        /// </summary>
        /// <param name="imageType"></param>
        /// <returns>True Or false</returns>
        public static bool IsValidImageTypeForCustomDevice(this ControlCustomImageType imageType)
        {
            // Any value cast to the enum that is not one of the three named members returns false.
            return imageType switch
            {
                ControlCustomImageType.Circle or ControlCustomImageType.Square or ControlCustomImageType.Rectangle => true,
                _ => false,
            };
        }
    }
}

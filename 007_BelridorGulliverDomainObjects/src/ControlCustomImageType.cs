/*
 * Lists the custom control image shapes, with an extension method that checks whether a value is
 * one of them.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Custom image shape types (Circle, Square, Rectangle)
    /// </summary>
    public enum ControlCustomImageType
    {
        Circle,
        Square,
        Rectangle,
    }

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

/*
 * Adds a test for whether a Pico four-button type is the RaiseLowerGroup value.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class Pico4ButtonTypeExtensionMethods
    {
        public static bool IsRaiseLowerGroup(this Pico4ButtonType pico4ButtonType)
        {
            return pico4ButtonType == Pico4ButtonType.RaiseLowerGroup;
        }
    }
}

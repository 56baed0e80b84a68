/*
 * Marks the ToolboxPlatformTypes members that the device picker offers (read by
 * ToolboxPlatformTypesExtenstionMethods). Declared nowhere in the first commit; written from its callers.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AvailableForDevicePickerAttribute : Attribute
    {
    }
}

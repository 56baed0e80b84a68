/*
 * IsPowerPackRequiredForLUTELI is true for every family except GrafikEye. IsKeyPadDeviceFamily
 * groups Keypad with LinePoweredPico, and DeviceFirmwareInfo uses it to choose generated file
 * names.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class DeviceFamilyTypeExtensionMethods
    {
        public static bool IsPowerPackRequiredForLUTELI(this DeviceFamily deviceFamily)
        {
            return deviceFamily != DeviceFamily.GrafikEye;
        }

        public static bool IsKeyPadDeviceFamily(this DeviceFamily deviceFamily)
        {
            return deviceFamily == DeviceFamily.Keypad || deviceFamily == DeviceFamily.LinePoweredPico;
        }
    }
}

/*
 * Written for the build: ButtonTweaksReport reads a keypad device's class as
 * Enclosures.EnclosureDevices to leave a processor's buttons out of the report (tweaks are not
 * supported for a processor); the first commit declares it nowhere. Its one member is the class
 * of a processor device, 029's DeviceClass.GenericProcessor.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    internal static class Enclosures
    {
        internal enum EnclosureDevices
        {
            Processor = DeviceClass.GenericProcessor
        }
    }
}

/*
 * Written here from its one caller, ButtonGroup's default standalone QS template: the device class
 * identifiers it compares a device's DeviceClassType with, 029's DeviceClass members (CCAD appended there).
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public static class DeviceClassInfo
    {
        /// <summary>
        /// Device classes named by their identifier.
        /// </summary>
        public static class Identifiers
        {
            public const DeviceClass CCAD = DeviceClass.CCAD;
        }
    }
}

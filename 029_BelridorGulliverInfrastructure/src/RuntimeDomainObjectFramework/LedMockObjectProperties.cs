/*
 * Property numbers 1 to 9 for an LED mock object, consecutive in declaration order.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    /// <summary>
    /// The Led's PropertyNames.
    /// </summary>
    public static class LedMockObjectProperties
    {
        public const UInt32 SortOrder = 0x00000001;

        public const UInt32 StatusOnIntensity = 0x00000002;

        public const UInt32 NightlightIntensity = 0x00000003;

        public const UInt32 LedNumber = 0x00000004;

        /// <summary>
        /// LedNumber and LedNumberOnLink are separate properties, 4 and 5.
        /// ConfigurationPropertyNumberEnum also has a LedNumberOnLink, at 0x0018, which is a
        /// different number in a different table.
        /// </summary>
        public const UInt32 LedNumberOnLink = 0x00000005;

        /// <summary>
        /// The active and inactive LED states are two properties, 6 and 7, so setting one does not
        /// change the other.
        /// </summary>
        public const UInt32 ActiveLedState = 0x00000006;

        public const UInt32 InactiveLedState = 0x00000007;

        public const UInt32 LedType = 0x00000008;

        public const UInt32 ExtendedObjectID = 0x00000009;
    }
}

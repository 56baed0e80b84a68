/*
 * Property numbers 1 to 10 for an LED controller mock object, consecutive in declaration order.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    public static class LedControllerMockObjectProperties
    {
        public const UInt32 SortOrder = 0x00000001;

        public const UInt32 DefaultNightlightIntensity = 0x00000002;

        public const UInt32 DefaultStatusOnIntensity = 0x00000003;

        public const UInt32 FakeFeedbackTime = 0x00000004;

        /// <summary>
        /// Each flash setting has an off time and an on time, declared off first, so FlashOne uses
        /// 5 and 6 and FlashTwo uses 7 and 8.
        /// </summary>
        public const UInt32 FlashOneOffTime = 0x00000005;

        public const UInt32 FlashOneOnTime = 0x00000006;

        public const UInt32 FlashTwoOffTime = 0x00000007;

        public const UInt32 FlashTwoOnTime = 0x00000008;

        public const UInt32 ModelInfoID = 0x00000009;

        public const UInt32 ExtendedObjectID = 0x0000000A;
    }
}

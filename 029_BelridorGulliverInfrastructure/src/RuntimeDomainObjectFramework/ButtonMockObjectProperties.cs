/*
 * Numbers 1 to 4 for a button mock object's properties. Other mock property classes use the same
 * numbers, so a number alone does not say which object type it belongs to.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    public static class ButtonMockObjectProperties
    {
        public const UInt32 BacklightLevel = 0x00000001;

        public const UInt32 Name = 0x00000002;

        public const UInt32 ExtendedObjectID = 0x00000003;

        public const UInt32 ButtonInfoId = 0x00000004;
    }
}

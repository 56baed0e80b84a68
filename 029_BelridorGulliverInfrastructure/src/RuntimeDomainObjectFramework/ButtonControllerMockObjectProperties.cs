/*
 * Numbers 1 to 3 that identify the properties of a button controller mock object, one UInt32 per
 * property.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    public static class ButtonControllerMockObjectProperties
    {
        public const UInt32 SortOrder = 0x00000001;

        public const UInt32 MultitapTime = 0x00000002;

        public const UInt32 ExtendedObjectID = 0x00000003;
    }
}

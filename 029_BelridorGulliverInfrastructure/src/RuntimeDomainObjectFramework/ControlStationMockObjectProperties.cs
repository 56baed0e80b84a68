namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    /// <summary>
    /// Property numbers for a control station mock object. Like the device class, numbering starts
    /// at zero with Name and runs without gaps to 0x09.
    /// </summary>
    public static class ControlStationMockObjectProperties
    {
        public const UInt32 Name = 0x00000000;

        public const UInt32 SortOrder = 0x00000001;

        public const UInt32 ColorInfoID = 0x00000002;

        public const UInt32 CustomSortOrder = 0x00000003;

        public const UInt32 BoxNumber = 0x00000004;

        public const UInt32 ShadeGroupCount = 0x00000005;

        public const UInt32 HasTranslucentCover = 0x00000006;

        public const UInt32 UsePicoPedestal = 0x00000007;

        public const UInt32 PicoAdapterKitRequired = 0x00000008;

        /// <summary>
        /// ExtendedObjectID is the last number here, 0x09, while the device class gives the same
        /// name 0x10.
        /// </summary>
        public const UInt32 ExtendedObjectID = 0x00000009;
    }
}

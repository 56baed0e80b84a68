/*
 * Numbers a control station device mock object's properties from 0x00 to 0x1B in declaration
 * order, with no gaps. Unlike the button and LED property classes, numbering starts at zero with
 * Name, so zero is a real property here and cannot serve as a "no property" marker. The next free
 * number is 0x1C.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    public static class ControlStationDeviceMockObjectProperties
    {
        public const UInt32 Name = 0x00000000;

        public const UInt32 SerialNumber = 0x00000001;

        public const UInt32 SerialNumberState = 0x00000002;

        public const UInt32 DeviceClass = 0x00000003;

        public const UInt32 SortOrder = 0x00000004;

        public const UInt32 IntegrationId = 0x00000005;

        public const UInt32 ModelInfoId = 0x00000006;

        public const UInt32 ProgrammingId = 0x00000007;

        /// <summary>
        /// Inside this class the constant named System hides the System namespace. A member added
        /// here must use the imported UInt32 name or global::System, not System.UInt32, or it will
        /// not compile.
        /// </summary>
        public const UInt32 System = 0x00000008;

        public const UInt32 ProcessorNumberOnSystem = 0x00000009;

        public const UInt32 LinkNumberOnProc = 0x0000000A;

        public const UInt32 RFDeviceSlot = 0x0000000B;

        public const UInt32 HardwareRevision = 0x0000000C;

        public const UInt32 ModelIsLocked = 0x0000000D;

        public const UInt32 CommunicationsMasterDeviceId = 0x0000000E;

        public const UInt32 CommunicationsMasterDeviceType = 0x0000000F;

        /// <summary>
        /// ExtendedObjectID is 0x10 here but has other numbers in the other mock property classes,
        /// so the same name never implies the same number.
        /// </summary>
        public const UInt32 ExtendedObjectID = 0x00000010;

        public const UInt32 ManualProgrammed = 0x00000011;

        public const UInt32 BACnetID = 0x00000012;

        public const UInt32 IsAuto = 0x00000013;

        public const UInt32 Notes = 0x00000014;

        public const UInt32 AppliedEngravingType = 0x00000015;

        public const UInt32 PowerSupplyOutputAssignedToID = 0x00000016;

        public const UInt32 OrderOnCommunicationLink = 0x00000017;

        public const UInt32 IsSceneSaveEnabled = 0x00000018;

        public const UInt32 DeviceBacklightIntensity = 0x00000019;

        public const UInt32 AssociatedTemplateId = 0x0000001A;

        public const UInt32 MyProjectsGUID = 0x0000001B;
    }
}

/*
 * Handles the diagnostic beacon a processor sends with its firmware revisions and device details.
 * UnmarshalData reads a fixed 32-byte prefix: four serial-number bytes, a module GUID and six
 * 16-bit revision numbers. It then picks a layout by total payload length and produces one
 * DeviceFirmwareInfo, stored under a single parameter. MarshalPayload instead writes a shorter
 * form built from the constructor values. A reply buffer is never accepted.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// command class
    /// </summary>
    public class DiagnosticBeaconCommand : Command
    {
        #region private members

        /// <summary>
        /// bootRevisionBuild
        /// </summary>
        private ushort bootRevisionBuild;

        /// <summary>
        /// bootRevisionMajor
        /// </summary>
        private ushort bootRevisionMajor;

        /// <summary>
        /// bootRevisionMinor
        /// </summary>
        private ushort bootRevisionMinor;

        /// <summary>
        /// operatingMode
        /// </summary>
        private ProcessorOperatingModes operatingMode;

        /// <summary>
        /// osRevisionBuild
        /// </summary>
        private ushort osRevisionBuild;

        /// <summary>
        /// osRevisionMajor
        /// </summary>
        private ushort osRevisionMajor;

        /// <summary>
        /// osRevisionMinor
        /// </summary>
        private ushort osRevisionMinor;

        #endregion private members

        #region constructors

        /// <summary>
        /// paramaterless constructor
        /// </summary>
        public DiagnosticBeaconCommand()
            : base()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="osRevisionMajor"></param>
        /// <param name="osRevisionMinor"></param>
        /// <param name="osRevisionBuild"></param>
        /// <param name="bootRevisionMajor"></param>
        /// <param name="bootRevisionMinor"></param>
        /// <param name="bootRevisionBuild"></param>
        /// <param name="operatingMode"></param>
        public DiagnosticBeaconCommand(ushort osRevisionMajor, ushort osRevisionMinor, ushort osRevisionBuild,
            ushort bootRevisionMajor, ushort bootRevisionMinor, ushort bootRevisionBuild,
            ProcessorOperatingModes operatingMode)
            : base()
        {
            this.osRevisionMajor = osRevisionMajor;
            this.osRevisionMinor = osRevisionMinor;
            this.osRevisionBuild = osRevisionBuild;
            this.bootRevisionMajor = bootRevisionMajor;
            this.bootRevisionMinor = bootRevisionMinor;
            this.bootRevisionBuild = bootRevisionBuild;
            this.operatingMode = operatingMode;
        }

        #endregion constructors

        #region ICommand Members

        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 0x1C;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

            // The marshalled form is 13 bytes: six 16-bit revisions in OS-then-boot order, then
            // the mode as one byte. It carries none of the serial, GUID or product fields, so it
            // is not the layout UnmarshalData reads.
            writer.Write(osRevisionMajor);
            writer.Write(osRevisionMinor);
            writer.Write(osRevisionBuild);
            writer.Write(bootRevisionMajor);
            writer.Write(bootRevisionMinor);
            writer.Write(bootRevisionBuild);
            writer.Write((byte)operatingMode);
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // Basic IncomingCommandValue
            var incomingCommand = 
                new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.DiagnosticBeacon, messageHeader));

            // The serial number is kept as its four raw bytes and handed to DeviceInfo unchanged
            // in every branch.
            byte[] serialNumberBytes = reader.ReadBytes(4);
            // The Guid(byte[]) constructor needs exactly 16 bytes. The GUID read here is passed on
            // only in the 40-byte layout.
            Guid moduleGuid = new Guid(reader.ReadBytes(16));
            // The revisions come as OS major, minor and build, then boot major, minor and build.
            // This ends the 32-byte prefix: 4 + 16 + 6 × 2.
            ushort osRevisionMajor = reader.ReadUInt16();
            ushort osRevisionMinor = reader.ReadUInt16();
            ushort osRevisionBuild = reader.ReadUInt16();
            ushort bootRevisionMajor = reader.ReadUInt16();
            ushort bootRevisionMinor = reader.ReadUInt16();
            ushort bootRevisionBuild = reader.ReadUInt16();

            // These defaults are used when the payload carries no product, revision or mode. The
            // family is always Processor, the revision starts at 1 and the mode at OPERATING_MAX.
            DeviceFamily family = DeviceFamily.Processor;
            DeviceProduct product = DeviceProduct.WiredEuroSeeTouch;
            ProcessorOperatingModes mode = ProcessorOperatingModes.OPERATING_MAX;
            byte revision = 1;

            // If diagnostic beacon has information about device; create a device firmware property enumeration
            DeviceInfo deviceInformation;
            DeviceFirmwareInfo moreFirmwarePropertyEnumeration;
            // Length is measured on the whole stream, so this assumes the reader holds only this
            // payload. A 36-byte payload is the prefix plus four single bytes: reserved, product,
            // revision and mode.
            if (reader.BaseStream.Length == 36)
            {
                // The reserved byte is read and discarded only to move the reader on to the
                // product byte.
                reader.ReadByte();  // reserved
                product = (DeviceProduct)reader.ReadByte(); // product

                revision = reader.ReadByte();   // revision
                mode = (ProcessorOperatingModes)reader.ReadByte(); // operating mode

                deviceInformation = new DeviceInfo(family, product, revision,
                                                    serialNumberBytes, mode);
                moreFirmwarePropertyEnumeration = DeviceFirmwareInfo.CreateDeviceFirmwareInfo(
                                                        osRevisionMajor, osRevisionMinor, osRevisionBuild,
                                                        bootRevisionMajor, bootRevisionMinor, bootRevisionBuild,
                                                        deviceInformation);
            }
            // HWID field now contained in beacon
            else if (reader.BaseStream.Length == 40)
            {
                // The 40-byte layout adds a four-byte hardware id after the same four single
                // bytes. It is the only layout whose firmware info also receives the module GUID
                // and the hardware id.
                reader.ReadByte();  // reserved
                product = (DeviceProduct)reader.ReadByte(); // product

                revision = reader.ReadByte();   // revision
                mode = (ProcessorOperatingModes)reader.ReadByte(); // operating mode

                // The hardware id sits at offset 36, straight after the mode byte.
                UInt32 hwID = reader.ReadUInt32();

                deviceInformation = new DeviceInfo(family, product, revision,
                                                    serialNumberBytes, mode);
                moreFirmwarePropertyEnumeration = DeviceFirmwareInfo.CreateDeviceFirmwareInfo(
                                                        osRevisionMajor, osRevisionMinor, osRevisionBuild,
                                                        bootRevisionMajor, bootRevisionMinor, bootRevisionBuild,
                                                        deviceInformation, moduleGuid, hwID);
            }
            // HWID and install block available
            else if (reader.BaseStream.Length == 49)
            {
                // The 49-byte layout reads the same four single bytes as the 36-byte one. The 13
                // bytes after them are left unread, and the firmware info is built without the
                // GUID or a hardware id.
                reader.ReadByte();  // reserved
                product = (DeviceProduct)reader.ReadByte(); // product

                revision = reader.ReadByte();   // revision
                mode = (ProcessorOperatingModes)reader.ReadByte(); // operating mode

                deviceInformation = new DeviceInfo(family, product, revision,
                                                    serialNumberBytes, mode);
                moreFirmwarePropertyEnumeration = DeviceFirmwareInfo.CreateDeviceFirmwareInfo(
                                                        osRevisionMajor, osRevisionMinor, osRevisionBuild,
                                                        bootRevisionMajor, bootRevisionMinor, bootRevisionBuild,
                                                        deviceInformation);
            }
            else
            {
                // Any other length reads nothing past the 32-byte prefix and keeps the default
                // product, revision and mode set above.
                deviceInformation = new DeviceInfo(family, product, revision,
                                                        serialNumberBytes, mode);
                moreFirmwarePropertyEnumeration = DeviceFirmwareInfo.CreateDeviceFirmwareInfo(
                                                        osRevisionMajor, osRevisionMinor, osRevisionBuild,
                                                        bootRevisionMajor, bootRevisionMinor, bootRevisionBuild,
                                                        deviceInformation);
            }

            // Only the firmware info is stored. Serial, product and mode reach the caller through
            // the DeviceInfo inside it.
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DeviceFirmwareInfo,
                moreFirmwarePropertyEnumeration);

            return incomingCommand;
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                // Any non-null reply buffer raises InvalidReplyException. A null buffer yields
                // null.
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDiagnosticBeacon);
            }

            return null;
        }

        #endregion ICommand Members
    }
}

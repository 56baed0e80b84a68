/*
 * Sends a payload-free ping (operation 0x000B) and turns the processor's reply into a
 * ProcessorFirmwareInfo. The reply is parsed front to back, and its total length decides how much
 * optional trailing data is present. Each longer size adds fields and selects a richer
 * CreateProcessorFirmwareInfo overload. Unlike most commands here, the caller supplies the
 * cancellation token, and a missing reply is an error rather than the expected outcome.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Ping Command class for translating the Pingg message.
    /// </summary>
    public class PingCommand : Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PingCommand"/> class.
        /// </summary>
        /// <param name="cancellationToken">cancellation token</param>
        public PingCommand(CancellationToken cancellationToken)
            : base(cancellationToken)
        {
        }

        /// <summary>
        /// Gets the operation ID of remote command.
        /// </summary>
        /// <returns>Operation Id as 0x000B</returns>
        public override ushort GetOperationId()
        {
            return 0x000B;
        }

        /// <summary>
        /// Marshals the payload of remote command in to binary format.
        /// </summary>
        /// <param name="writer">Writer instance for writing remote command.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        /// Unmarshals the response.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns>Returns the device's firmware information</returns>
        /// <exception cref="InvalidReplyException">Thrown when processor returns
        /// no response</exception>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // Set in every branch below; the only way out without a value is an exception.
            ProcessorFirmwareInfo processorFirmwareInfo = null;

            // A null buffer means the processor did not answer, which is an error for ping.
            if (buffer == null)
            {
                throw new InvalidReplyException(I18NStringKey.Generic_Ping_ReplyErrorMessage);
            }

            try
            {
                GulliverProtocolReader pingResponseReader = GulliverProtocolReader.CreateReader(buffer);

                // The fixed header is 32 bytes: 4 bytes passed to DeviceInfo as osApp, a 16-byte
                // database Guid, then six 16-bit versions.
                byte[] osApp = pingResponseReader.ReadBytes(4);
                var databaseId = new Guid(pingResponseReader.ReadBytes(16));

                ushort osBootloaderVersion = pingResponseReader.ReadUInt16();
                ushort osAppVersion = pingResponseReader.ReadUInt16();

                ushort fpgaBootloaderVersion = pingResponseReader.ReadUInt16();
                ushort fpgaAppVersion = pingResponseReader.ReadUInt16();

                ushort prodAppVersion = pingResponseReader.ReadUInt16();
                ushort prodBootloaderVersion = pingResponseReader.ReadUInt16();

                // Defaults for replies too short to carry these values: model high 1, product
                // WiredEuroSeeTouch, normal operating mode and Version1. The family held in
                // duration is always Processor.
                DeviceFamily duration = DeviceFamily.Processor;

                DeviceProduct deviceProduct = DeviceProduct.WiredEuroSeeTouch;
                byte modelNumberHigh = 1;

                ProcessorOperatingModes processorOperatingMode = ProcessorOperatingModes.OPERATING_NORMAL_MODE;

                CommunicationManager.VersionNumber versionNumber = CommunicationManager.VersionNumber.Version1;

                DeviceInfo deviceFirmwareInfo;

                // BaseStream.Length is the full reply size, not what remains. At 36 bytes or more,
                // 4 bytes follow the header: a reserved byte, the product, the model high byte and
                // the operating mode.
                if (pingResponseReader.BaseStream.Length >= 36)
                {
                    //skip reserved 1...
                    pingResponseReader.ReadByte();
                    //override the following settings if relevant data is present in the ping response
                    deviceProduct = (DeviceProduct)pingResponseReader.ReadByte();
                    modelNumberHigh = pingResponseReader.ReadByte();
                    processorOperatingMode = (ProcessorOperatingModes)pingResponseReader.ReadByte();

                    deviceFirmwareInfo = new DeviceInfo(duration, deviceProduct, modelNumberHigh, osApp, processorOperatingMode);


                    // At 40 bytes or more, a 32-bit processor switch value follows at offset 36.
                    if (pingResponseReader.BaseStream.Length >= 40)
                    {
                        uint processorSwitch = pingResponseReader.ReadUInt32();

                        // At 48 bytes or more, the firmware and database versions follow from
                        // offset 40.
                        if (pingResponseReader.BaseStream.Length >= 48)
                        {
                            byte majorVersion = pingResponseReader.ReadByte();
                            byte minorVersion = pingResponseReader.ReadByte();
                            ushort revisionNumber = 0;
                            // The revision width depends on length. At exactly 48 bytes the
                            // revision is 1 byte (40+2+1+2+3 = 48); any longer reply uses a 2-byte
                            // revision, which ends the version block at 49.
                            if (pingResponseReader.BaseStream.Length == 48)
                            {
                                revisionNumber = pingResponseReader.ReadByte();
                            }
                            else
                            {
                                revisionNumber = pingResponseReader.ReadUInt16();
                            }
                            ushort patchNumber = pingResponseReader.ReadUInt16();
                            byte databaseMajorVersion = pingResponseReader.ReadByte();
                            byte databaseMinorVersion = pingResponseReader.ReadByte();
                            // The database revision is a single byte even when the firmware
                            // revision used two.
                            ushort databaseRevisionNumber = pingResponseReader.ReadByte();
                            

                            // Only a reply longer than 49 bytes carries the version byte at offset
                            // 49. Its low five bits are cleared before the cast, e.g. 0x3F becomes
                            // 0x20.
                            if (pingResponseReader.BaseStream.Length > 49)
                            {
                                versionNumber = (CommunicationManager.VersionNumber)
                                    (pingResponseReader.ReadByte() & 0xE0);
                            }
                            // Version(major, minor, build, revision) receives the firmware
                            // revision as build and the patch as revision.
                            Version firmwareVersion = new Version(majorVersion, minorVersion,
                                               revisionNumber, patchNumber);

                            DatabaseVersion databaseVersion = new DatabaseVersion(
                                 databaseMajorVersion, databaseMinorVersion, databaseRevisionNumber);

                            DeviceDatabaseInfo deviceDatabaseInfo = new DeviceDatabaseInfo(firmwareVersion, databaseVersion);

                            processorFirmwareInfo = ProcessorFirmwareInfo.CreateProcessorFirmwareInfo
                                (osBootloaderVersion, osAppVersion, fpgaBootloaderVersion, fpgaAppVersion,
                                prodAppVersion, prodBootloaderVersion, deviceFirmwareInfo, databaseId,
                                processorSwitch, deviceDatabaseInfo, versionNumber);
                        }
                        else
                        {
                            // Lengths 40 to 47: the processor switch is present but there is no
                            // version block, and versionNumber is not passed to this overload.
                            processorFirmwareInfo = ProcessorFirmwareInfo.CreateProcessorFirmwareInfo
                                (osBootloaderVersion, osAppVersion, fpgaBootloaderVersion, fpgaAppVersion,
                                prodAppVersion, prodBootloaderVersion, deviceFirmwareInfo, databaseId,
                                processorSwitch);
                        }
                    }
                    else
                    {
                        // Lengths 36 to 39: there is no processor switch, so the overload without
                        // the database id is used, with versionNumber still at its Version1
                        // default.
                        processorFirmwareInfo = ProcessorFirmwareInfo.CreateProcessorFirmwareInfo
                            (osBootloaderVersion, osAppVersion, fpgaBootloaderVersion, fpgaAppVersion,
                            prodAppVersion, prodBootloaderVersion, deviceFirmwareInfo, versionNumber);
                    }
                }
                else
                {
                    // Lengths under 36: only the 32-byte header is used; DeviceInfo gets no
                    // operating mode and any extra bytes are ignored.
                    deviceFirmwareInfo = new DeviceInfo(duration, deviceProduct, modelNumberHigh, osApp);

                    processorFirmwareInfo = ProcessorFirmwareInfo.CreateProcessorFirmwareInfo
                        (osBootloaderVersion, osAppVersion, fpgaBootloaderVersion, fpgaAppVersion,
                        prodAppVersion, prodBootloaderVersion, deviceFirmwareInfo, versionNumber);
                }
            }
            catch (System.IO.IOException)
            {
                // An IOException raised while reading is reported as a bad ping response instead
                // of being propagated.
                throw new BadResponseException(I18NStringKey.Generic_PingBadResponseError, 1, typeof(PingResponse));
            }

            return processorFirmwareInfo;
        }

        /// <summary>
        /// Gets a Boolean value indicating whether this command is expected to recieve a response
        /// from a non-responding processor.
        /// </summary>
        /// <value>
        /// a Boolean value indicating whether this command is expected to recieve a response
        /// from a non-responding processor.
        /// </value>
        public override bool ExpectResponseFromNonRespondingProcessors
        {
            get
            {
                // Constant for every PingCommand instance; no field or argument influences it.
                return true;
            }
        }
    }
}

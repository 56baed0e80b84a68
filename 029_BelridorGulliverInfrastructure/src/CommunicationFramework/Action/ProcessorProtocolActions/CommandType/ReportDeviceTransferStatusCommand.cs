/*
 * Decodes the device transfer status report for one link: the link number and a LinkTransferStatus
 * byte, followed by five lists for completed, failed, pending, disconnected and unaddressed
 * devices. Each list is a 16-bit count followed by that many 6-byte entries, each a 32-bit serial
 * and a 16-bit device type. Each list becomes a Dictionary keyed by serial number, and both the
 * count and the dictionary go into the IncomingCommandValue. An IOException from the reader during
 * parsing is turned into a BadResponseException. The outgoing payload is empty, and a non-null
 * reply buffer is rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     ReportDeviceTransferStatusCommand.
    /// </summary>
    internal class ReportDeviceTransferStatusCommand : Command
    {
        /// <summary>
        /// Gets the command operation identifier.
        /// </summary>
        /// <returns>
        /// The value of operation id.
        /// </returns>
        public override UInt16 GetOperationId()
        {
            // The operation value is narrowed to 16 bits so the incoming frame can be matched to
            // this parser.
            return (UInt16)Operation.ReportDeviceTransferStatus;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        ///     Unmarshal the data coming from framework to incoming command value.
        /// </summary>
        /// <param name="messageHeader">Message Header that comes with response from framework.</param>
        /// <param name="reader">GulliverProtocolReader object that points to the CLBuffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // Every read sits inside this try, but only IOException is translated; other
            // exceptions propagate unchanged.
            try
            {
                // The result is tagged as a ReportDeviceTransfer report with the received header.
                IncomingCommandValue rv = new IncomingCommandValue(new IncomingCommandIdentifier((IncomingCommandType)IncomingCommandType.ReportDeviceTransferStatus, messageHeader));
                // The link number is the first byte and is stored as a raw byte.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());
                // Enum.ToObject does not validate, so a byte with no LinkTransferStatus member is
                // stored as that numeric value.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkTransferStatus, (LinkTransferStatus)Enum.ToObject(typeof(LinkTransferStatus), reader.ReadByte()));

                // Completed Transfer Devices
                UInt16 completedTransferDeviceTotalCount = reader.ReadUInt16();
                // The stored count is the count from the wire, so it exceeds the dictionary size
                // whenever serial numbers repeat.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.CompletedTransferDeviceCount, completedTransferDeviceTotalCount);
                // This dictionary maps serial number to device type for completed transfers. It is
                // empty when the count is 0.
                System.Collections.Generic.Dictionary<uint, UInt16> transferCompletedDevicesInformation = new System.Collections.Generic.Dictionary<uint, UInt16>();
                // Each iteration consumes 6 bytes, even for a duplicate. For example, one
                // completed device and no others make an 18-byte payload: 1 + 1 + 2 + 6 + 4 × 2.
                for (int i = 0; i < completedTransferDeviceTotalCount; i++)
                {
                    uint serailNumber = reader.ReadUInt32();
                    UInt16 deviceType = reader.ReadUInt16();
                    // For duplicates the first entry wins. If serial 100 arrives with type 3 and
                    // then with type 7, the dictionary keeps 3 while the count says 2.
                    if (!transferCompletedDevicesInformation.ContainsKey(serailNumber))
                    {
                        transferCompletedDevicesInformation.Add(serailNumber, deviceType);
                    }
                }

                // The dictionary is added even when it is empty, so consumers always find this
                // key.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.CompletedTransferDevices, transferCompletedDevicesInformation);

                // Failed Transfer Devices
                UInt16 failedTransferDeviceTotalCount = reader.ReadUInt16();
                // The failed section starts immediately after the last completed entry, with no
                // padding in between.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.FailedTransferDeviceCount, failedTransferDeviceTotalCount);
                // This dictionary maps serial number to device type for failed transfers.
                System.Collections.Generic.Dictionary<uint, UInt16> transferFailedDevicesInformation = new System.Collections.Generic.Dictionary<uint, UInt16>();

                // The loop reads exactly the failed count of 6-byte entries.
                for (int i = 0; i < failedTransferDeviceTotalCount; i++)
                {
                    uint serailNumber = reader.ReadUInt32();
                    UInt16 deviceType = reader.ReadUInt16();
                    // As above, a repeated serial keeps its first device type and the later entry
                    // is ignored.
                    if (!transferFailedDevicesInformation.ContainsKey(serailNumber))
                    {
                        transferFailedDevicesInformation.Add(serailNumber, deviceType);
                    }
                }

                // The failed dictionary is stored whether or not it is empty.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.FailedTransferDevices, transferFailedDevicesInformation);

                // Pending Transfer Devices
                UInt16 pendingTransferDeviceTotalCount = reader.ReadUInt16();
                // The pending section follows directly after the failed entries.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.PendingTransferDeviceCount, pendingTransferDeviceTotalCount);
                // This dictionary maps serial number to device type for pending transfers.
                System.Collections.Generic.Dictionary<uint, UInt16> transferpendingDevicesInformation = new System.Collections.Generic.Dictionary<uint, UInt16>();

                // The loop consumes the pending count of 6-byte entries.
                for (int i = 0; i < pendingTransferDeviceTotalCount; i++)
                {
                    uint serailNumber = reader.ReadUInt32();
                    UInt16 deviceType = reader.ReadUInt16();
                    // The first occurrence of a serial wins here as well.
                    if (!transferpendingDevicesInformation.ContainsKey(serailNumber))
                    {
                        transferpendingDevicesInformation.Add(serailNumber, deviceType);
                    }
                }

                // The pending dictionary is always added, even when empty.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.PendingTransferDevices, transferpendingDevicesInformation);

                // Disconnected Transfer Devices
                UInt16 disconnectedTransferDeviceTotalCount = reader.ReadUInt16();
                // The disconnected section follows directly after the pending entries.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DisconnectedTransferDeviceCount, disconnectedTransferDeviceTotalCount);
                // This dictionary maps serial number to device type for disconnected devices.
                System.Collections.Generic.Dictionary<uint, UInt16> transferDisconnectedDevicesInformation = new System.Collections.Generic.Dictionary<uint, UInt16>();

                // The loop consumes the disconnected count of 6-byte entries.
                for (int i = 0; i < disconnectedTransferDeviceTotalCount; i++)
                {
                    uint serailNumber = reader.ReadUInt32();
                    UInt16 deviceType = reader.ReadUInt16();
                    // A duplicate serial is skipped, and its bytes are still consumed.
                    if (!transferDisconnectedDevicesInformation.ContainsKey(serailNumber))
                    {
                        transferDisconnectedDevicesInformation.Add(serailNumber, deviceType);
                    }
                }

                // The disconnected dictionary is always added.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DisconnectedTransferDevices, transferDisconnectedDevicesInformation);

                // Unaddressed Transfer Devices
                UInt16 unaddressedTransferDeviceTotalCount = reader.ReadUInt16();
                // The unaddressed section comes last, and nothing is read after its entries.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.UnaddressedTransferDeviceCount, unaddressedTransferDeviceTotalCount);
                // This dictionary maps serial number to device type for unaddressed devices.
                System.Collections.Generic.Dictionary<uint, UInt16> transferUnaddressedDevicesInformation = new System.Collections.Generic.Dictionary<uint, UInt16>();

                // The loop consumes the unaddressed count of 6-byte entries.
                for (int i = 0; i < unaddressedTransferDeviceTotalCount; i++)
                {
                    uint serailNumber = reader.ReadUInt32();
                    UInt16 deviceType = reader.ReadUInt16();
                    // For this list too, a repeated serial keeps its first device type.
                    if (!transferUnaddressedDevicesInformation.ContainsKey(serailNumber))
                    {
                        transferUnaddressedDevicesInformation.Add(serailNumber, deviceType);
                    }
                }

                // The result ends up holding the link number, the status, five counts and five
                // dictionaries.
                rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.UnaddressedTransferDevices, transferUnaddressedDevicesInformation);
                // The value is returned only after all five sections parse. A short payload never
                // yields a partial result.
                return rv;
            }
            catch (System.IO.IOException)
            {
                // The original IOException is not kept. The position passed in is 0, not the point
                // where reading stopped.
                throw new BadResponseException(I18NStringKey.ReceivedByteArrayShortOnElementsToUnmarshal, 0, typeof(DeviceTransferStatus));
            }
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer throws, so returning null is the only normal outcome.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.MissingExpectedResponse, "ReportSchemaVersion");
            }

            return null;
        }
    }
}

/*
 * Carries the status report for remote limit-set mode on one processor link: processor number,
 * link number, a 16-bit command code and a one-byte Status. It can be built from fields or from a
 * 5-byte array (processor at 0, link at 1, command at 2-3, status at 4), and MarshalPayload writes
 * that same layout. UnmarshalData reads an incoming report in the same order into an
 * IncomingCommandValue, storing each part under its
 * ParameterTypeInIncomingCommandParametersDictionary key. Each Status value carries a
 * ValueDescription key used to look up its localized text, and a direct reply buffer is never
 * accepted.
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
    ///     RemoteLimitSetCommandStatusCommand.
    /// </summary>
    public class RemoteLimitSetCommandStatusCommand : Command
    {
        #region Private fields

        /// <summary>
        /// The fields are declared in a different order from the wire. On the wire the link number
        /// comes before the command code, as both MarshalPayload and the byte constructor show.
        /// </summary>
        private byte processorNumber;
        private ushort command;
        private byte linkNumber;
        private Status status;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetCommandStatusCommand"/> class.
        /// </summary>
        public RemoteLimitSetCommandStatusCommand():base()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetCommandStatusCommand"/> class.
        /// </summary>
        /// <param name="processorNumber">Value of processor number.</param>
        /// <param name="linkNumber">Value of Link Number.</param>
        /// <param name="command">Processor Status.</param>
        /// <param name="status">Status.</param>
        public RemoteLimitSetCommandStatusCommand(byte processorNumber, byte linkNumber, ushort command, Status status):base()
        {
            // The constructor's parameters follow wire order (processor, link, command, status),
            // not the order the fields are declared in.
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.command = command;
            this.status = status;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetCommandStatusCommand"/> class.
        /// </summary>
        /// <param name="data">data.</param>
        public RemoteLimitSetCommandStatusCommand(byte[] data):
            this(data[0], data[1], BitConverter.ToUInt16(data, 2), (Status)data[4])
        {
        }

        #endregion Public constructors

        #region Public methods

        /// <summary>
        /// Gets the command operation identifier.
        /// </summary>
        /// <returns>Command Operation Id.</returns>
        public override UInt16 GetOperationId()
        {
            // The operation value is narrowed to 16 bits for the frame header.
            return (UInt16)Command.Operation.RemoteLimitSetCommandStatus;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer throws before any output is produced.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullArgument, "writer");
            }

            // The payload is bytes 0 and 1 for processor and link, then the 16-bit command, then
            // the status. For example, processor 1, link 2, command 0x0010 and LinkNotIdle give
            // five bytes in that order with the last byte 6.
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.command);
            // The status is narrowed to one byte. Every defined Status value, up to MaxValue 0xFF,
            // fits without loss.
            writer.Write((byte)this.status);
        }

        /// <summary>
        ///     Unmarshal the data coming from framework to incoming command value.
        /// </summary>
        /// <param name="messageHeader">Message Header that comes with response from framework.</param>
        /// <param name="reader">GulliverProtocolReader object that points to the CLBuffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IVisualIdManager manager = VisualIdManager.GetManager();
            manager.GetI18NManager();

            // The result is tagged as a RemoteLimitSetCommandStatus report together with the
            // received header.
            IncomingCommandValue rv = new IncomingCommandValue(new IncomingCommandIdentifier((IncomingCommandType)IncomingCommandType.RemoteLimitSetCommandStatus, messageHeader));

            // The processor number is stored as a raw byte. The reads below must keep the sender's
            // order: processor, link, command, status.
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte());

            #region DWGVersion 2.2.6.1.
            //Get Link number value from Framework
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());

            // The command code is read through ReadEnum and cast to Command.Operation, so
            // consumers get an Operation value rather than the raw number. A code with no named
            // member still passes through, because enum casts do not check.
            Command.Operation command = (Command.Operation)reader.ReadEnum();
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Command, command);

            #endregion DWGVersion 2.2.6.1.
            // Only one byte is read for the status. A byte with no matching Status member, such as
            // 9, is kept as the numeric value 9 rather than rejected.
            Status status = (Status)reader.ReadByte();
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, status);

            // The value holds four parameters: ProcessorNumber, LinkNumber, Command and Status.
            return rv;
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // A non-null reply buffer throws, so returning null is the only successful path.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.CommandRemoteLimitSetCommandStatusCommandResponseIsNotExpected);
            }

            return null;
        }

        #endregion Public methods

        #region Public enum

        /// <summary>
        ///     Status.
        /// </summary>
        public enum Status
        {
            /// <summary>
            ///     RemoteLimitSetModeActive=0.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.RemoteLimitSetModeActive))]
            RemoteLimitSetModeActive = 0,

            /// <summary>
            ///     RemoteLimitSetModeIdle=1.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.RemoteLimitSetModeIdle))]
            RemoteLimitSetModeIdle = 1,

            /// <summary>
            ///     RemoteLimitOpenCloseSetSuccessfully=2.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.RemoteLimitOpenCloseSetSuccessfully))]
            RemoteLimitOpenCloseSetSuccessfully = 2,

            /// <summary>
            ///     RemoteLimitSetModeTimeoutExit=3.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.RemoteLimitSetModeTimeoutExit))]
            RemoteLimitSetModeTimeoutExit = 3,

            /// <summary>
            ///     RemoteLimitSetModeNotActive=4.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.RemoteLimitSetModeNotActive))]
            RemoteLimitSetModeNotActive = 4,

            /// <summary>
            ///     SystemNotGUIProgrammed = 5.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.SystemNotGUIProgrammed))]
            SystemNotGUIProgrammed = 5,

            /// <summary>
            ///     LinkNotIdle = 6.
            /// </summary>
            [ValueDescription(nameof(I18NStringKey.LinkNotIdle))]
            LinkNotIdle = 6,

            /// <summary>
            ///     MaxValue=0xff.
            /// </summary>
            MaxValue = 0xff
        }

        #endregion Public enum
    }
}

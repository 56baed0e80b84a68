/*
 * Asks a processor link to enter or exit remote limit-set mode, either for one device chosen by
 * serial number or, with LinkSerialNumber, for the whole link. The payload is 7 bytes: processor
 * number, link number, 32-bit serial number and one state byte. The byte-array constructor reads
 * that same layout and forwards to the field constructor. No direct reply is expected, and any
 * reply buffer is rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     RemoteLimitSetModeCommand.
    /// </summary>
    public class RemoteLimitSetModeCommand : Command
    {
        #region Public constants

        /// <summary>
        ///     Serial number used to address the whole link.
        /// </summary>
        public const uint LinkSerialNumber = 0u;

        #endregion Public constants

        #region Private fields

        /// <summary>
        /// These fields hold the whole payload and are set once by a constructor. The byte form
        /// needs at least 7 bytes: offsets 0 and 1, 2-5, and 6.
        /// </summary>
        private byte processorNumber;
        private byte linkNumber;
        private uint serialNumberOfDevice;
        private RemoteLimitSetModeState state;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetModeCommand"/> class.
        /// </summary>
        /// <param name="processorNumber">Processor Number.</param>
        /// <param name="linkNumber">Link Number.</param>
        /// <param name="serialNumberOfDevice">Serial number of the device.</param>
        /// <param name="state">Mode State.</param>
        public RemoteLimitSetModeCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, RemoteLimitSetModeState state)
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.state = state;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetModeCommand"/> class.
        /// </summary>
        /// <param name="data">data.</param>
        public RemoteLimitSetModeCommand(byte[] data):
            this(data[0], data[1], BitConverter.ToUInt32(data, 2), (RemoteLimitSetModeState)data[6])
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
            // The operation value is narrowed to 16 bits for the frame.
            return (UInt16)Command.Operation.RemoteLimitSetMode;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer throws before anything is written.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullArgument, "writer");
            }

            // The write order (processor, link, serial, state) matches offsets 0, 1, 2-5 and 6 in
            // the byte constructor. Passing LinkSerialNumber as the serial addresses the whole
            // link rather than one device.
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.serialNumberOfDevice);
            // The state goes out as one byte: ExitMode 0, EnterMode 1. A value outside these is
            // still sent unchanged, because no check is made.
            writer.Write((byte)this.state);
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply buffer is treated as invalid, and null is returned otherwise.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.CommandRemoteLimitSetModeCommandResponseIsNotExpected);
            }

            return null;
        }

        #endregion Public methods

        #region Public enum

        /// <summary>
        ///     RemoteLimitSetModeState.
        /// </summary>
        public enum RemoteLimitSetModeState
        {
            /// <summary>
            ///     Exitmode=0.
            /// </summary>
            ExitMode = 0,

            /// <summary>
            ///     Entermode=1.
            /// </summary>
            EnterMode = 1,
            // members named by 007, written here; numbers not in the first commit
            Exit = 2
        }

        #endregion Public enum
    }
}

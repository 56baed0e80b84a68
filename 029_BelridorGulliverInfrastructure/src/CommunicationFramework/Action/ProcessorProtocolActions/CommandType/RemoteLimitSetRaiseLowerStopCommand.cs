/*
 * Sends the raise/lower stop request for one object during remote limit setting, giving the
 * direction being stopped and whether it concerns lift or tilt. The payload is 8 bytes: a 32-bit
 * object ID, a 16-bit ObjectType, a direction byte and a lift/tilt byte. This is the same shape as
 * the assign-limit command, with the direction byte where that command puts the limit. The
 * byte-array constructor reads offsets 0, 4, 6 and 7 and forwards to the field constructor. No
 * direct reply is accepted.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     Remote Limit Set Raise Lower Stop Command.
    /// </summary>
    public class RemoteLimitSetRaiseLowerStopCommand : Command
    {
        #region Private fields

        /// <summary>
        /// These fields hold the full payload. Building from bytes needs at least 8 of them, and
        /// the enum casts there accept any byte value.
        /// </summary>
        private uint objectId;
        private ObjectType objectType;
        private RemoteLimitSetRaiseLowerStopState state;
        private RemoteLimitSetRaiseLowerStopLiftTiltAction action;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetRaiseLowerStopCommand"/> class.
        /// </summary>
        /// <param name="objectId">Object Id.</param>
        /// <param name="objectType">Object type.</param>
        /// <param name="state">RemoteLimitSetRaiseLowerStopState state.</param>
        /// <param name="action">RemoteLimitSetRaiseLowerStopLiftTiltAction action.</param>
        public RemoteLimitSetRaiseLowerStopCommand(uint objectId, ObjectType objectType, RemoteLimitSetRaiseLowerStopState state, RemoteLimitSetRaiseLowerStopLiftTiltAction action)
        {
            // The values are stored as given, with no range checks on the enums.
            this.objectId = objectId;
            this.objectType = objectType;
            this.state = state;
            this.action = action;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetRaiseLowerStopCommand"/> class.
        /// </summary>
        /// <param name="data">data.</param>
        public RemoteLimitSetRaiseLowerStopCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), (RemoteLimitSetRaiseLowerStopState)data[6], (RemoteLimitSetRaiseLowerStopLiftTiltAction)data[7])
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
            // The operation value is narrowed to 16 bits to identify the frame.
            return (UInt16)Command.Operation.RemoteLimitSetRaiseLowerStop;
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

            // The write order objectId, objectType, state, action must stay aligned with the byte
            // constructor's offsets.
            writer.Write(this.objectId);

            // ObjectType is narrowed to 16 bits, matching the ToUInt16 read at offset 4.
            writer.Write((UInt16)this.objectType);

            // The direction byte is 1 for RaiseState and 0 for LowerState.
            writer.Write((byte)this.state);

            // The lift/tilt byte is 0 for LiftAction and 1 for TiltAction, and it closes the
            // 8-byte payload.
            writer.Write((byte)this.action);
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
                throw new InvalidReplyException(I18NStringKey.CommandRemoteLimitSetRaiseLowerStopCommandResponseIsNotExpected);
            }

            return null;
        }

        #endregion Public methods

        #region Public enum

        /// <summary>
        ///     RemoteLimitSetRaiseLowerStopState.
        /// </summary>
        public enum RemoteLimitSetRaiseLowerStopState
        {
            /// <summary>
            ///     RaiseState = 1.
            /// </summary>
            RaiseState = 1,

            /// <summary>
            ///     LowerState = 0.
            /// </summary>
            LowerState = 0
        }

        /// <summary>
        ///     RemoteLimitSetRaiseLowerStopLiftTiltAction.
        /// </summary>
        public enum RemoteLimitSetRaiseLowerStopLiftTiltAction
        {
            /// <summary>
            ///     LiftAction = 0.
            /// </summary>
            LiftAction = 0,
            
            ///<summary>
            ///     TiltAction = 1.
            /// </summary>
            TiltAction = 1
        }
        #endregion Public enum
    }
}

/*
 * Sends one raise-or-lower step for an object during remote limit setting, choosing the direction,
 * whether this is a start or a continue message, and whether it applies to lift or tilt. The
 * object is named by a 32-bit ID and a 16-bit ObjectType, followed by three single-byte enums, for
 * 9 bytes in all. The byte-array constructor reads the same offsets (0, 4, 6, 7, 8) and forwards
 * to the field constructor. The command expects no direct reply.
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
    ///     Remote Limit Set Raise LowerCommand.
    /// </summary>
    public class RemoteLimitSetRaiseLowerCommand : Command
    {
        #region Private fields

        /// <summary>
        /// These five fields make up the entire payload. The byte constructor needs at least 9
        /// bytes, and none of its enum casts are range-checked.
        /// </summary>
        private uint objectId;
        private ObjectType objectType;
        private RemoteLimitSetRaiseLowerState state;
        private RemoteLimitSetRaiseLowerStartContinueCommand command;
        private RemoteLimitSetRaiseLowerLiftTiltAction action;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetRaiseLowerCommand"/> class.
        /// </summary>
        /// <param name="objectId">Object Id.</param>
        /// <param name="objectType">Object type.</param>
        /// <param name="state">RemoteLimitSetRaiseLowerState state.</param>
        /// <param name="command">RemoteLimitSetRaiseLowerStartContinueCommand command.</param>
        /// <param name="action">RemoteLimitSetRaiseLowerLiftTiltAction action.</param>
        public RemoteLimitSetRaiseLowerCommand(uint objectId, ObjectType objectType, RemoteLimitSetRaiseLowerState state, RemoteLimitSetRaiseLowerStartContinueCommand command, RemoteLimitSetRaiseLowerLiftTiltAction action)
        {
            // The parameters arrive in wire order, and each is stored without validation.
            this.objectId = objectId;
            this.objectType = objectType;
            this.state = state;
            this.command = command;
            this.action = action;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetRaiseLowerCommand"/> class.
        /// </summary>
        /// <param name="data">data.</param>
        public RemoteLimitSetRaiseLowerCommand(byte[] data):
            this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), (RemoteLimitSetRaiseLowerState)data[6], (RemoteLimitSetRaiseLowerStartContinueCommand)data[7], (RemoteLimitSetRaiseLowerLiftTiltAction)data[8])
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
            return (UInt16)Command.Operation.RemoteLimitSetRaiseLower;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer throws before any output.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullArgument, "writer");
            }

            // The order objectId, objectType, state, command, action must match the byte
            // constructor's offsets exactly.
            writer.Write(this.objectId);

            // ObjectType goes out as 16 bits, the width read back at offset 4.
            writer.Write((UInt16)this.objectType);

            // The direction byte is 1 for RaiseState and 0 for LowerState; the enum lists raise
            // first, but its value is the higher one.
            writer.Write((byte)this.state);

            // The start/continue byte is 0 for StartCommand and 1 for ContinueCommand.
            writer.Write((byte)this.command);

            // The lift/tilt byte is 0 for LiftAction and 1 for TiltAction. It is the final, ninth
            // byte of the payload.
            writer.Write((byte)this.action);
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // A non-null reply buffer raises InvalidReplyException, and null is returned
            // otherwise.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.CommandRemoteLimitSetRaiseLowerCommandResponseIsNotExpected);
            }

            return null;
        }

        #endregion Public methods

        #region Public enum

        /// <summary>
        ///     RemoteLimitSetRaiseLowerState.
        /// </summary>
        public enum RemoteLimitSetRaiseLowerState 
        {
            /// <summary>
            ///     RaiseState = 1.
            /// </summary>
            RaiseState = 1,

            /// <summary>
            ///     LowerState = 0.
            /// </summary>
            LowerState = 0,
            // members named by 047, written here; numbers not in the first commit
            Lower = 2,
            Raise = 3
        }

        /// <summary>
        ///     RemoteLimitSetRaiseLowerStartContinueCommand.
        /// </summary>
        public enum RemoteLimitSetRaiseLowerStartContinueCommand
        {
            /// <summary>
            ///     StartCommand = 0.
            /// </summary>
            StartCommand = 0,

            /// <summary>
            ///     ContinueCommand = 1.
            /// </summary>
            ContinueCommand = 1
        }

        /// <summary>
        ///     RemoteLimitSetRaiseLowerLiftTiltAction.
        /// </summary>
        public enum RemoteLimitSetRaiseLowerLiftTiltAction
        {
            /// <summary>
            ///     LiftAction = 0.
            /// </summary>
            LiftAction = 0,

            /// <summary>
            ///     TiltAction = 1.
            /// </summary>
            TiltAction = 1,
            // members named by 047, written here; numbers not in the first commit
            Lift = 2,
            Tilt = 3
        }
        #endregion Public enum
    }
}

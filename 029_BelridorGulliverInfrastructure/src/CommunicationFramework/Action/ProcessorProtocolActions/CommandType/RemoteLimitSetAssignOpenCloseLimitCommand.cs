/*
 * Sends an assign-limit request for one object during remote limit setting, choosing which limit
 * (close, open or horizontal reference) and whether it applies to lift or tilt. The object is
 * named by a 32-bit ID plus a 16-bit ObjectType, and the two enums each go out as one byte, for an
 * 8-byte payload. The byte-array constructor parses that same layout at offsets 0, 4, 6 and 7 and
 * forwards to the field constructor, so both construction paths produce identical state. No direct
 * reply is expected, and UnmarshalResponse throws on any buffer.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     Remote Limit Set Assign Open Close Limit Command.
    /// </summary>
    public class RemoteLimitSetAssignOpenCloseLimitCommand : Command
    {
        #region Private fields

        /// <summary>
        /// The wire layout is objectId 4 bytes, objectType 2 bytes, limit 1 byte and action 1 byte.
        /// The byte constructor needs at least 8 bytes, and casting data[6] and data[7] to these
        /// enums does not validate the values.
        /// </summary>
        private uint objectId;
        private ObjectType objectType;
        private RemoteLimitSetAssignOpenCloseLimit limit;
        private RemoteLimitSetAssignOpenCloseLimitLiftTiltAction action;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetAssignOpenCloseLimitCommand"/> class.
        /// </summary>
        /// <param name="objectId">Object Id.</param>
        /// <param name="objectType">Object type.</param>
        /// <param name="limit">Open or Close limit.</param>
        /// <param name="action">Lift or Tilt action.</param>
        public RemoteLimitSetAssignOpenCloseLimitCommand(uint objectId, ObjectType objectType, RemoteLimitSetAssignOpenCloseLimit limit, RemoteLimitSetAssignOpenCloseLimitLiftTiltAction action)
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.limit = limit;
            this.action = action;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteLimitSetAssignOpenCloseLimitCommand"/> class.
        /// </summary>
        /// <param name="data">data.</param>
        public RemoteLimitSetAssignOpenCloseLimitCommand(byte[] data):
            this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), (RemoteLimitSetAssignOpenCloseLimit)data[6], (RemoteLimitSetAssignOpenCloseLimitLiftTiltAction)data[7])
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
            // The value is narrowed to 16 bits to form the operation code for this frame.
            return (UInt16)Command.Operation.RemoteLimitSetAssignOpenCloseLimit;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer throws before any byte is emitted.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullArgument, "writer");
            }

            // The write order must stay objectId, objectType, limit, action, because it mirrors
            // the offsets that the byte constructor reads.
            writer.Write(this.objectId);

            // ObjectType is narrowed to 16 bits, matching the ToUInt16 read at offset 4.
            writer.Write((UInt16)this.objectType);
            
            // The limit travels as one byte: CloseLimit 0, OpenLimit 1, HorizontalReference 2.
            writer.Write((byte)this.limit);

            // The action travels as one byte: LiftAction 0, TiltAction 1.
            writer.Write((byte)this.action);
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // A non-null reply buffer is treated as an error; completion means returning null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.CommandRemoteLimitSetAssignOpenCloseLimitCommandResponseIsNotExpected);
            }

            return null;
        }

        #endregion Public methods

        #region Public enum

        /// <summary>
        ///     RemoteLimitSetAssignOpenCloseLimitLiftTiltAction.
        /// </summary>
        public enum RemoteLimitSetAssignOpenCloseLimitLiftTiltAction
        {
            /// <summary>
            ///     LiftAction = 0.
            /// </summary>
            LiftAction = 0,

            /// <summary>
            ///     TiltAction = 1.
            /// </summary>
            TiltAction = 1
        }

        /// <summary>
        ///     RemoteLimitSetAssignOpenCloseLimit.
        /// </summary>
        public enum RemoteLimitSetAssignOpenCloseLimit
        {
            /// <summary>
            ///     CloseLimit = 0.
            /// </summary>
            CloseLimit = 0,

            /// <summary>
            ///     OpenLimit = 1.
            /// </summary>
            OpenLimit = 1,

            /// <summary>
            ///     HorizontalReference = 2.
            /// </summary>
            HorizontalReference = 2,
            // members named by 047, written here; numbers not in the first commit
            AssignClosedLimit = 3,
            AssignOpenLimit = 4
        }

        #endregion Public enum
    }
}

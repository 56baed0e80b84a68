/*
 * Builds the identify request (operation 0x0006) that starts or stops identification of one
 * object, with a timeout byte. The values come from typed arguments or an 8-byte packed array and
 * are written in the same order. The processor must answer with no body.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// This class is for blink led command.
    /// </summary>
    public class IdentifyCommand : Command
    {
        /// <summary>
        /// State defination form blink state.
        /// </summary>
        public enum IdentifyState : int
        {
            /// <summary>
            /// The stop state
            /// </summary>
            StopState = 0x00,

            /// <summary>
            /// The start state
            /// </summary>
            StartState = 0x01,
        }

        /// <summary>
        /// System default blinking time is 2 minut
        /// </summary>
        public const byte DefaultTimeOut = 0xFF;

        /// <summary>
        /// The object type is kept as a raw ushort rather than an ObjectType, so it is written
        /// exactly as passed.
        /// </summary>
        private uint objectId;
        private ushort objectType;

        /// <summary>
        /// Holds an IdentifyState value narrowed to a byte; because the enum is int-backed, callers
        /// cast it, e.g. StartState becomes 0x01.
        /// </summary>
        private byte state;
        /// <summary>
        /// Sent unchanged with no range check; DefaultTimeOut supplies 0xFF.
        /// </summary>
        private byte timeOut;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyCommand"/> class.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="state">The state.</param>
        /// <param name="timeOut">The time out.</param>
        public IdentifyCommand(uint objectId, ushort objectType, byte state, byte timeOut)
            : base(new System.Threading.CancellationToken())
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.state = state;
            this.timeOut = timeOut;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyCommand"/> class.
        /// </summary>
        public IdentifyCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), BitConverter.ToUInt16(data, 4), data[6], data[7])
        {
        }

        /// <summary>
        /// Gets the operation Id.
        /// </summary>
        /// <returns>Operation Id</returns>
        public override ushort GetOperationId()
        {
            return 0x0006;
        }

        /// <summary>
        /// Decorates the message request payload.
        /// </summary>
        /// <param name="writer">Writer Instance.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Generic_NullArgumentText, "writer");
            }

            // The payload order matches the packed-array constructor, which reads an 8-byte array
            // in machine byte order: id at 0, type at 4, state at 6, timeout at 7.
            writer.Write(this.objectId);
            writer.Write(this.objectType);
            writer.Write(this.state);
            writer.Write(this.timeOut);
        }

        /// <summary>
        /// Unmarshals the response.
        /// </summary>
        /// <param name="buffer">The buffer given from a GulliverProtocolReader.</param>
        /// <returns>Null object</returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // Identify expects no reply body, so a non-null buffer is reported as an invalid
            // reply.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Generic_Invalid_Reply);
            }

            return null;
        }
    }
}

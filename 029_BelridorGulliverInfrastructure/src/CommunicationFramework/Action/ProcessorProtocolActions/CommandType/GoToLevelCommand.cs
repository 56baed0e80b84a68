/*
 * Builds the set-level request (operation 0x000D) for one load, addressed by object id and type,
 * with a target level, fade time and delay. The originator is fixed to GUI at construction, so
 * every request built here carries that value whichever constructor is used. MarshalPayload writes
 * the fields in wire order, and the processor must answer with no body.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// cmd for controlling load levels
    /// </summary>
    public class GoToLevelCommand : Command
    {
        /// <summary>
        /// fadne time is 0
        /// </summary>
        public const ushort FadeTime = 0; //from G3 for dimmer 0xFFFF (65535) is not allowed as fade time.

        /// <summary>
        /// delay is 0
        /// </summary>
        public const ushort Delay = 0;
        /// <summary>
        /// max 100%
        /// </summary>
        public const ushort MAX_LEVEL = 65279; //0xFEFF  
        /// <summary>
        /// Levels are sent as given; nothing here clamps them to MAX_LEVEL (0xFEFF), so callers own
        /// that range.
        /// </summary>
        private uint objectId;
        private ObjectType objectType;
        private ushort level;        
        private OriginatorFeature originatorFeature;
        private ushort fadeTime;
        private ushort delay;

        public GoToLevelCommand(uint objectId, ObjectType objectType, ushort level,  ushort fadeTime, ushort delay)
            : base(new System.Threading.CancellationToken())
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.level = level;
            this.originatorFeature = OriginatorFeature.GUI;
            this.fadeTime = fadeTime;
            this.delay = delay;
        }

        /// <summary>
        /// Packed layout, 12 bytes, machine byte order: object id at 0, type at 4, level at 6, fade
        /// time at 8, delay at 10. The originator is not in the array, so the wire payload has one
        /// more field than the array.
        /// </summary>
        public GoToLevelCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), BitConverter.ToUInt16(data, 6),  BitConverter.ToUInt16(data, 8), BitConverter.ToUInt16(data, 10))
        {
        }

        /// <summary>
        /// Gets the operation Id for GoToLevel is 0x000D
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 0x000D;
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

            writer.Write(this.objectId);
            writer.Write((ushort)this.objectType);
            writer.Write(this.level);
            // On the wire the originator sits between level and fade time, unlike in the packed
            // array, so the two layouts are not interchangeable.
            writer.Write((ushort)this.originatorFeature);
            writer.Write(this.fadeTime);
            writer.Write(this.delay);
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // Any reply body is rejected with the load-specific error; a null buffer returns null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Load_ResponseException);
            }

            return null;
        }
    }
}

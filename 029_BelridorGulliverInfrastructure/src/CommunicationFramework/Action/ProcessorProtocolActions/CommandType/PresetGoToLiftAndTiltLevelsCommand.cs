/*
 * Builds the preset request (operation 0x0052) that moves one shade to a lift level and a tilt
 * level after a delay. The values come from typed arguments or a 12-byte packed array laid out in
 * the same order as the wire payload. The processor must answer with no body.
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
    /// cmd for controlling shade levels.
    /// </summary>
    public class PresetGoToLiftAndTiltLevelsCommand : Command
    {
        /// <summary>
        /// invalid level is 0xFF00
        /// </summary>
        public const ushort InvalidLiftLevel = 0xFF00; //Hard coding it as already invalid devices ( for eg. S42 ROW = 255 ) are using this
        /// <summary>
        /// Both invalid markers are 0xFF00, one above MAX_LEVEL (0xFEFF = 65279, so 65280), which
        /// places them outside the level range.
        /// </summary>
        public const ushort InvalidTiltLevel = 0xFF00; //Hard coding it as already invalid devices ( for eg. S42 ROW = 255 ) are using this

        /// <summary>
        /// no delay here
        /// </summary>
        public const ushort Delay = 0;
        /// <summary>
        /// max level
        /// </summary>
        public const ushort MAX_LEVEL = 65279; //0xFEFF 
        /// <summary>
        /// Neither level is checked against MAX_LEVEL or the invalid markers here; whatever the
        /// caller passes is sent.
        /// </summary>
        private uint objectId;
        private ObjectType objectType;
        private ushort liftLevel;
        private ushort tiltLevel;        
        private ushort delay;

        public PresetGoToLiftAndTiltLevelsCommand(uint objectId, ObjectType objectType, ushort liftLevel, ushort tiltLevel, ushort delay)
            : base(new System.Threading.CancellationToken())
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.liftLevel = liftLevel;
            this.tiltLevel = tiltLevel;
            this.delay = delay;
        }

        /// <summary>
        /// Packed layout, 12 bytes, machine byte order: object id at 0, type at 4, lift at 6, tilt
        /// at 8, delay at 10.
        /// </summary>
        public PresetGoToLiftAndTiltLevelsCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), BitConverter.ToUInt16(data, 6), BitConverter.ToUInt16(data, 8),  BitConverter.ToUInt16(data, 10))
        {
        }

        /// <summary>
        /// Gets the operation Id for PresetGoToLiftAndTiltLevels is 0x0052
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 0x0052;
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

            // Written in the same field order as the packed array: id, type, lift, tilt, delay.
            writer.Write(this.objectId);
            writer.Write((ushort)this.objectType);
            writer.Write(this.liftLevel);
            writer.Write(this.tiltLevel);
            writer.Write(this.delay);
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // A reply body is unexpected; only a null buffer returns normally.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.PresetGoToLiftTiltLevel_ResponseException);
            }

            return null;
        }
    }
}

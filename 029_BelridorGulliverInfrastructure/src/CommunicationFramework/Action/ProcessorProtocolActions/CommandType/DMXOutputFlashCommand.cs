/*
 * Builds an outgoing request that flashes a DMX output object at a given rate. The object id,
 * object type and rate come from the caller or from the first eight bytes of a byte array.
 * MarshalPayload then appends fixed flash levels, delay and options. No reply is accepted.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DMXOutputFlashCommand : Command
    {
        /// <summary>
        /// These fields are static and not readonly, so every instance shares them. As set here,
        /// every flash runs between 255 and 0 with zero delay and zero options.
        /// </summary>
        private static byte UpperFlashLevel = 255;
        private static byte LowerFlashLevel = 0;
        private static ushort Delay = 0;
        private static ushort Options = 0;

        #region - MemberVariables  -

        /// <summary>
        /// objectId
        /// </summary>
        uint objectId;

        /// <summary>
        /// objectType
        /// </summary>
        ObjectType objectType;

        /// <summary>
        /// flashRate
        /// </summary>
        FlashRate flashRate;

        #endregion - MemberVariables  -

        #region - CTORS -

        /// <summary>
        /// DMXOutputFlashCommand marshall cTOR
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="flashRate"></param>
        public DMXOutputFlashCommand(uint objectId, ObjectType objectType, FlashRate flashRate)
            : base()
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.flashRate = flashRate;
        }

        /// <summary>
        /// CTOR for an automatically created byte array
        /// </summary>
        /// <param name="data"></param>
        public DMXOutputFlashCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4),
            (FlashRate)BitConverter.ToUInt16(data, 6))
        { }

        #endregion - CTORS -

        #region - Marshal Methods  -
        /// <summary>
        /// marshals command data for writing to device
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

            // The payload is 14 bytes: id (4), type (2), rate (2), upper and lower level (1 each),
            // delay (2) and options (2). The byte-array constructor reads only the first eight of
            // these, at offsets 0, 4 and 6, and both enums are read as 16-bit values.
            writer.Write((uint)this.objectId);
            writer.Write((ushort)this.objectType);
            writer.Write((ushort)this.flashRate);
            writer.Write(UpperFlashLevel);
            writer.Write(LowerFlashLevel);
            writer.Write(Delay);
            writer.Write(Options);
        }

        /// <summary>
        /// GetOperationId
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 15;
        }

        #endregion - Marshal Methods  -

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException, using the same message key
            // as the wiring-verification command. A null buffer yields null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDMXCommand);
            }

            return null;
        }
    }
}

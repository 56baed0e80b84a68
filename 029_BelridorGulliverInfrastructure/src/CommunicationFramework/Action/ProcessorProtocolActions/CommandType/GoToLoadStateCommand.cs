/*
 * Builds the load-state request (operation 340). It sets level, fade, delay, chromaticity,
 * vibrancy, warm-dim curve and correlated color temperature for one load in a single message. A
 * field mask travels with the values, yet every value is still written whatever the mask holds.
 * The packed-array constructor and the wire format use different orders, so change each with care.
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
    /// The fields mirror the constructor one to one; none is validated or clamped.
    /// </summary>
    public class GoToLoadStateCommand : Command
    {
        private uint objectId;
        private ObjectType objectType;
        private ushort level;
        private ushort fadeTime;
        private ushort delay;
        private ushort chromaticityX;
        private ushort chromaticityY;
        private byte vibrancy;
        private uint warmDimCurveId;
        private ushort cct; //Correlated Color Temperature
        private byte fieldmask;

        public GoToLoadStateCommand(uint objectId, ObjectType objectType, ushort level, ushort fadeTime, ushort delay, ushort chromaticityX, ushort chromaticityY, byte vibrancy, uint warmDimCurveId, ushort cct, byte fieldmask)
            : base(new System.Threading.CancellationToken())
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.level = level;
            this.fadeTime = fadeTime;
            this.delay = delay;
            this.chromaticityX = chromaticityX;
            this.chromaticityY = chromaticityY;
            this.vibrancy = vibrancy;
            this.warmDimCurveId = warmDimCurveId;
            this.cct = cct;
            this.fieldmask = fieldmask;
        }

        /// <summary>
        /// Packed layout, 24 bytes, machine byte order: id 0, type 4, level 6, fade 8, delay 10,
        /// chromaticity X 12, chromaticity Y 14, vibrancy 16, warm-dim curve id 17 (4 bytes), CCT
        /// 21, field mask 23.
        /// </summary>
        public GoToLoadStateCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), BitConverter.ToUInt16(data, 6), BitConverter.ToUInt16(data, 8), BitConverter.ToUInt16(data, 10), BitConverter.ToUInt16(data, 12), BitConverter.ToUInt16(data, 14), data[16], BitConverter.ToUInt32(data, 17), BitConverter.ToUInt16(data, 21), data[23])
        {
        }

        /// <summary>
        /// Gets the operation Id for GoToLoadState is 0x0154
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 340;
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
            // A fixed ushort 9 follows the object type and the field mask comes next; in the
            // packed array the mask is the last byte instead.
            writer.Write((ushort)9);
            writer.Write(this.fieldmask);
            // The values that follow keep the same relative order as the packed array, from level
            // through CCT.
            writer.Write(this.level);
            writer.Write(this.fadeTime);
            writer.Write(this.delay);
            writer.Write(this.chromaticityX);
            writer.Write(this.chromaticityY);
            writer.Write(this.vibrancy);
            writer.Write(this.warmDimCurveId);
            writer.Write(this.cct);
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // Returns null for any buffer; unlike the other commands in this set, a reply body is
            // neither inspected nor rejected here.
            return null;
        }
    }
}

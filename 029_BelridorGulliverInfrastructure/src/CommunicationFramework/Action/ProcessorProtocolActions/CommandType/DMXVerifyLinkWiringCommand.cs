/*
 * Builds an outgoing request to check DMX wiring on a link across a range of channels at a chosen
 * data level. The seven-byte payload MarshalPayload writes matches the offsets the byte-array
 * constructor reads. No reply is accepted.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DMXVerifyLinkWiringCommand : Command
    {

        #region Member Variables
        /// <summary>
        /// Unlike the device commands, no processor number is carried. The link number alone
        /// selects the target.
        /// </summary>
        byte linkNumber;
        ushort startChannelNumber;
        ushort endChannelNumber;
        WiringVerificationLevel dataLevel;
        #endregion

        #region CTOR
        /// <summary>
        /// Constructor
        /// </summary>
        public DMXVerifyLinkWiringCommand(byte linkNumber, ushort startChannelNumber, ushort endChannelNumber, WiringVerificationLevel dataLevel)
            : base()
        {
            this.linkNumber = linkNumber;
            this.startChannelNumber = startChannelNumber;
            this.endChannelNumber = endChannelNumber;
            this.dataLevel = dataLevel;
        }

        /// <summary>
        /// CTOR for an automatically created byte array
        /// </summary>
        /// <param name="data"></param>
        public DMXVerifyLinkWiringCommand(byte[] data)
            :this(data[0], BitConverter.ToUInt16(data, 1), BitConverter.ToUInt16(data, 3), 
                (WiringVerificationLevel)BitConverter.ToUInt16(data, 5))
        {
        }

        #endregion
        
        #region Command CTORS
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 329;
        }
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

            // The layout is link at offset 0, start channel at 1 and 2, end channel at 3 and 4,
            // and level at 5 and 6. The channel range is passed through exactly as given.
            writer.Write((byte)linkNumber);
            writer.Write((ushort)startChannelNumber);
            writer.Write((ushort)endChannelNumber);
            writer.Write((ushort)dataLevel);
        }
        #endregion
        
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException. A null buffer yields null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDMXCommand);
            }

            return null;
        }
    }
}

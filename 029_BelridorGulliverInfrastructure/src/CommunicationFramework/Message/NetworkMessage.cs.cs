/*
 * Pairs a message header with two views on the wire bytes: the whole encoded message and the
 * payload slice inside it. MarshalData encodes the header, reserves a length field, lets the
 * action write its payload and then backfills the length. MarkResend and MarshalDataForResend
 * reuse that state for a second attempt. On receipt, DoWeHaveFullIPLMessage reads the signature
 * and the type byte at index 3 (version bits 0xE0, resend flag 0x08, type 0x07) to report whether
 * a raw buffer already holds one whole message.
 */
using System;
using System.IO;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.NetworkFramework;
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message
{
    public class NetworkMessage
    {
        internal const int IndexMagicNumber1 = 0;
        internal const int IndexMagicNumber2 = 1;
        internal const int IndexMagicNumber3 = 2;
        internal const int IndexTypeNumber = 3;
        internal const int IndexSenderId = 4;
        internal const int IndexReceiverId = 5;
        internal const int MagicBytesCount = 3;
        internal const int ResendHeaderLength = 16;
        internal const int PayloadBytesCount = 2;
        private MessageHeader header;
        /// <summary>
        /// Whole encoded message; with the one-argument constructor it stays null until MarshalData
        /// or MarshalDataForResend runs.
        /// </summary>
        private CLBuffer fullBuffer;
        /// <summary>
        /// Payload slice whose end bound is the position after its last byte; null when there is no
        /// payload.
        /// </summary>
        private CLBuffer payloadBuffer;
        private bool unicastMessage;
        public NetworkMessage(MessageHeader header)
            : this(header, null, null)
        {
        }
        public NetworkMessage(MessageHeader header, CLBuffer fullBuffer, CLBuffer payloadBuffer)
        {
            this.header = header;
            this.fullBuffer = fullBuffer;
            this.payloadBuffer = payloadBuffer;
        }
        public CLBuffer FullBuffer
        {
            get
            {
                return fullBuffer;
            }
        }
        public CLBuffer PayloadBuffer
        {
            get
            {
                return payloadBuffer;
            }
        }
        public MessageHeader Header
        {
            get
            {
                return header;
            }
        }
        public bool UnicastMessage
        {
            get
            {
                return unicastMessage;
            }
            set
            {
                this.unicastMessage = value;
            }
        }

		/// <summary>
		/// Base header length by protocol version: 8, 9 or 10 bytes, and any version not listed
		/// falls back to 8. Callers add the resend and length-field bytes on top.
		/// </summary>
		internal static int FullHeaderLength(CommunicationManager.VersionNumber version)
		{
			int result = 8;
			switch (version)
			{
			case CommunicationManager.VersionNumber.Version1:
				result = 8;
				break;
			case CommunicationManager.VersionNumber.Version2:
				result = 9;
				break;
			case CommunicationManager.VersionNumber.Version3:
				result = 10;
				break;
			}
			return result;
		}

        /// <summary>
        /// Patches the encoded buffer in place by setting bit 0x08 of the type byte, the bit
        /// DoWeHaveFullIPLMessage reads as the resend flag. fullBuffer must already exist, so a
        /// marshal call has to come first. The buffer length does not change.
        /// </summary>
        public void MarkResend()
        {
            header.Attempt = CommunicationManager.MessageAttempt.Resend;
            byte type = fullBuffer.Buffer[fullBuffer.First + IndexTypeNumber];
            type = (byte)(type | 0x08);
            fullBuffer.Buffer[fullBuffer.First + IndexTypeNumber] = type;

        }
        public void MarshalData(IAction action)
        {
            if (action == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "action");
            }

            MemoryStream outStream = new MemoryStream();
            GulliverProtocolWriter writer = new GulliverProtocolWriter(outStream, false);
            this.header.WriteWith(writer);

            this.payloadBuffer = null;

            if (action.HasPayload())
            {
                // other than the header reserve room for the 
                // payload length value 
                int placeSavePayloadLength = (int)outStream.Position;
                writer.WriteVariableLengthArray(0);

                // save where the payload data starts
                int payloadLenStart = (int)outStream.Position;

                // encode the payload
                action.MarshalPayload(writer);

                // get the payload length
                ushort payloadLength = (ushort)((int)(outStream.Position) - payloadLenStart);

                // get the actual buffer to update the payload placeholder
                byte[] arrWithPayloadSpace = outStream.GetBuffer();

                // Rewrites the placeholder through a MemoryStream over the same array, fixed at
                // PayloadBytesCount bytes from the saved position. Such a stream cannot grow, so
                // the length may not encode in more bytes than that. Example: payload starting at
                // 10 and stream ending at 15 writes the value 5.
                MemoryStream mem = new MemoryStream(arrWithPayloadSpace, placeSavePayloadLength, PayloadBytesCount);
                GulliverProtocolWriter temp = new GulliverProtocolWriter(mem);
                temp.WriteVariableLengthArray(payloadLength);
                // Both views share one array, because nothing is written to outStream between this
                // GetBuffer call and the next.
                this.payloadBuffer = new CLBuffer(arrWithPayloadSpace, payloadLenStart, (int)outStream.Position);
            }
            else if (this.header.MessageType != CommunicationManager.MessageType.Acknowledgement)
            {
                writer.Write((ushort)0);
            }

            // Spans header, length field and payload from position 0. Without a payload a zero
            // length field is written, except for acknowledgements.
            this.fullBuffer = new CLBuffer(outStream.GetBuffer(), 0, (int)outStream.Position);
        }

        /// <summary>
        /// Re-encodes into a new array from the current header and the stored slice, writing the
        /// length as a plain ushort. payloadBuffer keeps pointing at the previous array; only
        /// fullBuffer is replaced.
        /// </summary>
        public void MarshalDataForResend()
        {
            MemoryStream outStream = new MemoryStream();
            GulliverProtocolWriter writer = new GulliverProtocolWriter(outStream, false);
            header.WriteWith(writer);

            if (this.payloadBuffer == null)
            {
                //this is needed so the length still comes back as 0 like
                //the sending device sent it
                writer.Write((ushort)0);
            }
            else
            {
                var payloadLenInBytes = payloadBuffer.LastPlusOne - payloadBuffer.First;
                writer.Write((ushort)payloadLenInBytes);
                writer.Write(payloadBuffer.Buffer, payloadBuffer.First, payloadLenInBytes);
            }

            this.fullBuffer = new CLBuffer(outStream.GetBuffer(), 0, (int)outStream.Position);
        }

        /// <summary>
        /// Returns the byte count of the message at index 0 once receiveIndex (bytes received)
        /// covers all of it, else 0. A bad signature also returns 0, so the result alone does not
        /// separate incomplete from invalid input.
        /// </summary>
        internal static int DoWeHaveFullIPLMessage(int receiveIndex, byte[] receiveBuffer)
        {
            if (receiveIndex < MagicBytesCount)
            {
                return 0;
            }
            // Do we have a valid message
            if (!MessageStartsWithValidMagicNumber(receiveBuffer))
            {
                return 0;
            }
            if (receiveIndex < NetworkMessage.MagicBytesCount + 1)
            {
                return 0;
            }
            CommunicationManager.VersionNumber version = (CommunicationManager.VersionNumber)(receiveBuffer[IndexTypeNumber] & 0xE0);
            int attempt = receiveBuffer[IndexTypeNumber] & 0x08;
            CommunicationManager.MessageType type = (CommunicationManager.MessageType)(receiveBuffer[IndexTypeNumber] & 0x07);

            int headerLength = NetworkMessage.FullHeaderLength(version);
            if (attempt == 0x08)
            {
                // resend header
                headerLength += NetworkMessage.ResendHeaderLength;
            }

		    // Every type except Acknowledgement and Response adds two header bytes, the same types
		    // whose factorylets call ReadOperation. Example: Version1, Command, no resend gives 8
		    // + 2 = 10; with resend, 8 + 16 + 2 = 26.
		    if (type != CommunicationManager.MessageType.Acknowledgement
			    && type != CommunicationManager.MessageType.Response)
		    {
			    // need two more tag
			    headerLength += PayloadBytesCount;
		    }

            if (receiveIndex < headerLength)
            {
                return 0;
            }

		    // Acknowledgements have no length field. Example: Version2 without resend is complete
		    // at 9 bytes.
		    if (type == CommunicationManager.MessageType.Acknowledgement)
		    {
			    return headerLength;
		    }

		    if (receiveIndex < headerLength + NetworkMessage.PayloadBytesCount)
            {
                return 0;
            }

		    // Big-endian length right after the header. Example: header length 10 with bytes 0x00
		    // 0x05 needs 10 + 2 + 5 = 17 bytes.
		    int payloadLength = (receiveBuffer[headerLength] << 8) + receiveBuffer[headerLength + 1];

		    // verify that we have all the payload data in the buffer
		    if (receiveIndex < headerLength + NetworkMessage.PayloadBytesCount + payloadLength)
		    {
			    return 0;
		    }

            return headerLength + NetworkMessage.PayloadBytesCount + payloadLength;
        }

        /// <summary>
        /// Compares the first three array bytes with 'L', 'E', 'I'. An array shorter than three
        /// bytes makes the indexing throw.
        /// </summary>
        internal static bool MessageStartsWithValidMagicNumber(byte[] receiveBuffer)
        {
            bool returnval = true;
            if ((receiveBuffer[NetworkMessage.IndexMagicNumber1] != 'L')
                || (receiveBuffer[NetworkMessage.IndexMagicNumber2] != 'E')
                || (receiveBuffer[NetworkMessage.IndexMagicNumber3] != 'I'))
            {
                returnval = false;
            }
            return returnval;
        }

        public override String ToString()
        {
            return "Message Id = " + Header.MessageId.ToString() + " | Message Type =  " + Header.MessageType.ToString() + " | ReceiverId = " + Header.ReceiverId.ToString() + " | SystemId = " + Header.SystemId.ToString();
        }
    }
}

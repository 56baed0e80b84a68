using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message
{
    /// <summary>
    /// The message header.
    /// </summary>
    public class MessageHeader
    {
        /* Basically this class exists to aggregate all the various BitFields
         * and ByteFields for Versions 1 and 2 of the protocol.
         */

        private ushort systemId;
        private CommunicationManager.VersionNumber version;
        private CommunicationManager.ReceiverProcessing receiverProcessing;
        private CommunicationManager.MessageAttempt attempt;
        private CommunicationManager.MessageType messageType;
        private byte senderId;
        private byte receiverId;
        private ushort messageId;
        private Bitmask requestedAcknowledgementSet;
        private bool hasOperationId;
        private ushort operationId;

        /// <summary>
        /// Ctor.
        /// </summary>
        private MessageHeader()
        {
        }

        /// <summary>
        /// Build a MessageHeader with an OperationId.
        /// Usually outbound...
        /// </summary>
        public MessageHeader(ushort systemId, bool waitForResponses, CommunicationManager.MessageType messageType, byte senderId, byte receiverId, ushort messageId, ushort operationId)
            : this(systemId, waitForResponses, messageType, senderId, receiverId, messageId)
        {
            hasOperationId = true;
            this.operationId = operationId;
        }

        /// <summary>
        /// Build a MessageHeader without an OperationId.
        /// Usually inbound...
        /// </summary>
        public MessageHeader(ushort systemId, bool waitForResponses, CommunicationManager.MessageType messageType, byte senderId, byte receiverId, ushort messageId)
        {
            //Version set in ctor
            this.systemId = systemId;
            this.systemId = systemId;
            this.version = IPLVersionManager.Instance.GetVersionForSystem(systemId);
            if (waitForResponses)
            {
                receiverProcessing = CommunicationManager.ReceiverProcessing.Normal;
            }
            else
            {
                receiverProcessing = CommunicationManager.ReceiverProcessing.NoAcknowledgements;
            }
            attempt = CommunicationManager.MessageAttempt.Original;
            this.messageType = messageType;
            this.senderId = senderId;
            this.receiverId = receiverId;
            this.messageId = messageId;
        }

        #region Properties


        /// <summary>
        /// The SystemId is a literal field on the header,
        /// but its presence is not guaranteed, so we cache it.
        /// </summary>
        public ushort SystemId
        {
            get { return systemId; }
        }

        /// <summary>
        /// The NetworkMessage Version.
        /// </summary>
        public CommunicationManager.VersionNumber Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Whether or not the Receiver should Acknowledge.
        /// </summary>
        public CommunicationManager.ReceiverProcessing ReceiverProcessing
        {
            get
            {
                return receiverProcessing;
            }
        }

        /// <summary>
        /// Whether or not the message is a resend.
        /// </summary>
        public CommunicationManager.MessageAttempt Attempt
        {
            get
            {
                return attempt;
            }
            set
            {
                if (attempt != value)
                {
                    attempt = value;
                }
            }
        }

        /// <summary>
        /// The message type.
        /// </summary>
        public CommunicationManager.MessageType MessageType
        {
            get
            {
                return messageType;
            }
        }

        /// <summary>
        /// The sender address.
        /// </summary>
        public byte SenderId
        {
            get
            {
                return senderId;
            }
        }

        /// <summary>
        /// The receiver address.
        /// </summary>
        public byte ReceiverId
        {
            get
            {
                return receiverId;
            }
        }

        /// <summary>
        /// The message identifier -- used to correllate Ack's/Responses to MessageToBeAcknowledged for Commands.
        /// </summary>
        public ushort MessageId
        {
            get
            {
                return messageId;
            }
        }

        /// <summary>
        /// The requested acknowledgement set.
        /// </summary>
        public byte[] RequestedAcknowledgementSet
        {
            get
            {
                if (requestedAcknowledgementSet == null)
                {
                    return null;
                }
                else
                {
                    return requestedAcknowledgementSet.GetMask();
                }
            }
            set
            {
                if (requestedAcknowledgementSet == null)
                {
                    requestedAcknowledgementSet = new Bitmask(value);
                }
                else
                {
                    requestedAcknowledgementSet.SetFrom(value);
                }
            }
        }

        /// <summary>
        /// Whether or not this header has an operation id.
        /// </summary>
        public bool HasOperationId
        {
            get
            {
                return hasOperationId;
            }
        }

        /// <summary>
        /// "The" operation id for the message, if present.
        /// </summary>
        public ushort OperationId
        {
            get
            {
                return operationId;
            }
        }

        #endregion

        #region Supporters

        /// <summary>
        /// Gets the requested acknowledgement set as list.
        /// </summary>
        /// <returns></returns>
        public IList<byte> GetRequestedAcknowledgementSetAsList()
        {
            //be kind...
            if (requestedAcknowledgementSet == null)
            {
                return new List<byte>();
            }
            else
            {
                return requestedAcknowledgementSet.GetMaskAsList();
            }
        }

        /// <summary>
        /// Sets the requested ack set.
        /// </summary>
        /// <param name="addressList"></param>
        public void SetRequestedAcknowledgementSet(IList<byte> addressList)
        {
            if (requestedAcknowledgementSet == null)
            {
                requestedAcknowledgementSet = new Bitmask(addressList);
            }
            else
            {
                requestedAcknowledgementSet.Clear();
                requestedAcknowledgementSet.SetFrom(addressList);
            }
        }

        #endregion

        #region Writers

        /// <summary>
        /// Given a Stream, write the message header to it...
        /// </summary>
        /// <param name="stream"></param>
        public void WriteTo(Stream stream)
        {
            //Create a protocol writer with the stream -- and then write the parts to the protocol writer
            GulliverProtocolWriter writer = new GulliverProtocolWriter(stream);
            WriteWith(writer);
        }

        /// <summary>
        /// Write to the protocol writer.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteWith(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(MessageKey.InvalidArgumentError, "writer");
            }

            //We actually hard-code the magic number for the moment because there are larger 
            //protocol problems to solve before we can make broadcast messages viable in v1&v2,
            //much less v3...

            //To reduce logic in one place, we write on the version just as-is (it will be one of the current settings from IPLVersionManager)
            byte[] magicNumber = { 0x4C, 0x45, 0x49 };

            //Write the magic number
            writer.Write(magicNumber[0]);
            writer.Write(magicNumber[1]);
            writer.Write(magicNumber[2]);

            //Write the network byte
            byte networkByte = (byte)version;
            networkByte |= (byte)receiverProcessing;
            networkByte |= (byte)attempt;
            networkByte |= (byte)messageType;
            writer.Write(networkByte);

            //Write the version bits
            if (version > CommunicationManager.VersionNumber.Version1)
            {
                writer.Write(systemId);
            }
            else if (version > CommunicationManager.VersionNumber.Version0)
            {
                //Cast -- we already know it's not 0
                writer.Write((byte)systemId);
            }

            //Write the sender address -- really should be the systemId...
            writer.Write(senderId);

            //Write the receiver address
            writer.Write(receiverId);

            //Write the message id
            writer.Write(messageId);

            //Write the requested ack set (if present)
            if (attempt == CommunicationManager.MessageAttempt.Resend)
            {
                if (requestedAcknowledgementSet == null)
                {
                    //Write 16 0's into the message -- mask was null!
                    for (int ctr = 0; ctr < 16; ctr++)
                    {
                        writer.Write((byte)0);
                    }
                }
                else
                {
                    writer.Write(requestedAcknowledgementSet.GetMask());
                }
            }

            //Write the operation id...
            if (hasOperationId)
            {
                writer.WriteEnum(operationId);
            }
        }

        #endregion

        #region Readers

        /// <summary>
        /// Reads.
        /// </summary>
        /// <returns></returns>
        public static MessageHeader ReadFrom(byte systemId, Stream stream)
        {
            GulliverProtocolReader reader = new GulliverProtocolReader(stream);
            return ReadWith(systemId, reader);
        }

        /// <summary>
        /// Reads.
        /// </summary>
        /// <returns></returns>
        public static MessageHeader ReadFrom(ushort systemId, Stream stream)
        {
            GulliverProtocolReader reader = new GulliverProtocolReader(stream);
            return ReadWith(systemId, reader);
        }

        /// <summary>
        /// Reads from a protocol reader.
        /// </summary>
        /// <returns></returns>
        public static MessageHeader ReadWith(byte systemId, GulliverProtocolReader reader)
        {
            MessageHeader header = new MessageHeader() { systemId = systemId };

            //Read the magic number
            ReadMagicNumber(reader);

            //Read the version, message type, no ack bit,ack_nak bit, flags...
            header.ReadTypeVersion(reader);

            //Read the systemId if present
            header.ReadSystemID(reader);

            //Read the sender address if present
            header.ReadSenderAddress(reader);

            //Read the receiver address (devise)...
            header.ReadReceiverAddress(reader);

            //Read the message id
            header.ReadMessageId(reader);

            //Read the requested ack set...
            header.ReadRequestedAckSet(reader);

            return header;
        }

        /// <summary>
        /// Reads from a protocol reader.
        /// </summary>
        /// <returns></returns>
        public static MessageHeader ReadWith(ushort systemId, GulliverProtocolReader reader)
        {
            MessageHeader header = new MessageHeader() { systemId = systemId };

            //Read the magic number
            ReadMagicNumber(reader);

            //Read the version, message type, no ack bit,ack_nak bit, flags...
            header.ReadTypeVersion(reader);

            //Read the systemId if present
            header.ReadSystemID(reader);

            //Read the sender address if present
            header.ReadSenderAddress(reader);

            //Read the receiver address (devise)...
            header.ReadReceiverAddress(reader);

            //Read the message id
            header.ReadMessageId(reader);

            //Read the requested ack set...
            header.ReadRequestedAckSet(reader);

            return header;
        }

        /// <summary>
        /// Use after initializing for messages read off the network that do not and will not
        /// have an OperationId.
        /// </summary>
        /// <returns></returns>
        public MessageHeader ReadNoOperation()
        {
            hasOperationId = false;
            operationId = 0;
            return this;
        }

        /// <summary>
        /// Use after initializing for messages read off the network that do and will have an OperationId.
        /// </summary>
        /// <returns></returns>
        public MessageHeader ReadOperation(GulliverProtocolReader reader)
        {
            if (reader == null)
            {
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(MessageKey.InvalidArgumentError, "reader");
            }
            hasOperationId = true;

            //We know all the operation IDs are 2 bytes...
            operationId = reader.ReadUInt16();
            return this;
        }

        /// <summary>
        /// Manually set the messageId internally.
        /// </summary>
        /// <param name="messageId">The custom messageId to use.</param>
        /// <returns>The header.</returns>
        public MessageHeader OverrideMessageId(ushort messageId)
        {
            this.messageId = messageId;
            return this;
        }

        #endregion

        #region Valuators

        /// <summary>
        /// We assume all messages will read the magic number accordingly...
        /// 
        /// 1st byte will always be "L" (low ASCII value 0x4C).
        /// 2nd byte will always be "E" (low ASCII value 0x45).
        /// 3rd byte will always be "I" (low ASCII value 0x49).
        /// </summary>
        private static void ReadMagicNumber(GulliverProtocolReader reader)
        {
            if (reader.ReadByte() != 0x4C || reader.ReadByte() != 0x45 || reader.ReadByte() != 0x49)
            {
                throw new Belridor.Gulliver.Infrastructure.CommunicationFramework.Network.NetworkException(MessageKey.NetworkProtocolMagicBad);
            }
        }

        /// <summary>
        /// Determine's the version, message type, response & attempt flags, etc from the type/version byte.
        /// </summary>
        private void ReadTypeVersion(GulliverProtocolReader reader)
        {
            //Get the type/version byte...
            byte typeVersion = reader.ReadByte();

            version = (CommunicationManager.VersionNumber)(typeVersion & 0xE0);

            //Check the version...
            if (version > CommunicationManager.VersionNumber.Version2)
            {
                Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.ProtocolException versionException = new Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.ProtocolException(BelridorI18NReader.GetReader().GetInstance().GetString(MessageKey.NetworkProtocolVersionInvalid));
                Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionProcessor.ProcessException(versionException,
                    Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity.Error);
                // Version3 headers are still read (the receivers and NetworkMessage handle them);
                // a version above the highest supported one stops the parse.
                if (version > IPLVersionManager.MAX_VERSION_SUPPORTED)
                {
                    throw versionException;
                }
            }

            //Check the receiver processing bit...
            receiverProcessing = (CommunicationManager.ReceiverProcessing)(typeVersion & 0x10);

            //Check the attempt bit...
            attempt = (CommunicationManager.MessageAttempt)(typeVersion & 0x08);

            //Check the message type...
            messageType = (CommunicationManager.MessageType)(typeVersion & 0x07);

            //Check the message type against known message types...
            if ((int)messageType >= Enum.GetValues(typeof(CommunicationManager.MessageType)).Length)
            {
                Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.ProtocolException typeException = new Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.ProtocolException(BelridorI18NReader.GetReader().GetInstance().GetString(MessageKey.NetworkProtocolMessageTypeInvalid));
                Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionProcessor.ProcessException(typeException,
                    Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity.Error);
                throw typeException;
            }
        }

        /// <summary>
        /// Determines the systemid...
        /// </summary>
        /// <param name="reader"></param>
        private void ReadSystemID(GulliverProtocolReader reader)
        {
            //Read the systemId if present
            if (version > CommunicationManager.VersionNumber.Version1)
            {
                systemId = reader.ReadUInt16();
            }
            else if (version > CommunicationManager.VersionNumber.Version0)
            {
                systemId = (ushort)reader.ReadByte();
            }
        }

        /// <summary>
        /// Determines the sender's address...
        /// </summary>
        /// <param name="reader"></param>
        private void ReadSenderAddress(GulliverProtocolReader reader)
        {
            senderId = reader.ReadByte();
        }

        /// <summary>
        /// Determines the receiver's address...
        /// </summary>
        /// <param name="reader"></param>
        private void ReadReceiverAddress(GulliverProtocolReader reader)
        {
            receiverId = reader.ReadByte();
        }

        /// <summary>
        /// Determines the message id for the message.
        /// </summary>
        /// <param name="reader"></param>
        private void ReadMessageId(GulliverProtocolReader reader)
        {
            messageId = reader.ReadUInt16();
        }

        /// <summary>
        /// Determines the requested acknowledgement set.
        /// </summary>
        /// <param name="reader"></param>
        private void ReadRequestedAckSet(GulliverProtocolReader reader)
        {
            //No requested ack set by default...
            requestedAcknowledgementSet = null;

            //If we're doing a resend and need to create a requested ack set...
            if (attempt == CommunicationManager.MessageAttempt.Resend)
            {
                requestedAcknowledgementSet = new Bitmask(reader.ReadBytes(16));
            }

        }
        #endregion

        #region Test Support

        /// <summary>
        /// Makes a list of response message headers for the received message.
        /// If the original were to a broadcast processor, it makes sure to add one header for
        /// every possible address it could have been broadcast to.
        /// 
        /// Long term, the SICIA test code will call this with the original header, and the test code suite
        /// will call it for any special cases, other SC's, etc, and "patch" it accordingly.
        /// 
        /// For the moment, it's a public static hack.  You should only be using it from test code...
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static IList<MessageHeader> TestSupportMakeResponseHeaderForMessage(MessageHeader request)
        {
            List<MessageHeader> responses = new List<MessageHeader>();
            IList<byte> senderIds = new List<byte>();

            //A request to the broadcast address gets one response per processor on the system
            if (request.ReceiverId == 255)
            {
                senderIds = CommunicationManager.Instance.Topology.GetAllProcessorIds(request.SystemId);
            }
            else
            {
                senderIds.Add(request.receiverId);
            }

            foreach (byte sender in senderIds)
            {
                MessageHeader response = new MessageHeader();

                //not a bug -- switch senderid and systemid for making response...
                response.systemId = request.SenderId;
                response.version = request.version;
                response.receiverProcessing = CommunicationManager.ReceiverProcessing.Normal;
                response.attempt = CommunicationManager.MessageAttempt.Original;
                response.messageType = CommunicationManager.MessageType.Response;
                response.senderId = sender;
                response.receiverId = request.senderId;
                response.messageId = request.messageId;
                response.requestedAcknowledgementSet = null;

                response.hasOperationId = false;
                response.operationId = 0;


                responses.Add(response);
            }

            return responses;
        }

        /// <summary>
        /// Makes a list of Acknowledgement message headers for the received message.
        /// If the original were to a broadcast processor, it makes sure to add one header for
        /// every possible address it could have been broadcast to.
        /// 
        /// Long term, the SICIA test code will call this with the original header, and the test code suite
        /// will call it for any special cases, other SC's, etc, and "patch" it accordingly.
        /// 
        /// For the moment, it's a public static hack.  You should only be using it from test code...
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static IList<MessageHeader> TestSupportMakeAcknowledgementHeaderForMessage(MessageHeader request)
        {
            List<MessageHeader> archs = (List<MessageHeader>)TestSupportMakeResponseHeaderForMessage(request);
            for (int thisHeader = 0; thisHeader < archs.Count; thisHeader++)
            {
                archs[thisHeader].messageType = CommunicationManager.MessageType.Acknowledgement;
                archs[thisHeader].hasOperationId = false;
                archs[thisHeader].operationId = 0;
            }
            return archs;
        }

        /// <summary>
        /// Makes a list of Command message headers for the received message.
        /// If the original were to a broadcast processor, it makes sure to add one header for
        /// every possible address it could have been broadcast to.
        /// 
        /// Long term, the SICIA test code will call this with the original header, and the test code suite
        /// will call it for any special cases, other SC's, etc, and "patch" it accordingly.
        /// 
        /// For the moment, it's a public static hack.  You should only be using it from test code...
        /// </summary>
        /// <param name="request">The received message to create a CommandHeader "response" for.</param>
        /// <returns>The list of header messages created as described above.</returns>
        public static IList<MessageHeader> TestSupportMakeCommandHeaderForMessage(MessageHeader request, ushort operationId)
        {
            List<MessageHeader> archs = (List<MessageHeader>)TestSupportMakeResponseHeaderForMessage(request);
            for (int thisHeader = 0; thisHeader < archs.Count; thisHeader++)
            {
                archs[thisHeader].messageType = CommunicationManager.MessageType.Command;
                archs[thisHeader].hasOperationId = true;
                archs[thisHeader].operationId = operationId;
            }
            return archs;
        }
        /// <summary>
        /// Makes a list of Telemetry message headers for the received message.
        /// If the original were to a broadcast processor, it makes sure to add one header for
        /// every possible address it could have been broadcast to.
        /// 
        /// Long term, the SICIA test code will call this with the original header, and the test code suite
        /// will call it for any special cases, other SC's, etc, and "patch" it accordingly.
        /// 
        /// For the moment, it's a public static hack.  You should only be using it from test code...
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static IList<MessageHeader> TestSupportMakeTelemetryHeaderForMessage(MessageHeader request)
        {
            List<MessageHeader> archs = (List<MessageHeader>)TestSupportMakeResponseHeaderForMessage(request);
            for (int thisHeader = 0; thisHeader < archs.Count; thisHeader++)
            {
                archs[thisHeader].messageType = CommunicationManager.MessageType.Telemetry;
                archs[thisHeader].hasOperationId = false;
                archs[thisHeader].operationId = 0;
            }
            return archs;
        }

        /// <summary>
        /// Change the messageIds, for testing.
        /// </summary>
        /// <param name="input">The headers to change.</param>
        /// <param name="messageId">The first messageId to assign, subsequent starting as this being ++'d.</param>
        /// <returns>The altered input headers.</returns>
        public static IList<MessageHeader> TestAlterMessageIds(IList<MessageHeader> input, ushort messageId)
        {
            for (int thisHeader = 0; thisHeader < input.Count; thisHeader++)
            {
                input[thisHeader].messageId = (ushort)(messageId + thisHeader);
            }
            return input;
        }

        /// <summary>
        /// Change the senders, for testing.
        /// </summary>
        /// <param name="input">The headers to change.</param>
        /// <param name="senderId">The senderId to set senders to.</param>
        public static IList<MessageHeader> TestAlterSenderIds(IList<MessageHeader> input, byte senderId)
        {
            for (int thisHeader = 0; thisHeader < input.Count; thisHeader++)
            {
                input[thisHeader].senderId = senderId;
            }
            return input;
        }

        /// <summary>
        /// Makes a list of Control message headers for the received message.
        /// Makes a unique messageId specific to REQUEST_RESEND_ONE to allow for testing
        /// of non-contiguous messageIds.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static IList<MessageHeader> TestSupportMakeRequestResendOneHeaderForMessage(MessageHeader request)
        {
            List<MessageHeader> archs = (List<MessageHeader>)TestSupportMakeResponseHeaderForMessage(request);
            for (int thisHeader = 0; thisHeader < archs.Count; thisHeader++)
            {
                archs[thisHeader].messageType = CommunicationManager.MessageType.Control;
                archs[thisHeader].hasOperationId = true;

                //Add 1000 to the messageId to make it unique...
                archs[thisHeader].messageId += 1000;

            }
            return archs;
        }
        #endregion
    }
}

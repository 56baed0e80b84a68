/*
 * Builds, checks and encodes the client's connect request, and can also decode one from a byte
 * reader. Every property setter clears Validated, so the next Validate call reruns
 * InternalValidate. That method checks the client identifier, the protocol info, the password and
 * the user name, and checks the will fields only when WillFlag is set. When sending,
 * ControlPacketBase.WriteData first calls WriteVariableHeader, which derives the connect flags
 * byte from the fields that are present. It then calls WritePayload, which writes those fields in
 * the order the flags announce. Parsing runs the other way: ParseVariableHeader keeps the flags
 * byte in connectFlags, and the payload parsers use it to decide which optional fields follow.
 */
using System;
using System.Linq;
using System.Text;

namespace Belridor.Mqtt.Protocol
{
    /// <summary>
    /// Represents an MQTT Connect Request Control Packet
    /// </summary>
    internal class ConnectControlPacket : ControlPacketBase
    {
        /// <summary>
        /// Bit positions within the connect flags byte. With a user name, a password, a retained
        /// will at quality of service 1 and a clean session, the byte is 0x80 | 0x40 | 0x20 | 0x08
        /// | 0x04 | 0x02 = 0xEE.
        /// </summary>
        private const byte userNameFlagMask = 0x80; // bit 7
        private const byte passwordFlagMask = 0x40; // bit 6
        private const byte willRetainFlagMask = 0x20; // bit 5
        private const byte willQualityOfServiceFlagMask = 0x18; // bits 4 and 3
        /// <summary>
        /// Will quality of service sits in bits 3 and 4, so level 2 is written as 2 &lt;&lt; 3 =
        /// 0x10 and read back as (0x10 &amp; 0x18) &gt;&gt; 3 = 2.
        /// </summary>
        private const int numberOfBitsToShiftWillQualityOfService = 3;
        private const byte willFlagMask = 0x04; // bit 2
        private const byte cleanSessionFlagMask = 0x02; // bit 1

        private bool cleanSession;

        private string? clientIdentifier;

        /// <summary>
        /// Set only while parsing, and read afterwards by TryParseUserName and TryParsePassword;
        /// the write path builds its own local flags byte instead.
        /// </summary>
        private byte connectFlags;

        private ushort keepAlive;

        private byte[]? password;

        private string? userName;

        private bool willFlag;

        private QualityOfService? willQualityOfService;

        private byte[]? willMessage;

        /// <summary>
        /// Nullable so that validation can tell an unset retain choice from false when WillFlag is
        /// on.
        /// </summary>
        private bool? willRetain;

        private string? willTopic;

        private IProtocolVersionInfo? protocolVersionInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectControlPacket"/> class.
        /// </summary>
        public ConnectControlPacket(IProtocolBehavior protocolBehavior)
            : base(ControlPacketType.Connect, protocolBehavior)
        {
        }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the Server should use a clean session or not.
        /// </summary>
        public bool CleanSession
        {
            get => cleanSession;

            set
            {
                cleanSession = value;
                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a string representing the client identifier.
        /// </summary>
        public string? ClientIdentifier
        {
            get => clientIdentifier;

            set
            {
                clientIdentifier = value;
                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a 16-bit unsigned integer representing the keep alive value.
        /// </summary>
        public ushort KeepAlive
        {
            get => keepAlive;

            set
            {
                keepAlive = value;
                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets the protocol information for the connect request.
        /// </summary>
        public IProtocolVersionInfo? ProtocolVersionInfo
        {
            get => protocolVersionInfo;

            set
            {
                protocolVersionInfo = value;
                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a byte array representing the password.
        /// </summary>
        public byte[]? Password
        {
            get => password;

            set
            {
                password = value;
                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a string representing the username to use when signing in to the server.
        /// </summary>
        public string? UserName
        {
            get => userName;

            set
            {
                userName = value;
                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the will flag is set
        /// In this case a will message will be sent by the server to a designated topic
        /// if the client disconnects unexpectedly
        /// </summary>
        public bool WillFlag
        {
            get => willFlag;

            set
            {
                willFlag = value;

                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a byte array representing the will message to be sent by the server if the client disconnects unexpectedly.
        /// </summary>
        public byte[]? WillMessage
        {
            get => willMessage;

            set
            {
                willMessage = value;

                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="QualityOfService"/> level to us when sending the will message.
        /// </summary>
        public QualityOfService? WillQualityOfService
        {
            get => willQualityOfService;

            set
            {
                willQualityOfService = value;

                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets a boolean indicating whether the will message should be retained by the server or not.
        /// </summary>
        public bool? WillRetain
        {
            get => willRetain;

            set
            {
                willRetain = value;

                Validated = false;
            }
        }

        /// <summary>
        /// Gets or sets the topic for the will message.
        /// </summary>
        public string? WillTopic
        {
            get => willTopic;

            set
            {
                willTopic = value;

                Validated = false;
            }
        }

        /// <summary>
        /// An empty password array still counts as set, so the password flag is raised and a zero
        /// length is written.
        /// </summary>
        private bool IsPasswordSet => Password != null;

        /// <summary>
        /// A whitespace-only user name counts as absent, so neither its flag nor its bytes are
        /// written.
        /// </summary>
        private bool IsUserNameSet => !string.IsNullOrWhiteSpace(UserName);

        /// <summary>
        /// Sets the password using a UTF-8 encoded
        /// byte array.
        /// </summary>
        /// <param name="passwordText">The password in string form which will be converted to UTF-8 bytes.</param>
        public void SetPassword(string? passwordText)
        {
            // Null, empty or whitespace text clears the password instead of encoding it; any other
            // text is stored as its UTF-8 bytes, so "abc" becomes three bytes.
            Password = string.IsNullOrWhiteSpace(passwordText) ? null : GetPasswordBytes(passwordText);
        }

        /// <inheritdoc />
        public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
        {
            sendableControlPacketVisitor.VisitConnect(this);
        }

        /// <inheritdoc />
        protected override void InternalValidate()
        {
            // Each check throws on failure. base.InternalValidate, which sets Validated, must stay
            // last so that a failed check leaves the packet unvalidated. ValidateClientIdentifier
            // may assign ClientIdentifier, whose setter clears Validated; the final base call sets
            // it again.
            this.ValidateClientIdentifier();
            this.ValidateProtocolVersionInfo();
            this.ValidatePassword();
            // A whitespace-only user name is still checked here, even though it is not written.
            this.UserName?.ValidateProtocolString();

            // The four will fields are required only when WillFlag is set; otherwise both
            // validation and writing ignore whatever they hold.
            if (WillFlag)
            {
                this.ValidateWillMessage();
                this.ValidateWillQualityOfService();
                this.ValidateWillRetain();
                this.ValidateWillTopic();
            }

            base.InternalValidate();
        }

        /// <inheritdoc />
        protected override void ParsePayload(IByteReader byteReader)
        {
            // client identifier
            if (!TryParseClientIdentifier(byteReader, out clientIdentifier))
            {
                // nothing to do - stream was closed before data received
                return;
            }

            // The payload follows a fixed field order: client identifier, then will topic and will
            // message when the will flag was set, then user name and password when their flags
            // were set. Each parser stops as soon as the stream closes.
            if (this.willFlag)
            {
                // Will Topic
                if (!TryParseWillTopic(byteReader, out willTopic))
                {
                    // nothing to do - stream was closed before data received
                    return;
                }

                // Will Message
                if (TryParseWillMessage(byteReader, out var willMessage))
                {
                    this.willMessage = willMessage;
                }
                else
                {
                    // nothing to do - stream was closed before data received
                    return;
                }
            }

            // User Name
            if (!TryParseUserName(byteReader, out userName))
            {
                // nothing to do - stream was closed before data received
                return;
            }

            // Password
            if (TryParsePassword(byteReader, out var password))
            {
                // Assigned only when the parse succeeds; when the password flag is clear, the
                // parse succeeds with null, so null is stored.
                this.password = password;
            }
        }

        /// <inheritdoc />
        protected override void ParseVariableHeader(IByteReader byteReader)
        {
            // variable header has Protocol Name, Protocol Level (version) and Connect Flags
            if (!ProtocolStringUtilities.TryCreate(byteReader, out _))
            {
                // nothing to do - stream was closed before data received
                return;
            }

            // The protocol name before this byte and the protocol level read here are consumed
            // only to move past them, so ProtocolVersionInfo is never filled in on a parsed
            // packet.
            if (!byteReader.TryReadByte(out _))
            {
                // nothing to do - stream was closed before data received
                return;
            }

            if (byteReader.TryReadByte(out connectFlags))
            {
                // Will retain and will quality of service are decoded only when the will flag is
                // set; on a parsed packet without a will they stay null.
                willFlag = (connectFlags & willFlagMask) > 0;

                if (willFlag)
                {
                    willRetain = (connectFlags & willRetainFlagMask) > 0;

                    // Example: flags 0x2C have bits 5, 3 and 2 set, which gives a retained will at
                    // level (0x2C & 0x18) >> 3 = 1.
                    willQualityOfService = QualityOfService.GetFromIntValue((connectFlags & willQualityOfServiceFlagMask) >> numberOfBitsToShiftWillQualityOfService);
                }

                // These assignments bypass the property setters, so parsing leaves Validated
                // untouched.
                cleanSession = (connectFlags & cleanSessionFlagMask) > 0;
            }
            else
            {
                // nothing to do - stream was closed before data received
                return;
            }

            // The keep alive is read last; if the stream closes here, keepAlive becomes 0.
            byteReader.TryReadUShort(out keepAlive);
        }

        /// <inheritdoc />
        protected override void WritePayload(IByteWriter byteWriter)
        {
            // The client identifier is always written. A null identifier, as left by
            // ValidateClientIdentifier, goes to Write(string), which in StreamByteWriter writes
            // the protocol bytes of an empty string.
            byteWriter.Write(ClientIdentifier);

            if (WillFlag)
            {
                byteWriter.Write(WillTopic);

                // A missing will message is written as a zero length with no bytes after it, and
                // TryParseWillMessage reads that back as null.
                if (WillMessage == null)
                {
                    byteWriter.Write((ushort) 0);
                }
                else
                {
                    // Binary fields carry an explicit two-byte length followed by the raw bytes;
                    // ValidateWillMessage keeps the length within ushort range, so the cast does
                    // not wrap.
                    byteWriter.Write((ushort) WillMessage.Length);
                    byteWriter.Write(WillMessage!);
                }
            }

            if (IsUserNameSet)
            {
                byteWriter.Write(UserName!);
            }

            if (IsPasswordSet)
            {
                // Uses the same length-prefixed layout as the will message; ValidatePassword keeps
                // the length within ushort range.
                byteWriter.Write((ushort) this.Password!.Length);
                byteWriter.Write(Password!);
            }
        }

        /// <inheritdoc />
        protected override void WriteVariableHeader(IByteWriter byteWriter)
        {
            // Validate reports a missing ProtocolVersionInfo earlier with its own exception; this
            // guard covers writing a packet that was never validated.
            if (this.ProtocolVersionInfo == null)
            {
                throw new InvalidOperationException();
            }

            byteWriter.Write(this.ProtocolVersionInfo.ProtocolName);
            byteWriter.Write(this.ProtocolVersionInfo.ProtocolLevel);

            // connect flags
            byte connectFlags = 0;

            if (IsUserNameSet)
            {
                connectFlags |= userNameFlagMask;
            }

            if (IsPasswordSet)
            {
                connectFlags |= passwordFlagMask;
            }

            if (WillFlag)
            {
                // Reading Value on a null WillRetain throws; ValidateWillRetain rules this out for
                // validated packets.
                if (WillRetain!.Value)
                {
                    connectFlags |= willRetainFlagMask;
                }

                // will quality of service is in bits 3 and 4 of the connect flags
                connectFlags |= (byte) (WillQualityOfService!.Value << numberOfBitsToShiftWillQualityOfService);

                // will flag
                connectFlags |= willFlagMask;
            }

            // clean session
            if (CleanSession)
            {
                connectFlags |= cleanSessionFlagMask;
            }

            // The keep alive follows the flags as a two-byte value, most significant byte first in
            // StreamByteWriter.
            byteWriter.Write(connectFlags);
            byteWriter.Write(KeepAlive);
        }

        private static bool TryParseClientIdentifier(IByteReader byteReader, out string? clientIdentifier)
        {
            return ProtocolStringUtilities.TryCreate(byteReader, out clientIdentifier);
        }

        private bool TryParsePassword(IByteReader byteReader, out byte[]? passwordBytes)
        {
            // With the flag clear there is nothing to read, so the method succeeds with null; it
            // returns false only when the stream closes.
            if ((connectFlags & passwordFlagMask) > 0)
            {
                // length - validations already done at parsing level - length can never exceed what is permitted.
                if (byteReader.TryReadUShort(out var length))
                {
                    if (byteReader.TryReadBytes(length, out var passwordRead))
                    {
                        passwordBytes = passwordRead;
                        return true;
                    }

                    passwordBytes = null;
                    return false;
                }

                passwordBytes = null;
                return false;
            }

            passwordBytes = null;
            return true;
        }

        private bool TryParseUserName(IByteReader byteReader, out string? userName)
        {
            // Same pattern as the password: a clear flag means success with a null user name.
            if ((connectFlags & userNameFlagMask) > 0)
            {
                return ProtocolStringUtilities.TryCreate(byteReader, out userName);
            }

            userName = null;
            return true;
        }

        private static bool TryParseWillMessage(IByteReader byteReader, out byte[]? willMessage)
        {
            // will message length and bytes
            if (byteReader.TryReadUShort(out var lengthRead))
            {
                // A zero length yields null rather than an empty array, matching how WritePayload
                // encodes a null will message.
                if (lengthRead > 0)
                {
                    if (byteReader.TryReadBytes(lengthRead, out var willMessageRead))
                    {
                        willMessage = willMessageRead;
                        return true;
                    }

                    willMessage = null;
                    return false;
                }

                willMessage = null;
                return true;
            }

            willMessage = null;
            return false;
        }

        private static bool TryParseWillTopic(IByteReader byteReader, out string? willTopic)
        {
            return ProtocolStringUtilities.TryCreate(byteReader, out willTopic);
        }

        private void ValidateClientIdentifier()
        {
            if (string.IsNullOrWhiteSpace(ClientIdentifier))
            {
                // An empty identifier is accepted only when CleanSession is set and the protocol
                // behaviour allows it. It is then turned into null, so a whitespace identifier is
                // never sent as whitespace.
                if (CleanSession && ProtocolBehavior.AllowEmptyOrNullClientIdentifier)
                {
                    ClientIdentifier = null; // null out empty strings to make the packet consistent
                }
                else
                {
                    throw new Exceptions.ProtocolValueNullException("ClientIdentifier", string.Empty);
                }
            }
            else
            {
                // The length and character checks run only for a non-blank identifier.
                ValidateClientIdentifierLength();
                ValidateNonStandardCharactersInClientIdentifier();
            }
        }

        private void ValidateClientIdentifierLength()
        {
            // By default the identifier may be at most 23 bytes as counted by
            // GetProtocolByteCount, so a 24-byte identifier fails; the behaviour switch raises the
            // limit to 65535.
            var standardMaximumLength = 23;

            if (ProtocolBehavior.AllowMoreThanStandardNumberOfBytesInClientIdentifier)
            {
                standardMaximumLength = ushort.MaxValue;
            }

            if (ClientIdentifier != null && ClientIdentifier.GetProtocolByteCount() > standardMaximumLength)
            {
                throw new Exceptions.ProtocolValueLengthException("ClientIdentifier", ClientIdentifier.Length, standardMaximumLength);
            }
        }

        private void ValidateNonStandardCharactersInClientIdentifier()
        {
            var nonStandardCharacter = default(char);

            if (ClientIdentifier != null)
            {
                if (!ProtocolBehavior.AllowNonstandardCharactersInClientIdentifier)
                {
                    // Only ASCII digits and letters pass. For "sensor-7" the first character
                    // outside that set is '-', and the exception reports it.
                    nonStandardCharacter = ClientIdentifier.FirstOrDefault(c => !"0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(c, StringComparison.InvariantCulture));
                }
            }

            if (nonStandardCharacter != default(char))
            {
                throw new Exceptions.ClientIdentifierInvalidCharacterException(nonStandardCharacter);
            }
        }

        private void ValidatePassword()
        {
            // A length above 65535 cannot be carried by the two-byte length prefix that
            // WritePayload writes.
            if (this.Password != null && this.Password.Length > ushort.MaxValue)
            {
                throw new Exceptions.ProtocolValueLengthException(nameof(Password), this.Password.Length, ushort.MaxValue);
            }
        }

        private void ValidateProtocolVersionInfo()
        {
            if (this.ProtocolVersionInfo == null)
            {
                throw new Exceptions.ProtocolValueNullException("ProtocolVersionInfo", string.Empty);
            }
        }

        private void ValidateWillMessage()
        {
            if (this.WillMessage != null && this.WillMessage.Length > ushort.MaxValue)
            {
                throw new Exceptions.ProtocolValueLengthException(nameof(WillMessage), WillMessage.Length, ushort.MaxValue);
            }
        }

        private void ValidateWillQualityOfService()
        {
            if (WillQualityOfService == null)
            {
                throw new Exceptions.ProtocolValueNullException("WillQualityOfService", "when the WillFlag is set");
            }
        }

        private void ValidateWillRetain()
        {
            if (!WillRetain.HasValue)
            {
                throw new Exceptions.ProtocolValueNullException("WillRetain", "when the WillFlag is set");
            }
        }

        private void ValidateWillTopic()
        {
            // Null, empty and whitespace topics are all rejected before the protocol string check
            // runs.
            if (string.IsNullOrWhiteSpace(WillTopic))
            {
                throw new Exceptions.ProtocolValueNullException("WillTopic", "when the WillFlag is set");
            }

            this.WillTopic.ValidateProtocolString();
        }

        /// <summary>
        /// Converts a string password into an array of bytes
        /// using a UTF8 encoding.
        /// </summary>
        /// <param name="password">
        /// String value containing the password.
        /// </param>
        /// <returns>
        /// Array of bytes containing a UTF8 encoded value.
        /// </returns>
        public static byte[] GetPasswordBytes(string password)
        {
            // SetPassword calls this only with non-blank text.
            return Encoding.UTF8.GetBytes(password);
        }

        /// <summary>
        /// Parses the byte values from an MQTT connect request and creates a ConnectPacket instance.
        /// </summary>
        /// <param name="byteReader">
        /// A ByteReader containing an MQTT packet.
        /// </param>
        /// <param name="protocolBehavior">
        /// The IProtocolBehavior to use to override default protocol behavior.
        /// </param>
        /// <returns>
        /// A ConnectControlPacket representing the connect control packet read from the stream.
        /// </returns>
        public static ConnectControlPacket? Parse(IByteReader byteReader, IProtocolBehavior protocolBehavior)
        {
            // the fixed header has already been parsed to determine the message type
            // so this byte should be the first byte of the packet.
            if (byteReader.TryReadByte(out var controlPacketTypeFlags))
            {
                // Unlike ConnectAcknowledgmentControlPacket.Parse, this method reads the fixed
                // header byte itself before passing it to ParseReadData.
                var connectControlPacket = new ConnectControlPacket(protocolBehavior);
                connectControlPacket.ParseReadData(controlPacketTypeFlags, byteReader);
                return connectControlPacket;
            }

            // A null result tells the caller that the stream closed before any byte arrived.
            return null; // stream was closed - this is a pretty good indication that we're disconnecting
        }
    }
}

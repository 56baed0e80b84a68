/*
 * Builds the two inputs an MQTT client needs, and then the client itself. Each
 * CreateConnectOptions overload fills a fresh ConnectOptions with clean session on and the
 * 60-second DefaultKeepAliveTime, unless the caller passes other values. String credentials and
 * will payloads go through properties, while byte-array ones are applied afterwards by SetPassword
 * and SetWillMessage. The transport methods check their arguments first and then construct a TCP,
 * TLS or WebSocket communications provider. The Create...MqttClient methods pass that provider to
 * CreateMqttClient, which wraps it in an MqttClient. Calls share no state; the only static values
 * are the read-only defaults declared at the top of the class.
 */
using Belridor.Mqtt.CommunicationsProvider;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;

namespace Belridor.Mqtt
{
    /// <summary>
    /// Provides static methods for the creation of MQTT clients.
    /// </summary>
    public static class MqttClientFactory
    {

        /// <summary>
        /// The default keep-alive time in seconds.
        /// </summary>
        public static ushort DefaultKeepAliveTime { get; } = 60;

        /// <summary>
        /// The default MQTT port.
        /// </summary>
        public static int DefaultMqttPort { get; } = 1883;

        /// <summary>
        /// The default secure MQTT port.
        /// </summary>
        public static int DefaultSecureMqttPort { get; } = 8883;

        /// <summary>
        /// The default encryption policy.
        /// </summary>
        /// <value>
        /// The default encryption policy.
        /// </value>
        public static EncryptionPolicy DefaultEncryptionPolicy { get; } = EncryptionPolicy.RequireEncryption;

        /// <summary>
        /// The default value to check SSL certificate revocation.
        /// </summary>
        public static bool DefaultCheckCertificateRevocation { get; } = true;

        /// <summary>
        /// The default enabled SSL protocols.
        /// </summary>
        /// <value>
        /// The default enabled SSL protocols.
        /// </value>
        public static SslProtocols DefaultEnabledSslProtocols { get; } = SslProtocols.None;

        /// <summary>
        /// Creates the connect options with generated client ID.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public static IConnectOptions CreateConnectOptions(Stream stream)
        {
            // Minimal settings for a caller that already holds an open stream: CleanSession true,
            // KeepAliveTime DefaultKeepAliveTime (60 seconds), and the Stream. ClientIdentifier,
            // credentials and will are never assigned, so they keep whatever ConnectOptions starts
            // with. A null literal as the only argument is ambiguous between this overload and the
            // string overload further down, so such a call needs a cast to Stream or string.
            return new ConnectOptions
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                Stream = stream
            };
        }

        /// <summary>
        /// Creates the connect options with generated client ID.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="userName">The user name.</param>
        public static IConnectOptions CreateConnectOptions(Stream stream, string userName)
        {
            // Adds only UserName to the stream-based settings; no password is assigned on this
            // path. Neither the stream nor userName is checked for null here, so both reach
            // ConnectOptions exactly as passed.
            return new ConnectOptions
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                Stream = stream,
                UserName = userName
            };
        }

        /// <summary>
        /// Creates the connect options with generated client ID.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        public static IConnectOptions CreateConnectOptions(Stream stream, string userName, string password)
        {
            // A text password goes through the PasswordText property, while the byte[] overload
            // below must use SetPassword. Any rule added for passwords in this factory has to be
            // applied on both paths to stay consistent.
            return new ConnectOptions
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                PasswordText = password,
                Stream = stream,
                UserName = userName
            };
        }

        /// <summary>
        /// Creates the connect options with generated client ID.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        public static IConnectOptions CreateConnectOptions(Stream stream, string userName, byte[] password)
        {
            // The object is kept in a local rather than returned straight from the initializer
            // because SetPassword is a method call, and an object initializer can only assign
            // members, not call methods.
            ConnectOptions connectOptions = new()
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                Stream = stream,
                UserName = userName
            };
            // The caller's array is handed over as given; this factory does not screen it for null
            // or zero length, so any such handling happens inside ConnectOptions.
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options with generated client ID.
        /// </summary>
        public static IConnectOptions CreateConnectOptions()
        {
            // Parameterless form: only CleanSession true and the 60-second keep-alive are set.
            // Unlike the overloads above, no Stream is assigned.
            return new ConnectOptions
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier)
        {
            // From here on the overloads take a caller-chosen clientIdentifier instead of a
            // stream. The identifier is stored verbatim, with no null, empty or length check in
            // this factory.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName)
        {
            // User name without password. The order (clientIdentifier, userName) matches the
            // stream overload's (stream, userName), so the compiler picks between them solely by
            // the static type of the first argument.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                UserName = userName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password)
        {
            // All three parameters are strings, so they bind purely by position. Swapping userName
            // and password still compiles and stores each value in the other's field.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                PasswordText = password,
                UserName = userName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password)
        {
            // Same as the text form above, except that the password is binary and is applied after
            // construction. CleanSession and keep-alive still take their defaults, true and 60
            // seconds.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                UserName = userName
            };
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, ushort keepAliveTime)
        {
            // First overload that lets the caller replace DefaultKeepAliveTime. keepAliveTime is a
            // ushort, so it ranges from 0 to 65535 seconds, about 18.2 hours. Under the MQTT
            // standard, 0 switches the keep-alive mechanism off.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = keepAliveTime,
                PasswordText = password,
                UserName = userName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, ushort keepAliveTime)
        {
            // Binary-password twin of the previous overload. keepAliveTime is forwarded without
            // clamping, so 0 and 65535 both reach ConnectOptions unchanged.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = keepAliveTime,
                UserName = userName
            };
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="cleanSession">If <c>true</c>, the session is clean.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, ushort keepAliveTime, bool cleanSession)
        {
            // The only overloads without a will that expose CleanSession. Under the MQTT standard,
            // passing false asks the broker to keep session state, such as subscriptions, across
            // reconnects, and that state is tied to the client identifier.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = cleanSession,
                KeepAliveTime = keepAliveTime,
                PasswordText = password,
                UserName = userName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="cleanSession">If <c>true</c>, the session is clean.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, ushort keepAliveTime, bool cleanSession)
        {
            // Binary-password form with caller-controlled clean session and keep-alive. None of
            // the five arguments is validated before it is stored.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = cleanSession,
                KeepAliveTime = keepAliveTime,
                UserName = userName
            };
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Will-only settings with no client identifier or credentials. Under the MQTT
            // standard, the broker publishes the will message on willTopicName when the connection
            // ends without a proper disconnect. willRetain is nullable and forwarded as is, so a
            // null stays null in WillRetain rather than becoming false.
            return new ConnectOptions
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // The binary will payload goes through SetWillMessage after construction, while topic,
            // quality of service and retain are set in the initializer. The QualityOfService value
            // is not range-checked here, so a cast integer outside the enum's members passes
            // through.
            ConnectOptions connectOptions = new()
            {
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            // An empty array is passed on unchanged; whether ConnectOptions treats it as an empty
            // will payload is decided there, not here.
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Adds a client identifier to the text-will settings. clientIdentifier and
            // willTopicName are adjacent strings, so swapping them compiles and silently exchanges
            // the two values.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Binary-will counterpart of the previous overload; CleanSession stays true and
            // keep-alive stays at DefaultKeepAliveTime.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Three leading strings (clientIdentifier, userName, willTopicName) bind by position.
            // What separates this overload from the three-string credential form is the
            // QualityOfService argument after the third string and the extra two parameters.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // User name plus binary will, without a password. WillMessageText is never assigned on
            // this path; the payload arrives only through SetWillMessage.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Full text form with default timing. Credentials and will are all strings, so every
            // value is set in the initializer and nothing is applied after construction.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                PasswordText = password,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Mixed form: the will payload is text and is set through WillMessageText in the
            // initializer, while the binary password needs SetPassword once the object exists.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Mirror of the previous mix: the text password goes through PasswordText, and the
            // binary will goes through SetWillMessage after construction.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                PasswordText = password,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Both the password and the will payload are binary, so two setter calls follow
            // construction. This factory shows no dependency between them; each touches a
            // different setting.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = DefaultKeepAliveTime,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetPassword(password);
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, ushort keepAliveTime, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Adds a caller-set keepAliveTime to the full text form. CleanSession stays fixed at
            // true, so a persistent session needs the overloads with a cleanSession parameter
            // further down.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = keepAliveTime,
                PasswordText = password,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, ushort keepAliveTime, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // keepAliveTime sits between password and willTopicName. Because it is a ushort, a
            // constant such as 30 converts implicitly, but an int variable needs an explicit cast.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = keepAliveTime,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, ushort keepAliveTime, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Binary will with text credentials and a custom keep-alive. Keep-alive comes from the
            // argument and CleanSession is the fixed true.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = keepAliveTime,
                PasswordText = password,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, ushort keepAliveTime, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Fully binary variant with a custom keep-alive. As in the other byte[] overloads, the
            // arrays are handed to the setters and this method keeps no reference of its own.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = true,
                KeepAliveTime = keepAliveTime,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetPassword(password);
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="cleanSession">If <c>true</c>, the session is clean.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, ushort keepAliveTime, bool cleanSession, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Most general text overload: every connect setting comes from the caller. Example
            // positional call: ("dev1", "u", "p", 30, false, "status", qos, "offline", true) gives
            // a 30-second keep-alive, CleanSession false, and a will on "status" with WillRetain
            // true.
            return new ConnectOptions
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = cleanSession,
                KeepAliveTime = keepAliveTime,
                PasswordText = password,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="cleanSession">If <c>true</c>, the session is clean.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message text.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, ushort keepAliveTime, bool cleanSession, string willTopicName, QualityOfService willQualityOfService, string willMessage, bool? willRetain)
        {
            // Identical to the previous overload except that the password is binary and is applied
            // by SetPassword after the initializer.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = cleanSession,
                KeepAliveTime = keepAliveTime,
                UserName = userName,
                WillMessageText = willMessage,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetPassword(password);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="cleanSession">If <c>true</c>, the session is clean.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, string password, ushort keepAliveTime, bool cleanSession, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Most general form with a text password and a binary will; only the will payload is
            // set after construction.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = cleanSession,
                KeepAliveTime = keepAliveTime,
                PasswordText = password,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates the connect options.
        /// </summary>
        /// <param name="clientIdentifier">The client identifier.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="keepAliveTime">The keep alive time in seconds.</param>
        /// <param name="cleanSession">If <c>true</c>, the session is clean.</param>
        /// <param name="willTopicName">The will topic name.</param>
        /// <param name="willQualityOfService">The will quality of service.</param>
        /// <param name="willMessage">The will message.</param>
        /// <param name="willRetain">If <c>true</c>, retain last good will message.</param>
        public static IConnectOptions CreateConnectOptions(string clientIdentifier, string userName, byte[] password, ushort keepAliveTime, bool cleanSession, string willTopicName, QualityOfService willQualityOfService, byte[] willMessage, bool? willRetain)
        {
            // Fully binary, fully parameterised form. Every other CreateConnectOptions overload
            // sets a subset of these same properties and fills the rest with true for CleanSession
            // and 60 for keep-alive.
            ConnectOptions connectOptions = new()
            {
                ClientIdentifier = clientIdentifier,
                CleanSession = cleanSession,
                KeepAliveTime = keepAliveTime,
                UserName = userName,
                WillQualityOfService = willQualityOfService,
                WillRetain = willRetain,
                WillTopicName = willTopicName
            };
            // Password first, then will payload, the same order used by the other overload that
            // calls both setters.
            connectOptions.SetPassword(password);
            connectOptions.SetWillMessage(willMessage);
            return connectOptions;
        }

        /// <summary>
        /// Creates a TCP communications provider.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        public static ITcpCommunicationsProvider CreateTcpCommunicationsProvider(string brokerAddress)
        {
            // Only the address is checked; DefaultMqttPort (1883) is known to be in range, and
            // null means no local endpoint is bound. An address made only of spaces is rejected
            // just like null or empty.
            ValidateBrokerAddress(brokerAddress);
            return InstantiateTcpCommunicationsProvider(brokerAddress, DefaultMqttPort, null);
        }

        /// <summary>
        /// Creates a TCP communications provider.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        /// <param name="port">The port.</param>
        public static ITcpCommunicationsProvider CreateTcpCommunicationsProvider(string brokerAddress, int port)
        {
            // Validation runs before construction, so a bad address or port throws from this
            // method rather than from the provider. ValidatePort(port) rejects 0, so a broker port
            // of 0 is never accepted.
            ValidateBrokerAddress(brokerAddress);
            ValidatePort(port);
            return InstantiateTcpCommunicationsProvider(brokerAddress, port, null);
        }

        /// <summary>
        /// Creates a TCP communications provider.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        /// <param name="port">The port.</param>
        /// <param name="localIPEndPoint">The local IP end point.</param>
        public static ITcpCommunicationsProvider CreateTcpCommunicationsProvider(string brokerAddress, int port, IPEndPoint? localIPEndPoint)
        {
            // localIPEndPoint goes through ValidateIPEndPoint, which throws ArgumentNullException
            // for null, so this overload needs an actual endpoint. Only the two shorter overloads
            // hand null to the provider. A local port of 0 is accepted here.
            ValidateBrokerAddress(brokerAddress);
            ValidatePort(port);
            ValidateIPEndPoint(localIPEndPoint);
            return InstantiateTcpCommunicationsProvider(brokerAddress, port, localIPEndPoint);
        }

        /// <summary>
        /// Creates a TCP MQTT client.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        public static IMqttClient CreateTcpMqttClient(string brokerAddress)
        {
            // Chains the one-argument provider factory into CreateMqttClient, so the address check
            // and the default port 1883 apply unchanged.
            return CreateMqttClient(CreateTcpCommunicationsProvider(brokerAddress));
        }

        /// <summary>
        /// Creates a TCP MQTT client.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        /// <param name="port">The port.</param>
        public static IMqttClient CreateTcpMqttClient(string brokerAddress, int port)
        {
            // Same chain with an explicit port; an ArgumentOutOfRangeException from the port check
            // surfaces before any client is made.
            return CreateMqttClient(CreateTcpCommunicationsProvider(brokerAddress, port));
        }

        /// <summary>
        /// Creates a TCP MQTT client.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        /// <param name="port">The port.</param>
        /// <param name="localIPEndPoint">The local IP end point.</param>
        public static IMqttClient CreateTcpMqttClient(string brokerAddress, int port, IPEndPoint? localIPEndPoint)
        {
            // Passes localIPEndPoint through to the three-argument provider factory and so
            // inherits its requirement that the endpoint be non-null.
            return CreateMqttClient(CreateTcpCommunicationsProvider(brokerAddress, port, localIPEndPoint));
        }

        /// <summary>
        /// Creates a TLS communications provider.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        public static ITlsCommunicationsProvider CreateTlsCommunicationsProvider(SslClientAuthenticationOptions sslClientAuthenticationOptions)
        {
            // The TLS path takes no separate broker address; the host comes from TargetHost inside
            // the options. The port defaults to DefaultSecureMqttPort, 8883, and no local endpoint
            // is bound.
            ValidateSslClientAuthenticationOptions(sslClientAuthenticationOptions);
            return InstantiateTlsCommunicationsProvider(sslClientAuthenticationOptions, DefaultSecureMqttPort, null);
        }

        /// <summary>
        /// Creates a TLS communications provider.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        /// <param name="port">The port.</param>
        public static ITlsCommunicationsProvider CreateTlsCommunicationsProvider(SslClientAuthenticationOptions sslClientAuthenticationOptions, int port)
        {
            // Same as above with a caller port, checked by the same rule as on the TCP path: 1
            // through 65535.
            ValidateSslClientAuthenticationOptions(sslClientAuthenticationOptions);
            ValidatePort(port);
            return InstantiateTlsCommunicationsProvider(sslClientAuthenticationOptions, port, null);
        }

        /// <summary>
        /// Creates a TLS communications provider.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        /// <param name="port">The port.</param>
        /// <param name="localIPEndPoint">The local IP end point.</param>
        public static ITlsCommunicationsProvider CreateTlsCommunicationsProvider(SslClientAuthenticationOptions sslClientAuthenticationOptions, int port, IPEndPoint? localIPEndPoint)
        {
            // The local endpoint is validated as on the TCP path, so a null endpoint throws here
            // as well, and a local port of 0 is allowed.
            ValidateSslClientAuthenticationOptions(sslClientAuthenticationOptions);
            ValidatePort(port);
            ValidateIPEndPoint(localIPEndPoint);
            return InstantiateTlsCommunicationsProvider(sslClientAuthenticationOptions, port, localIPEndPoint);
        }

        /// <summary>
        /// Creates a TLS MQTT client.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        public static IMqttClient CreateTlsMqttClient(SslClientAuthenticationOptions sslClientAuthenticationOptions)
        {
            // Wraps the default-port TLS provider in a client. Problems with the options surface
            // as ArgumentNullException or InvalidOperationException before any client exists.
            return CreateMqttClient(CreateTlsCommunicationsProvider(sslClientAuthenticationOptions));
        }

        /// <summary>
        /// Creates a TLS MQTT client.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        /// <param name="port">The port.</param>
        public static IMqttClient CreateTlsMqttClient(SslClientAuthenticationOptions sslClientAuthenticationOptions, int port)
        {
            // Explicit-port TLS client; the port is checked inside
            // CreateTlsCommunicationsProvider, not here.
            return CreateMqttClient(CreateTlsCommunicationsProvider(sslClientAuthenticationOptions, port));
        }

        /// <summary>
        /// Creates a TLS MQTT client.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        /// <param name="port">The port.</param>
        /// <param name="localIPEndPoint">The local IP end point.</param>
        public static IMqttClient CreateTlsMqttClient(SslClientAuthenticationOptions sslClientAuthenticationOptions, int port, IPEndPoint? localIPEndPoint)
        {
            // Three-argument TLS client; it inherits the options, port and non-null endpoint
            // checks of the provider factory.
            return CreateMqttClient(CreateTlsCommunicationsProvider(sslClientAuthenticationOptions, port, localIPEndPoint));
        }

        /// <summary>
        /// Creates a WebSocket communications provider.
        /// </summary>
        /// <param name="uriText">The URI text.</param>
        public static IWebSocketCommunicationsProvider CreateWebSocketCommunicationsProvider(string uriText)
        {
            // ValidateUriText only rejects null, empty and whitespace text. The Uri constructor
            // then throws UriFormatException for text it cannot parse as an absolute URI, such as
            // a bare relative path, so malformed text fails here rather than in a validator.
            ValidateUriText(uriText);
            return InstantiateWebSocketCommunicationsProvider(new Uri(uriText));
        }

        /// <summary>
        /// Creates a WebSocket communications provider.
        /// </summary>
        /// <param name="uri">The URI.</param>
        public static IWebSocketCommunicationsProvider CreateWebSocketCommunicationsProvider(Uri uri)
        {
            // Only null is rejected. Scheme, host and port are not inspected, so any Uri object,
            // including a relative one, reaches the provider.
            ValidateUri(uri);
            return InstantiateWebSocketCommunicationsProvider(uri);
        }

        /// <summary>
        /// Creates a WebSocket MQTT client.
        /// </summary>
        /// <param name="uriText">The URI text.</param>
        public static IMqttClient CreateWebSocketMqttClient(string uriText)
        {
            // Text form of the WebSocket client; parsing and null checks happen in the provider
            // factory before CreateMqttClient runs.
            return CreateMqttClient(CreateWebSocketCommunicationsProvider(uriText));
        }

        /// <summary>
        /// Creates a WebSocket MQTT client.
        /// </summary>
        /// <param name="uri">The URI.</param>
        public static IMqttClient CreateWebSocketMqttClient(Uri uri)
        {
            // Uri form of the WebSocket client; only the null check on the Uri applies before the
            // client is built.
            return CreateMqttClient(CreateWebSocketCommunicationsProvider(uri));
        }

        /// <summary>
        /// Creates a specialized MQTT client.
        /// </summary>
        /// <param name="communicationsProvider">The communications provider.</param>
        public static IMqttClient CreateMqttClient(ICommunicationsProvider communicationsProvider)
        {
            // Single point where clients are built; every Create...MqttClient overload ends here.
            // This method does not check the provider, so a null passed directly reaches the
            // MqttClient constructor.
            return new MqttClient(communicationsProvider);
        }

        #region Helper methods

        /// <summary>
        /// Instantiates a TCP communications provider.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        /// <param name="port">The port.</param>
        /// <param name="localIPEndPoint">The local IP end point.</param>
        private static TcpCommunicationsProvider InstantiateTcpCommunicationsProvider(string brokerAddress, int port, IPEndPoint? localIPEndPoint)
        {
            // Target-typed new builds the concrete provider. The method returns the concrete type,
            // while the public methods expose it as ITcpCommunicationsProvider.
            return new(brokerAddress, port, localIPEndPoint);
        }

        /// <summary>
        /// Instantiates a TLS communications provider.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        /// <param name="port">The port.</param>
        /// <param name="localIPEndPoint">The local IP end point.</param>
        private static TlsCommunicationsProvider InstantiateTlsCommunicationsProvider(SslClientAuthenticationOptions sslClientAuthenticationOptions, int port, IPEndPoint? localIPEndPoint)
        {
            // Receives options, port and endpoint already validated by the public TLS methods; it
            // does no checking of its own.
            return new(sslClientAuthenticationOptions, port, localIPEndPoint);
        }

        /// <summary>
        /// Instantiates a WebSocket communications provider.
        /// </summary>
        /// <param name="uri">The URI.</param>
        private static WebSocketCommunicationsProvider InstantiateWebSocketCommunicationsProvider(Uri uri)
        {
            // The Uri arrives already non-null, either from the null check or from the successful
            // Uri constructor call in the text overload.
            return new(uri);
        }

        /// <summary>
        /// Validates the broker address.
        /// </summary>
        /// <param name="brokerAddress">The broker address.</param>
        private static void ValidateBrokerAddress([NotNull] string? brokerAddress)
        {
            // IsNullOrWhiteSpace rejects null, "" and text such as "   ", and all three raise
            // ArgumentNullException naming brokerAddress. No format check is made, so any
            // non-blank text, such as a host name with a port suffix, passes.
            if (string.IsNullOrWhiteSpace(brokerAddress))
            {
                throw new ArgumentNullException(nameof(brokerAddress));
            }
        }

        /// <summary>
        /// Validates the IP end point.
        /// </summary>
        /// <param name="ipEndPoint">The IP end point.</param>
        private static void ValidateIPEndPoint([NotNull] IPEndPoint? ipEndPoint)
        {
            // The [NotNull] attribute tells the compiler that ipEndPoint is non-null after a
            // normal return, which lets the next line read Port without a nullable warning.
            ArgumentNullException.ThrowIfNull(ipEndPoint);
            // allowMinValue is true because port 0 on a local endpoint is the conventional request
            // for the operating system to choose a free port.
            ValidatePort(ipEndPoint.Port, true);
        }

        /// <summary>
        /// Validates the port.
        /// </summary>
        /// <param name="port">The port.</param>
        private static void ValidatePort(int port)
        {
            // Remote ports are checked with allowMinValue false, so 0 counts as out of range for a
            // broker.
            ValidatePort(port, false);
        }

        /// <summary>
        /// Validates the port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="allowMinValue">If <c>true</c>, allows the minimum port value.</param>
        private static void ValidatePort(int port, bool allowMinValue)
        {
            // The accepted range is 1 to 65535, or 0 to 65535 when allowMinValue is true. For
            // example, 8883 passes, 0 throws unless allowed, and -1 and 65536 always throw.
            if (port < 0 || (!allowMinValue && port == 0) || port > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(port));
            }
        }

        /// <summary>
        /// Validates the SSL client authentication options.
        /// </summary>
        /// <param name="sslClientAuthenticationOptions">The SSL client authentication options.</param>
        private static void ValidateSslClientAuthenticationOptions([NotNull] SslClientAuthenticationOptions? sslClientAuthenticationOptions)
        {
            // Null options throw ArgumentNullException first, so the TargetHost read below never
            // dereferences null.
            ArgumentNullException.ThrowIfNull(sslClientAuthenticationOptions);
            // TargetHost is the server name SslStream uses for SNI and for matching the server
            // certificate. An empty or whitespace value throws InvalidOperationException, a
            // different exception type from the one for null options.
            if (string.IsNullOrWhiteSpace(sslClientAuthenticationOptions.TargetHost))
            {
                throw new InvalidOperationException("TargetHost can not be null");
            }
        }

        /// <summary>
        /// Validates the URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        private static void ValidateUri([NotNull] Uri? uri)
        {
            // The only check applied to a Uri object; [NotNull] lets callers use uri afterwards
            // without a nullable warning.
            ArgumentNullException.ThrowIfNull(uri);
        }

        /// <summary>
        /// Validates the URI.
        /// </summary>
        /// <param name="uriText">The URI text.</param>
        private static void ValidateUriText([NotNull] string? uriText)
        {
            // Works like ValidateBrokerAddress: null, empty and whitespace text throw
            // ArgumentNullException, and actual parsing is left to the Uri constructor in the
            // caller.
            if (string.IsNullOrWhiteSpace(uriText))
            {
                throw new ArgumentNullException(nameof(uriText));
            }
        }

        #endregion
    }
}

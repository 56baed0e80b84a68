using System.IO;

namespace Belridor.Mqtt;

/// <summary>
/// Provides the options that can be used for the initial Connect request.
/// </summary>
public interface IConnectOptions
{
    /// <summary>
    /// Gets or sets a value indicating whether the Client and Server should start a new Session regardless of whether they already have stored Session state for the Client identifier. If True the
    /// Client and Server discards any existing Session and starts a new one. This Session lasts as long as the network connection. If False the Session is resumed if the Server has Session state
    /// for the Client identifier. If no Session state exists for the Clientidentifier, a new Session is started. By default this is True.
    /// </summary>
    bool CleanSession { get; set; }

    /// <summary>
    /// Gets or sets the client identifier, which identifies the Client (to the Server) that is making the connection. It must be a valid UTF-8 encoded string between 1 and 23 bytes in length and
    /// consist solely of alphanumeric characters. It is recommended, but not required, that the client identifier should generally be unique for each Server. If it is null, has 0 length, is
    /// greater than 23 bytes in length or contains non-alphanumeric characters the Server may return a disconnect reason of RefusedIdentifierRejected to the client after it has issued the connect
    /// request.
    /// </summary>
    string ClientIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the length of the Keep Alive time interval, in seconds, which is the maximum time interval that is permitted to elapse between the point at which the Client finishes
    /// transmitting one MQTT Control Packet and the point it starts sending the next. It can be set to zero which turns off the keep alive mechanism.
    /// </summary>
    ushort KeepAliveTime { get; set; }

    /// <summary>
    /// Gets or sets the text for the password for authenticating the Client with the Server. This string will be UTF-8 encoded and sent as Binary Data.
    /// </summary>
    string PasswordText { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="Stream"/> that is passed to the <see cref="ICommunicationsProvider"/>.  This was added to allow for TLS for the connection.
    /// </summary>
    Stream? Stream { get; set; }

    /// <summary>
    /// Gets or sets the string that is sent to the Server as the username for authenticating the Client with the Server. It is a valid UTF-8 encoded string.
    /// </summary>
    string UserName { get; set; }

    /// <summary>
    /// Gets or sets the text for the will message. This string will be UTF-8 encoded and sent as Binary Data.
    /// </summary>
    string WillMessageText { get; set; }

    /// <summary>
    /// Gets or sets the quality of service to use when publishing the will message.
    /// </summary>
    QualityOfService WillQualityOfService { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the Server should publish the will message as a retained message. By default this is False.
    /// </summary>
    bool? WillRetain { get; set; }

    /// <summary>
    /// Gets or sets the string that is be sent to the Server as the will message topic. It is a valid UTF-8 encoded string.
    /// </summary>
    string WillTopicName { get; set; }

    /// <summary>
    /// Creates a deep copy this object.
    /// </summary>
    /// <returns>A copy of this object.</returns>
    IConnectOptions Clone();

    /// <summary>
    /// Gets the bytes that make up the password.
    /// </summary>
    /// <returns>The bytes that make up the password.</returns>
    byte[] GetPassword();

    /// <summary>
    /// Gets the bytes that make up the will message.
    /// </summary>
    /// <returns>The bytes that make up the will message.</returns>
    byte[] GetWillMessage();

    /// <summary>
    /// Sets the value of the password.  The contents of the <see cref="byte"/> array will be copied and encoded as UTF8.  This cannot be changed after the client has connected.
    /// </summary>
    /// <param name="password">The password.</param>
    void SetPassword(byte[] password);

    /// <summary>
    /// Sets the value of the will message.  The contents of the <see cref="byte"/> array will be copied and encoded as UTF8.  This cannot be changed after the client has connected.
    /// </summary>
    /// <param name="willMessage">The will message.</param>
    void SetWillMessage(byte[] willMessage);
}

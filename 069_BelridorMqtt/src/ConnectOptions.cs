/*
 * The options MqttClientFactory fills for a Connect request. A new instance starts with a clean
 * session and a generated client identifier of 23 letters and digits, the longest the standard
 * allows; the will settings start unset, so no will flag is sent unless the caller sets one. The
 * password and will message bytes are copied in and out, so a caller's array never changes them.
 */
using System;
using System.IO;

namespace Belridor.Mqtt;

internal class ConnectOptions : IConnectOptions
{
    private const int generatedClientIdentifierLength = 23;
    private byte[]? password;
    private byte[]? willMessage;

    public bool CleanSession { get; set; } = true;
    public string ClientIdentifier { get; set; } = Guid.NewGuid().ToString("N")[..generatedClientIdentifierLength];
    public ushort KeepAliveTime { get; set; }
    public string PasswordText { get; set; }
    public Stream? Stream { get; set; }
    public string UserName { get; set; }
    public string WillMessageText { get; set; }
    public QualityOfService WillQualityOfService { get; set; }
    public bool? WillRetain { get; set; }
    public string WillTopicName { get; set; }

    public IConnectOptions Clone()
    {
        var connectOptions = (ConnectOptions)MemberwiseClone();
        connectOptions.password = GetPassword();
        connectOptions.willMessage = GetWillMessage();
        return connectOptions;
    }

    public byte[] GetPassword()
    {
        return password == null ? null : (byte[])password.Clone();
    }

    public byte[] GetWillMessage()
    {
        return willMessage == null ? null : (byte[])willMessage.Clone();
    }

    public void SetPassword(byte[] password)
    {
        this.password = password == null ? null : (byte[])password.Clone();
    }

    public void SetWillMessage(byte[] willMessage)
    {
        this.willMessage = willMessage == null ? null : (byte[])willMessage.Clone();
    }
}

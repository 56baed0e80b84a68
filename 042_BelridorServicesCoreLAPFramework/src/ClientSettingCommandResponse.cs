/*
 * Reply to a client setting read or update: the LEAP version the processor speaks with this client
 * and the role of the session.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ClientSettingCommandResponse : LeapCommandResponse
    {
        public ClientSettingCommandResponseBody Body { get; set; }
    }

    public class ClientSettingCommandResponseBody : LeapCommandResponseBody
    {
        public ClientSettingDefinition ClientSetting { get; set; }
    }

    /// <summary>
    /// The client setting as the processor returns it; requests send only ClientSetting's major version.
    /// </summary>
    public class ClientSettingDefinition
    {
        public string href { get; set; }
        public int ClientMajorVersion { get; set; }
        public int ClientMinorVersion { get; set; }
        public ClientPermissions Permissions { get; set; }
    }

    public class ClientPermissions
    {
        public string SessionRole { get; set; }
    }
}

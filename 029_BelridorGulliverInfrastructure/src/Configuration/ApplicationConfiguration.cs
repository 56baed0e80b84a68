/*
 * Configuration choices for data storage and for authorization secrets.
 */
using System;
using System.Xml.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json.Schema;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public enum DataStorageType
    {
        /// <summary>
        /// SQLite is 3, which leaves 2 without a name, and Default is an alias of SQLServer.
        /// </summary>
        SQLServer = 1,
        SQLite = 3,
        Default = SQLServer,

        // The storage that the conversion log reader (052) names; it takes the unnamed 2.
        AccessDataBase,
        // members named by 007, written here; numbers not in the first commit
        Database = 4,
        Project = 5,
        ProjectDataStore = 7
    }

    /// <summary>
    /// Bit values let one setting hold both secrets at once: PasswordAndPassocde is the union 3,
    /// and None, at 0, means neither.
    /// </summary>
    [Flags]
    public enum AuthorizationSecretTypes
    {
        None = 0,
        Password = 1 << 0,
        Passcode = 1 << 1,
        PasswordAndPassocde = Password | Passcode
    }
}

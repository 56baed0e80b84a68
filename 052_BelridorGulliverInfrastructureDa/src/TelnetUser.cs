/*
 * Holds the fields of one telnet user entry: a user name, a password, a build permission value, a
 * telnet port id and an optional port info id.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    [BelridorLogging]
    internal struct TelnetUser
    {
        internal string UserName { get; set; }
        internal string Password { get; set; }
        internal uint AllowTweakBuildPermission { get; set; }
        internal uint TelnetPortID { get; set; }
        internal uint? TelnetPortInfoID { get; set; }
    }
}

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the startup type for an add on service.
    /// </summary>
    public enum AddOnServiceParentType
    {
        /// <summary>
        /// Pre Start Up Services
        /// </summary>
        [I18NInformation(34875)]
        PreStartupServices = 0,

        /// <summary>
        /// Start Up Services
        /// </summary>
        [I18NInformation(34876)]
        StartupServices = 1,

        /// <summary>
        /// Post Start Up Services
        /// </summary>
        [I18NInformation(34877)]
        PostStartupServices = 2,
        // members named by 007, written here; numbers not in the first commit
        Service = 3,
        Hardware = 4,
        Software = 5,
        // named by 058, written here; numbers not in the first commit
        Gateway = 6,
        Network = 7,
        Panel = 8,
        // members named by 047, written here; numbers not in the first commit
        PostStartup = 9,
        PreStartup = 10,
        Startup = 11
    }
}

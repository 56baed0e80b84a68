/*
 * Names the connection states a quick test input can report, each tagged with a localized text id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Specifies the status' of a given quick test input
    /// </summary>
    public enum QuickTestStatus
    {
        /// <summary>
        /// Zero, so it is the default value.
        /// </summary>
        [I18NInformation(14410)]
        Unknown,

        [I18NInformation(3201)]
        Connected,

        [I18NInformation(20783)]
        Disconnected,
        // members named by 007, written here; numbers not in the first commit
        NotApplicable
    }
}

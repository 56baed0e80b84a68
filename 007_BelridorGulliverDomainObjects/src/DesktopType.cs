/*
 * Desktop kinds numbered from one, each with a localized text id; zero matches no member, so a
 * default value is not a valid kind.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    /// <summary>
    /// Contains the type of Desktop for LPEMS
    /// </summary>
    public enum DesktopType
    {
        /// <summary>
        /// TheDesktop
        /// </summary>
        [I18NInformation(19510)]
        Desktop = 1,

        [I18NInformation(19892)]
        Laptop = 2,
        // named by 058, written here; numbers not in the first commit
        Standalone = 3
    }

    #endregion public enums
}

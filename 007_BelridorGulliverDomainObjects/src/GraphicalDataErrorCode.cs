/*
 * None, at zero, has no text id; each real error code carries its own localized text id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides error codes indicating why graphical data is corrupt.
    /// </summary>
    public enum GraphicalDataErrorCode
    {
        None,

        [I18NInformation(32593)]
        FixtureCircuitLengthExceeded,

        [I18NInformation(32632)]
        CableLengthExceeded,
        // members named by 007, written here; numbers not in the first commit
        NotApplicable
    }
}

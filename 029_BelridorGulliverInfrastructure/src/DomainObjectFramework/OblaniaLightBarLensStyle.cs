/*
 * Lens styles numbered 0 to 6 in declaration order; None shares localisation key 192 with the trim
 * enum's None.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum OblaniaLightBarLensStyle
    {
        [I18NInformation(192)]
        None,
        [I18NInformation(34665)]
        HighOutput,
        [I18NInformation(34666)]
        UniformLens,
        [I18NInformation(34667)]
        LongRun,
        // The lens styles whose fixture-length limits 004's circuit validator names; added after
        // the others so that no number moves.
        Aluminum,
        AluminumCorner,
        HPool,
        // members named by 007, written here; numbers not in the first commit
        Standard,
        StandardFlex,
        LinearNarrow,
        CoolWhite
    }
}

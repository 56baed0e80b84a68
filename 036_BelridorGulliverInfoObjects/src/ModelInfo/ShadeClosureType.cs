/*
 * Shade closure styles with display text; None shares identifier 1262 with None in ShadeDrawSide
 * and ShadeFullness.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeClosureType
{
    [I18NInformation(1262)] None = 0,
    [I18NInformation(31397)] ButtClosure = 1,
    [I18NInformation(31398)] OverlapClosure = 2,
    // members named by 007, written here; numbers not in the first commit
    NotApplicable = 3,
    Unknown = 4
}

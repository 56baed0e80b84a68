/*
 * Source of engraving text; Custom shares its display id with BallastLevel.Custom.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum EngravingType
    {
        [I18NInformation(13153)]
        Suggestions,

        [I18NInformation(13154)]
        Custom
    }
}

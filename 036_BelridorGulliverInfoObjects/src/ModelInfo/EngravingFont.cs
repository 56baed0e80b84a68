/*
 * Engraving fonts; Unknown is the zero default and carries no translation key.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum EngravingFont
    {
        Unknown = 0,
        [I18NInformation(15323)] Arial = 1,
        [I18NInformation(208)] Helvetica = 2,
        // members named by 007, written here; numbers not in the first commit
        OPENSANS = 3,
        KARLA = 4,
        HelveticaDemiBold = 5,
        Bold = 6,
        // named by 033, written here; numbers not in the first commit
        BelridorIcons = 7
    }
}

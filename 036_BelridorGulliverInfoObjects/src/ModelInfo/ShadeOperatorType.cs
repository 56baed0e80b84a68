/*
 * Shade operator kinds stored in one byte; the number in a name is not its value, so Roller300 is
 * stored as 4. Default is zero.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeOperatorType : byte
{
    [I18NInformation(18308)] Default = 0,
    [I18NInformation(29374)] Roller64 = 1,
    [I18NInformation(15800)] Roller100 = 2,
    [I18NInformation(15801)] Roller150 = 3,
    [I18NInformation(29375)] Roller300 = 4,
    // members named by 007, written here; numbers not in the first commit
    None = 5,
    Pronet = 6,
    TigerOperatorClass2 = 7,
    TigerOperatorClass3 = 8,
    QSBridge = 9,
    NotApplicable = 10,
    // named by 033, written here; numbers not in the first commit
    Automatic = 11,
    // members named by 047, written here; numbers not in the first commit
    Undefined = 12
}

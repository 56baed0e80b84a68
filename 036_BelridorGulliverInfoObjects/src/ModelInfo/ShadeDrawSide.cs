/*
 * Shade draw sides with display text; Center is 3, after Right, so value order is not
 * left-to-right order.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeDrawSide
{
    [I18NInformation(1262)] None = 0,
    [I18NInformation(210)] Left = 1,
    [I18NInformation(212)] Right = 2,
    [I18NInformation(211)] Center = 3,
    // members named by 007, written here; numbers not in the first commit
    NotApplicable = 4,
    Closed = 5,
    NA = 6,
    Undefined = 7
}

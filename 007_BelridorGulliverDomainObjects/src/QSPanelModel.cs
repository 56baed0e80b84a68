/*
 * Two QS panel models with explicit numbers; neither is 0.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum QSPanelModel
    {
        QSDINRailPanel = 4216,
        QSDINRailPanel120V = 5103
    }
}

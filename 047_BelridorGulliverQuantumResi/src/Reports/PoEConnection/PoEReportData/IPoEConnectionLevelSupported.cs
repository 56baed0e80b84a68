/*
 * Adds a settable byte connection level to report view data; three report interfaces in this
 * document inherit it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public interface IPoEConnectionLevelSupported: IPoEViewData
    {
        byte ConnectionLevel { get; set; }
    }
}

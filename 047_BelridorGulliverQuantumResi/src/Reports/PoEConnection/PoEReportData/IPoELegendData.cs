/*
 * Legend of a report page; its only link is back to the page that contains it.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public interface IPoELegendData : IPoEViewData
    {
        /// <summary>
        /// Parent Page contains the Legend
        /// </summary>
        IPoEPageData ParentPage { get; }
    }
}

/*
 * Builds the riser report's view-data tree from its parameters (RiserViewDataGenerator); the riser
 * document asks for it when it lays out its pages.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Builds the riser report's view data.
    /// </summary>
    public interface IRiserViewDataGenerator
    {
        IRiserViewData GetRiserViewData(RiserReportParameters riserReportParameters);
    }
}

/*
 * Turns one riser view data node into the riser view that shows it.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserViewCreator
    {
        IRiserView GetRiserView(IRiserViewData riserViewData);        
    }
}

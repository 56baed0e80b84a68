/*
 * A riser link with its link type, whether it is actual or a placeholder, and an integer sort
 * order.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserLinkData
    {
        RiserLinkConnectionType LinkConnecitonType { get; }
        LinkType LinkType { get; }
        int SortOrder { get; }
    }
}

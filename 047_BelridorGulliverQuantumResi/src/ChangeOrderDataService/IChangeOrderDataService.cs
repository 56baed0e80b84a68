/*
 * Fetches revision or blanket quote data for an opportunity or project id. Each call can be
 * cancelled, and its result may be null.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.ChangeOrderDataService
{
    public interface IChangeOrderDataService
    {
        Task<OqtQuoteProjectData?> GetRevisionsAsync(string opportunityOrProjectId, CancellationToken cancellationToken);
        Task<OqtQuoteProjectData?> GetBlanketAsync(string opportunityOrProjectId, CancellationToken cancellationToken);
    }
}

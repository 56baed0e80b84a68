/*
 * Runs an app sync as a single awaitable operation with no result.
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    public interface IAppSyncManager
    {
        Task AppSyncing();
    }
}

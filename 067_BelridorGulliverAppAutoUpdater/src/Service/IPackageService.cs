/*
 * Abstraction for looking up the latest package of one channel.
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.AppAutoUpdater.Service
{
    public interface IPackageService
    {
        Task<IPackageInfo> GetPackage(string packageName);
    }
}

/*
 * Contract for the updater: look up the latest package, prepare it, then restart into it,
 * reporting progress through one event.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.AppAutoUpdater
{
    public interface IAppUpdater
    {
        event EventHandler<AppUpdateProgressArgs> AppUpdateProgress;

        Task<IPackageInfo> GetPackageInfo();

        Task PrepareForUpdate(IPackageInfo packageInfo);

        void UpdateAndRestart(IPackageInfo packageInfo);
    }
}

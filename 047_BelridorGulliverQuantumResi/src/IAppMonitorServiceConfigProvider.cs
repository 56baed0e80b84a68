/*
 * Returns a configuration string for the given AppMonitorServiceType value.
 */
using Belridor.AppMonitorServices;

namespace Belridor.Gulliver.QuantumResi
{
    public interface IAppMonitorServiceConfigProvider
    {
        string GetAppMonitorConfig(AppMonitorServiceType serviceType);
    }
}

using System;

namespace Belridor.AppMonitorServices
{
    /// <summary>
    /// Supplies the fixed keys the container uses to pick implementations: analytics always
    /// resolves to Belridor and crash reporting always to Sentry. These values must match the keys
    /// registered in the container.
    /// </summary>
    public class AppMonitorServiceTypeProvider : IAppMonitorServiceTypeProvider
    {
        private readonly Lazy<AppMonitorServiceType> analyticsServiceType = new Lazy<AppMonitorServiceType>(() => AppMonitorServiceType.Belridor);
        private readonly Lazy<AppMonitorServiceType> crashServiceType = new Lazy<AppMonitorServiceType>(() => AppMonitorServiceType.Sentry);
    
        public AppMonitorServiceType AnalyticsServiceType => this.analyticsServiceType.Value;

        public AppMonitorServiceType CrashReportingServiceType => this.crashServiceType.Value;
    }
}

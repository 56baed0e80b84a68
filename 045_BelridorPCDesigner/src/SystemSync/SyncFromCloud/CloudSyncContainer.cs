/*
 * Wires the cloud sync classes into an Autofac container and hands out a diagnostic collector and
 * a syncer built from caller-supplied sources. Callers get the collector first and pass it into
 * GetSystemSyncer, so the syncer reports into that same collector.
 */
using Autofac;

using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;


namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public class CloudSyncContainer : BaseSingletonContainer<CloudSyncContainer>
    {
        protected override void RegisterServices(ContainerBuilder builder)
        {
            var allConstructorFinder = new AllConstructorFinder();

            // Autofac's default lifetime applies, so each resolve builds a new CloudSyncer and a
            // new DiagnosticCollector.
            builder.RegisterType<CloudSyncer>().FindConstructorsWith(allConstructorFinder).As<ISystemSyncer>();
            builder.RegisterType<DiagnosticCollector>().FindConstructorsWith(allConstructorFinder).As<IDiagnosticCollector>();
        }

        /// <summary>
        /// Returns null while the container field is null.
        /// </summary>
        public IDiagnosticCollector? GetDiagnosticCollector() => container?.Resolve<IDiagnosticCollector>();

        /// <summary>
        /// The parameter names must match CloudSyncer's constructor parameter names, or the resolve
        /// cannot bind these values.
        /// </summary>
        public ISystemSyncer? GetSystemSyncer(IDiagnosticCollector diagnosticCollector, ICloudDataSyncSource dataSource, IDomainObjectLoader domainObjectLoader) =>
            container?.Resolve<ISystemSyncer>(
                new NamedParameter("diagnosticCollector", diagnosticCollector),
                new NamedParameter("dataSource", dataSource),
                new NamedParameter("domainObjectLoader", domainObjectLoader));
    }
}

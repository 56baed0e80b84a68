/*
 * Registers ProcessorConfigSyncer as ISystemSyncer and DiagnosticCollector as
 * IDiagnosticCollector, leaving constructor selection for both to AllConstructorFinder. The two
 * getters resolve from the container held by the singleton base class. The syncer's runtime
 * dependencies are supplied per call as named parameters.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Autofac;

namespace Belridor.PCDesigner.SystemSync.OverallProcess.DI
{
    /// <summary>
    /// This container is a very detailed container in terms of what dependencies it is able to create.
    /// e.g. the ProcessorConfigSyncer requires a diagnosticCollector, dataSource and domainObjectLoader, and those are all passed in as parameters.
    /// However this container does register other services that are not specific to the ProcessorConfigSyncer, such as the DiagnosticCollector.
    /// </summary>
    public class SystemSyncContainer : BaseSingletonContainer<SystemSyncContainer>
    {
        /// <summary>
        /// This method registers all the services that this container is able to create.
        /// </summary>
        /// <param name="builder">The ContainerBuilder instance.</param>
        protected override void RegisterServices(ContainerBuilder builder)
        {
            AllConstructorFinder constructorFinder = new AllConstructorFinder();

            builder.RegisterType<ProcessorConfigSyncer>()
                .FindConstructorsWith(constructorFinder)
                .As<ISystemSyncer>();

            // No lifetime is set, so Autofac's default of a new instance per resolve applies, and
            // each GetDiagnosticCollector call returns a separate collector.
            builder.RegisterType<DiagnosticCollector>()
                .FindConstructorsWith(constructorFinder)
                .As<IDiagnosticCollector>();
        }

        /// <summary>
        /// Gets the DiagnosticCollector object from the container
        /// </summary>
        public IDiagnosticCollector GetDiagnosticCollector()
        {
            // The null-conditional call returns null instead of throwing when the container is
            // null.
            return container?.Resolve<IDiagnosticCollector>();
        }

        /// <summary>
        /// Gets the ISystemSyncer object from the container by passing in the required parameters.
        /// </summary>
        public ISystemSyncer GetSystemSyncer(IDiagnosticCollector diagnosticCollector, IProcessorDataSyncSource dataSource, IDomainObjectLoader domainObjectLoader)
        {
            // NamedParameter matches by constructor parameter name, so renaming
            // diagnosticCollector, dataSource or domainObjectLoader in ProcessorConfigSyncer's
            // constructor stops these values from being supplied.
            return container?.Resolve<ISystemSyncer>(
                new NamedParameter("diagnosticCollector", diagnosticCollector),
                new NamedParameter("dataSource", dataSource),
                new NamedParameter("domainObjectLoader", domainObjectLoader));
        }
    }
}

/*
 * Chooses the syncer that applies one object type's staged changes. Each syncer gets the shared
 * loader and diagnostic collector, and some also get the staged object repository. Cloud-sourced
 * changes use a narrower mapping that covers only areas and smart lamps, while every other source
 * uses the general mapping. A new syncer is built on every call, and null means no syncer exists
 * for that source and type pair.
 */
namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.SystemSync.AreaSync;
    using Belridor.PCDesigner.SystemSync.ButtonGroupSync;
    using Belridor.PCDesigner.SystemSync.ControlStationDeviceSync;
    using Belridor.PCDesigner.SystemSync.ControlStationSync;
    using Belridor.PCDesigner.SystemSync.EngravingPositionSync;
    using Belridor.PCDesigner.SystemSync.FixtureAssignmentSync;
    using Belridor.PCDesigner.SystemSync.FixtureSync;
    using Belridor.PCDesigner.SystemSync.KeypadButtonSync;
    using Belridor.PCDesigner.SystemSync.KeypadControllerSync;
    using Belridor.PCDesigner.SystemSync.LedControllerSync;
    using Belridor.PCDesigner.SystemSync.LedSync;
    using Belridor.PCDesigner.SystemSync.PegasusLinkNodeSync;
    using Belridor.PCDesigner.SystemSync.Preprocess;
    using Belridor.PCDesigner.SystemSync.SmartLampSync;
    using Belridor.PCDesigner.SystemSync.SwitchLegControllerSync;
    using Belridor.PCDesigner.SystemSync.SwitchLegSync;
    using Belridor.PCDesigner.SystemSync.ZoneControlUISync;
    using Belridor.PCDesigner.SystemSync.ZoneSync;
    using Belridor.PCDesigner.SystemSyncCommon;

    internal class DomainObjectSyncerFactory
    {
        private readonly IDomainObjectLoader _domainObjectLoader;
        private readonly IDiagnosticCollector _diagnosticCollector;
        /// <summary>
        /// Passed only to the Zone, SwitchLeg, Device and ControlStationDevice syncers.
        /// </summary>
        private readonly IStagedObjectsRepository _stagedObjectsRepository;

        public DomainObjectSyncerFactory(
            IDomainObjectLoader domainObjectLoader,
            IDiagnosticCollector diagnosticCollector,
            IStagedObjectsRepository stagedObjectsRepository)
        {
            _domainObjectLoader = domainObjectLoader;
            _diagnosticCollector = diagnosticCollector;
            _stagedObjectsRepository = stagedObjectsRepository;
        }

        public IDomainObjectSyncer? CreateDomainObjectSyncer(ModificationSource source, ObjectType objectType)
        {
            // The source is checked first. For cloud changes, a type such as Zone gets null even
            // though the general mapping below has a syncer for it.
            if (source == ModificationSource.Cloud)
            {
                return objectType switch
                {
                    ObjectType.Area => new CloudAreaSyncer(_domainObjectLoader, _diagnosticCollector),
                    ObjectType.SmartLamp => new CloudSmartLampSyncer(_domainObjectLoader, _diagnosticCollector),
                    _ => null
                };
            }

            // Two pairings do not follow the names: Fixture maps to FixtureAssignmentSyncer, and
            // Device maps to FixtureSyncer. Area, SmartLamp, FixtureAssignment and the device
            // model types in the processing order have no entry here and yield null.
            return objectType switch
            {
                ObjectType.Zone => new ZoneSyncer(_domainObjectLoader, _diagnosticCollector, _stagedObjectsRepository),
                ObjectType.SwitchLeg => new SwitchLegSyncer(_domainObjectLoader, _diagnosticCollector, _stagedObjectsRepository),
                ObjectType.Fixture => new FixtureAssignmentSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.Device => new FixtureSyncer(_domainObjectLoader, _diagnosticCollector, _stagedObjectsRepository),
                ObjectType.ControlStation => new ControlStationSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.ControlStationDevice => new ControlStationDeviceSyncer(_domainObjectLoader, _diagnosticCollector, _stagedObjectsRepository),
                ObjectType.EngravingPosition => new EngravingPositionSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.Button => new KeypadButtonSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.ZoneControlUI => new ZoneControlUISyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.SwitchLegController => new SwitchLegControllerSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.PegasusLinkNode => new PegasusLinkNodeSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.KeypadController => new KeypadControllerSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.ButtonGroup => new ButtonGroupSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.Led => new LedSyncer(_domainObjectLoader, _diagnosticCollector),
                ObjectType.LedController => new LedControllerSyncer(_domainObjectLoader, _diagnosticCollector),
                _ => null
            };
        }
    }
}

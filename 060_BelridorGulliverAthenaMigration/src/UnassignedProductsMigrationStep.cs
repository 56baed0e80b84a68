/*
 * Finds objects in a migrating project that nothing uses: devices and enclosures with no links or
 * connections, loads, emitters, smart lamps, fixtures and device templates. It then either reports
 * that some exist or deletes them. Derived steps decide which objects belong to them by
 * implementing the abstract predicates, and every query here combines that predicate with its own
 * "unused" test. IsApplicable and Execute share the same private queries, so the objects reported
 * and the objects deleted follow one set of rules. Execute re-runs each query against the live
 * project, so an earlier deletion can change what a later query returns.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.AthenaMigration
{
    abstract class UnassignedProductsMigrationStep : IMigrationStepHandler
    {
        /// <summary>
        /// Each predicate narrows one object kind to this step; returning false keeps an object out
        /// of both IsApplicable and Execute. GetToolboxPlatformTypes below is available to
        /// implementations that decide by platform.
        /// </summary>
        protected abstract bool IsDeviceApplicableForStep(ProjectDomainObjectBase projectDomainObjectBase);
        protected abstract bool IsSwitchLegApplicableForStep(SwitchLeg switchLeg);
        protected abstract bool IsSwitchLegGroupApplicableForStep(SwitchLegGroup switchLegGroup);
        protected abstract bool IsSmartLampApplicableForStep(SmartLamp smartLamp);
        protected abstract bool IsEmitterApplicableForStep(Emitter emitter);
        /// <summary>
        /// The || chain stops at the first query that yields anything. GetApplicableDevices comes
        /// first and always builds its full list, even when a later query would also have matched.
        /// </summary>
        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            var project = migrationStepParameter.Project;
            return GetApplicableDevices(migrationStepParameter).Any() ||
            GetApplicableDeviceTemplates(project).Any() ||
            GetApplicableSwitchlegs(project).Any() ||
            GetApplicableEmitters(project).Any() ||
            GetApplicableSwitchlegGroups(project).Any() ||
            GetApplicableSmartLamps(project).Any() ||
            GetApplicableFixtures(project).Any() ||
            GetApplicableFixtureGroups(project).Any() ||
            GetApplicableEnclosureDevices(project).Any() ||
            GetApplicableControlStationDevices(project).Any();
        }


        /// <summary>
        /// Cancellation is checked only between groups. Inside a group the token is passed to the
        /// helper, so a group that has started may still stop partway. Loads, lamps and fixtures
        /// are deleted with the NotConnected or UnusedFixtureTemplate reason. Templates are deleted
        /// with no reason argument.
        /// </summary>
        public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            var project = migrationStepParameter.Project;
            // ToList takes a snapshot of the query before any deletion, so the deletes do not run
            // while the lazy Where is still enumerating.
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableEnclosureDevices(project).ToList().ForEach(device => DeviceHelper.Delete(device, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableControlStationDevices(project).ToList().ForEach(device => DeviceHelper.Delete(device, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableDevices(migrationStepParameter).ToList().ForEach(device => DeviceHelper.Delete(device, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableSwitchlegs(project).ToList().ForEach(swl => SwitchlegHelper.Delete(swl, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableEmitters(project).ToList().ForEach(emitter => EmitterHelper.Delete(emitter, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableSwitchlegGroups(project).ToList().ForEach(swl => SwitchlegHelper.Delete(swl, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableSmartLamps(project).ToList().ForEach(swl => SmartLampHelper.Delete(swl, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            // GetApplicableDevices runs a second time, now against the project after switchlegs,
            // emitters, groups and smart lamps were removed. Any device whose tests pass only at
            // this point is caught here.
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableDevices(migrationStepParameter).ToList().ForEach(device => DeviceHelper.Delete(device, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotConnected));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableFixtures(project).ToList().ForEach(fixture => FixtureHelper.Delete(fixture, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.UnusedFixtureTemplate));
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableFixtureGroups(project).ToList().ForEach(fixture => FixtureHelper.Delete(fixture, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.UnusedFixtureTemplate));
            // Templates come last, so the check for template users runs after every device
            // deletion above.
            if (!cancellationToken.IsCancellationRequested)
                GetApplicableDeviceTemplates(project).ToList().ForEach(template => PaletteHelper.Delete(template, ExceptionHandler, MessageLogger, cancellationToken));
        }

        /// <summary>
        /// Collects candidates from five sources into one list and then drops Ethernet-connected
        /// devices. An enclosure can enter twice: for example, a power panel with no links and no
        /// connections matches both the first query and the power-panel query. Distinct removes
        /// that duplicate by default equality.
        /// </summary>
        internal IEnumerable<ProjectDomainObjectBase> GetApplicableDevices(MigrationStepParameter migrationStepParameter)
        {
            List<ProjectDomainObjectBase> devices = new List<ProjectDomainObjectBase>();
            var rootArea = migrationStepParameter.Project.GetRootArea();
            var processorSystem = migrationStepParameter.ProcessorSystem;
            var allEnclosures = rootArea.GetAllEnclosures();

            // Get unassigned, non-processor enclosures
            devices.AddRange(rootArea.GetAllEnclosures().Where(enc => !enc.IsDeleted && !enc.IsProcessor
                && !enc.IsAutoAddedWithLoad
                && !enc.IsAutoGeneratedBallast
                && IsDeviceApplicableForStep(enc) && !enc.GetLinksAssignedTo().Any()).ToList());

            // Get unassigned Power Panel
            devices.AddRange(allEnclosures.Where(enc => !enc.IsDeleted
                && enc.ModelInfo.EnclosureInfo != null && enc.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel()
                && IsDeviceApplicableForStep(enc) && !ConnectionsFetcher.GetConnections(enc).Any()).ToList());

            // Get unassigned control stations
            devices.AddRange(rootArea.GetAllControlStations().Where(cs => !cs.IsDeleted
                && !cs.IsAutoAddedWithLoad
                && IsDeviceApplicableForStep(cs) && !cs.GetLinksAssignedTo().Any()).ToList());

            // Get Sensors
            devices.AddRange(rootArea.GetAllSensorBases(true).Where(s => !s.IsDeleted
                && IsDeviceApplicableForStep(s) && SensorHelper.IsSensorUnassigned(s)).ToList());

            //Get Processors
            if (Project.IsMultiSystemFeatureEnabled)
            {
                devices.AddRange(allEnclosures.Where(enc => !enc.IsDeleted && enc.IsProcessor
                    && IsDeviceApplicableForStep(enc) && enc.GetChildProcessors().All(proc => proc.ProcessorSystemAssignedTo == null || proc.ProcessorSystemAssignedTo.Id != processorSystem.Id)).ToList());
                // Keeps Power over Ethernet control stations whose first control-station device
                // belongs to this processor system. This line reads index 0, so it expects at
                // least one device.
                devices.RemoveAll(device => device is ControlStation cs && cs.IsPowerOverEthernetSupported && cs.GetControlStationDevices()[0].ProcessorSystemAssignedTo?.Id == processorSystem.Id);
                // Only devices other than control stations are dropped for an Ethernet connection
                // here. Ethernet control stations are kept only by the rule above.
                devices.RemoveAll(device => device is not ControlStation && device.IsConnectedOnEthernetConnection);
            }
            else
            {
                // With a single system, a processor qualifies when every one of its links has no
                // assigned objects, which includes having no links at all.
                devices.AddRange(allEnclosures.Where(enc => !enc.IsDeleted && enc.IsProcessor
                && IsDeviceApplicableForStep(enc) && enc.GetLinksAssignedTo().All(link => !link.GetAllAssignedObjects(false).Any())).ToList());
                // Unlike the multi-system branch, every Ethernet-connected device is dropped,
                // control stations included.
                devices.RemoveAll(device => device.IsConnectedOnEthernetConnection);
            }
            return devices.Distinct();
        }

        /// <summary>
        /// Scans only third-party panels that are not deleted. The panel itself need not be unused;
        /// each enclosure device qualifies on its own when it has no links.
        /// </summary>
        private IEnumerable<EnclosureDevice> GetApplicableEnclosureDevices(Project project)
        {
            List<EnclosureDevice> notConnectedDevices = new List<EnclosureDevice>();
            project.GetRootArea().GetAllEnclosures().Where(enc => !enc.IsDeleted && enc.IsThirdPartyPanel).ToList()
                .ForEach(enc => enc.GetEnclosureDevices().ForEach(ed =>
                {
                    if (!ed.GetLinksAssignedTo().Any() && IsDeviceApplicableForStep(ed))
                    {
                        notConnectedDevices.Add(ed);
                    }
                }));
            return notConnectedDevices.Distinct();
        }

        /// <summary>
        /// Only stations with more than one device are scanned. A single-device station is left to
        /// the whole-station query in GetApplicableDevices.
        /// </summary>
        private IEnumerable<ControlStationDevice> GetApplicableControlStationDevices(Project project)
        {
            List<ControlStationDevice> notConnectedDevices = new List<ControlStationDevice>();
            project.GetRootArea().GetAllControlStations().Where(cs => !cs.IsDeleted && cs.GetControlStationDevices().Count() > 1).ToList()

                .ForEach(cs => cs.GetControlStationDevices().ForEach(csd =>
                {
                    if (!csd.IsAutoAddedWithLoad && !csd.IsAutoGeneratedBallast && !csd.GetLinksAssignedTo().Any() && IsDeviceApplicableForStep(csd))
                    {
                        notConnectedDevices.Add(csd);
                    }
                }));
            return notConnectedDevices.Distinct();
        }

        /// <summary>
        /// Templates are not passed through any applicability predicate, so every derived step
        /// selects the same templates.
        /// </summary>
        private IEnumerable<DeviceTemplateReadOnly> GetApplicableDeviceTemplates(Project project)
        {
            return project.ObservableDeviceTemplates.Where(t => !t.IsDeleted && !t.GetAssociatedTemplateUsers().Any());
        }

        /// <summary>
        /// Uses three rules. Smart-lamp-capable fixtures qualify when they have no lamps. Other
        /// fixtures qualify when they are not a group, not in a group and have no assignments.
        /// Shade fixtures qualify when they have no shade switchlegs. None of these passes through
        /// an applicability predicate.
        /// </summary>
        private IEnumerable<Fixture> GetApplicableFixtures(Project project)
        {
            List<Fixture> notConnectedLoads = new List<Fixture>();
            // This rule does not exclude fixture groups or grouped fixtures, unlike the next one.
            notConnectedLoads.AddRange(project.GetFixtures().Where(fixture => fixture.LoadType.SupportsSmartLamp() && !fixture.GetSmartLamps().Any()));
            notConnectedLoads.AddRange(project.GetFixtures().Where(fixture => fixture.ObjectType != ObjectType.FixtureGroup && fixture.AssociatedFixtureGroup == null && !fixture.LoadType.SupportsSmartLamp() && !fixture.GetAllFixtureAssignments().Any()));
            notConnectedLoads.AddRange(project.GetShadeFixtures().OfType<ShadeFixture>().Where(fixture => !fixture.GetAssociatedShadeSwitchlegs().Any()));
            return notConnectedLoads;
        }

        private IEnumerable<FixtureGroup> GetApplicableFixtureGroups(Project project)
        {
            // The same group is found once per member fixture. For example, three members of an
            // unassigned group find it three times, and Distinct keeps it once.
            return project.GetFixtures().Where(fixture => fixture.AssociatedFixtureGroup != null && !fixture.AssociatedFixtureGroup.GetAssignedSwitchLegGroups().Any()).Select(f => f.AssociatedFixtureGroup).Distinct();
        }

        /// <summary>
        /// Switchlegs that belong to any switchleg group are never chosen.
        /// </summary>
        private IEnumerable<SwitchLeg> GetApplicableSwitchlegs(Project project)
        {
            List<SwitchLeg> switchlegs = new List<SwitchLeg>();
            project.GetRootArea().GetAllSwitchLegs().ForEach(switchLeg =>
            {
                if (!switchLeg.GetAssociatedSwitchLegGroups().Any() && IsSwitchLegApplicableForStep(switchLeg))
                {
                    var connections = ConnectionsFetcher.GetConnections(switchLeg);
                    var linkAssigned = switchLeg.GetLinksAssignedTo().Any();
                    // A switchleg with no connections needs no links to qualify. One that has
                    // connections qualifies only if it is a receptacle load with no links.
                    if (!connections.Any())
                    {
                        if (!linkAssigned)
                        {
                            switchlegs.Add(switchLeg);
                        }
                    }
                    else if (switchLeg.LoadType.IsReceptacleLoad() && !linkAssigned)
                        switchlegs.Add(switchLeg);
                }
            });
            return switchlegs;
        }

        private IEnumerable<Emitter> GetApplicableEmitters(Project project)
        {
            return project.GetRootArea().GetAllEmitterLoads().Where(emitter =>
                IsEmitterApplicableForStep(emitter) && !emitter.GetLinksAssignedTo().Any());
        }

        private IEnumerable<SwitchLegGroup> GetApplicableSwitchlegGroups(Project project)
        {
            // Switchleg groups are judged by their connections; their links are not checked.
            return project.GetRootArea().GetAllSwitchLegGroups().Where(sg => IsSwitchLegGroupApplicableForStep(sg) && !ConnectionsFetcher.GetConnections(sg).Any());
        }

        private IEnumerable<SmartLamp> GetApplicableSmartLamps(Project project)
        {
            // OfType keeps only SmartLamp instances from the root area's lamp collection before
            // the tests run.
            return project.GetRootArea().GetAllSmartLamps().OfType<SmartLamp>().Where(lamp =>
                IsSmartLampApplicableForStep(lamp) && !lamp.GetLinksAssignedTo().Any());
        }

        /// <summary>
        /// The first matching type wins. A control station ORs together the flags of all its
        /// devices, so devices with flags A and B give A|B. A sensor with null ModelInfo, or any
        /// other type, gives None.
        /// </summary>
        protected ToolboxPlatformTypes GetToolboxPlatformTypes(ProjectDomainObjectBase projectDomainObjectBase)
        {
            var toolboxPlatformType = ToolboxPlatformTypes.None;
            if (projectDomainObjectBase is DomainDeviceBase device)
            {
                toolboxPlatformType = device.ModelInfo.ToolboxPlatformTypes;
            }
            else if (projectDomainObjectBase is Enclosure processorDevice)
            {
                toolboxPlatformType = processorDevice.ModelInfo.ToolboxPlatformTypes;
            }
            else if (projectDomainObjectBase is ControlStation controlStation)
            {
                controlStation.GetControlStationDevices().ForEach(device => toolboxPlatformType |= device.ModelInfo.ToolboxPlatformTypes);
            }
            else if (projectDomainObjectBase is SensorBase sensor && sensor.ModelInfo != null)
            {
                toolboxPlatformType = sensor.ModelInfo.ToolboxPlatformTypes;
            }
            return toolboxPlatformType;
        }
    }
}

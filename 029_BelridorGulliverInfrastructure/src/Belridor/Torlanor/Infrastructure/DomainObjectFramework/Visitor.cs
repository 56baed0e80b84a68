/*
 * Drives a walk over the domain model one object type at a time. The parameterless Visit goes
 * through a fixed, process-wide list of ObjectType values and calls the abstract Visit(ObjectType)
 * for each one, so a subclass only supplies the work for a single type. The list is built lazily
 * on the first read of ObjectTypesToVisit and is shared by every Visitor instance. Its order is
 * the visit order. Each instance keeps the IWriter given to its constructor, and subclasses read
 * it through Writer while visiting. The base Dispose does nothing, so cleanup of the writer is
 * left to subclasses or to the caller that supplied it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Traverses over DomainObjectModel going through each DomainObject type
    /// </summary>
    public abstract class Visitor : IDisposable
    {
        /// <summary>
        /// Static and shared by all visitors. It stays null until ObjectTypesToVisit is first read,
        /// then is filled once and never rebuilt or cleared for the life of the process.
        /// </summary>
        private static List<ObjectType> objectTypesToVisit;

        /// <summary>
        /// Traverses over the specifed domain object type in DomainObjectModel going over
        /// all the DomainObject instances of that domainObjectType.
        /// Visitors should override this method and perform necessary operatios on visited objects
        /// </summary>
        /// <param name="objectType">type of DomainObject object being visited</param>
        protected abstract void Visit(ObjectType objectType);

        /// <summary>
        /// Backing field for Writer. It is set only by the constructor or by a subclass through the
        /// protected setter, and the base class never checks it for null.
        /// </summary>
        private IWriter writer;

        /// <summary>
        /// Constructor initializes teh visitor to write to specified writer's stream
        /// </summary>
        /// <param name="writer">Writer's stream to write to</param>
        protected Visitor(IWriter writer)
        {
            // The writer is stored as given, with no null check. A subclass that needs a writer
            // must be handed one here or must assign Writer before visiting.
            Writer = writer;
        }

        /// <summary>
        /// List of ObjectTypes that can be visited
        /// </summary>
        public static ReadOnlyCollection<ObjectType> ObjectTypesToVisit
        {
            get
            {
                // The null check makes the population run only on the first read. Every later read
                // returns the same list, so order and contents are fixed after that.
                if (objectTypesToVisit == null)
                {
                    // The list must exist before PopulateListOfObjectTypesToVisit runs, because
                    // that method only appends to the static field and would fail on null.
                    objectTypesToVisit = new List<ObjectType>();
                    PopulateListOfObjectTypesToVisit();
                }
                // Callers get a read-only wrapper over the shared list, so no visitor can reorder
                // or extend the traversal at run time. Changing the order means editing
                // PopulateListOfObjectTypesToVisit.
                return objectTypesToVisit.AsReadOnly();
            }
        }

        /// <summary>
        /// Writer to whose stream the visitor writes out content
        /// </summary>
        protected IWriter Writer
        {
            get
            {
                // Read by subclasses inside their Visit(ObjectType) overrides. The base traversal
                // itself never touches the writer.
                return writer;
            }
            set
            {
                // Replaces the writer for all later visits by this instance. The previous writer
                // is not closed or disposed here.
                writer = value;
            }
        }

        /// <summary>
        /// The sequence of Add calls is the only thing that sets visit order. A type added here is
        /// visited after every type above it, and a type that is not listed is never passed to
        /// Visit(ObjectType) by the base Visit().
        /// </summary>
        private static void PopulateListOfObjectTypesToVisit()
        {
            // Project is added first, so Visit(ObjectType.Project) is always the first call of a
            // full traversal. Domain is the sixth entry, index 5, ahead of every area, zone and
            // device type below.
            objectTypesToVisit.Add(ObjectType.Project);
            objectTypesToVisit.Add(ObjectType.DeviceToolbox);
            objectTypesToVisit.Add(ObjectType.DeviceBucket);
            objectTypesToVisit.Add(ObjectType.FamilyCategoryPlaceholder);
            objectTypesToVisit.Add(ObjectType.ContactInformation);
            objectTypesToVisit.Add(ObjectType.Domain);
            // HyperionInfo and HyperionSettings are visited here, well before the four Hyperion
            // shadow, brightness and hold-visor settings types that follow the occupancy groups.
            objectTypesToVisit.Add(ObjectType.HyperionInfo);
            objectTypesToVisit.Add(ObjectType.HyperionSettings);
            objectTypesToVisit.Add(ObjectType.WindowType);
            objectTypesToVisit.Add(ObjectType.Facade);
            // NaturalLightOptimizer comes before its stage and fade programming types, and all
            // three come before the NaturalLightOptimizerShow entry further down.
            objectTypesToVisit.Add(ObjectType.NaturalLightOptimizer);
            objectTypesToVisit.Add(ObjectType.NaturalLightOptimizerStage);
            objectTypesToVisit.Add(ObjectType.NaturalLightOptimizerFadeFighterProgramming);
            objectTypesToVisit.Add(ObjectType.FacingDirection);
            objectTypesToVisit.Add(ObjectType.ProcessorSystem);
            // TimeClock comes early, ahead of TimeClockEventTemplate, TimeClockEvent and
            // TimeClockMode, which are all added much further down.
            objectTypesToVisit.Add(ObjectType.TimeClock);
            objectTypesToVisit.Add(ObjectType.DaylightingGroup);
            objectTypesToVisit.Add(ObjectType.OccupancyGroup);
            objectTypesToVisit.Add(ObjectType.OccupancyDependentOccupancyGroup);
            //Daylighing setpoints must be visited after any object referenced by a DaylightingSetPointLevelAssignment
            objectTypesToVisit.Add(ObjectType.DaylightingSetPointDefinition);

            objectTypesToVisit.Add(ObjectType.HyperionShadowSettings);
            objectTypesToVisit.Add(ObjectType.HyperionBrightnessSettings);
            objectTypesToVisit.Add(ObjectType.HyperionIndirectBrightnessSettings);
            objectTypesToVisit.Add(ObjectType.HyperionHoldVisorOverrideSettings);
            // Area and AreaTemplate come after Domain, TimeClock and the daylighting and occupancy
            // groups. Every area association below is therefore visited after Area itself.
            objectTypesToVisit.Add(ObjectType.Area);
            objectTypesToVisit.Add(ObjectType.AreaTemplate);
            objectTypesToVisit.Add(ObjectType.OccupancyTemplateSettings);
            objectTypesToVisit.Add(ObjectType.TimeClockEventTemplate);
            objectTypesToVisit.Add(ObjectType.SpaceType);
            objectTypesToVisit.Add(ObjectType.Riser);
            objectTypesToVisit.Add(ObjectType.AreaGroup);
            // AreaGroupAreaAssociation is placed after both Area and AreaGroup, the two types its
            // name joins.
            objectTypesToVisit.Add(ObjectType.AreaGroupAreaAssociation);
            objectTypesToVisit.Add(ObjectType.FaceplateSystemGroupColor);
            objectTypesToVisit.Add(ObjectType.PartitionWall);
            // PartitionWallAreaAssociation follows both PartitionWall and Area.
            objectTypesToVisit.Add(ObjectType.PartitionWallAreaAssociation);

            objectTypesToVisit.Add(ObjectType.NaturalLightOptimizerShow);
            objectTypesToVisit.Add(ObjectType.ShadeGroup);

            // ShapeContainer comes before the individual shape kinds, and ShapePoint comes after
            // all of them.
            objectTypesToVisit.Add(ObjectType.ShapeContainer);
            objectTypesToVisit.Add(ObjectType.LineShape);
            objectTypesToVisit.Add(ObjectType.PolygonShape);
            objectTypesToVisit.Add(ObjectType.AreaPointShape);
            objectTypesToVisit.Add(ObjectType.TextShape);
            objectTypesToVisit.Add(ObjectType.ShapePoint);

            // NightLightMode and EmergencyMode come before their Domain-prefixed counterparts, and
            // all four come after Domain at index 5.
            objectTypesToVisit.Add(ObjectType.NightLightMode);
            objectTypesToVisit.Add(ObjectType.EmergencyMode);
            objectTypesToVisit.Add(ObjectType.DomainNightLightMode);
            objectTypesToVisit.Add(ObjectType.DomainEmergencyMode);

            objectTypesToVisit.Add(ObjectType.DaylightingRegion);
            objectTypesToVisit.Add(ObjectType.GainGroup);


            // DaliEmergencyTestGroup comes before DaliEmergencyTestSchedule and
            // DaliEmergencySwitchLegController, the other DALI emergency types in this block.
            objectTypesToVisit.Add(ObjectType.DaliEmergencyTestGroup);


            objectTypesToVisit.Add(ObjectType.DaliEmergencyTestSchedule);
            // The generic SwitchLegController comes first, followed by each specialised controller
            // kind. The whole block sits ahead of the SwitchLeg types at the next group.
            objectTypesToVisit.Add(ObjectType.SwitchLegController);
            objectTypesToVisit.Add(ObjectType.ShadeSwitchLegController);
            objectTypesToVisit.Add(ObjectType.VenetianBlindSwitchLegController);
            objectTypesToVisit.Add(ObjectType.DaliEmergencySwitchLegController);
            objectTypesToVisit.Add(ObjectType.ChannelSwitchLegController);
            objectTypesToVisit.Add(ObjectType.RemoteSwitchLegController);
            objectTypesToVisit.Add(ObjectType.MotorSwitchLegController);
            objectTypesToVisit.Add(ObjectType.HVACSwitchLegController);

            // All zone control UI types are visited before any zone type, starting with Zone just
            // below them.
            objectTypesToVisit.Add(ObjectType.ZoneControlUI);
            objectTypesToVisit.Add(ObjectType.HeatingVentilationAirConditioningZoneControlUI);
            objectTypesToVisit.Add(ObjectType.SliderZoneControlUI);
            objectTypesToVisit.Add(ObjectType.DMXChannelZoneControlUI);
            // Zone comes before its specialised kinds, which run from ShadeZone through
            // ChromaZone.
            objectTypesToVisit.Add(ObjectType.Zone);
            objectTypesToVisit.Add(ObjectType.ShadeZone);
            objectTypesToVisit.Add(ObjectType.VenetianBlindZone);
            objectTypesToVisit.Add(ObjectType.SoftSheerZone);
            objectTypesToVisit.Add(ObjectType.HVACZone);
            objectTypesToVisit.Add(ObjectType.PhantomHVACZone);
            objectTypesToVisit.Add(ObjectType.ChromaZone);

            // Switch legs come after both the switch-leg controllers and the zones.
            objectTypesToVisit.Add(ObjectType.SwitchLeg);
            objectTypesToVisit.Add(ObjectType.ShadeSwitchLeg);
            objectTypesToVisit.Add(ObjectType.VenetianBlindSwitchLeg);
            objectTypesToVisit.Add(ObjectType.SwitchLegGroup);
            // SwitchLegGroupSwitchLegAssociation follows both SwitchLeg and SwitchLegGroup.
            objectTypesToVisit.Add(ObjectType.SwitchLegGroupSwitchLegAssociation);

            objectTypesToVisit.Add(ObjectType.PowerOnState);
            objectTypesToVisit.Add(ObjectType.SmartLamp);
            objectTypesToVisit.Add(ObjectType.LinearSmartLamp);
            // Each controller precedes the object it names: CompositeEmitterController before
            // CompositeEmitter, and EmitterController before Emitter. EmitterChannelConfig comes
            // after both pairs.
            objectTypesToVisit.Add(ObjectType.CompositeEmitterController);
            objectTypesToVisit.Add(ObjectType.CompositeEmitter);
            objectTypesToVisit.Add(ObjectType.EmitterController);
            objectTypesToVisit.Add(ObjectType.Emitter);
            objectTypesToVisit.Add(ObjectType.EmitterChannelConfig);
            objectTypesToVisit.Add(ObjectType.ShortFormPropertyAddressMap);


            // DaylightingSetPointLevelAssignment is visited long after
            // DaylightingSetPointDefinition, with the area, zone, switch-leg and emitter types in
            // between.
            objectTypesToVisit.Add(ObjectType.DaylightingSetPointLevelAssignment);
            objectTypesToVisit.Add(ObjectType.PowerSupplyOutput);
            objectTypesToVisit.Add(ObjectType.Link);
            objectTypesToVisit.Add(ObjectType.PegasusLink);
            // PowerSupplyLinkAssociation follows both PowerSupplyOutput and Link, and PegasusLink
            // comes between them.
            objectTypesToVisit.Add(ObjectType.PowerSupplyLinkAssociation);

            objectTypesToVisit.Add(ObjectType.DeviceTemplate);
            objectTypesToVisit.Add(ObjectType.LineAnnotationTemplate);
            objectTypesToVisit.Add(ObjectType.NoteAnnotationTemplate);
            objectTypesToVisit.Add(ObjectType.PerimeterAnnotationTemplate);
            objectTypesToVisit.Add(ObjectType.CloudAnnotationTemplate);
            // ControlStation comes before every ControlStationDevice kind. DeviceZone and
            // DeviceSwitchLeg come after both the zones and the switch legs visited above.
            objectTypesToVisit.Add(ObjectType.ControlStation);
            objectTypesToVisit.Add(ObjectType.ControlStationDevice);
            objectTypesToVisit.Add(ObjectType.SliderControlStationDevice);
            objectTypesToVisit.Add(ObjectType.DMXControlStationDevice);
            objectTypesToVisit.Add(ObjectType.LoadControlStationDevice);
            objectTypesToVisit.Add(ObjectType.ReceptacleControlStationDevice);
            objectTypesToVisit.Add(ObjectType.DeviceZone);
            objectTypesToVisit.Add(ObjectType.DeviceSwitchLeg);

            // Enclosure comes before EnclosureDevice and Processor. The keypad chain runs
            // KeypadController, LedController, Led, RFController, ButtonGroup, Button.
            objectTypesToVisit.Add(ObjectType.Enclosure);
            objectTypesToVisit.Add(ObjectType.EnclosureDevice);
            objectTypesToVisit.Add(ObjectType.Processor);
            objectTypesToVisit.Add(ObjectType.BACNetProperties);
            objectTypesToVisit.Add(ObjectType.BelridorConnectBridge);
            objectTypesToVisit.Add(ObjectType.KeypadController);
            objectTypesToVisit.Add(ObjectType.LedController);
            objectTypesToVisit.Add(ObjectType.Led);
            objectTypesToVisit.Add(ObjectType.RFController);
            objectTypesToVisit.Add(ObjectType.ButtonGroup);
            objectTypesToVisit.Add(ObjectType.Button);
            objectTypesToVisit.Add(ObjectType.Speaker);
            objectTypesToVisit.Add(ObjectType.EngravingPosition);

            // The button-group templates and TemplateAssignment are visited after Button and
            // ButtonGroup.
            objectTypesToVisit.Add(ObjectType.AreaSceneButtonGroupTemplate);
            objectTypesToVisit.Add(ObjectType.ZoneButtonGroupTemplate);
            objectTypesToVisit.Add(ObjectType.ShadeGroupButtonGroupTemplate);
            objectTypesToVisit.Add(ObjectType.TemplateAssignment);

            // Every programming model type comes after the button types above.
            objectTypesToVisit.Add(ObjectType.SingleActionProgrammingModel);
            objectTypesToVisit.Add(ObjectType.ToggleProgrammingModel);
            objectTypesToVisit.Add(ObjectType.DualActionProgrammingModel);
            objectTypesToVisit.Add(ObjectType.SimpleDualActionProgrammingModel);
            objectTypesToVisit.Add(ObjectType.MasterRaiseLowerProgrammingModel);
            objectTypesToVisit.Add(ObjectType.SingleSceneRaiseLowerProgrammingModel);
            objectTypesToVisit.Add(ObjectType.AdvancedToggleProgrammingModel);
            objectTypesToVisit.Add(ObjectType.SimpleConditionalProgrammingModel);
            objectTypesToVisit.Add(ObjectType.AdvancedConditionalProgrammingModel);

            // Each chain runs parent first: IntegrationPortController, IntegrationPort, then its
            // area association, and IntegrationCommandSet, IntegrationCommand, then
            // IntegrationCommandArgument.
            objectTypesToVisit.Add(ObjectType.IntegrationPortController);
            objectTypesToVisit.Add(ObjectType.IntegrationPort);
            objectTypesToVisit.Add(ObjectType.IntegrationPortAreaAssociation);
            objectTypesToVisit.Add(ObjectType.TelnetPort);
            objectTypesToVisit.Add(ObjectType.TelnetPortAreaAssociation);
            objectTypesToVisit.Add(ObjectType.PortSubscription);
            objectTypesToVisit.Add(ObjectType.IntegrationCommandSet);
            objectTypesToVisit.Add(ObjectType.IntegrationCommand);
            objectTypesToVisit.Add(ObjectType.IntegrationCommandArgument);
            objectTypesToVisit.Add(ObjectType.ThirdPartyDevice);

            // FixtureGroup precedes every fixture kind, and FixtureAssignment is visited last of
            // the fixture types.
            objectTypesToVisit.Add(ObjectType.FixtureGroup);
            objectTypesToVisit.Add(ObjectType.Fixture);
            objectTypesToVisit.Add(ObjectType.LedFixture);
            objectTypesToVisit.Add(ObjectType.BelridorFixture);
            objectTypesToVisit.Add(ObjectType.LSIFixture);
            objectTypesToVisit.Add(ObjectType.LimelightFixture);
            objectTypesToVisit.Add(ObjectType.EcosystemEmbeddedFixture);
            objectTypesToVisit.Add(ObjectType.ShadeFixture);
            objectTypesToVisit.Add(ObjectType.VenetianBlindFixture);
            objectTypesToVisit.Add(ObjectType.LedClassicFixture);
            objectTypesToVisit.Add(ObjectType.FixtureAssignment);

            // The IR and RF sensor connection types are visited before SensorGroup and Sensor. The
            // humidity, daylighting and contact-closure connections come just after Sensor and
            // OccupancySensor.
            objectTypesToVisit.Add(ObjectType.IRControlGroup);
            objectTypesToVisit.Add(ObjectType.InfraredSensorConnection);
            objectTypesToVisit.Add(ObjectType.RFDaylightingSensorConnection);
            objectTypesToVisit.Add(ObjectType.RFShadowSensorConnection);
            objectTypesToVisit.Add(ObjectType.RFOccupancyVacancySensorConnection);
            objectTypesToVisit.Add(ObjectType.PicoSensorConnection);
            objectTypesToVisit.Add(ObjectType.RFTemperatureSensorConnection);
            objectTypesToVisit.Add(ObjectType.SensorGroup);
            objectTypesToVisit.Add(ObjectType.Sensor);
            objectTypesToVisit.Add(ObjectType.OccupancySensor);

            objectTypesToVisit.Add(ObjectType.HumiditySensorConnection);
            objectTypesToVisit.Add(ObjectType.DaylightingSensorConnection);
            objectTypesToVisit.Add(ObjectType.ContactClosureInputSensorConnection);

            // LinkNode follows Link, added earlier. TLink comes before TLinkNode and
            // PowerSupplyTLink.
            objectTypesToVisit.Add(ObjectType.LinkNode);
            objectTypesToVisit.Add(ObjectType.PegasusLinkNode);
            objectTypesToVisit.Add(ObjectType.GreenPhyLinkNode);
            objectTypesToVisit.Add(ObjectType.TLink);
            objectTypesToVisit.Add(ObjectType.TLinkNode);
            objectTypesToVisit.Add(ObjectType.PowerSupplyTLink);

            // SensorSensorConnectionAssociation comes after Sensor and after every sensor
            // connection type added above it.
            objectTypesToVisit.Add(ObjectType.SensorSensorConnectionAssociation);

            objectTypesToVisit.Add(ObjectType.SceneController);

            objectTypesToVisit.Add(ObjectType.Preset);
            objectTypesToVisit.Add(ObjectType.Scene);
            objectTypesToVisit.Add(ObjectType.SceneTemplate);
            objectTypesToVisit.Add(ObjectType.DeviceSensorAssociation);
            // PresetAssignment follows Preset and Scene.
            objectTypesToVisit.Add(ObjectType.PresetAssignment);
            objectTypesToVisit.Add(ObjectType.CuratedContentTemplate);


            // The schedule, routine and event types come after TimeClock and
            // TimeClockEventTemplate. RoutineEventAssociation follows both ReusableRoutine and
            // TimeClockEvent.
            objectTypesToVisit.Add(ObjectType.Schedule);
            objectTypesToVisit.Add(ObjectType.DefaultSchedule);
            objectTypesToVisit.Add(ObjectType.ExceptionSchedule);
            objectTypesToVisit.Add(ObjectType.RecurringExceptionSchedule);
            objectTypesToVisit.Add(ObjectType.OneTimeSchedule);
            objectTypesToVisit.Add(ObjectType.ReusableRoutine);
            objectTypesToVisit.Add(ObjectType.OneTimeRoutine);
            objectTypesToVisit.Add(ObjectType.TimeClockEvent);
            objectTypesToVisit.Add(ObjectType.EventScheduleByDate);
            objectTypesToVisit.Add(ObjectType.EventScheduleByDay);
            objectTypesToVisit.Add(ObjectType.DateList);
            objectTypesToVisit.Add(ObjectType.RoutineEventAssociation);
            objectTypesToVisit.Add(ObjectType.TimeclockAssignableObjectAssociation);
            objectTypesToVisit.Add(ObjectType.Season);



            // Sequence comes before SecurityModeSequence and SequenceStep.
            objectTypesToVisit.Add(ObjectType.Sequence);
            objectTypesToVisit.Add(ObjectType.SecurityModeSequence);
            objectTypesToVisit.Add(ObjectType.SequenceStep);

            //so that referenced color is instantiated before the color is referecned by other model objects
            objectTypesToVisit.Add(ObjectType.CyanMagentaYellowKeyColorTable);
            // Each row is added right after its table.
            objectTypesToVisit.Add(ObjectType.CyanMagentaYellowKeyColorTableRow);

            objectTypesToVisit.Add(ObjectType.ColorSwatchTemplate);

            objectTypesToVisit.Add(ObjectType.TimeClockMode);
            // TimeClockEventModeAssociation follows TimeClockMode and the TimeClockEvent added
            // earlier.
            objectTypesToVisit.Add(ObjectType.TimeClockEventModeAssociation);

            objectTypesToVisit.Add(ObjectType.LineItem);
            objectTypesToVisit.Add(ObjectType.LoadTypeValues);
            objectTypesToVisit.Add(ObjectType.FaceplateSystemColor);

            // Variable comes before VariableState and ConditionalState.
            objectTypesToVisit.Add(ObjectType.Variable);
            objectTypesToVisit.Add(ObjectType.VariableState);
            objectTypesToVisit.Add(ObjectType.ConditionalState);


            objectTypesToVisit.Add(ObjectType.EngravingStyle);
            objectTypesToVisit.Add(ObjectType.SensorLinkAssociation);

            // HvacDailySchedule comes before HvacScheduleEvent. Both come after HVACZone, and
            // HvacZoneAreaAssociation is added further down.
            objectTypesToVisit.Add(ObjectType.HvacDailySchedule);
            objectTypesToVisit.Add(ObjectType.HvacScheduleEvent);

            objectTypesToVisit.Add(ObjectType.PowerInterfaceAssignment);

            // Power interface Availability Settings
            objectTypesToVisit.Add(ObjectType.AvailableOption);


            objectTypesToVisit.Add(ObjectType.ShadeGroupSensorAssociation);

            // Trigger comes first, then the action kinds, Relationship, and finally the condition
            // kinds.
            objectTypesToVisit.Add(ObjectType.Trigger);
            objectTypesToVisit.Add(ObjectType.ConditionalAction);
            objectTypesToVisit.Add(ObjectType.ExecutionAction);
            objectTypesToVisit.Add(ObjectType.DelayAction);
            objectTypesToVisit.Add(ObjectType.Relationship);
            objectTypesToVisit.Add(ObjectType.Condition);
            objectTypesToVisit.Add(ObjectType.RangeBasedCondition);

            objectTypesToVisit.Add(ObjectType.ThirdPartyHVACProperties);

            objectTypesToVisit.Add(ObjectType.IgnoredWordsDict);

            objectTypesToVisit.Add(ObjectType.HvacZoneAreaAssociation);

            objectTypesToVisit.Add(ObjectType.SensorModeManager);

            // GraphicalFloorPlan precedes its link colour association and every graphical item
            // kind listed after it.
            objectTypesToVisit.Add(ObjectType.GraphicalFloorPlan);
            objectTypesToVisit.Add(ObjectType.GraphicalLinkColorAssociation);
            objectTypesToVisit.Add(ObjectType.GraphicalItem);
            objectTypesToVisit.Add(ObjectType.FloorPlanImage);
            objectTypesToVisit.Add(ObjectType.GraphicalLine);
            objectTypesToVisit.Add(ObjectType.GraphicalNote);
            objectTypesToVisit.Add(ObjectType.GraphicalPerimeter);
            objectTypesToVisit.Add(ObjectType.GraphicalCloud);
            objectTypesToVisit.Add(ObjectType.SpaceTypeAreaAssociation);
            objectTypesToVisit.Add(ObjectType.QSTemperatureSensorConnection);
            objectTypesToVisit.Add(ObjectType.OccupancyVacancySensorConnection);

            objectTypesToVisit.Add(ObjectType.BacklightComponent);

            objectTypesToVisit.Add(ObjectType.Door);


            objectTypesToVisit.Add(ObjectType.Calibration);

            objectTypesToVisit.Add(ObjectType.RFI);
            // ContextRFIAssociation follows RFI. The natural-show chain below runs NaturalShow,
            // its step, its curve guide, then the step assignment.
            objectTypesToVisit.Add(ObjectType.ContextRFIAssociation);
            objectTypesToVisit.Add(ObjectType.RemoteAreaDomainObjectAssociation);
            objectTypesToVisit.Add(ObjectType.SystemUser);
            objectTypesToVisit.Add(ObjectType.NaturalShow);
            objectTypesToVisit.Add(ObjectType.NaturalShowStep);
            objectTypesToVisit.Add(ObjectType.NaturalShowCurveGuide);
            objectTypesToVisit.Add(ObjectType.NaturalShowStepAssignment);

            // ContentTemplate comes before ContentTemplateLayer.
            objectTypesToVisit.Add(ObjectType.ContentTemplate);
            objectTypesToVisit.Add(ObjectType.ContentTemplateLayer);

            objectTypesToVisit.Add(ObjectType.DeviceEmitterProperties);

            // PoESwitch comes before PoEPort.
            objectTypesToVisit.Add(ObjectType.PoESwitch);
            objectTypesToVisit.Add(ObjectType.PoEPort);

            objectTypesToVisit.Add(ObjectType.DeviceFirmwareUpdateSchedule);

            objectTypesToVisit.Add(ObjectType.WarmDimCurve);

            objectTypesToVisit.Add(ObjectType.SensorSettings);

            // RentableSpace and PresenceDetectionGroup precede their association and
            // programming-criteria types.
            objectTypesToVisit.Add(ObjectType.RentableSpace);
            objectTypesToVisit.Add(ObjectType.PresenceDetectionGroup);
            objectTypesToVisit.Add(ObjectType.RentableSpaceAreaAssociation);
            objectTypesToVisit.Add(ObjectType.PDGroupPDIndicatorAssociation);
            objectTypesToVisit.Add(ObjectType.RentableSpaceProgrammingCriteria);
            objectTypesToVisit.Add(ObjectType.CloudCoverageBucket);
            objectTypesToVisit.Add(ObjectType.CloudCoverageManager);
            objectTypesToVisit.Add(ObjectType.ProductConfigurationInformation);
            // User is added before the user alert, area, macro and preference associations that
            // follow it.
            objectTypesToVisit.Add(ObjectType.User);
            objectTypesToVisit.Add(ObjectType.AlertSettings);
            objectTypesToVisit.Add(ObjectType.AlertConfiguration);
            objectTypesToVisit.Add(ObjectType.TimeClockVerificationSettings);
            objectTypesToVisit.Add(ObjectType.UserAlertConfiguration);
            objectTypesToVisit.Add(ObjectType.UserAreaAlertConfiguration);
            objectTypesToVisit.Add(ObjectType.UserAreaAlertConfigurationAssociation);
            objectTypesToVisit.Add(ObjectType.AreaAlertConfigurationAssociation);
            objectTypesToVisit.Add(ObjectType.UserAreaAssociation);
            objectTypesToVisit.Add(ObjectType.UserMacroAssociation);
            objectTypesToVisit.Add(ObjectType.ReportTemplate);
            objectTypesToVisit.Add(ObjectType.ReportTemplateParameterValue);
            objectTypesToVisit.Add(ObjectType.LoadShedding);

            // TouchscreenDeviceUserInterface leads the touchscreen block, and the area, zone,
            // keypad, button and label interfaces follow it.
            objectTypesToVisit.Add(ObjectType.TouchscreenDeviceUserInterface);
            objectTypesToVisit.Add(ObjectType.TouchscreenAreaUserInterface);
            objectTypesToVisit.Add(ObjectType.TouchscreenFunctionGroup);
            objectTypesToVisit.Add(ObjectType.TouchscreenZoneUserInterface);
            objectTypesToVisit.Add(ObjectType.TouchscreenKeypadUserInterface);
            objectTypesToVisit.Add(ObjectType.TouchscreenButtonUserInterface);
            objectTypesToVisit.Add(ObjectType.TouchscreenLabelUserInterface);

            objectTypesToVisit.Add(ObjectType.EmailServerSettings);

            // DeletedDomainObject is visited after nearly every live object type.
            objectTypesToVisit.Add(ObjectType.DeletedDomainObject);

            objectTypesToVisit.Add(ObjectType.SensorMode);

            objectTypesToVisit.Add(ObjectType.UserPreference);
            objectTypesToVisit.Add(ObjectType.UserPreferenceAssociation);

            objectTypesToVisit.Add(ObjectType.DisplayComponent);

            objectTypesToVisit.Add(ObjectType.ALDSensor);

            // FanConfiguration is the last entry and so the last type handed to Visit(ObjectType)
            // in a full traversal.
            objectTypesToVisit.Add(ObjectType.FanConfiguration);
        }



        /// <summary>
        /// Traverse through all the DomainObjects in specified order
        /// </summary>
        public virtual void Visit()
        {
            // Each call walks the whole list again, in order. The list is built on the first call
            // if nothing has read ObjectTypesToVisit yet.
            foreach (ObjectType objectType in ObjectTypesToVisit)
            {
                // Dispatches to the subclass override. If an override throws, the loop ends and no
                // later type is visited.
                Visit(objectType);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public virtual void Dispose()
        {

        }
    }
}

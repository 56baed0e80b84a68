/*
 * Lazily builds a lookup the first time it is read, mapping each data-provider Type to an ordered
 * list of SQLite data writers, and returns that same dictionary on later reads. The getter fills a
 * local Dictionary with one Add per provider type. Most entries pair a provider with the static
 * Instance of one writer. The getter stores the result in the backing field
 * sqliteDataProviderTypeAndWriters after every Add has run. Two provider types carry several
 * writers, and one writer is made with new. Lookups compare exact Type objects, so each provider
 * type a caller may pass needs its own entry.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.SQLiteDataWriters;

namespace Belridor.ProcessorTransfer
{
	public partial class ProcessorTransferFileTraverser : IDataTraverser
	{
		/// <summary>
		/// Values are lists rather than single writers so that one provider type can be served by
		/// several writers in a set order. As built, all but two lists hold one writer. The
		/// property hands out the live dictionary, not a copy. An Add, Remove or list edit made by
		/// any caller therefore stays in place for every later caller while the backing field holds
		/// that dictionary. Being internal, the property can be reached from other code in the same
		/// assembly but not from outside it.
		/// </summary>
		internal Dictionary<Type, List<SQLiteDataWriterBase>> SQLiteDataProviderTypeAndWriters
		{
			// After the first successful read, the getter does one null test and returns. The
			// build of all 262 entries runs again only while the backing field is still null, for
			// example when an earlier build threw before its final assignment.
			get
			{
				// A null field is the sole trigger for building. This getter does not reset the
				// field, so once a build completes, the same dictionary is returned until the
				// field is changed.
				if (sqliteDataProviderTypeAndWriters == null)
				{
					// Entries go into a local variable rather than straight into the field. The
					// field therefore moves from null directly to a complete map, and a build that
					// throws partway leaves it null instead of holding a partial one. The
					// dictionary starts with no capacity hint, so it resizes several times while
					// the 262 Adds run; that cost is paid once per build.
					Dictionary<Type, List<SQLiteDataWriterBase>> dictionary = new Dictionary<Type, List<SQLiteDataWriterBase>>();
					// Each call gives its arguments as value then key, the reverse of
					// Dictionary.Add(key, value). The parameter names let this order compile;
					// without them the list would be passed where a Type is expected. The
					// bracketed collection expression is target-typed to
					// List<SQLiteDataWriterBase>, so every entry gets its own new list, and each
					// element must convert to SQLiteDataWriterBase. Instance is read here, during
					// the build, so the map keeps whatever that member returns on the first read
					// of this property.
					dictionary.Add(value: [ProjectSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ProjectDataProvider));
					// Dictionary.Add throws ArgumentException when a key is already present.
					// Listing a provider type a second time anywhere in this block makes the build
					// throw at that line, and because the field is assigned after the last Add,
					// every read would then fail the same way. Search for an existing typeof
					// before adding one.
					dictionary.Add(value: [TimeClockModeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TimeClockModeDataProvider));
					dictionary.Add(value: [DomainSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DomainDataProvider));
					// HyperionDataProvider, HyperionAreaParametersDataProvider and
					// HyperionWindowTypeDataProvider are three separate keys. A lookup for one
					// returns just its own single-writer list and nothing from a key whose name it
					// shares.
					dictionary.Add(value: [HyperionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HyperionDataProvider));
					dictionary.Add(value: [HyperionAreaParametersSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HyperionAreaParametersDataProvider));
					dictionary.Add(value: [HyperionWindowTypeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HyperionWindowTypeDataProvider));
					// The three fixture provider types here, and the shade and venetian fixture
					// types below, each get their own writer. Matching is by exact Type equality.
					// Even if one of these types derives from another, looking up the derived type
					// returns only its own list, never its base type's.
					dictionary.Add(value: [FixtureSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FixtureDataProvider));
					dictionary.Add(value: [LedFixtureSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LedFixtureDataProvider));
					dictionary.Add(value: [LedClassicFixtureSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LedClassicFixtureDataProvider));
					// To register another provider type, add one line of the same shape: its
					// writer list as value and typeof of the provider as key. Where the line sits
					// in this block makes no difference to lookups by key.
					dictionary.Add(value: [DateListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DateListDataProvider));
					dictionary.Add(value: [DateListFixedDatesSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DateListFixedDatesDataProvider));
					dictionary.Add(value: [ByDateEventScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ByDateEventScheduleDataProvider));
					dictionary.Add(value: [WeeklyEventScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.WeeklyEventScheduleDataProvider));
					dictionary.Add(value: [ShadeFixtureSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeFixtureDataProvider));
					dictionary.Add(value: [VenetianFixtureSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.VenetianFixtureDataProvider));
					// The keys from ScheduleDataProvider through DefaultScheduleDataProvider each
					// map to a one-element list. Element 0 of each of these lists is its sole
					// writer, unlike the two multi-writer entries near the end of the block.
					dictionary.Add(value: [ScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ScheduleDataProvider));
					dictionary.Add(value: [ReusableRoutineSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ReusableRoutineDataProvider));
					dictionary.Add(value: [ExceptionScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ExceptionScheduleDataProvider));
					dictionary.Add(value: [RecurringExceptionScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RecurringExceptionScheduleDataProvider));
					dictionary.Add(value: [DefaultScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DefaultScheduleDataProvider));
					dictionary.Add(value: [SystemSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SystemDataProvider));
					dictionary.Add(value: [DaylightingSetPointDefinitionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaylightingSetPointDefinitionDataProvider));
					dictionary.Add(value: [DomainEmergencyModeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DomainEmergencyModeDataProvider));
					dictionary.Add(value: [DomainNightlightModeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DomainNightlightModeDataProvider));
					// Each typeof is evaluated as its Add runs and needs no instance of the
					// provider, so the whole map can be built before any provider object exists.
					dictionary.Add(value: [ProcessorSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ProcessorDataProvider));
					// ControlStationDeviceDataProvider and its slider, DMX and receptacle variants
					// are four keys. A provider of one variant is looked up by its own Type and
					// gets that variant's writer alone. A caller that also wants the plain control
					// station device writer has to look up that key separately.
					dictionary.Add(value: [ControlStationDeviceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ControlStationDeviceDataProvider));
					dictionary.Add(value: [SliderControlStationDeviceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SliderControlStationDeviceDataProvider));
					dictionary.Add(value: [DMXControlStationDeviceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DMXControlStationDeviceDataProvider));
					dictionary.Add(value: [ReceptacleControlStationDeviceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ReceptacleControlStationDeviceDataProvider));
					dictionary.Add(value: [EnclosureDeviceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.EnclosureDeviceDataProvider));
					// LinkDataProvider and LinkNodeDataProvider are separate keys from
					// PegasusLinkDataProvider, PegasusLinkNodeDataProvider and
					// GreenPhyLinkNodeDataProvider further down. Each is matched on its own Type,
					// so a new link-node provider type needs a new line and cannot rely on the
					// LinkNode entry.
					dictionary.Add(value: [LinkSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LinkDataProvider));
					dictionary.Add(value: [IntegrationControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationControllerDataProvider));
					dictionary.Add(value: [IntegrationPortSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationPortDataProvider));
					dictionary.Add(value: [LinkNodeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LinkNodeDataProvider));
					// Every key is written with its full namespace because no using directive
					// above imports the provider namespaces. This key sits one level deeper, in
					// NonDODataProvider, so that segment must stay in the name; dropping it would
					// name a different type or none.
					dictionary.Add(value: [BaudRateLinkConfigurationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NonDODataProvider.BaudRateLinkConfigurationDataProvider));
					dictionary.Add(value: [LedSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LedDataProvider));
					// ZoneControllerUserInterfaceDataProvider and the Hvac, slider and DMX zone
					// controller UI types below it each have their own key and writer. A lookup
					// for one of these returns a list with that one writer and none of the
					// others'.
					dictionary.Add(value: [ZoneControllerUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ZoneControllerUserInterfaceDataProvider));
					dictionary.Add(value: [HvacZoneControllerUiSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacZoneControllerUiDataProvider));
					dictionary.Add(value: [SliderZoneControllerUiSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SliderZoneControllerUiDataProvider));
					dictionary.Add(value: [DMXZoneControllerUISQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DMXZoneControllerUIDataProvider));
					dictionary.Add(value: [RFPropertyAddressSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RFPropertyAddressDataProvider));
					dictionary.Add(value: [ButtonGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ButtonGroupDataProvider));
					dictionary.Add(value: [LedControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LedControllerDataProvider));
					dictionary.Add(value: [RFControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RFControllerDataProvider));
					dictionary.Add(value: [ButtonControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ButtonControllerDataProvider));
					dictionary.Add(value: [DaliEmergencyTestGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaliEmergencyTestGroupDataProvider));
					// Six switch-leg controller keys follow: the plain one and its shade,
					// venetian, channel, motor and Hvac forms. They are distinct from the
					// SwitchLegDataProvider, ShadeSwitchLegDataProvider and
					// VenetianSwitchLegDataProvider keys further down, so a switch-leg controller
					// provider never picks up a switch-leg writer through this map.
					dictionary.Add(value: [SwitchLegControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SwitchLegControllerDataProvider));
					dictionary.Add(value: [ShadeSwitchLegControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeSwitchLegControllerDataProvider));
					dictionary.Add(value: [VenetianSwitchLegControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.VenetianSwitchLegControllerDataProvider));
					dictionary.Add(value: [ChannelSwitchLegControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ChannelSwitchLegControllerDataProvider));
					dictionary.Add(value: [MotorSwitchLegControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.MotorSwitchLegControllerDataProvider));
					dictionary.Add(value: [HvacSwitchLegControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacSwitchLegControllerDataProvider));
					dictionary.Add(value: [ButtonSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ButtonDataProvider));
					dictionary.Add(value: [SpeakerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SpeakerDataProvider));
					dictionary.Add(value: [CloudCoverageManagerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.CloudCoverageManagerDataProvider));
					dictionary.Add(value: [CloudCoverageBucketSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.CloudCoverageBucketDataProvider));
					dictionary.Add(value: [FanSpeedConfigurationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FanSpeedConfigurationDataProvider));
					dictionary.Add(value: [EngravingPositionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.EngravingPositionDataProvider));
					// SequenceDataProvider and SequenceStepDataProvider sit apart from
					// SequenceParameterDataProvider and SequenceGoToParameterDataProvider in the
					// parameter run below. All four are separate keys, and the order of lines
					// between them has no effect on lookups.
					dictionary.Add(value: [SequenceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SequenceDataProvider));
					dictionary.Add(value: [SecurityModeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SecurityModeDataProvider));
					dictionary.Add(value: [SequenceStepSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SequenceStepDataProvider));
					dictionary.Add(value: [ColorSwatchTemplateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ColorSwatchTemplateDataProvider));
					dictionary.Add(value: [PresetAssignmentSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresetAssignmentDataProvider));
					// From here the entries pair parameter provider types with parameter writers
					// one to one. There are 27 consecutive lines down to
					// AdjustRuntimeHighEndTrimWithGoToLevelParameterDataProvider, then 8 more
					// after one sensor-connection line, 35 in all. Every parameter type is its own
					// key, so a new parameter type needs its own line here before any lookup for
					// it can succeed.
					dictionary.Add(value: [HvacGoToSystemModeParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacGoToSystemModeParameterDataProvider));
					dictionary.Add(value: [GoToSpeedParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToSpeedParameterDataProvider));
					dictionary.Add(value: [GoToShadeLevelWithSpeedParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToShadeLevelWithSpeedParameterDataProvider));
					dictionary.Add(value: [GoToPrimaryAndSecondaryLevelsParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToPrimaryAndSecondaryLevelsParameterDataProvider));
					dictionary.Add(value: [PulseParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PulseParameterDataProvider));
					dictionary.Add(value: [SetHyperionModeParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SetHyperionModeParameterDataProvider));
					dictionary.Add(value: [HyperionEnableStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HyperionEnableStateParameterDataProvider));
					dictionary.Add(value: [OpenCloseVenetianBlindParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OpenCloseVenetianBlindParameterDataProvider));
					dictionary.Add(value: [GoToSwitchedLevelParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToSwitchedLevelParameterDataProvider));
					// GoToLevelParameterDataProvider is a separate key from the GoToSwitchedLevel,
					// GoToShadeLevelWithSpeed and GoToPrimaryAndSecondaryLevels parameter types
					// above. A lookup with any of those does not fall back to this entry.
					dictionary.Add(value: [GoToLevelParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToLevelParameterDataProvider));
					dictionary.Add(value: [GoToFlashParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToFlashParameterDataProvider));
					dictionary.Add(value: [GoToLiftAndTiltParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToLiftAndTiltParameterDataProvider));
					dictionary.Add(value: [GoToLockStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToLockStateParameterDataProvider));
					dictionary.Add(value: [GoToSceneParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToSceneParameterDataProvider));
					dictionary.Add(value: [BacklightIntensityParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.BacklightIntensityParameterDataProvider));
					dictionary.Add(value: [HvacModeDriftSingleParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacModeDriftSingleParameterDataProvider));
					dictionary.Add(value: [SendOutputStringParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SendOutputStringParameterDataProvider));
					dictionary.Add(value: [SetActiveSliderParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SetActiveSliderParameterDataProvider));
					dictionary.Add(value: [PartitionStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PartitionStateParameterDataProvider));
					dictionary.Add(value: [OccupancyActiveStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OccupancyActiveStateParameterDataProvider));
					dictionary.Add(value: [OccupiedLevelParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OccupiedLevelParameterDataProvider));
					dictionary.Add(value: [UnoccupiedLevelParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.UnoccupiedLevelParameterDataProvider));
					dictionary.Add(value: [SequenceParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SequenceParameterDataProvider));
					dictionary.Add(value: [SequenceGoToParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SequenceGoToParameterDataProvider));
					dictionary.Add(value: [DaliEmergencyTestParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaliEmergencyTestParameterDataProvider));
					dictionary.Add(value: [GoToVariableStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToVariableStateParameterDataProvider));
					dictionary.Add(value: [AdjustRuntimeHighEndTrimWithGoToLevelParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AdjustRuntimeHighEndTrimWithGoToLevelParameterDataProvider));
					// This sensor-connection entry sits inside the run of parameter entries. Its
					// placement does not matter for lookups because the dictionary is keyed by
					// Type; the other sensor-connection keys are listed a few lines below.
					dictionary.Add(value: [DaylightingSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaylightingSensorConnectionDataProvider));
					dictionary.Add(value: [OpenParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OpenParameterDataProvider));
					dictionary.Add(value: [CloseParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.CloseParameterDataProvider));
					dictionary.Add(value: [GoToDaylightingParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToDaylightingParameterDataProvider));
					dictionary.Add(value: [DaylightingTspParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaylightingTspParameterDataProvider));
					dictionary.Add(value: [ChangeHvacTemperatureSensorEmphasisParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ChangeHvacTemperatureSensorEmphasisParameterDataProvider));
					dictionary.Add(value: [SetTimeclockStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SetTimeclockStateParameterDataProvider));
					dictionary.Add(value: [UpdateHvacDataParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.UpdateHvacDataParameterDataProvider));
					dictionary.Add(value: [GoToLoadStateParameterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GoToLoadStateParameterDataProvider));
					// Eight sensor-connection keys run from here. Two more,
					// TemperatureSensorConnectionDataProvider and
					// OccVacSensorConnectionDataProvider, come much later.
					// RFTemperatureSensorConnectionDataProvider and
					// TemperatureSensorConnectionDataProvider are distinct keys, so a lookup for
					// one returns just its own writer.
					dictionary.Add(value: [InfraredSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.InfraredSensorConnectionDataProvider));
					dictionary.Add(value: [ContactClosureInputSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ContactClosureInputSensorConnectionDataProvider));
					dictionary.Add(value: [HumiditySensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HumiditySensorConnectionDataProvider));
					dictionary.Add(value: [RFOccupancyVacancySensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RFOccupancyVacancySensorConnectionDataProvider));
					dictionary.Add(value: [RFDaylightingSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RFDaylightingSensorConnectionDataProvider));
					dictionary.Add(value: [RFShadowSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RFShadowSensorConnectionDataProvider));
					dictionary.Add(value: [PicoSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PicoSensorConnectionDataProvider));
					dictionary.Add(value: [RFTemperatureSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RFTemperatureSensorConnectionDataProvider));
					dictionary.Add(value: [HvacScheduleEventSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacScheduleEventDataProvider));
					dictionary.Add(value: [HvacDailyScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacDailyScheduleDataProvider));
					dictionary.Add(value: [SensorAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorAssociationDataProvider));
					dictionary.Add(value: [SceneControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SceneControllerDataProvider));
					// These three switch-leg keys match three of the switch-leg controller keys
					// above by name, but they are separate Types with separate writers. Each group
					// answers only for its own Types.
					dictionary.Add(value: [SwitchLegSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SwitchLegDataProvider));
					dictionary.Add(value: [ShadeSwitchLegSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeSwitchLegDataProvider));
					dictionary.Add(value: [VenetianSwitchLegSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.VenetianSwitchLegDataProvider));
					dictionary.Add(value: [FixtureAssignmentSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FixtureAssignmentDataProvider));
					dictionary.Add(value: [SensorSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorDataProvider));
					dictionary.Add(value: [OccupancySensorSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OccupancySensorDataProvider));
					dictionary.Add(value: [EnclosureSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.EnclosureDataProvider));
					dictionary.Add(value: [ControlStationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ControlStationDataProvider));
					// ZoneDataProvider heads six zone keys here, followed by Hvac, phantom Hvac,
					// shade, venetian and soft sheer; ChromaZoneDataProvider is added much later.
					// Each zone Type resolves to its own writer alone. A caller needing two
					// writers for one zone object must look up two keys.
					dictionary.Add(value: [ZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ZoneDataProvider));
					dictionary.Add(value: [HvacZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacZoneDataProvider));
					dictionary.Add(value: [PhantomHvacZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PhantomHvacZoneDataProvider));
					dictionary.Add(value: [ShadeZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeZoneDataProvider));
					dictionary.Add(value: [VenetianZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.VenetianZoneDataProvider));
					dictionary.Add(value: [SoftSheerZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SoftSheerZoneDataProvider));
					dictionary.Add(value: [AreaSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AreaDataProvider));
					dictionary.Add(value: [SpaceTypeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SpaceTypeDataProvider));
					dictionary.Add(value: [SpaceTypeAreaAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SpaceTypeAreaAssociationDataProvider));
					dictionary.Add(value: [DaylightingGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaylightingGroupDataProvider));
					dictionary.Add(value: [DaylightingRegionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaylightingRegionDataProvider));
					// DependentOccupancyGroupsDataProvider and
					// OccupancyDependentOccupancyGroupDataProvider, which is listed much later,
					// are different keys despite the similar names. Matching is by Type, so
					// neither entry answers for the other.
					dictionary.Add(value: [OccupancyGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OccupancyGroupDataProvider));
					dictionary.Add(value: [DependentOccupancyGroupsSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DependentOccupancyGroupsDataProvider));
					dictionary.Add(value: [PartitionWallSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PartitionWallDataProvider));
					dictionary.Add(value: [PartitionWallAreaAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PartitionWallAreaAssociationDataProvider));
					dictionary.Add(value: [GainGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GainGroupDataProvider));
					dictionary.Add(value: [DaylightingSetPointLevelAssignmentSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaylightingSetPointLevelAssignmentDataProvider));
					// The time clock types are spread over six separate lines in this block, from
					// TimeClockModeDataProvider near the top to TimeClockVerificationDataProvider
					// near the end. Each is its own key, so scattering them has no effect on
					// lookups.
					dictionary.Add(value: [TimeClockEventModeAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TimeClockEventModeAssociationDataProvider));
					dictionary.Add(value: [TimeClockEventSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TimeClockEventDataProvider));
					dictionary.Add(value: [RoutineEventAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RoutineEventAssociationDataProvider));
					// The programming model keys from
					// SimpleConditionalProgrammingModelDataProvider to
					// AdvancedToggleProgrammingModelDataProvider each map to one writer.
					// AdvancedConditionalProgrammingModelDataProvider and its Acpm parts are
					// registered separately further down.
					dictionary.Add(value: [SimpleConditionalProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SimpleConditionalProgrammingModelDataProvider));
					dictionary.Add(value: [ConditionalStatesSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ConditionalStatesDataProvider));
					dictionary.Add(value: [SingleActionProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SingleActionProgrammingModelDataProvider));
					dictionary.Add(value: [DualActionProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DualActionProgrammingModelDataProvider));
					dictionary.Add(value: [MasterRaiseLowerProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.MasterRaiseLowerProgrammingModelDataProvider));
					dictionary.Add(value: [SingleSceneRaiseLowerProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SingleSceneRaiseLowerProgrammingModelDataProvider));
					dictionary.Add(value: [AdvancedToggleProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AdvancedToggleProgrammingModelDataProvider));
					dictionary.Add(value: [SceneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SceneDataProvider));
					dictionary.Add(value: [PresetSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresetDataProvider));
					dictionary.Add(value: [TimeClockSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TimeClockDataProvider));
					dictionary.Add(value: [ShadeGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeGroupDataProvider));
					dictionary.Add(value: [StateVariableSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.StateVariableDataProvider));
					dictionary.Add(value: [StateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.StateDataProvider));
					dictionary.Add(value: [ColorTableKeySQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ColorTableKeyDataProvider));
					dictionary.Add(value: [ColorTableRowSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ColorTableRowDataProvider));
					// There are five Dali emergency test keys in this block: the group, its
					// association and its schedule here, plus the parameter and info types
					// elsewhere. Each needs its own line, because a lookup never falls from one
					// Type to another.
					dictionary.Add(value: [DaliEmergencyTestGroupAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaliEmergencyTestGroupAssociationDataProvider));
					dictionary.Add(value: [DaliEmergencyTestScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaliEmergencyTestScheduleDataProvider));
					// The six touch screen user interface keys in this run, from area through
					// label, each get their own writer. FunctionGroupDataProvider sits among them
					// as an unrelated key and does not affect their lookups.
					dictionary.Add(value: [AreaTouchScreenUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AreaTouchScreenUserInterfaceDataProvider));
					dictionary.Add(value: [DeviceTouchScreenUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DeviceTouchScreenUserInterfaceDataProvider));
					dictionary.Add(value: [FunctionGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FunctionGroupDataProvider));
					dictionary.Add(value: [KeypadTouchScreenUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.KeypadTouchScreenUserInterfaceDataProvider));
					dictionary.Add(value: [ZoneTouchScreenUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ZoneTouchScreenUserInterfaceDataProvider));
					dictionary.Add(value: [ButtonTouchScreenUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ButtonTouchScreenUserInterfaceDataProvider));
					dictionary.Add(value: [LabelTouchScreenUserInterfaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LabelTouchScreenUserInterfaceDataProvider));
					// Nine keys follow, each with a one-writer list: IntegrationCommandSet,
					// StringConversion, the two lookup table types, IntegrationCommand, its
					// property and property selection, ConversionStage and FieldAssociation. The
					// string conversion writers here are different classes from the event lookup
					// table writers listed under ThirdPartyDoorLockIntegrationDataProvider at the
					// end.
					dictionary.Add(value: [IntegrationCommandSetSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationCommandSetDataProvider));
					dictionary.Add(value: [StringConversionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.StringConversionDataProvider));
					dictionary.Add(value: [StringConversionLookupTableSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.StringConversionLookupTableDataProvider));
					dictionary.Add(value: [StringConversionLookupTableThirdPartyStringDataSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.StringConversionLookupTableThirdPartyStringDataProvider));
					dictionary.Add(value: [IntegrationCommandSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationCommandDataProvider));
					dictionary.Add(value: [IntegrationCommandPropertySQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationCommandPropertyDataProvider));
					dictionary.Add(value: [IntegrationCommandPropertySelectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationCommandPropertySelectionDataProvider));
					dictionary.Add(value: [ConversionStageSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ConversionStageDataProvider));
					// FieldAssociationSQLiteDataWriter.Instance appears twice in the map: here on
					// its own, and again as the last of four writers for
					// ThirdPartyDoorLockIntegrationDataProvider. The second use does not clash,
					// because duplicates are checked on keys, not on the writers inside value
					// lists.
					dictionary.Add(value: [FieldAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FieldAssociationDataProvider));
					dictionary.Add(value: [IntegrationDeviceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationDeviceDataProvider));
					dictionary.Add(value: [LoadSheddingSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LoadSheddingDataProvider));
					dictionary.Add(value: [LoadTypeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LoadTypeDataProvider));
					dictionary.Add(value: [PowerSupplyOutputSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PowerSupplyOutputDataProvider));
					dictionary.Add(value: [PowerSupplyLinkAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PowerSupplyLinkAssociationDataProvider));
					dictionary.Add(value: [PowerInterfaceAssignmentSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PowerInterfaceAssignmentDataProvider));
					dictionary.Add(value: [TimeClockAssignableObjectAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TimeClockAssignableObjectAssociationDataProvider));
					dictionary.Add(value: [LineItemSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LineItemDataProvider));
					dictionary.Add(value: [OccupancyDependentOccupancyGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OccupancyDependentOccupancyGroupDataProvider));
					dictionary.Add(value: [ContactInformationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ContactInformationDataProvider));
					dictionary.Add(value: [IntegrationPortAreaAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.IntegrationPortAreaAssociationDataProvider));
					dictionary.Add(value: [SystemUserSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SystemUserDataProvider));
					// AreaSceneButtonGroupTemplateDataProvider,
					// ShadeGroupButtonGroupTemplateDataProvider and, a few lines down,
					// ZoneButtonGroupTemplateDataProvider are separate keys. Each template type
					// reaches its own writer rather than a shared one.
					dictionary.Add(value: [AreaSceneButtonGroupTemplateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AreaSceneButtonGroupTemplateDataProvider));
					dictionary.Add(value: [ShadeGroupButtonGroupTemplateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeGroupButtonGroupTemplateDataProvider));
					dictionary.Add(value: [FaceplateSystemGroupColorSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FaceplateSystemGroupColorDataProvider));
					dictionary.Add(value: [AvailableOptionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AvailableOptionDataProvider));
					dictionary.Add(value: [ZoneButtonGroupTemplateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ZoneButtonGroupTemplateDataProvider));
					dictionary.Add(value: [ShadeGroupSensorAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ShadeGroupSensorAssociationDataProvider));
					dictionary.Add(value: [HyperionShadowSettingsSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HyperionShadowSettingsDataProvider));
					dictionary.Add(value: [BrightnessSettingsSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.BrightnessSettingsDataProvider));
					dictionary.Add(value: [HyperionIndirectBrightnessSettingsSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HyperionIndirectBrightnessSettingsDataProvider));
					dictionary.Add(value: [HoldVisorSettingsSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HoldVisorSettingsDataProvider));
					// AdvancedConditionalProgrammingModelDataProvider is followed by seven Acpm
					// keys: trigger, execution action, delay action, conditional action,
					// condition, relationship and range-based condition. Each is a separate Type
					// with its own writer, so the model entry does not cover them and every Acpm
					// provider type is looked up on its own.
					dictionary.Add(value: [AdvancedConditionalProgrammingModelSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AdvancedConditionalProgrammingModelDataProvider));
					dictionary.Add(value: [AcpmTriggerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmTriggerDataProvider));
					dictionary.Add(value: [AcpmExecutionActionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmExecutionActionDataProvider));
					dictionary.Add(value: [AcpmDelayActionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmDelayActionDataProvider));
					dictionary.Add(value: [AcpmConditionalActionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmConditionalActionDataProvider));
					dictionary.Add(value: [AcpmConditionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmConditionDataProvider));
					dictionary.Add(value: [AcpmRelationshipSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmRelationshipDataProvider));
					dictionary.Add(value: [AcpmRangeBasedConditionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AcpmRangeBasedConditionDataProvider));
					dictionary.Add(value: [FacadeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.FacadeDataProvider));
					// The natural light optimizer has four keys with four writers:
					// NaturalLightOptimizerDataProvider and NaturalLightOptimizerStageDataProvider
					// here, plus the fade fighter programming type and a set-enabled-state
					// assignment command near the end.
					dictionary.Add(value: [NaturalLightOptimizerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalLightOptimizerDataProvider));
					dictionary.Add(value: [NaturalLightOptimizerStageSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalLightOptimizerStageDataProvider));
					dictionary.Add(value: [TimeClockVerificationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TimeClockVerificationDataProvider));
					dictionary.Add(value: [SensorGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorGroupDataProvider));
					dictionary.Add(value: [GlobalPreferenceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GlobalPreferenceDataProvider));
					dictionary.Add(value: [HvacZoneAreaAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.HvacZoneAreaAssociationDataProvider));
					dictionary.Add(value: [SensorModeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorModeDataProvider));
					dictionary.Add(value: [SensorModeManagerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorModeManagerDataProvider));
					dictionary.Add(value: [BacklightSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.BacklightDataProvider));
					dictionary.Add(value: [DoorSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DoorDataProvider));
					dictionary.Add(value: [SensorCalibrationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorCalibrationDataProvider));
					dictionary.Add(value: [TemperatureSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.TemperatureSensorConnectionDataProvider));
					dictionary.Add(value: [OccVacSensorConnectionSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.OccVacSensorConnectionDataProvider));
					dictionary.Add(value: [DisplaySQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DisplayDataProvider));
					dictionary.Add(value: [AldAlgoSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AldAlgoDataProvider));
					dictionary.Add(value: [PowerOnStateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PowerOnStateDataProvider));
					dictionary.Add(value: [SmartLampSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SmartLampDataProvider));
					dictionary.Add(value: [LinearSmartLampSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.LinearSmartLampDataProvider));
					dictionary.Add(value: [ChromaZoneSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ChromaZoneDataProvider));
					// The emitter keys run from here through EmitterDataProvider: composite
					// emitter controller, emitter controller, device emitter properties, composite
					// emitter, the channel configuration types and the emitter itself. Each maps
					// to one writer. The link entries in the middle do not affect them, since
					// order in this block plays no part in lookups.
					dictionary.Add(value: [CompositeEmitterControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.CompositeEmitterControllerDataProvider));
					dictionary.Add(value: [EmitterControllerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.EmitterControllerDataProvider));
					dictionary.Add(value: [DeviceEmitterPropertiesSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DeviceEmitterPropertiesDataProvider));
					dictionary.Add(value: [PegasusLinkSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PegasusLinkDataProvider));
					dictionary.Add(value: [PegasusLinkNodeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PegasusLinkNodeDataProvider));
					dictionary.Add(value: [CompositeEmitterSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.CompositeEmitterDataProvider));
					dictionary.Add(value: [DualCCTConfigSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DualCCTConfigDataProvider));
					// This writer is named with its full namespace, ending in DataWriter. The
					// using directive for SQLiteDataWriters does not import it, because a using
					// directive for an outer namespace does not bring in the namespaces nested
					// inside it.
					dictionary.Add(value: [Belridor.Gulliver.SQLiteDataWriters.DataWriter.UniversalLedChannelConfigSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.UniversalLedChannelConfigDataProvider));
					dictionary.Add(value: [EmitterChannelConfigSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.EmitterChannelConfigDataProvider));
					// Unlike the entries around it, this writer is built with new rather than read
					// from a static Instance member. Each build of the dictionary therefore
					// constructs one EmitterSQLiteDataWriter, and that object stays referenced for
					// as long as the dictionary holds its list. Its parameterless constructor runs
					// during the build, so an exception it throws aborts the build like any
					// failing Add.
					dictionary.Add(value: [new EmitterSQLiteDataWriter()], key: typeof(Belridor.Gulliver.DataProviderObjects.EmitterDataProvider));
					dictionary.Add(value: [GreenPhyLinkNodeSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.GreenPhyLinkNodeDataProvider));
					// NaturalShowDataProvider, NaturalShowStepDataProvider,
					// NaturalShowCurveGuideDataProvider and the activate-natural-show assignment
					// command each keep a single writer. The step assignment and go-to-load-state
					// writers for natural shows are registered under one combined key just after.
					dictionary.Add(value: [NaturalShowSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalShowDataProvider));
					dictionary.Add(value: [NaturalShowStepSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalShowStepDataProvider));
					dictionary.Add(value: [NaturalShowCurveGuideSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalShowCurveGuideDataProvider));
					dictionary.Add(value: [AssignmentCommandActivateNaturalShowSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AssignmentCommandActivateNaturalShowDataProvider));
					// This key maps to two writers, and the list holds them in the order written:
					// NaturalShowStepAssignmentSQLiteDataWriter first, then
					// NaturalShowAssignmentGoToLoadStateSQLiteDataWriter. Code that walks this
					// list meets them in that sequence, and swapping the two elements changes it.
					// Count for this key is 2.
					dictionary.Add(value: [NaturalShowStepAssignmentSQLiteDataWriter.Instance, NaturalShowAssignmentGoToLoadStateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalShowStepAssignmentAndGoToLoadStateDataProvider));
					dictionary.Add(value: [SensorLinkAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorLinkAssociationDataProvider));
					// The key type here is named DatabaseMetadataProvider, without the
					// DataProvider ending the other keys share. The dictionary matches Type
					// objects, so the naming pattern has no effect on lookup.
					dictionary.Add(value: [DatabaseMetadataSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DatabaseMetadataProvider));
					dictionary.Add(value: [DeviceFirmwareUpdateScheduleSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DeviceFirmwareUpdateScheduleDataProvider));
					// Four dim curve keys follow: the base type and three variant forms, each with
					// its own writer. A provider of one curve form is not given the base DimCurve
					// writer by this map.
					dictionary.Add(value: [DimCurveSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DimCurveDataProvider));
					dictionary.Add(value: [DimCurveXYBSplineSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DimCurveXYBSplineDataProvider));
					dictionary.Add(value: [DimCurveCCTBSplineSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DimCurveCCTBSplineDataProvider));
					dictionary.Add(value: [DimCurveMcCaseySQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DimCurveMcCaseyDataProvider));
					dictionary.Add(value: [DaliEmergencyTestInfoSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.DaliEmergencyTestInfoDataProvider));
					dictionary.Add(value: [SensorSettingsSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.SensorSettingsDataProvider));
					dictionary.Add(value: [NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NaturalLightOptimizerFadeFighterProgrammingDataProvider));
					dictionary.Add(value: [AssignmentCommandActivateKaleidoDisplaySQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AssignmentCommandActivateKaleidoDisplayDataProvider));
					// RentableSpaceDataProvider here, together with
					// RentableSpaceProgrammingCriteriaDataProvider,
					// RentableSpaceAreaListDataProvider and the update-rentable-space-state
					// assignment command after the presence detection lines, makes four keys. Each
					// lookup returns just the writer on its own line.
					dictionary.Add(value: [RentableSpaceSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RentableSpaceDataProvider));
					// There are six presence detection keys: five list types for buttons, devices,
					// doors, occupancy groups and sensor connections, then the group type. Each
					// list type has its own writer, so handling a presence detection group and its
					// lists takes a separate lookup per Type.
					dictionary.Add(value: [PresenceDetectionButtonListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresenceDetectionButtonListDataProvider));
					dictionary.Add(value: [PresenceDetectionDeviceListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresenceDetectionDeviceListDataProvider));
					dictionary.Add(value: [PresenceDetectionDoorListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresenceDetectionDoorListDataProvider));
					dictionary.Add(value: [PresenceDetectionOccupancyGroupListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresenceDetectionOccupancyGroupListDataProvider));
					dictionary.Add(value: [PresenceDetectionSensorConnectionListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresenceDetectionSensorConnectionListDataProvider));
					dictionary.Add(value: [PresenceDetectionGroupSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.PresenceDetectionGroupDataProvider));
					dictionary.Add(value: [RentableSpaceProgrammingCriteriaSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RentableSpaceProgrammingCriteriaDataProvider));
					dictionary.Add(value: [RentableSpaceAreaListSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.RentableSpaceAreaListDataProvider));
					dictionary.Add(value: [AssignmentCommandUpdateRentableSpaceStateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AssignmentCommandUpdateRentableSpaceStateDataProvider));
					dictionary.Add(value: [AssignmentCommandSetNaturalLightOptimizerEnabledStateSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.AssignmentCommandSetNaturalLightOptimizerEnabledStateDataProvider));
					// ThirdPartyDoorLockIntegrationDataProvider carries four writers, held in this
					// order: IntegrationCommandEvent, StringConversionEventDataLookUpTable,
					// StringConversionEventDataLookUpTableThirdPartyData, then FieldAssociation.
					// Count for this key is 4, the largest in the map. Reordering the elements
					// changes the order a caller walking the list sees, and the FieldAssociation
					// writer is the same Instance member listed under
					// FieldAssociationDataProvider.
					dictionary.Add(value: [IntegrationCommandEventSQLiteDataWriter.Instance, StringConversionEventDataLookUpTableSQLiteDataWriter.Instance, StringConversionEventDataLookUpTableThirdPartyDataSQLiteDataWriter.Instance, FieldAssociationSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.ThirdPartyDoorLockIntegrationDataProvider));
					// NloWeatherManagerDataProvider is the last of 262 keys. A new entry added
					// after it must stay inside this if block and before the assignment below so
					// that it is part of the dictionary when the field is set.
					dictionary.Add(value: [NloWeatherManagerSQLiteDataWriter.Instance], key: typeof(Belridor.Gulliver.DataProviderObjects.NloWeatherManagerDataProvider));
					// This assignment is reached only after every Add and every Instance read
					// above has succeeded. A duplicate key, or an exception from a writer's
					// Instance member or constructor, skips it and leaves the field null. The next
					// read then repeats the whole build from the first entry.
					sqliteDataProviderTypeAndWriters = dictionary;
				}
				// Returns the cached dictionary object itself, not a copy. On the first read this
				// is the map just built; on later reads it is that same object, including any
				// changes callers have made to it.
				return sqliteDataProviderTypeAndWriters;
			}
		}
	}
}

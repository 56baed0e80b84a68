/*
 * Fills the shared in-memory cache with the domain objects of one ObjectType, read through the
 * select-all or need-transfer stored procedure named by that type's WriterInfo entry.
 * GetAllObjectsOfType looks up the entry, builds a project provider with the optional object-type
 * and fetch-all parameters, runs the reader and hands it to LoadAllObjectsOfTypeFromDB, whose
 * switch picks the type's own loader, and then records the type as fully loaded.
 * GetAllObjectsOfTypeWithRuntimeDomainObjects and LoadObjectsInIfNotPresents wrap that path with
 * checks of the cache's loaded flags. The cache's ForceStrongReferencesOnAdd and
 * LoadRuntimeDomainObjects switches are process-wide state. The load methods turn them on for
 * their own duration and turn them off again only if they were the ones that turned them on.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.CacheLoader
{
    /// <summary>
    /// This class is responsible for loading domain objects into cache
    /// </summary>
    [BelridorLogging]
    public sealed class CacheLoader
    {
        /// <summary>
        /// The constructor is private and every member is static, so the class is never
        /// instantiated and callers reach it only through its static methods.
        /// </summary>
        private CacheLoader()
        {
        }

        /// <summary>
        /// Allow the caller to maintain strong references on objects in the cache
        /// </summary>
        public static bool CacheForceStrongReferencesOnAdd
        {
            // Both accessors go straight to the single cache returned by Cache.GetCache, so a
            // value set here affects every later add to that cache, not only the caller's own
            // objects.
            get { return Cache.GetCache().ForceStrongReferencesOnAdd; }
            // A caller that sets this to true keeps it true through GetAllObjectsOfType, because
            // that method resets the flag only when it was false on entry and that method turned
            // it on.
            set { Cache.GetCache().ForceStrongReferencesOnAdd = value; }
        }

        /// <summary>
        /// Loads all the objects of the specified type including their loads, for 
        /// objects that have a runtime component.  Useful when the loads are 
        /// necessary to determine the state of the objects, such as in area modification.
        /// </summary>
        /// <param name="objectType">The type of objects to load.</param>
        public static void GetAllObjectsOfTypeWithRuntimeDomainObjects(ObjectType objectType)
        {
            // Remembers whether this call switched runtime loading on, so the finally block undoes
            // only its own change. Example: if the flag is false on entry, it is set true here and
            // is false again on exit; if it is already true on entry, it is left alone and is
            // still true after the call.
            bool loadedRuntimeDomainObject = false;
            // LoadRuntimeDomainObjects belongs to the shared cache, so while it is on, every load
            // made through that cache runs with it on, not only the loads for this type.
            if (!Cache.GetCache().LoadRuntimeDomainObjects)
            {
                Cache.GetCache().LoadRuntimeDomainObjects = true;
                loadedRuntimeDomainObject = true;
            }

            // The try exists only so that the finally block can restore the cache flag; exceptions
            // are not caught here and pass on to the caller unchanged.
            try
            {
                // A full load from the database happens only when the cache does not already
                // record every object of this type as loaded; otherwise the objects already in the
                // cache are reused and this step makes no database call.
                if (!Cache.GetCache().AreAllObjectsLoaded(objectType))
                {
                    // Runs while LoadRuntimeDomainObjects is true, so the cache flag stays on for
                    // the whole select-all load and for the type loader it calls.
                    GetAllObjectsOfType(objectType);
                    Cache.GetCache().SetAllObjectsLoadedWithRuntimeDomainObjects(objectType, true);
                }

                // The plain loaded flag and the loaded-with-runtime flag are tracked separately
                // for each type, so this check is made even when the first check found the type
                // already in the cache.
                if (!Cache.GetCache().AreAllObjectsLoadedWithRuntimeDomainObjects(objectType))
                {
                    // For types without a runtime component nothing is done and the runtime-loaded
                    // flag is not set on this path, so both checks run again on the next call for
                    // that type.
                    if (objectType.HasRuntimeDomainObject())
                    {
                        // For each object of type objectType, load it's runtime component
                        List<IDomainObject> Objects = CacheManager.GetAll(objectType);
                        // Walks the cached objects of the type returned by CacheManager.GetAll;
                        // when that list is empty the loop body never runs and the runtime-loaded
                        // flag stays unset.
                        foreach (IDomainObject Object in Objects)
                        {
                            // The property is read while the cache's LoadRuntimeDomainObjects flag
                            // is on, which is why the flag is switched on before this loop rather
                            // than only around the full load.
                            IRuntimeDomainObject runtimeObject = Object.RuntimeDomainObject;
                            Cache.GetCache().SetAllObjectsLoadedWithRuntimeDomainObjects(objectType, true);
                        }
                    }
                }
            }
            finally
            {
                // Resets only when this call turned the flag on, so an outer caller that already
                // had it on keeps it on after a nested call returns.
                if (loadedRuntimeDomainObject)
                {
                    /// Set it back to false
                    Cache.GetCache().LoadRuntimeDomainObjects = false; 
                }
            }
        }

        /// <summary>
        /// Loads all the objects of the specified type.
        /// </summary>
        /// <param name="objectType">The type of objects to load.</param>
        public static void GetAllObjectsOfType(ObjectType objectType)
        {
            // Same save-and-restore pattern as the runtime flag above: it becomes true only when
            // this call had to switch strong references on itself.
            bool strongReferenceRemoved = false;
            // Declared outside the try so the catch block can log which stored procedure was in
            // use; it stays null when the method fails before the WriterInfo entry is read or when
            // the entry names no procedure.
            string? storedProcedure = null;

            // Disable since we need to maintain a strong reference on objects
            // that we're loading into the cache.
            if (!Cache.GetCache().ForceStrongReferencesOnAdd)
            {
                // Forced on before the reader is opened, so every add made by the type loader
                // below happens with strong references enforced, whatever the caller had set.
                Cache.GetCache().ForceStrongReferencesOnAdd = true;
                strongReferenceRemoved = true;
            }

            // Every exit passes through the finally block, including the early returns below and
            // any exception, so the strong-reference flag is restored on all paths.
            try
            {

                    // All these objects have an associated WriterInfoItem
                    if (!WriterInfo.InfoDictionary.ContainsKey(objectType))
                        return;

                    // A type with no WriterInfo entry has already returned above without touching
                    // the database or the loaded flag, so it is never recorded as fully loaded by
                    // this method.
                    WriterInfoItem writerInfo = WriterInfo.InfoDictionary[objectType];

                    // Don't load processors
                    if (writerInfo.ObjectWrittenTo == WrittenTo.Processor)
                        return;

                    // Only the select-all procedure name is taken here; an entry written to the
                    // processor has already returned above, so such a type is never read on this
                    // path and its loaded flag stays unset.
                    storedProcedure = writerInfo.SelectAllStoredProcedure;

                    // A null procedure name is treated as an error: the BelridorException thrown in
                    // the else branch is caught below, logged with a null name, passed to
                    // ExceptionProcessor and rethrown.
                    if (storedProcedure != null)
                    {
                        using IDBProvider dataProvider = DataAccessManager.NewProjectProvider(storedProcedure);

                    // The object type is sent as a parameter only when the entry's flag asks for
                    // it; otherwise the stored procedure is called with no object-type parameter
                    // at all.
                    if (WriterInfo.InfoDictionary[objectType].UseObjectTypeAsParamForSelectAllStoredProcedure)
                    {
                        string objectTypeParam;
                        // The parameter name is the database name of the type's mapped ObjectType
                        // property when the entry has one, so the call lines up with that name;
                        // with no such mapping the fixed name @ObjectType is used.
                        if (WriterInfo.InfoDictionary[objectType].PropertyInfoList.ContainsKey("ObjectType"))
                        {
                            // The null-forgiving operator rests on the assumption that a mapped
                            // ObjectType property always carries a database name; the compiler
                            // does not verify it.
                            objectTypeParam = WriterInfo.InfoDictionary[objectType].PropertyInfoList["ObjectType"].PropertyNameInDB!;
                        }
                        else
                        {
                            objectTypeParam = "@ObjectType";
                        }
                        // The enum value is converted to short before it is sent, so a member
                        // whose numeric value is 40 reaches the stored procedure as the short 40.
                        dataProvider.Add(objectTypeParam, (short)objectType);

                    }

                    // Check whether object type is activatable
                    if (objectType.SupportObjectActivationState())
                        {
                            // Activatable types get @FetchAllObjects set to true; types that do
                            // not support activation state are queried without that parameter, so
                            // the procedure sees only the parameters added above.
                            dataProvider.Add("@FetchAllObjects", true);
                        }

                        // The query runs only after every parameter has been added; the provider
                        // declared with using is disposed when the enclosing if block ends, after
                        // the loader below has read the rows and the loaded flag has been set.
                        IBelridorDataReader reader = dataProvider.ExecuteReader();

                        //Main load method
                        CacheLoader.LoadAllObjectsOfTypeFromDB(objectType, reader);

                        // Record that we loaded all of these objects into the cache
                        Cache.GetCache().SetAllObjectsLoaded(objectType, true);

                    }
                    else
                    {
                        // Thrown inside the try, so this error also goes through the catch block
                        // below and is logged and processed before it reaches the caller.
                        throw new BelridorException(I18NStringKey.Exception_StoredProcedureNotFound);
                    }

            }
            catch (Exception ex)
            {
                // Logs the stored procedure name, which is null if the failure happened before the
                // WriterInfo entry was read or if the entry named no procedure.
                Log.LogInformation("Trying to hit {StoredProcedure}SP", storedProcedure);
                // Every failure is reported with Block severity, whatever its cause, before the
                // exception leaves this method.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Block);
                // Rethrows with the original stack trace, so callers such as the list overload and
                // LoadObjectsInIfNotPresents still see the failure after it has been logged and
                // processed here.
                throw;
            }
            finally
            {
                // Resets only when this call turned strong references on; a caller that set
                // CacheForceStrongReferencesOnAdd to true itself keeps it true after the call.
                if (strongReferenceRemoved)
                {
                    /// Set it back to false
                    Cache.GetCache().ForceStrongReferencesOnAdd = false; 
                }
            }
        }

        /// <summary>
        /// Loads all the objects of the specified list of type.
        /// </summary>
        /// <param name="objectTypes">The List of type of objects to load.</param>
        public static void GetAllObjectsOfType(List<ObjectType> objectTypes)
        {
            // Loads the types one at a time in list order; because each call rethrows, the first
            // failing type stops the rest while the types before it stay loaded. An empty list
            // does nothing, and a type listed twice is queried twice, since GetAllObjectsOfType
            // does not consult the loaded flag.
            objectTypes.ForEach(type => CacheLoader.GetAllObjectsOfType(type));
        }

        /// <summary>
        /// Load all of the domain objects that need transfer into the cache.
        /// </summary>
        /// <param name="objectType">Type of objects to load.</param>
        public static void GetAllObjectsThatNeedTransfer(ObjectType objectType)
        {
            // Reads the WriterInfo entry through the indexer without first checking that the type
            // has one, and unlike GetAllObjectsOfType it neither skips processor-written types nor
            // forces strong references on.
            var storedProcedure = WriterInfo.InfoDictionary[objectType].SelectObjectsThatNeedTransferStoredProcedure;
            // A null need-transfer procedure name throws straight to the caller; this method has
            // no catch block, so nothing is logged or passed to ExceptionProcessor on this path.
            if (storedProcedure != null)
            {
                using IDBProvider dataProvider = DataAccessManager.NewProjectProvider(storedProcedure);

                // Uses its own flag, separate from the select-all one, to decide whether the
                // object type is sent as a parameter, so the two procedures of one type can differ
                // on this.
                if (WriterInfo.InfoDictionary[objectType].UseObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure)
                {
                    string objectTypeParam;
                    // The parameter name is chosen exactly as on the select-all path: the mapped
                    // database name of the ObjectType property, or @ObjectType when no such
                    // property is mapped.
                    if (WriterInfo.InfoDictionary[objectType].PropertyInfoList.ContainsKey("ObjectType"))
                    {
                        objectTypeParam = WriterInfo.InfoDictionary[objectType].PropertyInfoList["ObjectType"].PropertyNameInDB!;
                    }
                    else
                    {
                        objectTypeParam = "@ObjectType";
                    }
                    // Sent as a short, the same conversion as on the select-all path.
                    dataProvider.Add(objectTypeParam, (short)objectType);
                }

                // The rows go through the same switch as a full load, but this method leaves the
                // type's loaded flag as it was, so a later LoadObjectsInIfNotPresents call still
                // runs a full load.
                IBelridorDataReader reader = dataProvider.ExecuteReader();
                {
                    //Main load method
                    CacheLoader.LoadAllObjectsOfTypeFromDB(objectType, reader);
                }
            }
            else
            {
                // Thrown when the type's entry names no need-transfer procedure; the caller
                // receives it directly.
                throw new BelridorException(I18NStringKey.Exception_StoredProcedureNotFound);
            }
        }

        /// <summary>
        /// Performs a check to see if all the objets of the specified objectType have been loaded in cache.
        /// If not, it makes a database query and load all the objects of that type in cache.
        /// </summary>
        /// <param name="objectType">Used to determine whether all the objects of this type are present in cache</param>
        public static void LoadObjectsInIfNotPresents(ObjectType objectType)
        {
            // GetAllObjectsOfType never consults this flag and queries the database on every call,
            // so this method is the one that avoids a second read of a type already loaded in
            // full.
            if (!Cache.GetCache().AreAllObjectsLoaded(objectType))
            {
                // The flag is set only by a successful full load, so for a type without a
                // WriterInfo entry or a processor-written type, every call here goes into
                // GetAllObjectsOfType again and returns early there.
                CacheLoader.GetAllObjectsOfType(objectType);
            }
        }


        /// <summary>
        /// Loads all the object's of the specified type from the database.
        /// </summary>
        /// <param name="type">The type of object.</param>
        /// <param name="reader">A database reader with a cursor on a Recordset of type T.</param>
        private static void LoadAllObjectsOfTypeFromDB(ObjectType type, IBelridorDataReader reader)
        {
 #pragma warning disable IDE0072 // Add missing cases
            switch (type)
            {
                // Each case calls that class's static loader and breaks; this method does not
                // check what the loader added to the cache.
                case ObjectType.Project:
                    Project.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Domain:
                    Domain.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Area:
                    Area.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SpaceType:
                    SpaceType.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Riser:
                    Riser.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AreaGroup:
                    AreaGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaliEmergencySwitchLegController:
                case ObjectType.ShadeSwitchLegController:
                case ObjectType.VenetianBlindSwitchLegController:
                case ObjectType.HVACSwitchLegController:
                case ObjectType.MotorSwitchLegController:
                case ObjectType.SwitchLegController:
                    SwitchLegController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ControlStation:
                    ControlStation.LoadAllObjectsFromDB(reader);
                    break;
                // These device kinds share the ControlStationDevice loader, and no type argument is
                // passed to tell them apart.
                case ObjectType.ControlStationDevice:
                case ObjectType.DMXControlStationDevice:
                case ObjectType.SliderControlStationDevice:
                case ObjectType.ReceptacleControlStationDevice:
                case ObjectType.Dimmer:
                case ObjectType.MainRepeater:
                case ObjectType.PowerSupply:
                case ObjectType.IPInterface:
                case ObjectType.Router:
                    ControlStationDevice.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.VenetianBlindFixture:
                case ObjectType.ShadeFixture:
                case ObjectType.LedFixture:
                case ObjectType.LedClassicFixture:
                case ObjectType.Fixture:
                    Fixture.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.FixtureAssignment:
                    FixtureAssignment.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ShadeSwitchLeg:
                case ObjectType.VenetianBlindSwitchLeg:
                case ObjectType.SwitchLeg:
                    SwitchLeg.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ChromaZone:
                case ObjectType.ShadeZone:
                case ObjectType.SoftSheerZone:
                case ObjectType.VenetianBlindZone:
                case ObjectType.HVACZone:
                case ObjectType.PhantomHVACZone:
                case ObjectType.DeviceZone:
                case ObjectType.Zone:
                    Zone.LoadAllObjectsFromDB(reader);
                    break;
                // Sensor, occupancy sensor and activity level detector rows all go to the Sensor
                // loader.
                case ObjectType.Sensor:
                case ObjectType.OccupancySensor:
                case ObjectType.ActivityLevelDetector:
                    Sensor.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TimeClock:
                    TimeClock.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Schedule:
                    Schedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ReusableRoutine:
                    ReusableRoutine.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.OneTimeRoutine:
                    OneTimeRoutine.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TimeClockEvent:
                    TimeClockEvent.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.OneTimeSchedule:
                    OneTimeSchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ExceptionSchedule:
                    ExceptionSchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DefaultSchedule:
                    DefaultSchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Enclosure:
                    Enclosure.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EnclosureDevice:
                    EnclosureDevice.LoadAllObjectsFromDB(reader);
                    break;
                // Link nodes and TLink nodes share the LinkNode loader, as links and TLinks share
                // the Link loader below; the TLinkSegment, TLinkSegmentNode and TLinkTerminator
                // cases further down use the TLink and TLinkNode classes instead.
                case ObjectType.PegasusLinkNode:
                case ObjectType.LinkNode:
                case ObjectType.TLinkNode:
                    LinkNode.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GreenPhyLinkNode:
                    GreenPhyLinkNode.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PegasusLink:
                case ObjectType.Link:
                case ObjectType.TLink:
                    Link.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TelnetPort:
                    TelnetPort.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaylightingGroup:
                    DaylightingGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.OccupancyGroup:
                    OccupancyGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaylightingRegion:
                    DaylightingRegion.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GainGroup:
                    GainGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaylightingTestpoint:
                    // The testpoint class is reached through its DomainObjects.Testpoint namespace
                    // path rather than a using directive.
                    DomainObjects.Testpoint.DaylightingTestpoint.LoadAllObjectsFromDB(reader);
                    break;
                // Scenes and scene templates call loaders named LoadAllScenesFromDB and
                // LoadAllSceneTemplatesFromDB, not the common LoadAllObjectsFromDB.
                case ObjectType.Scene:
                    Scene.LoadAllScenesFromDB(reader);
                    break;
                case ObjectType.SceneTemplate:
                    SceneTemplate.LoadAllSceneTemplatesFromDB(reader);
                    break;
                case ObjectType.SceneController:
                    SceneController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Preset:
                    Preset.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PresetAssignment:
                    PresetAssignment.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Processor:
                    // Processors likewise use a loader named LoadAllProcessorsFromDB.
                    Processor.LoadAllProcessorsFromDB(reader);
                    break;

                // The BACnetProp type is read by the BACNetProperties class, whose name does not
                // match the enum member.
                case ObjectType.BACnetProp:
                    BACNetProperties.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.OccupancyDependentOccupancyGroup:
                    OccupancyDependentOccupancyGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ProcessorSystem:
                    ProcessorSystem.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaylightingSetPointDefinition:
                    DaylightingSetPointDefinition.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaylightingSetPointLevelAssignment:
                    DaylightingSetPointLevelAssignment.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Button:
                    KeypadButton.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DisplayComponent:
                    DisplayComponent.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.BacklightComponent:
                    BacklightComponent.LoadAllObjectsFromDB(reader);
                    break;
                // ALD rows are read by the ALDSensor class.
                case ObjectType.ALDSensor:
                    ALDSensor.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Calibration:
                    Calibration.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Speaker:
                    Speaker.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EngravingPosition:
                    EngravingPosition.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EngravingStyle:
                    EngravingStyle.LoadAllObjectsFromDB(reader);
                    break;
                // The ProgrammingModel loader is shared by these types and also by
                // ProgrammingState, IfGroup, DefaultActionState, ProgrammingModel_BPP, IntLocation
                // and Rule further down.
                case ObjectType.SingleActionProgrammingModel:
                case ObjectType.ToggleProgrammingModel:
                case ObjectType.MasterRaiseLowerProgrammingModel:
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                case ObjectType.DualActionProgrammingModel:
                case ObjectType.AdvancedToggleProgrammingModel:
                case ObjectType.SimpleConditionalProgrammingModel:
                case ObjectType.AdvancedConditionalProgrammingModel:
                case ObjectType.ProgrammingModel:
                case ObjectType.ProgrammingModel_IO:
                case ObjectType.ProgrammingModel_QSExtension:
                    ProgrammingModel.LoadAllObjectsFromDB(reader);
                    break;
                // SensorConnection serves many connection types, and unlike the shared loaders
                // above it is told which type the rows hold through its second argument; the pin,
                // analog and LED connection cases below follow the same pattern.
                case ObjectType.SensorConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.SensorConnection);
                    break;
                case ObjectType.InfraredSensorConnection:
                case ObjectType.ContactClosureInputSensorConnection:
                case ObjectType.DaylightingSensorConnection:
                case ObjectType.RFShadowSensorConnection:
                case ObjectType.RFDaylightingSensorConnection:
                case ObjectType.RFOccupancyVacancySensorConnection:
                case ObjectType.RFTemperatureSensorConnection:
                case ObjectType.HumiditySensorConnection:
                case ObjectType.OccupancyVacancySensorConnection:
                case ObjectType.PicoSensorConnection:
                case ObjectType.QSTemperatureSensorConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, type);
                    break;
                case ObjectType.MethodConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.MethodConnection);
                    break;
                case ObjectType.VariableLinkingSensorVariable:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.VariableLinkingSensorVariable);
                    break;
                case ObjectType.NightLightMode:
                case ObjectType.EmergencyMode:
                case ObjectType.AreaMode:
                    // The AreaMode loader takes the object type first and the reader second, the
                    // reverse of SensorConnection; AreaModeButtonLink and both DomainMode cases
                    // below pass their type the same way.
                    AreaMode.LoadAllObjectsFromDB(ObjectType.AreaMode, reader);
                    break;
                case ObjectType.AreaModeButtonLink:
                    AreaMode.LoadAllObjectsFromDB(ObjectType.AreaModeButtonLink, reader);
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                case ObjectType.TimeClockModeAssociation:
                    // Time clock mode associations are read by the
                    // TimeclockAssignableObjectAssociation class, whose name does not match the
                    // enum member.
                    TimeclockAssignableObjectAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DomainNightLightMode:
                case ObjectType.DomainEmergencyMode:
                case ObjectType.DomainMode:
                    DomainMode.LoadAllObjectsFromDB(ObjectType.DomainMode, reader);
                    break;
                case ObjectType.DomainModeButtonLink:
                    DomainMode.LoadAllObjectsFromDB(ObjectType.DomainModeButtonLink, reader);
                    break;
                case ObjectType.ProgrammingState:
                    ProgrammingModel.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PartitionWall:
                    PartitionWall.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PartitionWallAreaAssociation:
                    PartitionWallAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IfGroup:
                case ObjectType.DefaultActionState:
                    ProgrammingModel.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Sequence:
                    Sequence.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SecurityMode:
                case ObjectType.SequenceStep:
                    SequenceStep.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.KeypadController:
                    KeypadController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ButtonGroup:
                    ButtonGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AreaSceneButtonGroupTemplate:
                case ObjectType.ZoneButtonGroupTemplate:
                case ObjectType.ShadeGroupButtonGroupTemplate:
                case ObjectType.ButtonGroupTemplate:
                    ButtonGroupTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Led:
                    Led.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.LedController:
                    LedController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RFController:
                    RFController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ReportTemplate:
                    ReportTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserAreaAssociation:
                    UserAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ReportTemplateParameterValue:
                    ReportTemplateParameterValue.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.LoadShedding:
                    // The Load_Shedding type maps to the LoadShedding class.
                    LoadShedding.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IntegrationPort:
                    IntegrationPort.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IntegrationPortController:
                    IntegrationPortController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PortSubscription:
                    //needed for serial and IP port subscriptions
                    PortSubscription.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Season:
                    Season.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeletedDomainObject:
                    DeletedDomainObject.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IRControlGroup:
                    IRControlGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TemplateLed:
                case ObjectType.TemplateKeypadButton:
                    // Template LED and template keypad button rows are read by the
                    // ButtonGroupTemplate loader, the same one used for the ButtonGroupTemplate
                    // type itself.
                    ButtonGroupTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TemplateAssignment:
                    TemplateAssignment.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.RoutineEventAssociation:
                    RoutineEventAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ShadeGroup:
                    ShadeGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ShortFormMapNodeAddress:
                    // ShortFormMapNodeAddress rows are read by the ShortFormPropertyAddressMap
                    // class.
                    ShortFormPropertyAddressMap.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.HyperionInfo:
                    HyperionInfo.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.HyperionSettings:
                    HyperionSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GuestPresenceDetectionTemplate:
                    GuestPresenceDetectionTemplateSetting.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.FacingDirection:
                    FacingDirection.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Facade:
                    Facade.LoadAllObjectsFromDB(reader);
                    break;
				
				case ObjectType.NaturalLightOptimizer:
                    NaturalLightOptimizer.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalLightOptimizerStage:
                    NaturalLightOptimizerStage.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalLightOptimizerFadeFighterProgramming:
                    NaturalLightOptimizerFadeFighterProgramming.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.WindowType:
                    WindowType.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IntegrationPortAreaAssociation:
                    IntegrationPortAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TelnetPortAreaAssociation:
                    TelnetPortAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ProgrammingModel_BPP:
                    ProgrammingModel.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeviceToolbox:
                    DeviceToolbox.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeviceBucket:
                    DeviceBucket.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.FamilyCategoryPlaceholder:
                    FamilyCategoryPlaceholder.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TemplateSwitchLegController:
                    // Template switch leg controllers go to the SwitchLegController loader, as do
                    // the template Pico kinds and TLinkTester further down.
                    SwitchLegController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaliEmergencyTestGroup:
                    DaliEmergencyTestGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RecurringExceptionSchedule:
                    RecurringExceptionSchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PinConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.PinConnection);
                    break;
                case ObjectType.PinVariableConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.PinVariableConnection);
                    break;
                case ObjectType.PinMethodConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.PinMethodConnection);
                    break;
                case ObjectType.PinPropertyConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.PinPropertyConnection);
                    break;
                case ObjectType.AppDeviceToolbox:
                    AppDeviceToolbox.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RemoteSwitchLegController:
                    RemoteSwitchLegController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ChannelSwitchLegController:
                    // The channel switch leg controller and both color table loaders take the
                    // reader first and their own object type second.
                    ChannelSwitchLegController.LoadAllObjectsFromDB(reader, ObjectType.ChannelSwitchLegController);
                    break;
                case ObjectType.CyanMagentaYellowKeyColorTable:
                    CyanMagentaYellowKeyColorTable.LoadAllObjectsFromDB(reader, ObjectType.CyanMagentaYellowKeyColorTable);
                    break;
                case ObjectType.CyanMagentaYellowKeyColorTableRow:
                    CyanMagentaYellowKeyColorTableRow.LoadAllObjectsFromDB(reader, ObjectType.CyanMagentaYellowKeyColorTableRow);
                    break;
                case ObjectType.TimeClockMode:
                    TimeClockMode.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TimeClockEventModeAssociation:
                    TimeClockEventModeAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.LineItem:
                    LineItem.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ContactInformation:
                    ContactInformation.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.EmitterChannelConfig:
                    EmitterChannelConfig.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.LoadTypeValues:
                    LoadTypeValues.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Variable:
                    Variable.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.VariableState:
                    VariableState.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IntLocation:
                    ProgrammingModel.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ConditionalState:
                    ConditionalState.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AnalogInputConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.AnalogInputConnection);
                    break;
                case ObjectType.AnalogOutputConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.AnalogOutputConnection);
                    break;
                case ObjectType.QsKeypadLedConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.QsKeypadLedConnection);
                    break;
                case ObjectType.IrLedConnection:
                    SensorConnection.LoadAllObjectsFromDB(reader, ObjectType.IrLedConnection);
                    break;
                case ObjectType.SLSPMLigntingZone:
                case ObjectType.SLSPMSceneZone:
                case ObjectType.SLSPMShadeZone:
                case ObjectType.HeatingVentilationAirConditioningZoneControlUI:
                case ObjectType.SliderZoneControlUI:
                case ObjectType.DMXChannelZoneControlUI:
                case ObjectType.ZoneControlUI:
                    // The SLSPM zone kinds and the zone control UI kinds share the ZoneControlUI loader with ZoneControlUI
                    // itself.
                    ZoneControlUI.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.FaceplateSystemGroupColor:
                    FaceplateSystemGroupColor.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeviceSensorAssociation:
                    DeviceSensorAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenDeviceUserInterface:
                    TouchscreenDeviceUserInterface.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenAreaUserInterface:
                    TouchscreenAreaUserInterface.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenFunctionGroup:
                    TouchscreenFunctionGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenKeypadUserInterface:
                    TouchscreenKeypadUserInterface.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    TouchscreenZoneUserInterface.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenButtonUserInterface:
                    TouchscreenButtonUserInterface.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.HvacDailySchedule:
                    HvacDailySchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.HvacScheduleEvent:
                    HvacScheduleEvent.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.PowerSupplyOutput:
                    PowerSupplyOutput.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PowerSupplyLinkAssociation:
                    PowerSupplyLinkAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SequenceStepExecutorProcessor:
                    // SequenceStepExecutorProcessor rows are read by the Sequence loader, the same
                    // one used for the Sequence type.
                    Sequence.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Pico:
                case ObjectType.RemotePico:
                case ObjectType.SpaceVariableDevice:
                    // Pico, remote Pico and space variable device rows go to the SwitchLeg loader,
                    // while their template counterparts in the next group go to
                    // SwitchLegController.
                    SwitchLeg.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TemplatePico:
                case ObjectType.TemplateRemotePico:
                case ObjectType.TemplateSpaceVariableDevice:
                case ObjectType.TLinkTester:
                    SwitchLegController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeprecatedFixture:
                case ObjectType.DeprecatedFixture_DimmableDriver:
                case ObjectType.DimmableDriver:
                case ObjectType.ColorPreference:
                case ObjectType.Scheme:
                case ObjectType.LoadedFixture:
                case ObjectType.SmartLamp:
                case ObjectType.EmitterChannel:
                    // Eight fixture-related types, including the deprecated fixture kinds, share
                    // the Fixture loader with the Fixture type.
                    Fixture.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeprecatedZone:
                case ObjectType.ChannelGroup:
                case ObjectType.LEDEmitter:
                case ObjectType.LoadedEmitter:
                case ObjectType.DeprecatedFixtureProgramming:
                case ObjectType.DeprecatedZoneProgramming:
                case ObjectType.EmitterZone:
                    // Seven zone- and emitter-related types, including the deprecated zone and
                    // programming kinds, share the Zone loader with the Zone type.
                    Zone.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PowerInterfaceAssignment:
                    PowerInterfaceAssignment.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TouchscreenLabelUserInterface:
                    TouchscreenLabelUserInterface.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ThirdPartyDevice:
                    // Third-party devices and connect bridges use loaders with type-specific names
                    // rather than LoadAllObjectsFromDB.
                    ThirdPartyDevice.LoadAllThirdPartyDevicesFromDB(reader);
                    break;
                case ObjectType.BelridorConnectBridge:
                    BelridorConnectBridge.LoadAllBelridorConnectBridgesFromDB(reader);
                    break;
                case ObjectType.IntegrationCommandSet:
                    IntegrationCommandSet.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IntegrationCommand:
                    IntegrationCommand.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IntegrationCommandArgument:
                    IntegrationCommandArgument.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.User:
                    User.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AvailableOption:
                    AvailableOption.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ManualControlTemplateSetting:
                    ManualControlTemplateSetting.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SecuredAccessTemplateSetting:
                    SecuredAccessTemplateSetting.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AfterHourTemplateSettings:
                    AfterHourTemplateSetting.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.HyperionTemplateSettings:
                    HyperionTemplateSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalLightOptimizerTemplateSettings:
                    NaturalLightOptimizerTemplateSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ShadeGroupSensorAssociation:
                    ShadeGroupSensorAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.HyperionOverrideSettings:
                    // The four Hyperion override types share one loader, each passing its own
                    // object type as the second argument.
                    HyperionOverrideSettings.LoadAllObjectsFromDB(reader, ObjectType.HyperionOverrideSettings);
                    break;
                case ObjectType.HyperionShadowSettings:
                case ObjectType.HyperionIndirectBrightnessSettings:
                    HyperionOverrideSettings.LoadAllObjectsFromDB(reader, type);
                    break;
                case ObjectType.HyperionAreaOverrideSettings:
                    HyperionOverrideSettings.LoadAllObjectsFromDB(reader, ObjectType.HyperionAreaOverrideSettings);
                    break;
                case ObjectType.HyperionShadeGroupOverrideSettings:
                    HyperionOverrideSettings.LoadAllObjectsFromDB(reader, ObjectType.HyperionShadeGroupOverrideSettings);
                    break;
                case ObjectType.HyperionFacadeOverrideSettings:
                    HyperionOverrideSettings.LoadAllObjectsFromDB(reader, ObjectType.HyperionFacadeOverrideSettings);
                    break;
                case ObjectType.OccupancyTemplateSettings:
                    OccupancyTemplateSetting.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Trigger:
                    Trigger.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ZoneAction:
                case ObjectType.SceneAction:
                case ObjectType.VariableAction:
                    // Zone, scene and variable actions share the ActionBase loader.
                    ActionBase.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Rule:
                    ProgrammingModel.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TimeEvaluation:
                case ObjectType.VariableEvaluation:
                case ObjectType.StateEvaluation:
                    // Time, variable and state evaluations share the EvaluationBase loader.
                    EvaluationBase.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaylightingTemplateSettings:
                    DaylightingTemplateSetting.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ProjectPreference:
                    // One of the branches that does not pass the reader on: project preference
                    // values are loaded by a call that takes no reader, so the rows returned by
                    // the select-all procedure are not read here.
                    Preferences.ProjectPreference.LoadAllProjectPreferenceValues();
                    break;
                case ObjectType.UserPreference:
                    // User preferences, unlike project preferences, are read from the reader; the
                    // class is reached through the Preferences namespace.
                    Preferences.UserPreference.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserPreferenceAssociation:
                    UserPreferenceAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AlertSettings:
                    // The alert classes are reached through the Alerts namespace prefix in this
                    // and the next five cases.
                    Alerts.AlertSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AlertConfiguration:
                    Alerts.AlertConfiguration.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AreaAlertConfigurationAssociation:
                    Alerts.AreaAlertConfigurationAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserAreaAlertConfigurationAssociation:
                    Alerts.UserAreaAlertConfigurationAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserAlertConfiguration:
                    Alerts.UserAlertConfiguration.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserAreaAlertConfiguration:
                    Alerts.UserAreaAlertConfiguration.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EmailServerSettings:
                    EmailServerSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TimeClockVerificationSettings:
                    TimeClockVerificationSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ThirdPartyHVAC:
                    // The ThirdPartyHVAC type maps to the ThirdPartyHVACProperties class.
                    ThirdPartyHVACProperties.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.IgnoredWordsDict:
                    IgnoredWordsDict.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SensorGroup:
                    SensorGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserMacroAssociation:
                    UserMacroAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.FixtureGroup:
                    FixtureGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TLinkSegment:
                    // TLink segments and TLink terminators are both read by the TLink loader.
                    TLink.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TLinkSegmentNode:
                    TLinkNode.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TLinkTerminator:
                    TLink.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.VersionHistory:
                    // The other branch that ignores the reader: it resets the version history held
                    // by VersionHistoryManager.Instance instead of reading rows.
                    VersionHistoryManager.Instance.ResetVersionHistory();
                    break;
                case ObjectType.SwitchLegGroup:
                    SwitchLegGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SwitchLegGroupSwitchLegAssociation:
                    SwitchLegGroupSwitchLegAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.HvacZoneAreaAssociation:
                    HvacZoneAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GraphicalItem:
                case ObjectType.GraphicalArea:
                    // Graphical devices and graphical areas go through the generic
                    // GraphicalDomainObject loader, closed over ProjectDomainObjectBase and
                    // IDrawingData.
                    GraphicalDomainObject<ProjectDomainObjectBase, IDrawingData>.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.FloorPlanImage:
                    FloorPlanImage.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeviceTemplate:
                    DeviceTemplateReadOnly.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DateList:
                    DateList.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EventScheduleByDay:
                    TimeClockEventScheduleByDay.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EventScheduleByDate:
                    TimeClockEventScheduleByDate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GraphicalLinkColorAssociation:
                    GraphicalLinkColorAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SensorModeManager:
                    SensorModeManager.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SensorMode:
                    SensorMode.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.CloudContainer:
                    CloudContainer.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.LineAnnotationTemplate:
                    LineAnnotationTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NoteAnnotationTemplate:
                    NoteAnnotationTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PerimeterAnnotationTemplate:
                    PerimeterAnnotationTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.CloudAnnotationTemplate:
                    CloudAnnotationTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GraphicalLine:
                    GraphicalLine.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GraphicalNote:
                    GraphicalNote.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GraphicalPerimeter:
                    GraphicalPerimeter.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GraphicalCloud:
                    GraphicalCloud.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AreaTemplate:
                    AreaTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SpaceTypeAreaAssociation:
                    SpaceTypeAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.AreaGroupAreaAssociation:
                    AreaGroupAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SensorLinkAssociation:
                    SensorLinkAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SensorSensorConnectionAssociation:
                    SensorSensorConnectionAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.TimeClockEventTemplate:
                    TimeClockEventTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.UserTimeClockAssociation:
                    UserTimeClockAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Door:
                    Door.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RFI:
                    RFI.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ContextRFIAssociation:
                    ContextRFIAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RemoteAreaDomainObjectAssociation:
                    RemoteAreaDomainObjectAssociation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SystemUser:
                    SystemUser.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeviceEmitterProperties:
                    DeviceEmitterProperties.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PoEPort:
                    PoEPort.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PoESwitch:
                    PoESwitch.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.GPDGroup:
                    GPDGroup.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.LinearSmartLamp:
                case ObjectType.SmartLampBase:
                    SmartLampBase.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.SmartLampController:
                    // SmartLampController rows are read by the SmartLampBase loader, the same one
                    // used for SmartLampBase.
                    SmartLampBase.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.CompositeEmitter:
                    CompositeEmitter.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.CompositeEmitterController:
                    CompositeEmitterController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.Emitter:
                    Emitter.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.EmitterController:
                    EmitterController.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ColorSwatchTemplate:
                    ColorSwatchTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalShow:
                    NaturalShow.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalShowStep:
                    NaturalShowStep.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalShowCurveGuide:
                    NaturalShowCurveGuide.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.NaturalShowStepAssignment:
                    NaturalShowStepAssignment.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.PowerOnState:
                    PowerOnState.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DeviceFirmwareUpdateSchedule:
                    DeviceFirmwareUpdateSchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.WarmDimCurve:
                    DimCurve.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.SensorSettings:
                    SensorSettings.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.DaliEmergencyTestSchedule:
                    DaliEmergencyTestSchedule.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RentableSpace:
                    RentableSpace.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.PresenceDetectionGroup:
                    PresenceDetectionGroup.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.PDGroupPDIndicatorAssociation:
                    PDGroupPDIndicatorAssociation.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.NLOShow:
                    // The NLOShow type maps to the NaturalLightOptimizerShow class.
                    NaturalLightOptimizerShow.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RentableSpaceProgrammingCriteria:
                    RentableSpaceProgrammingCriteria.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.RentableSpaceAreaAssociation:
                    RentableSpaceAreaAssociation.LoadAllObjectsFromDB(reader);
                    break;

                case ObjectType.CloudCoverageManager:
                    CloudCoverageManager.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.CloudCoverageBucket:
                    CloudCoverageBucket.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.FanConfiguration:
                    FanSpeedConfiguration.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ProductConfigurationInformation:
                    ProductConfigurationInformation.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.CuratedContentTemplate:
                    CuratedContentTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ContentTemplate:
                    ContentTemplate.LoadAllObjectsFromDB(reader);
                    break;
                case ObjectType.ContentTemplateLayer:
                    ContentTemplateLayer.LoadAllObjectsFromDB(reader);
                    break;
                default:
                    // Types without a case throw BelridorInvalidArgumentException carrying the
                    // type's name; from GetAllObjectsOfType it is caught, logged and rethrown, and
                    // from GetAllObjectsThatNeedTransfer it goes straight to the caller. Either
                    // way the type is not marked as loaded.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Exception_ObjectTypeNotHandled, type.ToString());
            }
#pragma warning restore IDE0072 // Add missing cases
        }

        /// <summary>
        /// Gets all the objects of a specified type stored in the cache.
        /// This is where you should always go to retrieve all of the objects of
        /// a specified type.
        /// </summary>
        /// <param name="t">The type of object to retrieve.</param>
        /// <returns>List of domain objects of the type t.</returns>
        public static List<IDomainObject> GetAll(ObjectType t)
        {
            // Reads only what the cache already holds and never queries the database, so for a
            // type not yet loaded the result is whatever the cache has for it at that moment.
            return Cache.GetCache().GetAll(t);
        }

        /// <summary>
        /// Gets all the non deleted objects of a specified type stored in the cache.
        /// This is where you should always go to retrieve all non deleted objects of
        /// a specified type.
        /// </summary>
        /// <param name="t">The type of object to retrieve.</param>
        /// <returns>List of domain objects of the type t.</returns>
        public static IEnumerable<IDomainObject> GetAllNonDeletedObjects(ObjectType t)
        {
            // The Where filter is lazy: IsDeleted is checked when the result is enumerated, not
            // when this method returns, and each enumeration runs the filter again over the list
            // fetched here.
            return Cache.GetCache().GetAll(t).Where(a => !a.IsDeleted);
        }

        private static ILogger<CacheLoader> Log
        {
            get
            {
                // Resolves the logger through BelridorLogging on every access; only the catch block
                // of GetAllObjectsOfType uses it.
                return BelridorLogging<CacheLoader>.Log;
            }
        }
    }
}

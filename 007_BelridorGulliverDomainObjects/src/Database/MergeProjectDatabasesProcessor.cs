using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
using BACnetIDSettingMode = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.BACnetIDSettingMode;

namespace Belridor.Gulliver.DomainObjects.Database
{
    /// <summary>
    /// Singleton that holds every map and id the merge steps share. The private static properties
    /// below read and write the fields of Instance, so static and instance helpers see the same
    /// state. Instance is created on first access and lives for the rest of the process, so
    /// anything a run leaves in a field that the next run does not reset is still there when that
    /// run starts.
    /// </summary>
    [BelridorLogging]
    public class MergeProjectDatabasesProcessor
    {
        #region [ Private Fields ]

        /// <summary>
        /// The one instance, created lazily by Instance. The constructor is private, so Instance is
        /// the only way to get it.
        /// </summary>
        private static MergeProjectDatabasesProcessor instance;
        private string databaseAFileName;
        private string databaseBFileName;
        /// <summary>
        /// Maps each daylighting set-point number in A to A's object id, filled in GetChildIds.
        /// ChangeIdsForDLSetPtDefinition gives a B definition with the same number A's id instead
        /// of a new one, so both projects end up sharing one row.
        /// </summary>
        private Dictionary<uint, uint> daylightingSetPointDefinitionDictionary;
        /// <summary>
        /// Maps (channel config type, channel config id) to the id of the first matching
        /// EmitterChannelConfig found in A. A B config with the same pair takes that id and is not
        /// inserted again.
        /// </summary>
        private Dictionary<(ChannelConfig, uint), uint> emitterChannelConfigDictionaryFromA;
        /// <summary>
        /// Maps a B floor-plan image path to the unique path it was renamed to, or to itself when
        /// nothing clashed. MoveFiles reads it to copy B's image files under their new names.
        /// </summary>
        private Dictionary<string, string> imageNameMappingForProjectB;
        /// <summary>
        /// Maps a B GraphicalFloorPlan's id before renumbering to its new id, so that image files
        /// named after the old id can be renamed to the new one when B's images are copied.
        /// </summary>
        private Dictionary<uint, uint> graphicalFloorPlanDomainObjectOldtoNewIdMap;
        private uint domainId;
        /// <summary>
        /// A's users, read in GetChildIds. A B user with the same login id is folded into the user
        /// found here instead of being added.
        /// </summary>
        private List<User> userList;
        /// <summary>
        /// A's HyperionInfo id and, in the next field, its settings id. B's single HyperionInfo and
        /// settings objects take these ids over in ChangeIdsForAllObjects.
        /// </summary>
        private uint hyperionInfoId;
        private uint hyperionSettingsId;
        private FieldInfo idFieldInfo;
        private FieldInfo xidFieldInfo;
        /// <summary>
        /// Integration ids of B objects, captured by SetObjectId just before each object's id
        /// changes and keyed by the object itself. MergeIntegrationIds registers them again after
        /// the manager has been reset.
        /// </summary>
        private Dictionary<DomainControlBase, uint> integrationIdDictionary;
        /// <summary>
        /// BACnet ids of B objects, captured by BuildBACnetIdDictionary before any renumbering.
        /// MergeBACNetIds registers them again, this time under the objects' new ids.
        /// </summary>
        private Dictionary<IBACNetAssignableObject, uint> bacNetIdDictionary;
        private MethodInfo markNewMethodInfo;
        /// <summary>
        /// A's next free object id, read once A is loaded. PrepareForIDChange moves B's fetcher up
        /// to this value, so every id handed out to B starts at or above it.
        /// </summary>
        private uint dbANextObjectId;
        /// <summary>
        /// For each collection type, the first sort order that is free in A (its highest value plus
        /// one). B's items are numbered from there, so they follow A's items in the merged lists.
        /// </summary>
        private Dictionary<ObjectType, int> nextSortOrderDictionary;
        /// <summary>
        /// A's DALI emergency test groups, keyed by test group number.
        /// </summary>
        private Dictionary<uint, DaliEmergencyTestGroup> daliEmergencyTestGroups;
        /// <summary>
        /// A's timeclock modes by type, keeping the first one found for each type. They are used to
        /// reattach B's mode associations and to refill the domain's mode list.
        /// </summary>
        private Dictionary<TimeClockModeType, TimeClockMode> timeclockModes;
        private string outputFileName;
        /// <summary>
        /// B's project id as loaded, recorded before the project takes A's id. The CompactIds
        /// branch of SaveResults deletes the project by this id.
        /// </summary>
        private uint originalProjectId;
        private uint projectId;
        private uint rootAreaId;
        private ProcessOperation selectedOperation;
        /// <summary>
        /// A's override settings. A B setting whose Parameters equal one of these hands its shade
        /// groups over and is not inserted.
        /// </summary>
        private List<HyperionOverrideSettings> hyperionOverrideSettingsForDbA;
        private Dictionary<uint, DeviceTemplateBase> deviceTemplatesForDBA;
        private Dictionary<uint, ColorSwatchTemplate> colorSwatchTemplatesForDBA;
        private Dictionary<uint, NaturalShow> naturalShowForDBA;
        /// <summary>
        /// A's facing directions keyed by direction value, keeping the first one found for each
        /// direction.
        /// </summary>
        private Dictionary<ushort, FacingDirection> facingDirections;
        private List<string> floorPlanImages;
        /// <summary>
        /// A's first processor system. B's processors are assigned to it and get addresses that A's
        /// processors leave free.
        /// </summary>
        private ProcessorSystem processorSystemA;
        /// <summary>
        /// A's default perimeter template, or null. B perimeters built from a default template are
        /// attached to it.
        /// </summary>
        private PerimeterAnnotationTemplate defaultPerimeterTemplateDBA;
        /// <summary>
        /// Maps each A template area's TemplateID to the instance number to hand out next (the
        /// highest plus one), as computed by GetMaxInstanceNumber. The value can be null.
        /// </summary>
        private Dictionary<uint?, uint?> templateAreasForDBA;
        /// <summary>
        /// Maps a B variable state to the state with the same name in A. It is filled while
        /// variables are being matched.
        /// </summary>
        private Dictionary<VariableState, VariableState> variableStatesBToAMap;
        private Dictionary<IntegrationCommand, IntegrationCommand> integrationCommandsBToAMap;
        /// <summary>
        /// Maps the new id of a B variable that matched an A variable to that A variable.
        /// </summary>
        private Dictionary<uint, Variable> variablesBToAMap;
        /// <summary>
        /// A's variables with their states. A B variable is matched against these by name and state
        /// names.
        /// </summary>
        private Dictionary<Variable, List<VariableState>> variableToVariableStatesMapInA;
        /// <summary>
        /// A's command sets with their commands, matched against B's sets by name and command names
        /// in the same way.
        /// </summary>
        private Dictionary<IntegrationCommandSet, List<IntegrationCommand>> integrationCommandSetToCommandsMapInDBA;
        /// <summary>
        /// Objects queued during renumbering. DeleteObjectsListedForDelete deletes them together
        /// after the type loop, with validations suspended.
        /// </summary>
        private List<DomainObjectBase> objectsToDelete;
        /// <summary>
        /// A's BACnet id mode and domain base address. UpdateBacnetPreferenceIfBaseAddressDiffers
        /// compares them with B's base address.
        /// </summary>
        private KeyValuePair<BACnetIDSettingMode, int> bacnetModeForDbA;
        /// <summary>
        /// Extended ids (xid) found in the cache, keyed by their value. A's tracker is filled once
        /// A loads and B's in SaveResults; any key present in both gets a new value.
        /// </summary>
        private Dictionary<string, IExtendedUniqueIdentifier> databaseAExtendedObjectIds;
        private Dictionary<string, IExtendedUniqueIdentifier> databaseBExtendedObjectIds;
        private List<string> systemUserLoginIdsInDbA;
        /// <summary>
        /// Starts as A's GCU count and then holds A's plus B's. MergeIntegrationIds writes it to
        /// the merged domain. It is nullable, so the sum is null when either count is null.
        /// </summary>
        private uint? cumulativeGCUCount;
        /// <summary>
        /// A's load shedding object. When both projects use a dual-action model, B's press preset
        /// copies its assignments into this one.
        /// </summary>
        private LoadShedding loadSheddingForDBA;

        #endregion

        #region [ Enumerations ]

        /// <summary>
        /// Choices made in the merge options dialog. preserveRootArea makes PrepareForIDChange wrap
        /// B's top-level areas in a new area named after B's root, so that they stay grouped once
        /// they sit under A's root.
        /// </summary>
        public class MergeOptions
        {
            #region [ Public Fields ]
            public bool preserveRootArea;
            #endregion
        }

        /// <summary>
        /// Mode of a run. Merge sets it to Merge, and PrepareForIDChange sets it to Merge again. It
        /// decides which types LoadAllObjectsFromDatabase loads, whether the top-level objects are
        /// marked new, and which save path SaveResults takes.
        /// </summary>
        private enum ProcessOperation
        {
            Unknown,
            Merge,
            CompactIds,
        }

        #endregion

        #region [ Delegates ]

        public delegate void StatusUpdateDelegate(string message);

        #endregion

        #region [ Events ]

        /// <summary>
        /// Static event raised by OnStatusUpdate with localized progress text. Because it is
        /// static, a handler stays attached across runs until it is removed.
        /// </summary>
        public static event StatusUpdateDelegate StatusUpdateEvent;

        #endregion

        #region [ Private Properties ]

        /// <summary>
        /// Localized string reader for the status messages, created once per process.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Types that store other objects' ids as plain values rather than references. The
        /// constructor fills this list with Condition and PresetAssignment, and
        /// IdentifyObjectsNeedingManualUpdate throws for any other type placed here.
        /// </summary>
        private readonly List<ObjectType> objectTypesToManuallyUpdate = new List<ObjectType>();
        /// <summary>
        /// Processor addresses 0 to 15 that no A processor uses. MoveProcessorsToDatabaseA takes
        /// the lowest one each time it places a processor.
        /// </summary>
        private SortedSet<uint> availableProcessorAddressesZeroBased = new SortedSet<uint>();

        private static ILogger<MergeProjectDatabasesProcessor> Log
        {
            get
            {
                return BelridorLogging<MergeProjectDatabasesProcessor>.Log;
            }
        }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Private cconstructor
        /// </summary>
        private MergeProjectDatabasesProcessor()
        {
            // Fills objectTypesToManuallyUpdate. The instance is never replaced, so the list is
            // built only once per process.
            PopulateObjectTypesNeedingManualUpdate();
        }

        #endregion

        #region [ Public Properties ]

        /// <summary>
        /// These static properties only forward to fields of Instance, so static helper methods
        /// reach the singleton's state without holding an instance reference.
        /// </summary>
        private static string DatabaseAFileName
        {
            get
            {
                return Instance.databaseAFileName;
            }
            set
            {
                Instance.databaseAFileName = value;
            }
        }

        private static string DatabaseBFileName
        {
            get
            {
                return Instance.databaseBFileName;
            }
            set
            {
                Instance.databaseBFileName = value;
            }
        }

        /// <summary>
        /// An instance property, but it reads Instance's field, so it reaches the singleton's map
        /// whatever reference it is called on. The map is created empty on first read and cleared
        /// at the start of each B pass.
        /// </summary>
        private Dictionary<string, string> ImageNameMappingForProjectB
        {
            get
            {
                if (Instance.imageNameMappingForProjectB == null)
                    Instance.imageNameMappingForProjectB = new Dictionary<string, string>();

                return Instance.imageNameMappingForProjectB;
            }
        }

        private Dictionary<uint, uint> GraphicalFloorPlanDomainObjectOldtoNewIdMap
        {
            get
            {
                if (Instance.graphicalFloorPlanDomainObjectOldtoNewIdMap == null)
                    Instance.graphicalFloorPlanDomainObjectOldtoNewIdMap = new Dictionary<uint, uint>();

                return Instance.graphicalFloorPlanDomainObjectOldtoNewIdMap;
            }
        }

        private static Dictionary<uint, uint> DaylightingSetPointDefinitionDictionary
        {
            get
            {
                if (Instance.daylightingSetPointDefinitionDictionary == null)
                    Instance.daylightingSetPointDefinitionDictionary = new Dictionary<uint, uint>();

                return Instance.daylightingSetPointDefinitionDictionary;
            }
        }

        private static Dictionary<(ChannelConfig, uint), uint> EmitterChannelConfigDictionaryFromA
        {
            get
            {
                if (Instance.emitterChannelConfigDictionaryFromA == null)
                    Instance.emitterChannelConfigDictionaryFromA = new Dictionary<(ChannelConfig, uint), uint>();

                return Instance.emitterChannelConfigDictionaryFromA;
            }
        }

        /// <summary>
        /// Setting the domain id also reports it through StatusUpdateEvent; the ProjectId and
        /// RootAreaId setters do the same.
        /// </summary>
        private static uint DomainId
        {
            get
            {
                return Instance.domainId;
            }

            set
            {
                Instance.domainId = value;
                OnStatusUpdate(languageManager.GetString(I18NStringKey.FOUND_DOMAIN_ID_INDATABASE, new object[] { value }));
            }
        }

        private static uint HyperionInfoId
        {
            get
            {
                return Instance.hyperionInfoId;
            }

            set
            {
                Instance.hyperionInfoId = value;
            }
        }

        private static uint HyperionSettingsId
        {
            get
            {
                return Instance.hyperionSettingsId;
            }

            set
            {
                Instance.hyperionSettingsId = value;
            }
        }

        /// <summary>
        /// Handle to the private id field of DomainObjectBase, looked up on first use. SetObjectId
        /// writes new ids straight into this field.
        /// </summary>
        private static FieldInfo IdFieldInfo
        {
            get
            {
                if (Instance.idFieldInfo == null)
                    Instance.idFieldInfo = typeof(DomainObjectBase).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic);

                return Instance.idFieldInfo;
            }
        }

        /// <summary>
        /// Handle to the private xid field of ProjectDomainObjectBase, used to write regenerated
        /// extended ids.
        /// </summary>
        private static FieldInfo XidFieldInfo
        {
            get
            {
                if (Instance.xidFieldInfo == null)
                    Instance.xidFieldInfo = typeof(ProjectDomainObjectBase).GetField("xid", BindingFlags.Instance | BindingFlags.NonPublic);

                return Instance.xidFieldInfo;
            }
        }

        /// <summary>
        /// Created on first read and kept for the life of the process. There is no reset, so
        /// per-run state is cleared only by the run's own steps.
        /// </summary>
        public static MergeProjectDatabasesProcessor Instance
        {
            get
            {
                if (instance == null)
                    instance = new MergeProjectDatabasesProcessor();

                return instance;
            }
        }

        /// <summary>
        /// Handle to the non-public MarkNew method of DomainObjectBase. Invoking it flags an object
        /// to be inserted when the project is saved.
        /// </summary>
        private static MethodInfo MarkNewMethodInfo
        {
            get
            {
                if (Instance.markNewMethodInfo == null)
                    Instance.markNewMethodInfo = typeof(DomainObjectBase).GetMethod("MarkNew", BindingFlags.Instance | BindingFlags.NonPublic);

                return Instance.markNewMethodInfo;
            }
        }

        private static Dictionary<ObjectType, int> NextSortOrderDictionary
        {
            get
            {
                if (Instance.nextSortOrderDictionary == null)
                    Instance.nextSortOrderDictionary = new Dictionary<ObjectType, int>();

                return Instance.nextSortOrderDictionary;
            }
        }

        private static Dictionary<uint, DaliEmergencyTestGroup> DaliEmergencyTestGroupsInA
        {
            get
            {
                if (Instance.daliEmergencyTestGroups == null)
                    Instance.daliEmergencyTestGroups = new Dictionary<uint, DaliEmergencyTestGroup>();

                return Instance.daliEmergencyTestGroups;
            }
        }

        private static Dictionary<ushort, FacingDirection> FacingDirectionsInA
        {
            get
            {
                if (Instance.facingDirections == null)
                    Instance.facingDirections = new Dictionary<ushort, FacingDirection>();

                return Instance.facingDirections;
            }
        }

        private static List<string> FloorPlanImagesInA
        {
            get
            {
                if (Instance.floorPlanImages == null)
                    Instance.floorPlanImages = new List<string>();

                return Instance.floorPlanImages;
            }
        }

        private static Dictionary<TimeClockModeType, TimeClockMode> TimeclockModes
        {
            get
            {
                if (Instance.timeclockModes == null)
                    Instance.timeclockModes = new Dictionary<TimeClockModeType, TimeClockMode>();

                return Instance.timeclockModes;
            }
        }

        private static Dictionary<uint, DeviceTemplateBase> DeviceTemplatesForDBA
        {
            get
            {
                if (Instance.deviceTemplatesForDBA == null)
                    Instance.deviceTemplatesForDBA = new Dictionary<uint, DeviceTemplateBase>();
                return Instance.deviceTemplatesForDBA;
            }
        }

        private static Dictionary<uint, ColorSwatchTemplate> ColorSwatchTemplatesForDBA
        {
            get
            {
                if (Instance.colorSwatchTemplatesForDBA == null)
                    Instance.colorSwatchTemplatesForDBA = new Dictionary<uint, ColorSwatchTemplate>();
                return Instance.colorSwatchTemplatesForDBA;
            }
        }

        private static Dictionary<uint, NaturalShow> NaturalShowForDBA
        {
            get
            {
                if (Instance.naturalShowForDBA == null)
                    Instance.naturalShowForDBA = new Dictionary<uint, NaturalShow>();
                return Instance.naturalShowForDBA;
            }
            // The setter ignores null, so an existing dictionary stays in place when null is
            // assigned.
            set
            {
                if (value != null)
                {
                    Instance.naturalShowForDBA = value;
                }
            }
        }

        private static List<DomainObjectBase> ObjectsToDelete
        {
            get
            {
                if (Instance.objectsToDelete == null)
                    Instance.objectsToDelete = new List<DomainObjectBase>();

                return Instance.objectsToDelete;
            }
        }

        private static string OutputFileName
        {
            get
            {
                return Instance.outputFileName;
            }

            set
            {
                Instance.outputFileName = value;
            }
        }

        private static uint OriginalProjectId
        {
            get
            {
                return Instance.originalProjectId;
            }

            set
            {
                Instance.originalProjectId = value;
            }
        }

        private static uint ProjectId
        {
            get
            {
                return Instance.projectId;
            }

            set
            {
                Instance.projectId = value;
                OnStatusUpdate(languageManager.GetString(I18NStringKey.FOUND_PROJECT_ID_INDATABASE, new object[] { value }));
            }
        }

        private static uint RootAreaId
        {
            get
            {
                return Instance.rootAreaId;
            }

            set
            {
                Instance.rootAreaId = value;
                OnStatusUpdate(languageManager.GetString(I18NStringKey.FOUND_ROOT_AREA_ID_INDATABASE, new object[] { value }));
            }
        }

        private static ProcessOperation SelectedOperation
        {
            get
            {
                return Instance.selectedOperation;
            }

            set
            {
                Instance.selectedOperation = value;
            }
        }

        private static Dictionary<VariableState, VariableState> VariableStatesBToAMap
        {
            get
            {
                if (Instance.variableStatesBToAMap == null)
                    Instance.variableStatesBToAMap = new Dictionary<VariableState, VariableState>();

                return Instance.variableStatesBToAMap;
            }
        }

        private static Dictionary<IntegrationCommand, IntegrationCommand> IntegrationCommandsBToAMap
        {
            get
            {
                if (Instance.integrationCommandsBToAMap == null)
                    Instance.integrationCommandsBToAMap = new Dictionary<IntegrationCommand, IntegrationCommand>();

                return Instance.integrationCommandsBToAMap;
            }
        }

        private Dictionary<IntegrationCommandSet, List<IntegrationCommand>> IntegrationCommandSetToCommandsMapInDBA
        {
            get
            {
                if (Instance.integrationCommandSetToCommandsMapInDBA == null)
                    Instance.integrationCommandSetToCommandsMapInDBA = new Dictionary<IntegrationCommandSet, List<IntegrationCommand>>();

                return Instance.integrationCommandSetToCommandsMapInDBA;
            }
        }

        private static Dictionary<uint, Variable> VariablesBToAMap
        {
            get
            {
                if (Instance.variablesBToAMap == null)
                    Instance.variablesBToAMap = new Dictionary<uint, Variable>();

                return Instance.variablesBToAMap;
            }
        }

        private static Dictionary<Variable, List<VariableState>> VariableToVariableStatesMapInA
        {
            get
            {
                if (Instance.variableToVariableStatesMapInA == null)
                    Instance.variableToVariableStatesMapInA = new Dictionary<Variable, List<VariableState>>();

                return Instance.variableToVariableStatesMapInA;
            }
        }
        #endregion

        #region [ Public Methods ]

        /// <summary>
        /// Merges the two database
        /// </summary>
        /// <param name="databaseAFileName">The database A file name.</param>
        /// <param name="databaseBFileName">The database B file name.</param>
        /// <param name="outputFileName">Name of the output file.</param>
        /// <param name="mergeParameter">mergeOption which contains the flags to be set as per the user selection in the Merge Options Dialog</param>
        public void Merge(string databaseAFileName, string databaseBFileName, string outputFileName, MergeOptions mergeParameter)
        {
            // Autosave is switched off for the whole run, so no save fires while the cache holds a
            // partly renumbered mix of the two projects.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                SelectedOperation = ProcessOperation.Merge;
                Project.IsMergingInProgress = true;
                // New xid trackers for this run. PopulateExtendedObjectIDTracker uses Add, so
                // entries left over from a previous run would throw on the first repeated key.
                databaseAExtendedObjectIds = new Dictionary<string, IExtendedUniqueIdentifier>();
                databaseBExtendedObjectIds = new Dictionary<string, IExtendedUniqueIdentifier>();
                DatabaseAFileName = databaseAFileName;
                DatabaseBFileName = databaseBFileName;
                OutputFileName = outputFileName;
                // These three steps must run in this order. A's values are read first; B is then
                // loaded into a cleared cache and renumbered; only after that is A imported again
                // over it and the result saved.
                GetInitialValuesFromDatabaseA();
                UpdateIdsInDatabaseB(mergeParameter);
                SaveResults(mergeParameter);
            }
        }

        #endregion

        /// <summary>
        /// Reads everything the B pass needs from A while A alone is in the cache. It loads every
        /// type, takes the first domain and its root area, and records their ids. It then reads
        /// processor addresses, user login ids, the GCU count, the next object id, sort orders and
        /// shared items. It throws when A has no processor system. It is public, so a test can call
        /// it after placing A in the cache itself.
        /// </summary>
        public void GetInitialValuesFromDatabaseA_InMemory()
        {
            LoadAllObjectsFromDatabase();

            Project project = Project.Fetch();
            Domain domain = project.GetDomains()[0];
            Area rootArea = domain.RootArea;

            ProjectId = project.Id;
            DomainId = domain.Id;
            HyperionInfoId = domain.HyperionInfo.Id;
            HyperionSettingsId = domain.HyperionInfo.HyperionSettings.Id;
            RootAreaId = rootArea.Id;
            // The first default perimeter template in A, or null when A has none.
            defaultPerimeterTemplateDBA = project.ObservableAnnotationTemplates.FirstOrDefault(tmp => tmp is PerimeterAnnotationTemplate && (tmp as PerimeterAnnotationTemplate).IsDefault) as PerimeterAnnotationTemplate;

            if (domain.GetChildProcessorSystems().Count > 0)
            {
                // Only the first processor system is used, and every B processor is assigned to
                // it.
                processorSystemA = domain.GetChildProcessorSystems()[0];
                loadSheddingForDBA = processorSystemA.LoadShedding;
                ResetAvailableProcessorAddresses(processorSystemA.GetAssignedProcessors());

                // Reads each processor's panel so that it loads now, while A is still in the
                // cache.
                InitializeProcessorValuesFromDatabaseA_InMemory();
            }
            else
            {
                throw new BelridorException("Database is corrupted, no processor systems exist!");
            }
            systemUserLoginIdsInDbA = new List<string>();

            foreach (SystemUser systemUser in project.GetSystemUsers())
            {
                systemUserLoginIdsInDbA.Add(systemUser.LoginId);
            }

            // Starting value for the GCU sum. LoadObjectsAndUpdateIds later adds B's count to it.
            cumulativeGCUCount = project.GetDomains()[0].GCUCount;

            // B's new ids must start from this value. PrepareForIDChange advances B's fetcher to
            // reach it.
            dbANextObjectId = IdFetcher.GetFetcher().NextId();
            OnStatusUpdate(languageManager.GetString(I18NStringKey.NEXT_OBJECT_ID_IDENTIFIED, new object[] { dbANextObjectId }));
            GetNextSortOrderForChildCollections(project, domain, rootArea);
            OnStatusUpdate(languageManager.GetString(I18NStringKey.COMPLETED_NEXT_SORTORDER_RETRIEVAL, (CultureInfo)null));
            // GetChildIds records A's shared items and forces their lazy lists to load before the
            // cache is cleared for B.
            GetChildIds(project, domain);

            // A's xids are recorded now, while only A is cached, so that SaveResults can tell
            // which xids B repeats.
            PopulateExtendedObjectIDTracker(databaseAExtendedObjectIds);
            OnStatusUpdate(languageManager.GetString(I18NStringKey.COMPLETED_INITIAL_VALUES_RETRIEVAL, (CultureInfo)null));
        }

        /// <summary>
        /// Reading ParentPanel forces each processor's panel to load now; the result is discarded
        /// on purpose.
        /// </summary>
        private void InitializeProcessorValuesFromDatabaseA_InMemory()
        {
            // We need to fetch information from the other order domain objects. Processor Dictionary is not set
            // therefore this will be another step after database load.
            processorSystemA.GetAssignedProcessors().ToList().ForEach(p => { var panel = p.ParentPanel; });
        }

        /// <summary>
        /// Adds every cached object that has an extended id to the tracker under that id; objects
        /// with a null xid are skipped. Dictionary.Add throws if two cached objects share an xid or
        /// if the tracker already holds one.
        /// </summary>
        private static void PopulateExtendedObjectIDTracker(Dictionary<string, IExtendedUniqueIdentifier> xidTracker)
        {
            foreach (IExtendedUniqueIdentifier domObj in Cache.GetCache().GetAllDomainObjects().OfType<IExtendedUniqueIdentifier>()
                .Where(domObj => domObj.Xid != null))
            {
                xidTracker.Add(domObj.Xid, domObj);
            }
        }

        /// <summary>
        /// For every xid of B that A also has, writes a new random version-4 UUID,
        /// base64url-encoded without padding, into the B object's private xid field. Only the
        /// object changes; the tracker keys keep the old value.
        /// </summary>
        private static void ResetDuplicateExtendedObjectIDs(Dictionary<string, IExtendedUniqueIdentifier> dbAXidTracker, Dictionary<string, IExtendedUniqueIdentifier> dbBXidTracker)
        {
            foreach (string xidFromB in dbBXidTracker.Keys.Where(xidFromB => dbAXidTracker.ContainsKey(xidFromB)))
            {
                var extdObjHavingDupId = dbBXidTracker[xidFromB];
                // Generate a new xid value
                var newXid = V4UUIDGenerator.GenerateGuidInByteArray().ConvertToBase64UrlEncodeNoPadding();
                // Update the xid field in the domain object
                XidFieldInfo.SetValue(extdObjHavingDupId, newXid);
            }
        }

        /// <summary>
        /// Marks addresses 0 to 15 as free, then removes each address that an A processor holds.
        /// Example: A processors at zero-based 0, 1 and 4 leave {2, 3, 5, ..., 15}, so B's first
        /// processor gets 2. The set is not cleared first, but SortedSet ignores repeated adds, so
        /// its 16 entries never appear twice.
        /// </summary>
        private void ResetAvailableProcessorAddresses(ReadOnlyCollection<Processor> assignedProcs)
        {
            // System supports 16 processors by default
            Enumerable.Range(0, 16).ForEach(address => { availableProcessorAddressesZeroBased.Add((uint)address); });
            foreach (Processor typedProc in assignedProcs)
            {
                 availableProcessorAddressesZeroBased.Remove(typedProc.AddressOfProcessorInSystemZeroBased);
            }

        }

        /// <summary>
        /// Test entry that skips all file handling. The caller must already have read A's values
        /// and loaded B into the cache, and passes A's cache snapshot so that Save_WithoutExport
        /// can save A and then B.
        /// </summary>
        internal void Merge_InMemory_ForTesting(StrongReferenceDictionary strong_project_A, WeakReferenceDictionary weak_project_A, MergeOptions mergeParameter)
        {
            UpdateIdsInDatabaseB_InMemory(mergeParameter);

            Save_WithoutExport(strong_project_A, weak_project_A, mergeParameter);
        }

        #region [ Private Methods ]

        #region [ Save Methods ]

        /// <summary>
        /// From the database which was selected as the source e.g. B (to convert the IDs to comply to the target database e.g. A), 
        /// retrieve the values required for processing..
        /// </summary>
        private void GetInitialValuesFromDatabaseA()
        {
            OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADING_DATABASE, new object[] { DatabaseAFileName }));
            // The import loads A's file; the reset then clears application state before the
            // in-memory read below.
            ProjectFileManager.ImportProject(DatabaseAFileName);
            Project.ResetApplicationStateBeforeLoadingOrCreatingProject();
            GetInitialValuesFromDatabaseA_InMemory();
        }

        /// <summary>
        /// From the target database e.g. A (with properties DatabaseFileName and ConnectionString in this class), update all the ids in database B
        /// so that the IDs are in accordance with the expectations of the A database. Also save the B databsse so converted into a file with name = OutputFileName
        /// for future use.
        /// </summary>
        private void UpdateIdsInDatabaseB(MergeOptions mergeParameter)
        {
            //Reset the cache and reload the second DB.
            ResetStateAndOpenSecondDB();
            // ResetStateAndOpenSecondDB (above) clears the cache and imports B. From here on the
            // cache holds only B, and A is known only through the fields filled earlier.
            UpdateIdsInDatabaseB_InMemory(mergeParameter);
        }

        private void UpdateIdsInDatabaseB_InMemory(MergeOptions mergeParameter)
        {
            LoadObjectsAndUpdateIds(mergeParameter);
        }

        /// <summary>
        /// Runs the whole B pass in order: prepare, sum the GCU counts, mark everything old,
        /// renumber, process the delete queue, drop B's system timeclock and timeclock modes, and
        /// finally renumber sort orders.
        /// </summary>
        private void LoadObjectsAndUpdateIds(MergeOptions mergeParameter)
        {
            //prepare for the change of IDs
            Project project;
            Domain domain;
            Area rootArea;
            PrepareForIDChange(mergeParameter, out project, out domain, out rootArea);
            // Merge gives false and CompactIds gives true. The value only reaches the five
            // top-level SetObjectId calls in ChangeIdsForAllObjects, where it decides whether the
            // project, domain, HyperionInfo, its settings and the root area are marked new.
            bool markNewObjectsAsDeleted = false;
            switch (SelectedOperation)
            {
                case ProcessOperation.Merge:
                    markNewObjectsAsDeleted = false;
                    break;
                case ProcessOperation.CompactIds:
                    markNewObjectsAsDeleted = true;
                    break;
                default:
                    break;
            }

            //GCU-Count has to be adjusted for the merged project.
            cumulativeGCUCount = cumulativeGCUCount + project.GetDomains()[0].GCUCount;

            // Everything is marked old first, so only the objects that SetObjectId later marks new
            // are inserted. The steps after renumbering rely on the new ids already being in
            // place.
            MarkAllObjectsOld_InMemory();
            ChangeIdsForAllObjects(project, domain, rootArea, markNewObjectsAsDeleted);
            DeleteObjectsListedForDelete();
            MarkSystemTimeClockAsDeleted();
            MarkTimeclockModesDeleted(domain);
            UpdateSortOrderForChildCollections(project, domain, rootArea);
            OnStatusUpdate(languageManager.GetString(I18NStringKey.COMPLETED_ID_UPDATES, (CultureInfo)null));
        }

        /// <summary>
        /// Deletes every queued object with business-rule validation suspended, then empties the
        /// queue so that a later run starts without stale entries.
        /// </summary>
        private static void DeleteObjectsListedForDelete()
        {
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                foreach (DomainObjectBase objectToDelete in ObjectsToDelete)
                {
                    objectToDelete.Delete();
                }
                ObjectsToDelete.Clear();
            }
        }

        /// <remarks>
        /// After marking the objects as deleted through the individual Update methods, all remaining objects need to be
        /// saved in the merged file. This method marks them as old and gets done with it
        /// 
        /// This method ranges only over the types of objects which should be inserted directly into the DB, no collection, param or UR types should be included
        /// in the restriction.
        /// </remarks>
        private static void MarkAllObjectsOld_InMemory()
        {
            // GetAllDomainObjectsForDbMerge returns the restricted set described above; objects
            // outside it keep their flags.
            var allObjects = Cache.GetCache().GetAllDomainObjectsForDbMerge();
            foreach (DomainObjectBase obj in allObjects)
            {
                obj.MarkOld();
            }
        }

        /// <remarks>
        /// This method is used in case both the database have no files in them or only the core infrasctuture files in them. 
        /// In the absence of any other area or zone, the Domain objects have to be validated and the data model has to be 
        /// prevented from getting corrupted. As a result this method is called and it marks the three objects as dirty so that 
        /// The data model remains consistent.
        /// </remarks>
        private static void MarkTopLevelObjectsDirty()
        {
            Domain domain = GetDomainObjectFromCache();
            Area rootArea = domain.RootArea; 
            // All three objects are marked old because they already carry A's ids and must not be
            // inserted again as new rows.
            GetProjectObjectFromCache().MarkOld(); //projectObject MUST have been added/recreated to the cache after the call to Project.Fetch in PrepareForIDChange
            domain.MarkOld();
            rootArea.MarkOld();
        }

        /// <summary>
        /// Loads B into the cache and optionally wraps its top-level areas. It forces every child
        /// list to load, captures BACnet ids, and deletes B's items that A keeps its own copies of.
        /// It then clears the image maps and moves B's id fetcher up to A's next id.
        /// </summary>
        private static void PrepareForIDChange(MergeOptions mergeParameter, out Project project, out Domain domain, out Area rootArea)
        {
            SelectedOperation = ProcessOperation.Merge;
            // Loads every type and resolves lazy references now, so later steps see complete
            // object graphs before any id starts changing.
            LoadAllObjectsFromCacheLoader();
            // Get the project domain and root area from the database B so that the childs in A, and descendents thereof, can be deleted
            project = GetProjectObjectFromCache();
            domain = GetDomainObjectFromCache(); //domain MUST have been added/recreated to the cache after the call to Project.Fetch in PrepareForIDChange
            rootArea = domain.RootArea; //rootArea MUST have been added/recreated to the cache after the call to Project.Fetch in PrepareForIDChange
            // Recorded before ChangeIdsForAllObjects gives the project A's id.
            OriginalProjectId = project.Id;
            // The returned container is not kept here; later steps reach it through the root
            // area's children like any other top-level area.
            AddContainerAreaForTopAreasinB(rootArea, mergeParameter.preserveRootArea);
            ForceLoadObjects(project, domain);

            // New dictionaries for each run. SetObjectId adds to integrationIdDictionary as
            // objects are renumbered.
            Instance.integrationIdDictionary = new Dictionary<DomainControlBase, uint>();
            Instance.bacNetIdDictionary = new Dictionary<IBACNetAssignableObject, uint>();

            // Must run before anything is renumbered or deleted, because the manager's list is
            // keyed by the ids B had on load and each object is looked up in the cache by those
            // ids.
            BuildBACnetIdDictionary();
            //Mark all the objects (and, in so doing, their children) that are children of domain and project as deleted, we do not need their information apart from a few things that
            // fall outside the scone of the parent-child tree, so delete and then restore these pieces of information.
            if (SelectedOperation == ProcessOperation.Merge)
            {
                OnStatusUpdate(languageManager.GetString(I18NStringKey.DELETING_TOP_LEVEL_OBJS_SRCDBA, (CultureInfo)null));
                // Deletes B's email server settings, domain and root-area modes, scene controller,
                // root-level daylighting regions and set-point assignments, seasons, load types,
                // firmware schedule and processor systems. A's own copies of these are kept.
                MarkChildObjectsAsDeleted(project, domain, rootArea);
            }


            // Both maps belong to the B pass and are filled while floor plans and images are
            // renumbered.
            Instance.GraphicalFloorPlanDomainObjectOldtoNewIdMap.Clear();
            Instance.ImageNameMappingForProjectB.Clear();

            /*
             * If the last Id generated from Ids.sql of A is bigger than the next id in B
             * we want to move next ids to that generated from Ids.sql of A before we start
             * generating objects ids for B
             */
            var currentNextIds = IdFetcher.GetFetcher().NextId();
            // Example: if A's next id is 5000 and B's is 1200, diff is 3800, so B's fetcher moves
            // 3800 ahead and its next id becomes 5000. When B's counter is already at or past A's,
            // nothing moves. The deletions in MarkChildObjectsAsDeleted above draw their ids
            // before this move.
            int diff = (int)(Instance.dbANextObjectId - currentNextIds);
            if (diff > 0)
            {
                IdFetcher.GetFetcher().MoveNextObjectID((uint)diff);
            }
        }

        /// <summary>
        /// Change the ids for all the areas, one level at a time doing the idoperation for each level in a breadth-first manner.
        /// The current method is a wrapper method because we are using this to both update ids as well as get metrics about the second database.
        /// </summary>
        private void ChangeIdsForAllObjects(Project project, Domain domain, Area rootArea, bool markNew)
        {
            // Each key is an object id stored by value; its list holds the Conditions and
            // PresetAssignments that store that id. The map is filled before renumbering because
            // every lookup uses old ids.
            Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate = new Dictionary<uint, List<ProjectDomainObjectBase>>();

            // Ensure that if the global root stuff is in B, then we use the preexisting root stuff in A so that the root user has 
            // visibility to everything and is not orphaned from the merged root area
            SetObjectId(project, ProjectId, markNew);
            // B's project, domain, HyperionInfo, its settings and root area take A's ids, so they
            // become the same rows as A's. markNew decides whether they are flagged as new.
            SetObjectId(domain, DomainId, markNew);
            SetObjectId(domain.HyperionInfo, HyperionInfoId, markNew);
            SetObjectId(domain.HyperionInfo.HyperionSettings, HyperionSettingsId, markNew);
            SetObjectId(rootArea, RootAreaId, markNew);

            // Runs once B's domain holds A's id, and compares A's BACnet mode and base address
            // with B's domain.
            UpdateBacnetPreferenceIfBaseAddressDiffers(domain);

            // Faceplate group colors get new ids without MarkNew and are then marked old, so B's
            // entries are never inserted.
            SetObjectIdsForFaceplateSystemGroupColor(project);
            MarkFaceplateSystemGroupsDeleted(project);
            
            // Must run before the type loop. The map is keyed by the ids B objects still hold, and
            // each handler looks an object up by its current id just before changing it.
            IdentifyObjectsNeedingManualUpdate(dictionaryOfObjectsNeedingIDUpdate);

            // Both managers stay in edit mode until the end of this method, where EndEdit is
            // called in reverse order.
            IntegrationIdManager.GetManager().BeginEdit();
            BACNetIdManager.GetManager().BeginEdit();

            #region [ Along with the IDs, the Sort Order needs to be updated so that the Order of the reports, presets, etc. is preserved. ]

            foreach (ObjectType obj in Enum.GetValues(typeof(ObjectType))) //Iterate over all objects that can be iterated upon
            {
                OnStatusUpdate(languageManager.GetString(I18NStringKey.UPDATING_IDS_FOR_OBJ_TYPE, new object[] { obj }));
                // A copy of the type's cached objects, because handlers remove objects from the
                // cache and add them back under new ids while this list is being walked.
                List<IDomainObject> listOfDomainObjectsOfCurrentType = new List<IDomainObject>(Cache.GetCache().GetAll(obj));
                switch (obj)
                {
                    // Each case does one of three things: it reuses an A id for a matching item,
                    // it marks the B item old so it keeps its id and is not saved as new, or it
                    // draws a fresh id and marks the item new.
                    case ObjectType.DaylightingSetPointDefinition:
                        ChangeIdsForDLSetPtDefinition(domain, listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.EmitterChannelConfig:
                        ChangeIdsForEmitterChannelConfig(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.LoadShedding:
                        ChangeIdsForLoadShedding(listOfDomainObjectsOfCurrentType);
                        break;
                    
                    case ObjectType.TimeClockEventModeAssociation:
                        ChangeIdsForTCEModeAssociation(listOfDomainObjectsOfCurrentType);
                        break;
                    
                    case ObjectType.HyperionInfo:
                    case ObjectType.BelridorGulliverSettings:
                    case ObjectType.FaceplateSystemGroupColor:
                    case ObjectType.ProjectFolder:
                    case ObjectType.DeviceGroup:
                    case ObjectType.UserPreference:
                    case ObjectType.UserPreferenceAssociation:
                    case ObjectType.ReportTemplate:
                    case ObjectType.InformationPage:
                    case ObjectType.DaliEmergencyTestGroup:
                    case ObjectType.SoundEventDayConditionAssociation:
                    case ObjectType.SoundEvent:
                        // These types keep B's ids and are only marked old, so none of them is
                        // inserted into the merged project.
                        foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType.OfType<DomainObjectBase>())
                        {
                            dbObject.MarkOld();
                        }
                        break;

                    case ObjectType.AreaMode:
                    case ObjectType.DomainMode:
                        // Modes owned by B's root area are skipped there, because
                        // MarkAreaModesAndTheirChildAssnmtsDeleted has already deleted them.
                        ChangeIdsForAreaMode(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.EmitterChannel:
                    case ObjectType.Panel:
                    case ObjectType.Button:
                    case ObjectType.ControlStationGang:
                    case ObjectType.HandleableProgrammingModelWithKeypadButtons:
                    case ObjectType.HandleableProgrammingModelWithButtonSensorIOExpander:
                        // These objects keep their B ids and are marked old. Unlike the earlier
                        // group, this loop does not filter by type, so every listed object must be
                        // a DomainObjectBase.
                        foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType)
                        {
                            dbObject.MarkOld();
                        }
                        break;

                    case ObjectType.HyperionShadowSettings:
                    case ObjectType.HyperionBrightnessSettings:
                    case ObjectType.HyperionIndirectBrightnessSettings:
                    case ObjectType.HyperionHoldVisorOverrideSettings:
                        ChangeIdsForHyperionOverrideSettings(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.FacingDirection:
                        ChangeIdsForFacingDirection(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.DeviceTemplate:
                        ChangeIdsForDeviceTemplateSettings(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.FloorPlanImage:
                        ChangeIdsForFloorPlanImage(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.GraphicalFloorPlan:
                        ChangeIdsForGraphicalFloorPlan(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.VariableState:
                        ChangeIdsForVariableState(dictionaryOfObjectsNeedingIDUpdate, listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.IntegrationCommand:
                        ChangeIdsForIntegrationCommand(dictionaryOfObjectsNeedingIDUpdate, listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.IntegrationCommandSet:
                        ChangeIdsForIntegrationCommandSet(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.ControlStationDevice:
                    case ObjectType.KeypadDevice:
                        ChangeIdsForControlStationDevice(dictionaryOfObjectsNeedingIDUpdate, listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.Sequence:
                    case ObjectType.PhantomButton:
                    case ObjectType.SequenceStep:
                        ChangeIdsForSequence(dictionaryOfObjectsNeedingIDUpdate, listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.User:
                        ChangeIdsForUser(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.GraphicalPerimeter:
                        UpdateIdsForGraphicalPerimeter(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.PerimeterAnnotationTemplate:
                        UpdateIdsForPerimeterTemplate(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.Variable:
                        ChangeIdsForVariableAssociatedObjects(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.ColorSwatchTemplate:
                        UpdateIdsForColorSwatchTemplate(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.NaturalShow:
                        UpdateIdsForNaturalShow(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.Processor:
                        // Each processor gets a new id and a free address and is assigned to A's
                        // processor system.
                        MoveProcessorsToDatabaseA(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.EventScheduleByDate:
                        UpdateIdsForEventScheduleByDate(listOfDomainObjectsOfCurrentType);
                        break;

                    case ObjectType.DateList:
                        UpdateIdsForDateList(listOfDomainObjectsOfCurrentType);
                        break;

                    default: //String table, unknown processor, belridor processor, belridor text table, etc.
                        // Every object of the type leaves the cache before any of them gets a new
                        // id, so a new id cannot meet an object of that type still cached under
                        // the same value. Each object is then marked new and inserted.
                        RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
                        foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType.OfType<DomainObjectBase>())
                        {
                            SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                        }
                        break;

                    // The project, domain and root area already got A's ids above; all other areas
                    // are handled after this loop.
                    case ObjectType.Project:
                    case ObjectType.Domain:
                    case ObjectType.Area:
                        break;//area is done separately because of the handling for templates

                    case ObjectType.DeviceCategory:
                    case ObjectType.GraphicalItemCategory:
                        //do nothing for them. Since they don't "belong" to a project, they need not be changed.
                        break;

                    case ObjectType.Facade:
                    case ObjectType.HyperionOverrideCategory:
                        break;

                    case ObjectType.Area_MultiSuite_RoomTemplate_ForInteractionCache:
                        break;

                    case ObjectType.Area_MultiSuite_RoomTemplate:
                        break;
                }
            }
            #endregion

            #region [ Handling Areas ]

            // Areas are renumbered after every other type, through ChangeIdsForArea, which also
            // handles template areas.
            var listOfAreas = new List<IDomainObject>(Cache.GetCache().GetAll(ObjectType.Area));
            ChangeIdsForArea(rootArea, listOfAreas);

            #endregion

            // B's DALI test groups are read after the loop, and their controllers move to A's
            // group with the same number.
            MoveDaliEmergencySwitchLegControllersToDatabaseA(new List<IDomainObject>(Cache.GetCache().GetAll(ObjectType.DaliEmergencyTestGroup)));
            
            // Clears the flags on every object whose id was captured, keeping each object's dirty
            // state. SaveResults registers the captured ids again through MergeIntegrationIds and
            // MergeBACNetIds.
            ClearHasIntegrationIDOfAll();
            ClearHasBacNetIDOfAll();

            BACNetIdManager.GetManager().EndEdit();
            IntegrationIdManager.GetManager().EndEdit();
        }

        /// <remarks>
        /// For Event Schedule By Date, it is the composite parent of EventScheduleList. They are stored separately in the cache, thus
        /// when EventScheduleByDate is found, it is changed with new id, but not its child. The child is skipped later when updating SortOrder
        /// for all the items, because it has been removed from the cache. Thus, it retains the original id and the id will be recreated 
        /// in the merged project causing collision errors while saving.
        /// </remarks>
        /// <param name="listOfDomainObjectsOfCurrentType"></param>
        private void UpdateIdsForEventScheduleByDate(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType.OfType<DomainObjectBase>())
            {
                // A schedule under a sound event keeps its id and is only marked old. Any other
                // schedule leaves the cache, gets a fresh id and is marked new.
                if (dbObject.BelridorParent != null && dbObject.BelridorParent.ObjectType == ObjectType.SoundEvent)
                {
                    // SortOrder update code will handle it implicitly.
                    // The parent event will be SortOrder-updated.
                    dbObject.MarkOld();
                }
                else
                {
                    Cache.GetCache().Remove(dbObject);
                    SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <remarks>
        /// Same as EventScheduleByDate. DateList is stored separately in the cache, thus when DateList is found, it is changed
        /// with new id, but not its parent. It is skipped later when updating SortOrder
        /// for all the items, because it has been removed from the cache. Thus, it retains the original id and the id will be recreated 
        /// in the merged project causing collision errors while saving.
        /// </remarks>
        /// <param name="listOfDomainObjectsOfCurrentType"></param>
        private void UpdateIdsForDateList(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType.OfType<DomainObjectBase>())
            {
                // A date list is left to the sort-order step only when its parent is a schedule
                // and its grandparent is a sound event. In every other case it gets a fresh id and
                // is marked new.
                if (dbObject.BelridorParent != null && dbObject.BelridorParent.ObjectType == ObjectType.EventScheduleByDate 
                   && dbObject.BelridorParent.BelridorParent != null && dbObject.BelridorParent.BelridorParent.ObjectType == ObjectType.SoundEvent)
                {
                    // SortOrder update code will handle it implicitly.
                    // The grand-parent event will be SortOrder-updated.
                    dbObject.MarkOld();
                }
                else
                {
                    Cache.GetCache().Remove(dbObject);
                    SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// Gives each B processor a new id and the lowest address A left free, then assigns it to
        /// A's processor system.
        /// </summary>
        private void MoveProcessorsToDatabaseA(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);

            foreach (Processor processor in listOfDomainObjectsOfCurrentType.OfType<Processor>())
            {
                SetObjectId(processor, IdFetcher.GetFetcher().NextId(), true);

                // Assign an address to processor within its parent system.  Address should be decided at this point (unlike a panel, for all possible types of "templates")
                // Address (0 - 15, zero-based) is assigned by removing an available address from the available addresses collection and incrementing by 1
                if (availableProcessorAddressesZeroBased.Count == 0)
                {
                    throw new BelridorException("No free processor address is left in the processor system.");
                }
                uint availableAddressZeroBased = availableProcessorAddressesZeroBased.Min;
                // Example: with {2, 3, 5, ...} free, the first processor takes 2 and stores
                // one-based 3; the next takes 3 and stores 4.
                availableProcessorAddressesZeroBased.Remove(availableAddressZeroBased);

                // Processor addresses are 1-based. Internal to application address is 0-based
                processor.AddressOfProcessorInSystemOneBased = availableAddressZeroBased + 1;

                // processorSystemA is always set when A loads through
                // GetInitialValuesFromDatabaseA_InMemory, which throws without one. It is null
                // only when a caller skipped that step.
                if (processorSystemA != null)
                {
                    processorSystemA.AssignProcessor(processor);
                }
            }
        }

        /// <summary>
        /// This method iterates over the list of color swatch templates that came from databaseB and determines which ones are to be moved into databaseA,
        /// and which ones are to be ignored because they are downright unsuitable or cannot be moved because they are duplicate entries or exceed 200 in total count.
        /// </summary>
        /// <param name="listOfDomainObjectsOfCurrentType"></param>
        private void UpdateIdsForColorSwatchTemplate(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            #region [ Generate list of color swatch templates that we want to move to databaseA, give them unique IDs ]

            /*
             * This list contains the color swatch templates that exist in databaseA at the moment PLUS the color swatch templates
             * that exist in databaseB. Each member of this list needs to have a unique name because it will cause problems with the browser if
             * the same-name color swatch template exists more than once. This list is checked every time we add a new color swatch 
             * template to the collection of color swatch templates to be exported and if that name exists more than once, its name gets a _n appended with n = 1, 2...
             * until it comes unique. :-)
             */
            List<ColorSwatchTemplate> listOfColorSwatchTemplates = ColorSwatchTemplatesForDBA.Values.ToList();
            // The rename pool holds A's and B's templates together, so a generated name avoids
            // names used in either project.
            listOfColorSwatchTemplates.AddRange(listOfDomainObjectsOfCurrentType.OfType<ColorSwatchTemplate>());

            #region [ Remove objects from cache ]
            // All objects leave the cache before any new id is given, as in the default case of
            // the type loop.
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            #endregion

            #region [ Start giving ids to objects that we want to be going into databaseA and update their names if necessary to ensure uniqueness ]
            foreach (ColorSwatchTemplate colorSwatchTemplate in listOfDomainObjectsOfCurrentType)
            {
                //give the objects their new IDs
                SetObjectId(colorSwatchTemplate, IdFetcher.GetFetcher().NextId(), true);

                // A name is changed only when an A template already uses it. Two B templates
                // sharing a name that A does not use both keep it.
                if (ColorSwatchTemplatesForDBA.Values.Any(cst => cst.Name == colorSwatchTemplate.Name))
                {
                    colorSwatchTemplate.Name = UniqueNameUtility.GenerateNextObjectNameInList<ColorSwatchTemplate>(colorSwatchTemplate.Name, listOfColorSwatchTemplates);
                }
            }
            #endregion
            #endregion

            #region [ At the end of the iteration, if the count of objects got exceeds #200, then delete the last few objects ]
            // Example: if A holds 195 templates, 5 may move; with 8 from B, the last 3 in list
            // order are queued for deletion. When A already holds 200 or more, the count is zero
            // or negative, Skip returns every B template, and all of them are queued.
            int countOfObjectsThatCanBeMoved = 200 - ColorSwatchTemplatesForDBA.Count;
            if (listOfDomainObjectsOfCurrentType.Count > countOfObjectsThatCanBeMoved)
            {
                foreach (ColorSwatchTemplate colorSwatchTemplate in listOfDomainObjectsOfCurrentType.Skip(countOfObjectsThatCanBeMoved))
                {
                    ObjectsToDelete.Add(colorSwatchTemplate);
                }
            }
            #endregion

        }

        /// <summary>
        /// This method iterates over the list of natural shows that came from databaseB and determines which ones are to be moved into databaseA,
        /// and which ones are to be ignored because they are downright unsuitable or cannot be moved because they are duplicate entries or exceed 10 in total count.
        /// 
        /// NOTE: IT IS ESSENTIAL THAT IN THIS METHOD WE REMOVE THE NATURAL SHOWS FROM CACHE AND REMOVE THE DELETED NATURAL SHOWS PRIOR TO UPDATING THE SORT ORDER FOR ENTIRE DB.
        /// THIS IS BECAUSE WE WANT TO REMOVE THE NATURAL SHOWS THAT MIGHT HAVE BEEN DELETED (IN SUCCESSIVE MERGES) BACK INTO THE CACHE.
        /// </summary>
        /// <param name="listOfDomainObjectsOfCurrentType"></param>
        private void UpdateIdsForNaturalShow(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            #region [ Generate list of natural shows that we want to move to databaseA, give them unique IDs ]

            /*
             * This list contains the natural show that exist in databaseA at the moment PLUS the natural show
             * that exist in databaseB. Each member of this list needs to have a unique name because it will cause problems if two natural shows
             * have the same name. This list is checked every time we add a new natural show to the collection of natural show
             * to be exported and if that name exists more than once, its name gets a _n appended with n = 1, 2...
             * until it comes unique :-)
             */
            List<NaturalShow> listOfNaturalShow = NaturalShowForDBA.Values.ToList();
            // The same combined pool as for color swatch templates, so renamed shows avoid names
            // from both projects.
            listOfNaturalShow.AddRange(listOfDomainObjectsOfCurrentType.OfType<NaturalShow>());

            #region [ Remove objects from cache ]
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            #endregion

            #region [ Start giving ids to objects that we want to be going into databaseA and update their names if necessary to ensure uniqueness ]
            foreach (NaturalShow naturalShow in listOfDomainObjectsOfCurrentType)
            {
                //give the objects their new IDs
                SetObjectId(naturalShow, IdFetcher.GetFetcher().NextId(), true);

                // Renamed only when an A show already uses the name, as with color swatch
                // templates.
                if (NaturalShowForDBA.Values.Any(ns => ns.Name == naturalShow.Name))
                {
                    naturalShow.Name = UniqueNameUtility.GenerateNextObjectNameInList<NaturalShow>(naturalShow.Name, listOfNaturalShow);
                }
            }
            #endregion
            #endregion

            #region [ At the end of the iteration, if the count of objects got exceeds #10, then delete the last few objects ]
            // Example: if A has 8 shows and B has 4, 2 may move and the last 2 from B are queued.
            // This reads the backing field, which GetChildIds set for this run.
            int countOfObjectsThatCanBeMoved = 10 - naturalShowForDBA.Count;
            if (listOfDomainObjectsOfCurrentType.Count > countOfObjectsThatCanBeMoved)
            {
                foreach (NaturalShow naturalShow in listOfDomainObjectsOfCurrentType.Skip(countOfObjectsThatCanBeMoved))
                {
                    ObjectsToDelete.Add(naturalShow);
                }
            }
            #endregion

        }


        /// <summary>
        /// Runs with B's domain. If A uses Basic mode and B's base address differs from A's, the
        /// user preference switches to Advance and B's domain (now holding A's id) gets base
        /// address 0. Example: A base 100 and B base 200 give Advanced with base 0. Equal bases, or
        /// A already in Advance, leave both unchanged.
        /// </summary>
        private void UpdateBacnetPreferenceIfBaseAddressDiffers(Domain domain)
        {
            if (bacnetModeForDbA.Key == BACnetIDSettingMode.Basic && bacnetModeForDbA.Value != domain.BaseAddress)
            {
                // change preference to Advanced
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ES_BACnet_ID, PreferenceTypes.UserPreference, BACnetIDSettingMode.Advance);

                // reset the BASE ADDRESS value to 0
                domain.BaseAddress = 0;
            }
        }

        /// <summary>
        /// Each B perimeter gets a new id and is marked new. A perimeter whose template is a
        /// default template is also attached to A's default template. The cast requires
        /// AssociatedTemplate to be a PerimeterAnnotationTemplate.
        /// </summary>
        private void UpdateIdsForGraphicalPerimeter(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (GraphicalPerimeter dbObject in listOfDomainObjectsOfCurrentType)
            {
                SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);

                //we need to this for compatibility with legacy code that refer to the associated template
                if (defaultPerimeterTemplateDBA != null && ((PerimeterAnnotationTemplate)dbObject.AssociatedTemplate).IsDefault)
                {
                    defaultPerimeterTemplateDBA.AssignItemInternal(dbObject);
                }
            }
        }

        /// <summary>
        /// Every B template gets a new id, but default ones are marked old right after, so only
        /// non-default templates are inserted.
        /// </summary>
        private void UpdateIdsForPerimeterTemplate(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (PerimeterAnnotationTemplate dbObject in listOfDomainObjectsOfCurrentType)
            {
                SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                if (dbObject.IsDefault)
                    dbObject.MarkOld();
            }

        }

        /// <summary>
        /// Users are matched by exact login id. A matching B user moves its associations, macros,
        /// preferences and reports to the A user, is marked old, and is not added back to the
        /// cache. Any other user gets a new id and is marked new.
        /// </summary>
        private void ChangeIdsForUser(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            //Special handling for user: If the user already exists in A, then no new user should be created in A and the former should be used.
            //If, however, the user from B doesn't exist in A, it should be created in A.
            foreach (User userInB in listOfDomainObjectsOfCurrentType)
            {
                // The login ids are copied into new strings and compared with ordinary,
                // case-sensitive string equality.
                if (userList.ConvertAll(a => new string(a.LoginId.ToCharArray())).Contains(userInB.LoginId))
                {
                    MoveChildrenOfUserInBToUserInA(userInB, userList.Find(a => a.LoginId.Equals(userInB.LoginId)));
                    //Once moved the children, then the last thing that needs to be Done is to set the User associated with User B as Deleted.
                    userInB.MarkOld();
                }
                else
                {
                    SetObjectId(userInB, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <remarks>Ensure that the expression associated with this sequence is also updated.</remarks>
        private void ChangeIdsForSequence(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType)
            {
                // The new id is drawn first so that conditions can be pointed at it while the
                // object still has its old id, which the lookup needs.
                uint newId = IdFetcher.GetFetcher().NextId();
                UpdateSecondOperandOfCondition(dictionaryOfObjectsNeedingIDUpdate, dbObject, newId);
                SetObjectId(dbObject, newId, true);
            }
        }

        /// <summary>
        /// A B command mapped to an A command (the mapping is made when its command set matched)
        /// sends its preset references to the A command. It then takes a new id without being
        /// marked new, and hands its arguments, each renumbered and marked new, to the A command.
        /// An unmatched command gets a new id and is marked new.
        /// </summary>
        private void ChangeIdsForIntegrationCommand(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (IntegrationCommand integrationCommandInB in listOfDomainObjectsOfCurrentType)
            {
                IntegrationCommand identicalIntegrationCommandInA = null;

                if (IntegrationCommandsBToAMap.ContainsKey(integrationCommandInB))
                {
                    identicalIntegrationCommandInA = IntegrationCommandsBToAMap[integrationCommandInB];
                }

                if (identicalIntegrationCommandInA != null)
                {
                    // Copied to a list before the move, because moving changes the command's
                    // argument collection.
                    List<IntegrationCommandArgument> integrationCommandArgumentsInB = integrationCommandInB.GetChildIntegrationCommandArguments().ToList();

                    // Must run before SetObjectId, which changes the id this lookup relies on.
                    UpdateParameterValueOfAcp(dictionaryOfObjectsNeedingIDUpdate, AssignmentCommandParameterType.PresetID, integrationCommandInB, identicalIntegrationCommandInA.Id);

                    SetObjectId(integrationCommandInB, IdFetcher.GetFetcher().NextId(), false);

                    foreach (IntegrationCommandArgument integrationCommandArgument in integrationCommandArgumentsInB)
                    {
                        SetObjectId(integrationCommandArgument, IdFetcher.GetFetcher().NextId(), true);

                        identicalIntegrationCommandInA.MoveChildInternal(integrationCommandArgument);
                    }
                }
                else
                {
                    uint newId = IdFetcher.GetFetcher().NextId();
                    UpdateParameterValueOfAcp(dictionaryOfObjectsNeedingIDUpdate, AssignmentCommandParameterType.PresetID, integrationCommandInB, newId);
                    SetObjectId(integrationCommandInB, newId, true);
                }
            }
        }

        /// <summary>
        /// Preset assignments that name the device under AssociatedObjectWithPresetAssignment are
        /// pointed at the new id before the device takes it.
        /// </summary>
        private void ChangeIdsForControlStationDevice(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (DomainObjectBase domainObject in listOfDomainObjectsOfCurrentType)
            {
                uint newId = IdFetcher.GetFetcher().NextId();
                UpdateParameterValueOfAcp(dictionaryOfObjectsNeedingIDUpdate, AssignmentCommandParameterType.AssociatedObjectWithPresetAssignment, domainObject, newId);
                SetObjectId(domainObject, newId, true);
            }
        }

        /// <summary>
        /// A B state mapped to an A state hands over its conditional states and sensor modes with
        /// new ids, points conditions and preset parameters at the A state, and keeps a new id
        /// without being marked new. An unmatched state is renumbered, and its references follow it
        /// to the new id.
        /// </summary>
        private void ChangeIdsForVariableState(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (VariableState variableState in listOfDomainObjectsOfCurrentType)
            {
                VariableState identicalVariableStateInA = null;

                if (VariableStatesBToAMap.ContainsKey(variableState))
                {
                    identicalVariableStateInA = VariableStatesBToAMap[variableState];
                }

                if (identicalVariableStateInA != null)
                {
                    List<ConditionalState> conditionalStatesInB = variableState.GetAssignedConditionalState().ToList();
                    // Set before the loop below, so that the moves run through the without-delete
                    // variant.
                    variableState.UnAssignConditionalStateCallBack = variableState.UnAssignConditionalStateWithOutDelete;

                    foreach (ConditionalState conditionalState in conditionalStatesInB)
                    {
                        SetObjectId(conditionalState, IdFetcher.GetFetcher().NextId(), true);

                        identicalVariableStateInA.AssignItemInternal(conditionalState);
                    }

                    List<SensorMode> sensorModesInB = variableState.ObservableSensorModes.ToList();

                    foreach (SensorMode sensorMode in sensorModesInB)
                    {
                        SetObjectId(sensorMode, IdFetcher.GetFetcher().NextId(), true);

                        identicalVariableStateInA.AssignItemInternal(sensorMode);
                    }

                    // Found only when the parent variable was already matched and mapped by
                    // ChangeIdsForVariableAssociatedObjects in this pass; the key is the parent's
                    // current id.
                    if (VariablesBToAMap.ContainsKey(variableState.BelridorParent.Id))
                    {
                        UpdateFirstOperandOfCondition(dictionaryOfObjectsNeedingIDUpdate, variableState, VariablesBToAMap[variableState.BelridorParent.Id]);
                    }

                    // Uses the B state's id before SetObjectId changes it.
                    UpdateIdForVariableStateAssociations(dictionaryOfObjectsNeedingIDUpdate, variableState, identicalVariableStateInA.Id);

                    SetObjectId(variableState, IdFetcher.GetFetcher().NextId(), false);
                }
                else
                {
                    uint newId = IdFetcher.GetFetcher().NextId();
                    UpdateIdForVariableStateAssociations(dictionaryOfObjectsNeedingIDUpdate, variableState, newId);
                    SetObjectId(variableState, newId, true);
                }
            }
        }

        /// <summary>
        /// Points both preset parameter kinds and any condition's second operand from the state's
        /// current id to newId. Callers run it before the state's id changes.
        /// </summary>
        private void UpdateIdForVariableStateAssociations(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, VariableState stateToUpdate, uint newId)
        {
            UpdateParameterValueOfAcp(dictionaryOfObjectsNeedingIDUpdate, AssignmentCommandParameterType.PresetID, stateToUpdate, newId);

            UpdateParameterValueOfAcp(dictionaryOfObjectsNeedingIDUpdate, AssignmentCommandParameterType.EmitterChannelLevel, stateToUpdate, newId);

            UpdateSecondOperandOfCondition(dictionaryOfObjectsNeedingIDUpdate, stateToUpdate, newId);
        }

        /// <summary>
        /// For every Condition indexed under the object's current id, sets the first operand to the
        /// given object. A replacement that is not an IConditionObject leaves the condition
        /// unchanged, and PresetAssignments in the same list are ignored.
        /// </summary>
        private static void UpdateFirstOperandOfCondition(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, DomainObjectBase domainObjectBaseToChange, DomainObjectBase newObjectToAssign)
        {
            if (dictionaryOfObjectsNeedingIDUpdate.ContainsKey(domainObjectBaseToChange.Id))
            {
                foreach (ProjectDomainObjectBase projDB in dictionaryOfObjectsNeedingIDUpdate[domainObjectBaseToChange.Id])
                {
                    if (projDB.ObjectType == ObjectType.Condition)
                    {
                        Condition condition = projDB as Condition;
                        IConditionObject conditionObject = newObjectToAssign as IConditionObject;

                        if (conditionObject != null)
                        {
                            condition.FirstOperandObject = conditionObject;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records old to new ids so that an image file named after the old id can be renamed.
        /// Example: floor plan 812 becoming 5047 turns the file "812.png" from B's archive into
        /// "5047.png".
        /// </summary>
        private void ChangeIdsForGraphicalFloorPlan(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType)
            {
                uint oldId = dbObject.Id;

                uint newId = IdFetcher.GetFetcher().NextId();

                SetObjectId(dbObject, newId, true);

                GraphicalFloorPlanDomainObjectOldtoNewIdMap[oldId] = newId;
            }
        }

        /// <remarks>
        /// In order to make the image path unique in sql server db we need to check
        /// whether the imagepath already existis in A's floor plan image or two
        /// or more of the image path with same name also exist in B's floor plan image
        /// If any of the case exists a unique is name is generated for that image path and this
        /// becomes unique until conversion is changed to use sql server db and do with databse
        /// management system level 
        /// </remarks>
        private void ChangeIdsForFloorPlanImage(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            // Field Info for ImagePath is used for changing the file path if duplicates are found in 
            // A's floor plan images
            FieldInfo imagePathField = typeof(FloorPlanImage).GetField("imagePath", BindingFlags.Instance | BindingFlags.NonPublic);

            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (FloorPlanImage image in listOfDomainObjectsOfCurrentType)
            {
                // Example: if A and B both have "plan.png", the loop tries "plan_1.png", then
                // "plan_2.png", for as long as A or another B image uses the candidate. Only the
                // file name and extension are kept, so any directory part is dropped.
                string imagePath = image.ImagePath;
                string oldImagePath = imagePath;
                if (image.ImagePath != null)
                {
                    int i = 1;
                    // Renaming starts only when A has the path. B images that clash only with each
                    // other keep their names.
                    if (FloorPlanImagesInA.Any(x => x.Equals(imagePath)))
                    {
                        string extension = Path.GetExtension(imagePath);
                        string fileWithoutExtension = Path.GetFileNameWithoutExtension(imagePath);
                        do
                        {
                            imagePath = fileWithoutExtension + "_" + i + extension;
                            i++;
                        } while (FloorPlanImagesInA.Any(x => x.Equals(imagePath)) || listOfDomainObjectsOfCurrentType.Any(image1 => (image1 != image) && imagePath.Equals((image1 as FloorPlanImage).ImagePath)));

                        // The new path is written into the private field, and the image is marked
                        // new unless it is deleted; SetObjectId below marks it new again.
                        imagePathField.SetValue(image, imagePath);

                        if (!image.IsDeleted)
                            MarkNewMethodInfo.Invoke(image, null);
                    }
                    // Only the first B image with a given path is recorded, so later duplicates
                    // map to the first one's new name. Paths that were not renamed map to
                    // themselves, so MoveFiles still finds them. A null path is never recorded,
                    // but the image still gets a new id.
                    if (!ImageNameMappingForProjectB.ContainsKey(oldImagePath))
                    {
                        ImageNameMappingForProjectB.Add(oldImagePath, imagePath);
                    }
                }
                SetObjectId(image, IdFetcher.GetFetcher().NextId(), true);
            }
        }

        /// <summary>
        /// A facade's B direction that A already has moves its shade groups to A's direction and is
        /// then deleted. Directions owned by the domain are always deleted. All others get new ids.
        /// </summary>
        private void ChangeIdsForFacingDirection(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (FacingDirection facingDirectionInB in listOfDomainObjectsOfCurrentType)
            {
                FacingDirection facingDirectionInA;
                // TryGetValue leaves null when A has no direction with this value.
                FacingDirectionsInA.TryGetValue(facingDirectionInB.Direction, out facingDirectionInA);
                if (facingDirectionInA != null && facingDirectionInB.BelridorParent.ObjectType == ObjectType.Facade)
                {
                    ChangeFacingDirectionReferencesFromShadeGrp(facingDirectionInB, facingDirectionInA);
                    SetObjectId(facingDirectionInB, IdFetcher.GetFetcher().NextId(), true);
                    // A new id is given before deleting, as with the other items deleted in this
                    // pass.
                    facingDirectionInB.Delete(true);
                }
                else if (facingDirectionInB.BelridorParent.ObjectType == ObjectType.Domain) // other child of HyperionInfo which shouldn't merge ever
                {
                    SetObjectId(facingDirectionInB, IdFetcher.GetFetcher().NextId(), true);
                    facingDirectionInB.Delete(true);
                }
                else
                {
                    SetObjectId(facingDirectionInB, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// A B setting whose Parameters equal an A setting's moves its shade groups to the A
        /// setting and takes a new id without MarkNew, so it is not saved as new. All other
        /// settings are renumbered and marked new.
        /// </summary>
        private void ChangeIdsForHyperionOverrideSettings(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            List<HyperionOverrideSettings> duplicatedObjects = listOfDomainObjectsOfCurrentType.Select(a => (a as HyperionOverrideSettings)).ToList();
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            for (int i = 0; i < duplicatedObjects.Count; i++)
            {
                if (CheckForDuplicateHyperionSettings(duplicatedObjects[i]))
                {
                    AssignNewOverrideSettingsToShadeGroups(duplicatedObjects[i]);
                    SetObjectId(duplicatedObjects[i], IdFetcher.GetFetcher().NextId(), false);
                }
                else
                {
                    SetObjectId(duplicatedObjects[i], IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// A B template whose DeviceTemplateParameters equal an A template's gets a new id without
        /// MarkNew, and its users are renumbered and moved to the A template. All other templates
        /// get new ids and are marked new.
        /// </summary>
        private void ChangeIdsForDeviceTemplateSettings(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            List<DeviceTemplateBase> potentiallyDuplicateTemplates = listOfDomainObjectsOfCurrentType.Select(a => (a as DeviceTemplateBase)).ToList();
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            for (int i = 0; i < potentiallyDuplicateTemplates.Count; i++)
            {
                DeviceTemplateBase duplicateTemplate = GetDuplicateDeviceTemplate(potentiallyDuplicateTemplates[i]);
                if (duplicateTemplate != null)
                {
                    SetObjectId(potentiallyDuplicateTemplates[i], IdFetcher.GetFetcher().NextId(), false);
                    AssignNewDeviceTemplateToDevices(potentiallyDuplicateTemplates[i], duplicateTemplate);
                }
                else
                {
                    SetObjectId(potentiallyDuplicateTemplates[i], IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// Skips modes whose parent already carries A's root area id, which B's root area received
        /// in ChangeIdsForAllObjects. Every other mode is removed from the cache first and then
        /// renumbered in a second pass.
        /// </summary>
        private void ChangeIdsForAreaMode(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            foreach (DomainObjectBase domainObjectBase in listOfDomainObjectsOfCurrentType)
            {
                if (domainObjectBase.BelridorParent.Id != RootAreaId)
                {
                    Cache.GetCache().Remove(domainObjectBase);
                }
            }
            foreach (DomainObjectBase domainObjectBase in listOfDomainObjectsOfCurrentType)
            {
                if (domainObjectBase.BelridorParent.Id != RootAreaId)
                {
                    SetObjectId(domainObjectBase, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// Each association is renumbered and attached to A's mode of the same type. TimeclockModes
        /// must hold that type, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void ChangeIdsForTCEModeAssociation(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (TimeClockEventModeAssociation dbObject in listOfDomainObjectsOfCurrentType)
            {
                SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                TimeClockModeType modeType = dbObject.AssociatedTimeClockMode.TimeClockModeType;
                TimeclockModes[modeType].AssignItemInternal(dbObject);
            }
        }

        /// <summary>
        /// For each B group whose number A also uses, moves the switch-leg and emitter controllers
        /// to A's group; the lists are copied first because unassigning changes them. A group with
        /// no match is only logged, and its controllers stay where they are.
        /// </summary>
        private void MoveDaliEmergencySwitchLegControllersToDatabaseA(List<IDomainObject> listOfTestGroupsFromB)
        {
            foreach (DaliEmergencyTestGroup daliEmergencyTestGroup in listOfTestGroupsFromB.OfType<DaliEmergencyTestGroup>())
            {
                if (DaliEmergencyTestGroupsInA.ContainsKey((uint)daliEmergencyTestGroup.TestGroupNumber))
                {
                    DaliEmergencyTestGroup groupInA = DaliEmergencyTestGroupsInA[(uint)daliEmergencyTestGroup.TestGroupNumber];
                    List<SwitchLegController> switchLegControllers = new List<SwitchLegController>(daliEmergencyTestGroup.GetAssignedSwitchLegControllers());
                    List<EmitterController> emitterControllers = new List<EmitterController>(daliEmergencyTestGroup.GetAssignedEmitterControllers());
                    foreach (SwitchLegController switchLegController in switchLegControllers)
                    {
                        daliEmergencyTestGroup.UnassignSwitchLegController(switchLegController);
                        groupInA.AssignSwitchLegController(switchLegController);
                    }
                    foreach (EmitterController emitterController in emitterControllers)
                    {
                        daliEmergencyTestGroup.UnassignEmitterController(emitterController);
                        groupInA.AssignEmitterController(emitterController);
                    }
                }
                else
                {
                    Log.LogInformation("Unable to find a corresponding Dali Emergency Test Group in primary database for group #{TestGroupNumber}", daliEmergencyTestGroup.TestGroupNumber);
                }
            }
        }

        /// <summary>
        /// In a merge, B's load shedding leaves the cache and keeps its own id. Its programming
        /// model is queued for deletion; if both it and A's model are dual-action, its press preset
        /// first copies its assignments into A's. In any other run it just gets a new id.
        /// </summary>
        private void ChangeIdsForLoadShedding(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (LoadShedding dbObject in listOfDomainObjectsOfCurrentType.OfType<LoadShedding>())
            {
                if (SelectedOperation != ProcessOperation.Merge)
                {
                    //This is not required, as the object won;t be saved.
                    SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                }
                else
                {
                    if (dbObject.ProgrammingModel != null)
                    {
                        ObjectsToDelete.Add(dbObject.ProgrammingModel);
                        if (dbObject.ProgrammingModel is DualActionProgrammingModel)
                        {
                            if (null != loadSheddingForDBA)
                            {
                                if (loadSheddingForDBA.ProgrammingModel is DualActionProgrammingModel)
                                {
                                    (dbObject.ProgrammingModel as DualActionProgrammingModel).PressPreset.CopyPresetAssignmentsTo((loadSheddingForDBA.ProgrammingModel as DualActionProgrammingModel).PressPreset);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ChangeIdsForEmitterChannelConfig(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (EmitterChannelConfig dbObject in listOfDomainObjectsOfCurrentType.OfType<EmitterChannelConfig>())
            {
                //required for assigning the channel config. Here we're just compacting IDs and not assigning.
                var channelConfigWithId = (dbObject.ChannelConfigType, dbObject.ChannelConfigID);
                // A matching (type, id) pair reuses A's id without MarkNew, so the shared row is
                // not inserted twice. Configs with no match get new ids and are marked new.
                uint newId;
                if (EmitterChannelConfigDictionaryFromA.TryGetValue(channelConfigWithId, out newId))
                {
                    SetObjectId(dbObject, newId, false);
                }
                else
                {
                    SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// Iterates the domain's set-point definitions rather than the list passed in. A set-point
        /// number that A already has takes A's id and is not marked new.
        /// </summary>
        private void ChangeIdsForDLSetPtDefinition(Domain domain, List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (DaylightingSetPointDefinition dbObject in domain.GetDaylightingSetPointDefinitions())
            {
                if (DaylightingSetPointDefinitionDictionary.ContainsKey(dbObject.DaylightingSetPointNumber))
                {
                    SetObjectId(dbObject, DaylightingSetPointDefinitionDictionary[dbObject.DaylightingSetPointNumber], false);
                }
                else
                {
                    SetObjectId(dbObject, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// The root area is taken out of the cache and re-added unchanged with A's id. A template
        /// area that is not a child of a multi-connected area is deleted; its instances are either
        /// numbered after A's instances of the same template or, when A's lookup gives null,
        /// unassigned from it. Any other area gets a new id.
        /// </summary>
        private void ChangeIdsForArea(Area rootArea, List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            foreach (Area area in listOfDomainObjectsOfCurrentType)//graphical areas will never hit here, only data model areas will.
            {
                Cache.GetCache().Remove(area);
                if (rootArea == area)
                {
                    Cache.GetCache().Add(area);//only add the rootArea so it is not changed
                }
                else if (area.IsTemplateArea && !area.IsAreaIsChildOfMultiConnectedArea)
                {
                    // Null both when A has no template with this TemplateID and when the next
                    // number stored for A is null.
                    uint? maxInstanceNumber = CheckForDuplicateTemplateAreas(area);
                    // At this point, the Area A doesn't have a reference to this template, 
                    // while area B might. We've calculated the maximum number of instances in area A (could be 0, .i.e., area B's instance of the template is the first instance)
                    // The question is whether area A has one of these. If so, we should assign their instance numbers to area B's instance
                    // Otherwise, we can just delete the template from the second DB
                    // In the case of a multi-template (one datamodel area connecting many graphical areas) note that all children of the template already have the SortOrder and
                    // proper TCEs assigned. Thus, they should be handled appropriately even though in the method below, assignment is only done for the container area.
                    // Note that we could have put this code in the switch statement with an isTemplateArea case, however, the speedup to performance achieved via the use of this dictionary is worth it.
                    if (maxInstanceNumber != null)
                    {
                        AssignTemplateInstanceNumberToSecondDBInstanceAreas(maxInstanceNumber, area);
                        DeleteTemplateAreaFromSecondDB(area);
                    }
                    else
                    {
                        UnassignInstancesFromSecondDBTemplate(area);
                        DeleteTemplateAreaFromSecondDB(area);
                    }
                }
                else
                {
                    SetObjectId(area, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <summary>
        /// A B variable that matches an A variable hands over its simple conditional models,
        /// timeclock associations and sensor mode managers with new ids. It then repoints its
        /// preset assignments, is mapped by its new id, and is queued for deletion. An unmatched
        /// variable just gets a new id and is marked new.
        /// </summary>
        private void ChangeIdsForVariableAssociatedObjects(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            // Cleared at the start of each pass, so mappings from an earlier call are not reused.
            VariablesBToAMap.Clear();
            foreach (Variable variableInB in listOfDomainObjectsOfCurrentType)
            {
                Variable identicalVariableInA = CheckIfVariableExistsInDatabaseA(variableInB);
                if (identicalVariableInA != null)
                {
                    List<SimpleConditionalProgrammingModel> simpleConditionalProgrammingModelsInB = variableInB.GetAssignedSimpleConditionalProgrammingModel().ToList();
                    foreach (SimpleConditionalProgrammingModel scp in simpleConditionalProgrammingModelsInB)
                    {
                        SetObjectId(scp, IdFetcher.GetFetcher().NextId(), true);

                        identicalVariableInA.AssignItemInternal(scp);
                    }

                    List<TimeclockAssignableObjectAssociation> timeclockAssignableObjectAssociationsInB = variableInB.GetAssignedTimeclockAssignableObjectAssociations().ToList();

                    foreach (TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation in timeclockAssignableObjectAssociationsInB)
                    {
                        SetObjectId(timeclockAssignableObjectAssociation, IdFetcher.GetFetcher().NextId(), true);

                        identicalVariableInA.AssignItemInternal(timeclockAssignableObjectAssociation);
                    }

                    List<SensorModeManager> sensorModeManagersInB = variableInB.ObservableSensorEventHandlers.ToList();

                    foreach (SensorModeManager sensorModeManager in sensorModeManagersInB)
                    {
                        SetObjectId(sensorModeManager, IdFetcher.GetFetcher().NextId(), true);

                        identicalVariableInA.AssignItemInternal(sensorModeManager);
                    }

                    // Read before the id changes, while the variable still answers for its B-era
                    // assignments.
                    ReadOnlyCollection<PresetAssignment> presetAssignmentsAssociatedWithVariable = variableInB.GetAllAssociatedPresetAssignmentsWithoutDBHit();

                    SetObjectId(variableInB, IdFetcher.GetFetcher().NextId(), false);

                    foreach (PresetAssignment assignment in presetAssignmentsAssociatedWithVariable)
                    {
                        // You can't use UnassignPresetAssignmentFromPreset as the backward PresetAssignable war cleared as well.
                        assignment.AssignableObject = identicalVariableInA;
                    }

                    // The key is the variable's new id; ChangeIdsForVariableState looks up each
                    // state's parent by it.
                    VariablesBToAMap.Add(variableInB.Id, identicalVariableInA);

                    ObjectsToDelete.Add(variableInB);
                }
                else
                {
                    // Just need to change the Variable id;
                    SetObjectId(variableInB, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }

        /// <remarks>
        /// If there are two variables with three states each that have identical names, but belong to different projects
        /// They will be detected as being identical to each other and merged. However this is erroneous in cases where the state definitions may be different.
        /// </remarks>
        private Variable CheckIfVariableExistsInDatabaseA(Variable variableInB)
        {
            Variable identicalVariableInA = null;

            // A match needs the same name, the same state count, and every B state name present
            // among A's states; order does not matter. Example: A "Occupancy" {Occupied, Vacant}
            // matches B "Occupancy" {Vacant, Occupied}. The first match wins, and its state pairs
            // go into VariableStatesBToAMap.
            if (VariableToVariableStatesMapInA.Count > 0)
            {
                foreach (KeyValuePair<Variable, List<VariableState>> variableToVariableStatePairValue in VariableToVariableStatesMapInA)
                {
                    Dictionary<VariableState, VariableState> variableStateBToAMap;
                    if (variableInB.Name == variableToVariableStatePairValue.Key.Name
                        && variableToVariableStatePairValue.Value.Count == variableInB.GetChildVariableStates().Count
                        && CheckIfVariableStatesAreSame(variableToVariableStatePairValue.Value, variableInB.GetChildVariableStates().ToList(), out variableStateBToAMap))
                    {
                        identicalVariableInA = variableToVariableStatePairValue.Key;

                        foreach (VariableState variableState in variableStateBToAMap.Keys)
                        {
                            // Add throws if a B state is already mapped. Each B state is mapped at
                            // most once per call, because the loop breaks after the first A match.
                            VariableStatesBToAMap.Add(variableState, variableStateBToAMap[variableState]);
                        }

                        break;
                    }
                }
            }

            return identicalVariableInA;
        }

        /// <summary>
        /// For each B state, takes the first A state with the same name, and stops at the first
        /// name that is missing. The partial map is still returned on false, but the caller ignores
        /// it then.
        /// </summary>
        private bool CheckIfVariableStatesAreSame(List<VariableState> variableStatesInA, List<VariableState> variableStatesInB, out Dictionary<VariableState, VariableState> variableStateBToAMap)
        {
            bool areVariableStatesSame = true;
            variableStateBToAMap = new Dictionary<VariableState, VariableState>();

            foreach (VariableState stateInVariableB in variableStatesInB)
            {
                VariableState identicalStateInVariableA = variableStatesInA.Where(variableState => variableState.Name == stateInVariableB.Name).FirstOrDefault();

                if (identicalStateInVariableA == null)
                {
                    areVariableStatesSame = false;
                    break;
                }
                else
                {
                    variableStateBToAMap.Add(stateInVariableB, identicalStateInVariableA);
                }
            }

            return areVariableStatesSame;
        }

        /// <summary>
        /// Same rule as for variables: the same name, the same command count, and every B command
        /// name found in A. The first match wins, and its command pairs go into
        /// IntegrationCommandsBToAMap.
        /// </summary>
        private IntegrationCommandSet CheckIfIntegrationCommandSetExistsInDatabaseA(IntegrationCommandSet commandSetInB)
        {
            IntegrationCommandSet command = null;

            if (IntegrationCommandSetToCommandsMapInDBA.Count > 0)
            {
                foreach (KeyValuePair<IntegrationCommandSet, List<IntegrationCommand>> commandSetToListOfCommandsMapPair in IntegrationCommandSetToCommandsMapInDBA)
                {
                    Dictionary<IntegrationCommand, IntegrationCommand> integrationCommandsBToAMap;

                    if (commandSetInB.Name == commandSetToListOfCommandsMapPair.Key.Name
                        && commandSetToListOfCommandsMapPair.Value.Count == commandSetInB.GetChildIntegrationCommands().Count
                        && CheckIfIntegrationCommandsAreSame(commandSetToListOfCommandsMapPair.Value, commandSetInB.GetChildIntegrationCommands().ToList(), out integrationCommandsBToAMap))
                    {
                        command = commandSetToListOfCommandsMapPair.Key;

                        foreach (IntegrationCommand integrationCommand in integrationCommandsBToAMap.Keys)
                        {
                            IntegrationCommandsBToAMap.Add(integrationCommand, integrationCommandsBToAMap[integrationCommand]);
                        }

                        break;
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// For each B command, takes the first A command with the same name, and stops at the first
        /// name that is missing.
        /// </summary>
        private bool CheckIfIntegrationCommandsAreSame(List<IntegrationCommand> integrationCommandsInA, List<IntegrationCommand> integrationCommandsInB, out Dictionary<IntegrationCommand, IntegrationCommand> integrationCommandsBToAMap)
        {
            bool areIntegrationCommandsSame = true;

            integrationCommandsBToAMap = new Dictionary<IntegrationCommand, IntegrationCommand>();

            foreach (IntegrationCommand commandInB in integrationCommandsInB)
            {
                IntegrationCommand identicalCommandInA = integrationCommandsInA.Where(command => command.Name == commandInB.Name).FirstOrDefault();

                if (identicalCommandInA == null)
                {
                    areIntegrationCommandsSame = false;
                    break;
                }
                else
                {
                    integrationCommandsBToAMap.Add(commandInB, identicalCommandInA);
                }
            }

            return areIntegrationCommandsSame;
        }

        /// <summary>
        /// IntegrationCommandsBToAMap is filled here, so ChangeIdsForIntegrationCommand only finds
        /// matches for sets already processed. For a matched set, its third-party devices are
        /// renumbered and moved to the A set, and the B set takes a new id without MarkNew and is
        /// queued for deletion. An unmatched set gets a new id and is marked new.
        /// </summary>
        private void ChangeIdsForIntegrationCommandSet(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            RemoveObjectsFromCache(listOfDomainObjectsOfCurrentType);
            foreach (IntegrationCommandSet commandSetInB in listOfDomainObjectsOfCurrentType)
            {
                IntegrationCommandSet commandSetInA = CheckIfIntegrationCommandSetExistsInDatabaseA(commandSetInB);

                if (commandSetInA != null)
                {
                    List<ThirdPartyDevice> thirdPartyDevicesInB = commandSetInB.GetAssignedThirdPartyDevices().ToList();

                    SetObjectId(commandSetInB, IdFetcher.GetFetcher().NextId(), false);

                    foreach (ThirdPartyDevice thirdPartyDevice in thirdPartyDevicesInB)
                    {
                        SetObjectId(thirdPartyDevice, IdFetcher.GetFetcher().NextId(), true);

                        // You have to assign it the hard way as these thirdPartyDevies were unassigned from (and thus deleted
                        // since deleteArgumnets was true) the identicalCommandSetInA.
                        thirdPartyDevice.SetAssociatedIntegrationCommandSetCallBack = thirdPartyDevice.SetAssociatedIntegrationCommandSetWithoutDeletingArguments;
                        commandSetInA.AssignItemInternal(thirdPartyDevice);
                    }

                    ObjectsToDelete.Add(commandSetInB);
                }
                else
                {
                    SetObjectId(commandSetInB, IdFetcher.GetFetcher().NextId(), true);
                }
            }
        }
        #endregion

        /// <summary>
        /// The cast in the foreach throws InvalidCastException for any element that is not a
        /// DomainObjectBase.
        /// </summary>
        private void RemoveObjectsFromCache(List<IDomainObject> listOfDomainObjectsOfCurrentType)
        {
            foreach (DomainObjectBase dbObject in listOfDomainObjectsOfCurrentType)
            {
                Cache.GetCache().Remove(dbObject);
            }
        }

        private void MoveChildrenOfUserInBToUserInA(User userInB, User userInA)
        {
            //Step 1: Move the children of userInB to userInA
            //Dreaded Special Case: Individual User preferences, userAreaAssociation, and reports BUT NOT filtersettings of userInA are deleted here and replaced with those of userInB.
            MoveChildren(userInA, userInB.GetUserAreaAssociations().ToList().Where(a => a.Area.Id != 3));

            //Dreaded Special Case: FilterSettings for this User are deleted
            foreach (UserAreaAssociation userAreaAssoc in userInB.GetUserAreaAssociations().ToList().Where((a => a.Area.Id == 3)))
            {
                // Associations with the area whose id is 3 are deleted rather than moved, as the
                // comment above says for filter settings.
                userAreaAssoc.Delete();
            }

            // Macro associations, preference associations and report templates move to the A user
            // as they are.
            MoveChildren(userInA, userInB.GetUserMacroAssociations().ToList());
            MoveChildren(userInA, userInB.GetChildUserPreferenceAssociations().ToList());
            MoveChildren(userInA, userInB.GetReportTemplates().ToList());
        }

        /// <summary>
        /// Sets each child's public parent property through reflection. A child whose type has no
        /// such writable property is left where it is.
        /// </summary>
        private static void MoveChildren<T, K>(T newParent, IEnumerable<K> children)
            where T : DomainObjectBase
            where K : DomainObjectBase
        {
            foreach (K child in children)
            {
                PropertyInfo parentProperty = child.GetType().GetProperty("BelridorParent", BindingFlags.Instance | BindingFlags.Public);

                if (null != parentProperty && parentProperty.CanWrite)
                {
                    parentProperty.SetValue(child, newParent);
                }
            }
        }

        /// <summary>
        /// Finds the PresetAssignments indexed under the object's current id, and where the
        /// parameter of the given kind holds that id, writes newObjectId into its private value
        /// field as an int. Example: a PresetID parameter holding 1203 becomes 5050. Must run
        /// before SetObjectId, because afterwards the object's id no longer matches the key.
        /// </summary>
        private static void UpdateParameterValueOfAcp(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, AssignmentCommandParameterType referringAcpType, DomainObjectBase domainObjectBase, uint newObjectId)
        {
            if (dictionaryOfObjectsNeedingIDUpdate.ContainsKey(domainObjectBase.Id))
            {
                foreach (ProjectDomainObjectBase projDB in dictionaryOfObjectsNeedingIDUpdate[domainObjectBase.Id])
                {
                    if (projDB.ObjectType == ObjectType.PresetAssignment)
                    {
                        PresetAssignment presetAssgmnt = projDB as PresetAssignment;
                        AssignmentCommandParameter acp = presetAssgmnt.GetAssignmentCommandParameter(referringAcpType);
                        if (acp != null && acp.ParameterValue == domainObjectBase.Id)
                        {
                            typeof(AssignmentCommandParameter).GetField("parameterValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(acp, (int)newObjectId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for Conditions. Where the second operand equals the current id, the
        /// handlers tied to the old operand are removed first, and then the private field receives
        /// the new id.
        /// </summary>
        private static void UpdateSecondOperandOfCondition(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, DomainObjectBase domainObjectBase, uint newObjectId)
        {
            if (dictionaryOfObjectsNeedingIDUpdate.ContainsKey(domainObjectBase.Id))
            {
                foreach (ProjectDomainObjectBase projDB in dictionaryOfObjectsNeedingIDUpdate[domainObjectBase.Id])
                {
                    if (projDB.ObjectType == ObjectType.Condition)
                    {
                        Condition condition = projDB as Condition;
                        if (condition.SecondOperand == domainObjectBase.Id)
                        {
                            condition.RemoveHandlersForSecondOperand();
                            typeof(Condition).GetField("secondOperand", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(condition, newObjectId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the index from referenced id to referring objects from every cached Condition and
        /// PresetAssignment. Throws for any other type found in objectTypesToManuallyUpdate.
        /// </summary>
        private static void IdentifyObjectsNeedingManualUpdate(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate)
        {
            foreach (ObjectType objectType in Instance.objectTypesToManuallyUpdate)
            {
                List<IDomainObject> objectsNeedingIDUpdate = new List<IDomainObject>(CacheManager.GetAll(objectType));

                foreach (IDomainObject objNeedingIDUpdate in objectsNeedingIDUpdate)
                {
                    switch (objectType)
                    {
                        case ObjectType.PresetAssignment:
                        {
                            PresetAssignment presetAssgmnt = objNeedingIDUpdate as PresetAssignment;
                            AssignmentCommandParameter acp1 = presetAssgmnt.GetAssignmentCommandParameter(AssignmentCommandParameterType.EmitterChannelLevel);
                            AssignmentCommandParameter acp2 = presetAssgmnt.GetAssignmentCommandParameter(AssignmentCommandParameterType.PresetID);
                            AssignmentCommandParameter acp3 = presetAssgmnt.GetAssignmentCommandParameter(AssignmentCommandParameterType.AssociatedObjectWithPresetAssignment);

                            // Assignments with none of the three parameters are left out of the
                            // index.
                            if (!(acp2 == null && acp1 == null && acp3 == null))
                            {
                                Instance.AddNewPairToManualIdUpdateMap(dictionaryOfObjectsNeedingIDUpdate, presetAssgmnt);
                            }
                            break;
                        }
                        case ObjectType.Condition:
                        {
                            Condition condition = objNeedingIDUpdate as Condition;

                            // Only conditions whose second term is a domain object store an id
                            // there, so only those are indexed.
                            if (condition.IsSecondTermADomainObject)
                            {
                                Instance.AddNewPairToManualIdUpdateMap(dictionaryOfObjectsNeedingIDUpdate, condition);
                            }
                            break;
                        }
                        default:
                        {
                            throw new BelridorException("Merge tool has been broken. Needs update before it was work correctly!!! PLease contact Belridor Engineering Support.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indexes an assignment under each of its up to three parameter values, so one assignment
        /// can appear under three keys. A condition is indexed under its second operand.
        /// </summary>
        private void AddNewPairToManualIdUpdateMap(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, ProjectDomainObjectBase projectDO)
        {
            switch (projectDO.ObjectType)
            {
                case ObjectType.PresetAssignment:
                {
                    PresetAssignment presetAssgmnt = projectDO as PresetAssignment;

                    AssignmentCommandParameter acp1 = presetAssgmnt.GetAssignmentCommandParameter(AssignmentCommandParameterType.EmitterChannelLevel);
                    AssignmentCommandParameter acp2 = presetAssgmnt.GetAssignmentCommandParameter(AssignmentCommandParameterType.PresetID);
                    AssignmentCommandParameter acp3 = presetAssgmnt.GetAssignmentCommandParameter(AssignmentCommandParameterType.AssociatedObjectWithPresetAssignment);

                    if (acp1 != null)
                    {
                        AddAcpObjectToMap(dictionaryOfObjectsNeedingIDUpdate, presetAssgmnt, acp1);
                    }
                    if (acp2 != null)
                    {
                        AddAcpObjectToMap(dictionaryOfObjectsNeedingIDUpdate, presetAssgmnt, acp2);
                    }
                    if (acp3 != null)
                    {
                        AddAcpObjectToMap(dictionaryOfObjectsNeedingIDUpdate, presetAssgmnt, acp3);
                    }
                    break;
                    }
                case ObjectType.Condition:
                {
                    Condition condition = projectDO as Condition;

                    if (!dictionaryOfObjectsNeedingIDUpdate.ContainsKey(condition.SecondOperand))
                    {
                        dictionaryOfObjectsNeedingIDUpdate.Add(condition.SecondOperand, new List<ProjectDomainObjectBase>());
                    }

                    dictionaryOfObjectsNeedingIDUpdate[condition.SecondOperand].Add(condition);
                    break;
                    }
                default:
                    throw new BelridorException("Invalid case found");
            }
        }

        private static void AddAcpObjectToMap(Dictionary<uint, List<ProjectDomainObjectBase>> dictionaryOfObjectsNeedingIDUpdate, PresetAssignment presetAssgmnt, AssignmentCommandParameter acp)
        {
            // The int parameter value is cast to uint to serve as the key.
            uint parameterValue = (uint)acp.ParameterValue;

            if (!dictionaryOfObjectsNeedingIDUpdate.ContainsKey(parameterValue))
            {
                dictionaryOfObjectsNeedingIDUpdate.Add(parameterValue, new List<ProjectDomainObjectBase>());
            }

            dictionaryOfObjectsNeedingIDUpdate[parameterValue].Add(presetAssgmnt);
        }

        private void PopulateObjectTypesNeedingManualUpdate()
        {
            objectTypesToManuallyUpdate.Add(ObjectType.Condition);
            objectTypesToManuallyUpdate.Add(ObjectType.PresetAssignment);
        }

        /// <summary>
        /// Walks the project, the domain and every cached area through reflection, so that their
        /// child collections are loaded before renumbering.
        /// </summary>
        private static void ForceLoadObjects(Project project, Domain domain)
        {
            OnStatusUpdate(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LOADED_SERIALIZED_VALUES, (CultureInfo)null));
            ForceChildrenToLoad(project);

            OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADED_DOMAIN_VALUES, (CultureInfo)null));
            ForceChildrenToLoad(domain);

            OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADED_AREAS, (CultureInfo)null));
            foreach (Area domainObject in Cache.GetCache().GetAll(ObjectType.Area))
            {
                OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADED_DESCENDENTS_AREA, new object[] { domainObject.Name }));
                ForceChildrenToLoad((domainObject));
            }
        }

        private static void LoadAllObjectsFromCacheLoader()
        {
            // Loads every type and then resolves lazy references; PrepareForIDChange follows this
            // with ForceLoadObjects.
            LoadAllObjectsFromDatabase();
            ForceAllReferenceLazyLoadsToLoad();
        }

        /// <summary>
        /// Clears A from the cache and configures lazy loading before B is imported. Strong
        /// references keep every loaded object in the cache; ApplicationDomainObjectBase types are
        /// left out of lazy loading, and ObjectType is included.
        /// </summary>
        private static void ResetStateAndOpenSecondDB()
        {
            Cache.GetCache().Clear();
            Cache.GetCache().ForceStrongReferencesOnAdd = true;
            ReferenceLazyLoadProcessor.ClearListOfReferenceLazyLoads();
            ReferenceLazyLoadProcessor.UseReferenceLazyLoadProcessor = true;
            ReferenceLazyLoadProcessor.BaseTypesToExcludeList = new List<Type> { typeof(ApplicationDomainObjectBase) };
            ReferenceLazyLoadProcessor.EnumerationTypesToIncludeList = new List<Type> { typeof(ObjectType) };

            //open it. Use the base class method so that the proprietary databases can be opened as per need if they are introduced at a later date.
            OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADING_DATABASE, new object[] { DatabaseBFileName }));
            ProjectFileManager.ImportProject(DatabaseBFileName);

            // EventProcessor and UnknownProcessor should not be included from B DB.
            // The primary database will have only 1 event processor and no unknown processors
            ClearObjectToProcessorMap();
            ClearModelInfoIdToDeviceTypeMap();
        }

        /// <summary>
        /// Repoints each shade group whose direction value matches the old one. The visor position
        /// is read before the assignment and written back after it, so it keeps its value.
        /// </summary>
        private static void ChangeFacingDirectionReferencesFromShadeGrp(FacingDirection oldFaceDir, FacingDirection newFaceDir)
        {
            foreach (ShadeGroup shadeGroup in Cache.GetCache().GetAll(ObjectType.ShadeGroup))
            {
                if (shadeGroup.FacingDirection != null && shadeGroup.FacingDirection.Direction == oldFaceDir.Direction)
                {
                    uint visorPosition = shadeGroup.VisorPosition;
                    shadeGroup.FacingDirection = newFaceDir;
                    shadeGroup.VisorPosition = visorPosition;
                }
            }
        }

        /// <summary>
        /// Moves every shade group from the B setting to A's setting with equal Parameters. Each
        /// while loop ends only because unassigning removes the group from the collection returned
        /// by GetAssignedShadeGroups, so index 0 always holds the next group.
        /// </summary>
        private void AssignNewOverrideSettingsToShadeGroups(HyperionOverrideSettings setting)
        {
            HyperionOverrideSettings duplicateSetting = hyperionOverrideSettingsForDbA.FirstOrDefault((x => x.Parameters.Equals(setting.Parameters)));
            if (duplicateSetting != null)
            {
                ReadOnlyCollection<ShadeGroup> shadeGrps = null;
                switch (setting.ObjectType)
                {
                    case ObjectType.HyperionShadowSettings:
                    {
                        shadeGrps = (setting as HyperionShadowSettings).GetAssignedShadeGroups();
                        while (shadeGrps.Count > 0)
                        {
                            ShadeGroup shadeGrp = shadeGrps[0];
                            setting.UnassignHyperionOverrideSettingsOwner<HyperionShadowSettings>(shadeGrp);
                            duplicateSetting.AssignHyperionOverrideSettingsOwner<HyperionShadowSettings>(shadeGrp);
                        }
                        break;
                    }
                    case ObjectType.HyperionBrightnessSettings:
                    {
                        shadeGrps = (setting as HyperionBrightnessSettings).GetAssignedShadeGroups();
                        while (shadeGrps.Count > 0)
                        {
                            ShadeGroup shadeGrp = shadeGrps[0];
                            setting.UnassignHyperionOverrideSettingsOwner<HyperionBrightnessSettings>(shadeGrp);
                            duplicateSetting.AssignHyperionOverrideSettingsOwner<HyperionBrightnessSettings>(shadeGrp);
                        }
                        break;
                    }
                    case ObjectType.HyperionIndirectBrightnessSettings:
                    {
                        shadeGrps = (setting as HyperionIndirectBrightnessSettings).GetAssignedShadeGroups();
                        while (shadeGrps.Count > 0)
                        {
                            ShadeGroup shadeGrp = shadeGrps[0];
                            setting.UnassignHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>(shadeGrp);
                            duplicateSetting.AssignHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>(shadeGrp);
                        }
                        break;
                    }
                    case ObjectType.HyperionHoldVisorOverrideSettings:
                    {
                        shadeGrps = (setting as HyperionHoldVisorOverrideSettings).GetAssignedShadeGroups();
                        while (shadeGrps.Count > 0)
                        {
                            ShadeGroup shadeGrp = shadeGrps[0];
                            setting.UnassignHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>(shadeGrp);
                            duplicateSetting.AssignHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>(shadeGrp);
                        }
                        break;
                    }
                    default:
                        Debug.Assert(false, "switch should handle the setting type as found in this function caller");
                        break;
                }
            }
        }

        /// <summary>
        /// Same pattern for template users: each user gets a new id, is marked new, and moves to
        /// A's template. The loop relies on unassigning shrinking the returned collection.
        /// </summary>
        private void AssignNewDeviceTemplateToDevices(DeviceTemplateBase template, DeviceTemplateBase identicalDeviceTemplateFromDbA)
        {
            ReadOnlyCollection<IDeviceTemplateUser> users = template.GetAssociatedTemplateUsers();
            while (users.Count > 0)
            {
                IDeviceTemplateUser user = users[0];
                SetObjectId(user as DomainObjectBase, IdFetcher.GetFetcher().NextId(), true);
                template.UnassignTemplateUser(user);
                identicalDeviceTemplateFromDbA.AssignTemplateUser(user);
            }
        }

        /// <remarks>
        /// This method makes sure that the templateAreas are also updated in correct order
        /// when two databases are being merged. Also, this method ensures that the other
        /// objects such as variables and presentAssignments are given their IDs appropriately. Before
        /// generating ids for the template area (this object and its children), the ids for the duplicate area are obtained
        /// so that they can be assigned to the duplicate area. After than, the duplicate area in datatabaseB can be safely deleted.
        /// </remarks>
        /// <param name="area">The duplicate area (template area).</param>
        private void DeleteTemplateAreaFromSecondDB(Area area)
        {
            Cache.GetCache().Remove(area);
            SetObjectId(area, IdFetcher.GetFetcher().NextId(), true); //since fields that need to be preserved are being set when marking new, the area can be marked old and deleted (see Area.Delete)
            // Children of a multi-suite template get new ids without MarkNew before the template
            // is deleted.
            if (area.IsMultiSuiteRoomTemplate)
            {
                foreach (Area childArea in area.GetAllChildAreas(false))
                {
                    SetObjectId(childArea, IdFetcher.GetFetcher().NextId(), false);
                }
            }
            #region [ Delete in memory, but don't touch the database. ]
            area.Delete();
            #endregion
        }

        /// <summary>
        /// Returns the instance number the next merged instance should take. No instances gives 1.
        /// Instances numbered 1, 2 and 4 give 5. If every number is null, Max over a nullable
        /// sequence gives null, and the method returns null.
        /// </summary>
        private uint? GetMaxInstanceNumber(Area templateArea)
        {
            IEnumerable<DomainObjectBase> instancesOfArea = templateArea.GetInstancesOfArea();

            if (!instancesOfArea.Any())
            {
                //no instances of the current template. Image in A the instances were there but had a null instance number, but in B none were there, so on merging an instance number should be assigned so 
                return 1;
            }
            IEnumerable<uint?> data = instancesOfArea.Select(a => a.TemplateInstanceNumber);//lambda
            if (!data.Any())
            {
                //all instances of the current template had null instance numbers, this is a fringe case, but still has to be dealt with for error handling by returning a null (uint?) so that
                return 1;
            }
            //if TemplateInstanceNumber == null in both A and B, 
            uint? maxValueOfInstanceNumber = data.Max();
            uint maxPlusOne = 1;

            return maxValueOfInstanceNumber != null ? maxValueOfInstanceNumber + maxPlusOne : null;
        }

        /// <summary>
        /// Numbers B's instances from the given start. Example: a start of 5 with three instances
        /// gives 5, 6 and 7; children of a multi-suite instance copy their parent's number. Needs a
        /// non-null start, which ChangeIdsForArea checks.
        /// </summary>
        private void AssignTemplateInstanceNumberToSecondDBInstanceAreas(uint? maxInstanceNumber, Area duplicatArea)
        {
            foreach (Area area in duplicatArea.GetInstancesOfArea())
            {
                area.TemplateInstanceNumber = maxInstanceNumber.Value;
                if (area.IsMultiSuiteRoomTemplate)
                {
                    foreach (Area childArea in area.GetAllChildAreas(false))
                    {
                        childArea.TemplateInstanceNumber = area.TemplateInstanceNumber;
                    }
                }
                maxInstanceNumber = maxInstanceNumber + 1;
            }
        }

        private void UnassignInstancesFromSecondDBTemplate(Area duplicatArea)
        {
            // Afterwards the template area itself is deleted by DeleteTemplateAreaFromSecondDB.
            foreach (Area area in duplicatArea.GetInstancesOfArea())
            {
                // Templates remain in their original database, however they are unassigned from templates (so they will not be associated with any graphical areas in project B anymore).
                // This is different from the prior behavior where the templates would be moved to the parent container in the same database they were originally in.
                area.UnassignAreaFromTemplate();
            }
        }

        private bool CheckForDuplicateHyperionSettings(HyperionOverrideSettings setting)
        {            
            // True when any A override setting has equal Parameters.
            return this.hyperionOverrideSettingsForDbA.FirstOrDefault((x => x.Parameters.Equals(setting.Parameters))) != null; 
        }
        
        /// <summary>
        /// When no key matches, FirstOrDefault returns a default pair whose Value is null.
        /// </summary>
        private uint? CheckForDuplicateTemplateAreas(Area area)
        {
            // There's a potential for performance here if all the foreach loops are combined, but there should not usually be a large number of template areas
            // in the dictionary and since it is a dictionary the iteration time should be considerably quicker than looping inside loops because iterating inside
            // a dictionary's entry list is linear for all entries rather than quadratic for this method call.
            return templateAreasForDBA.FirstOrDefault(a => a.Key == area.TemplateID).Value;
        }

        /// <summary>
        /// Returns the first A template whose parameters equal the given template's, or null; a
        /// default pair has a null Value.
        /// </summary>
        private DeviceTemplateBase GetDuplicateDeviceTemplate(DeviceTemplateBase template)
        {
            var keyValuePair = Instance.deviceTemplatesForDBA.FirstOrDefault(p => p.Value.DeviceTemplateParameters.Equals(template.DeviceTemplateParameters));
            if (keyValuePair.Value != null)
            {
                return keyValuePair.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds a container area named like B's root, removes its BACnet assignment, then moves
        /// every other top-level area into it. The list is copied first because moving changes the
        /// root's area collection.
        /// </summary>
        private static Area AddContainerAreaForTopAreasinB(Area rootArea, bool addContainer)
        {
            Area newContainerArea = null;
            if (addContainer)
            {
                newContainerArea = rootArea.AddNewArea(rootArea.Name);
                BACNetIdManager.GetManager().RemoveBACNetAssignableObject(newContainerArea);
                foreach (Area childArea in new List<Area>(rootArea.GetAreas()))
                {
                    if (childArea != newContainerArea)
                    {
                        newContainerArea.MoveArea(childArea);
                    }
                }
            }
            return newContainerArea;
        }

        private static void ClearHasIntegrationIDOfAll()
        {
            foreach (KeyValuePair<DomainControlBase, uint> pair in Instance.integrationIdDictionary)
            {
                ClearHasIntegrationID(pair.Key);
            }
        }

        /// <summary>
        /// Clears the flag. If the object was not dirty before, it is marked old again, so this
        /// change alone does not make it save as modified.
        /// </summary>
        private static void ClearHasIntegrationID(DomainControlBase domainObject)
        {
            bool isDirty = domainObject.IsDirty;
            domainObject.SetPropertyInternal("HasIntegrationId", false);
            if (!isDirty)
            {
                domainObject.MarkOld();
            }
        }

        /// <summary>
        /// Same as ClearHasIntegrationID, for BACnet flags; each key must be a DomainObjectBase.
        /// </summary>
        private static void ClearHasBacNetIDOfAll()
        {
            foreach (KeyValuePair<IBACNetAssignableObject, uint> pair in Instance.bacNetIdDictionary)
            {
                DomainObjectBase domainObject = pair.Key as DomainObjectBase;
                bool isDirty = domainObject.IsDirty;
                pair.Key.HasBACNetId = false;
                if (!isDirty)
                {
                    domainObject.MarkOld();
                }
            }
        }

        /// <summary>
        /// For a merge, A's file is imported without cleanup, so A's objects join the renumbered B
        /// objects in the cache. Then the fetcher is saved and reset, ids are registered again,
        /// xids are checked, the processor map is emptied, top-level objects are marked old, and
        /// the project is saved and exported.
        /// </summary>
        private void SaveResults(MergeOptions mergeParameter)
        {
            // B's xids are recorded here, while only B is cached and before A is imported again.
            PopulateExtendedObjectIDTracker(databaseBExtendedObjectIds);
            switch (SelectedOperation)
            {
                case ProcessOperation.Merge:
                    OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADING_DATABASE, new object[] { DatabaseAFileName }));

                    ProjectFileManagerBase projectFileManager = new SQLServerProjectFileManager(null);
                    projectFileManager.ImportProjectWithoutCleanup(DatabaseAFileName);
                    break;

                case ProcessOperation.CompactIds:
                    OnStatusUpdate(languageManager.GetString(I18NStringKey.SAVING_DOWNLOADED_FILE_INDB_AS_PROJ_RESETTING_FETCHERS, (CultureInfo)null));

                    using (IDBProvider del_ProjProvider = DataAccessManager.NewProjectProvider("del_Project"))
                    {
                        // Deletes the project under B's original id, with a two-minute command
                        // timeout.
                        del_ProjProvider.Add("@ProjectID", OriginalProjectId);
                        del_ProjProvider.CommandTimeout = 120;
                        del_ProjProvider.ExecuteNonQuery();
                    }
                    break;
            }

            OnStatusUpdate(languageManager.GetString(I18NStringKey.NEXT_OBJECT_ID_IDENTIFIED, new object[] { IdFetcher.GetFetcher().NextId() }));
            // The next-id counter is saved before it is reset.
            IdFetcher.GetFetcher().Save();
            IdFetcher.GetFetcher().Reset();

            // Integration ids are registered first. A duplicate that is not a third-party device
            // throws, as does any duplicate BACnet id, and either one stops the run before the
            // save.
            MergeIntegrationIds();
            MergeBACNetIds();
            OnStatusUpdate(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SAVING_PROJECT, (CultureInfo)null));

            // Every xid of B already in A's tracker gets a new value.
            ResetDuplicateExtendedObjectIDs(databaseAExtendedObjectIds, databaseBExtendedObjectIds);

            ObjectToProcessorMap.Clear();
            ObjectToProcessorMap.Save();
            MarkTopLevelObjectsDirty();

            Project.SaveProject(false, true);

            OnStatusUpdate(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EXPORTING_PROJECT, (CultureInfo)null));
            // Images are copied only when the configuration enables it and the run is a merge.
            if (GulliverConfiguration.Instance.EnableLutxSupport && SelectedOperation == ProcessOperation.Merge)
            {
                AddImagesToDirectory(OutputFileName);
            }
            ProjectFileManager.ExportProject(OutputFileName);

            OnStatusUpdate(languageManager.GetString(I18NStringKey.COMPLETED_OPERATION, (CultureInfo)null));
        }

        private static void AddImagesToDirectory(string projectFileName)
        {
            // B's file is unzipped into a temporary folder that is removed on dispose. If it has
            // an Images folder, its files go into the configured image directory, where A's images
            // already are.
            using (TempDirectory tempDirectory = new TempDirectory())
            {
                string sourceImageDirectory = GulliverConfiguration.Instance.ImageDirectory;

                //if file B has image file it will have files in Images directory for export Project. So move images file in A as well to A's zip file directory, if file B has no images, then image directory
                //will be picked from A and hence A's image will be preserved while image directory will have same images as merged project.
                Singleton<ZipServiceProvider>.Instance.GetZipProvider().UnZip(DatabaseBFileName, tempDirectory.DirectoryName);

                // Specialization of what ImageHelper.GetImageFileInfo would return
                string imageSubDirName = Path.Combine(tempDirectory.DirectoryName, "Images");

                var imageDirInfo = new DirectoryInfo(imageSubDirName);
                if (imageDirInfo.Exists)
                {
                    MoveFiles(sourceImageDirectory, imageSubDirName, imageDirInfo);
                }
            }
        }

        /// <summary>
        /// A file whose name is in the image mapping is copied under its mapped name, overwriting
        /// any existing file. Every other file goes through MoveFileOtherThanFloorPlanImage.
        /// </summary>
        private static void MoveFiles(string targetDir, string sourceDir, DirectoryInfo sourceDirInfo)
        {
            foreach (FileInfo fileInfo in sourceDirInfo.GetFiles())
            {
                string newImageNameFromB;
                Instance.ImageNameMappingForProjectB.TryGetValue(fileInfo.Name, out newImageNameFromB);
                if (newImageNameFromB == null)
                {
                    MoveFileOtherThanFloorPlanImage(fileInfo, sourceDir, targetDir);
                }
                else
                {
                    fileInfo.CopyTo(Path.Combine(targetDir, newImageNameFromB), true);
                }
            }
        }

        /// <summary>
        /// This method uniquely renames the floor plan image when transparent.png or a .svg file is inside the file B's ZipFile Directory
        /// and it is checking for the dynamically generated ID to the old ID which was used to name that png or svg file.
        /// </summary>
        /// <param name="file">Represents a status file</param>
        /// <param name="sourceDir">Directory of the file</param>
        /// <param name="targetDir">Target directory in which this file will be moved.</param>
        private static void MoveFileOtherThanFloorPlanImage(FileInfo file, string sourceDir, string targetDir)
        {
            uint oldNameAsId;
            // A file whose base name parses as a uint matching an old GraphicalFloorPlan id is
            // renamed to the new id; anything else is copied with overwrite. Example: "812.svg",
            // with 812 mapped to 5047, becomes "5047.svg".
            if (uint.TryParse(Path.GetFileNameWithoutExtension(file.FullName), out oldNameAsId) && Instance.GraphicalFloorPlanDomainObjectOldtoNewIdMap.ContainsKey(oldNameAsId))
            {
                MoveTransparentFloorPlanFiles(sourceDir, targetDir, file, oldNameAsId);
            }
            else
            {
                file.CopyTo(Path.Combine(targetDir, file.Name), true);
            }
        }

        /// <summary>
        /// Renames the file to the new id inside the temporary folder, then moves it to the target
        /// directory. File.Move without overwrite throws IOException when the destination already
        /// exists.
        /// </summary>
        private static void MoveTransparentFloorPlanFiles(string sourceDir, string targetDir, FileInfo file, uint oldNameAsId)
        {
            string targetFileName = Path.Combine(sourceDir, Instance.GraphicalFloorPlanDomainObjectOldtoNewIdMap[oldNameAsId].ToString());
            string extension = file.Extension;
            targetFileName = Path.ChangeExtension(targetFileName, extension);
            File.Move(file.FullName, targetFileName);
            string targetFileNameForExportProject = Path.Combine(targetDir, Path.GetFileName(targetFileName));
            File.Move(targetFileName, targetFileNameForExportProject);
        }

        /// <summary>
        /// Test-time save. It registers ids again, snapshots the B cache, loads A's snapshot and
        /// saves it, then restores the B snapshot and saves again.
        /// </summary>
        private static void Save_WithoutExport(StrongReferenceDictionary strong_project_A, WeakReferenceDictionary weak_project_A, MergeOptions mergeParameter)
        {
            MergeIntegrationIds();
            MergeBACNetIds();
            ObjectToProcessorMap.Clear();
            ObjectToProcessorMap.Save();
            StrongReferenceDictionary strongDictTemporaryStore;
            WeakReferenceDictionary weakDictTemporaryStore;
            Cache.GetCache().TakeCurrentSnapShotAndReset(out strongDictTemporaryStore, out weakDictTemporaryStore);
            Cache.GetCache().LoadSnapshot(strong_project_A, weak_project_A);

            // The domain's mode list is refilled from TimeclockModes before each of the two saves.
            ReplenishChildTimeclockModeListOfDomain((Domain)Cache.GetCache().GetAll(ObjectType.Domain)[0]);
            //Do another Save on A, starting with new cache.

            Project.SaveProject(false, true);

            Cache.GetCache().LoadSnapshot(strongDictTemporaryStore, weakDictTemporaryStore);
            ReplenishChildTimeclockModeListOfDomain((Domain)Cache.GetCache().GetAll(ObjectType.Domain)[0]);
            Project.SaveProject(false, true);
        }

        private static void ClearObjectToProcessorMap()
        {
            ObjectToProcessorMap.Clear();
        }

        private static void ClearModelInfoIdToDeviceTypeMap()
        {
            ModelInfoIdToDeviceTypeMap.Reset();
        }

        private static void ForceAllReferenceLazyLoadsToLoad()
        {
            // After resolving lazy references, also loads dependent occupancy groups, and link
            // nodes for loads, emitter outputs and processors.
            ReferenceLazyLoadProcessor.ForceAllReferenceLazyLoadsToLoad();
            foreach (ObjectType objectType in Enum.GetValues(typeof(ObjectType)))
            {
                switch (objectType)
                {
                    case ObjectType.OccupancyGroup:
                        {
                            foreach (IDomainObject domainObject in Cache.GetCache().GetAll(objectType))
                            {
                                OccupancyGroup group = domainObject as OccupancyGroup;
                                group.GetChildOccupancyDependentOccupancyGroups();
                            }
                            break;
                        }
                    case ObjectType.Load:
                    case ObjectType.EmitterOutput:
                    case ObjectType.Processor:
                        {
                            foreach (IDomainObject domainObject in Cache.GetCache().GetAll(objectType))
                                (domainObject as DomainDeviceBase).GetLinkNodes();
                            break;
                        }
                }
            }
        }

        private static void ForceChildrenToLoad(DomainObjectBase domainObjectBase)
        {
            // Each top-level call starts with an empty visited set, so the project, the domain and
            // each area are walked separately.
            HashSet<uint> loadedIds = new HashSet<uint>();
            ForceChildrenToLoadRecursively(domainObjectBase, loadedIds);
        }

        private static void ForceChildrenToLoadRecursively(DomainObjectBase domainObjectBase, HashSet<uint> loadedIds)
        {
            // Marks the object as visited, then follows every filtered child method and property,
            // walking single child objects and enumerables of them unless their id was already
            // seen. A TargetInvocationException from an accessor skips only that member; other
            // exceptions propagate.
            loadedIds.Add(domainObjectBase.Id);

            foreach (MethodInfo childMethodInfo in DomainObjectReflectionHelper.GetFilteredMethods(domainObjectBase.GetType()))
            {
                try
                {
                    // The method's result is enumerated as a non-generic IEnumerable, and each
                    // element is cast to DomainObjectBase.
                    foreach (DomainObjectBase childDomain in (IEnumerable)childMethodInfo.Invoke(domainObjectBase, null))
                    {
                        if (!loadedIds.Contains(childDomain.Id))
                        {
                            ForceChildrenToLoadRecursively(childDomain, loadedIds);
                        }
                    }
                }
                catch (TargetInvocationException exception)
                {
                    BelridorException belridorException = exception.InnerException as BelridorException;
                }
            }

            foreach (PropertyInfo childPropertyInfo in DomainObjectReflectionHelper.GetFilteredPropertyInfos(domainObjectBase.GetType()))
            {
                if (childPropertyInfo.PropertyType.IsSubclassOf(typeof(DomainObjectBase)))
                {
                    try
                    {
                        DomainObjectBase childDomainObject = (DomainObjectBase)childPropertyInfo.GetValue(domainObjectBase, null);
                        if (childDomainObject != null)
                        {
                            // Sometimes Linked list can have same nodes contained in different mesh objects. Since reflection will get the list only once it might
                            // attempt to load the same item twice. This causes loading version2 and version1 data in the same object. To prevent this, keep track of 
                            // domain objects that have been already loaded in a hashset and skip if they have already been loaded. Note that Domain Object's GetHashCode
                            // override hasn't been implemented so we can't use Hashset here directly; so we went with the uint id.
                            if (!loadedIds.Contains(childDomainObject.Id))
                            {
                                ForceChildrenToLoadRecursively(childDomainObject, loadedIds);
                            }
                        }
                    }
                    catch (TargetInvocationException exception)
                    {
                        BelridorException belridorException = exception.InnerException as BelridorException;
                    }
                }
                else
                {
                    try
                    {
                        foreach (DomainObjectBase childDomainObject in (IEnumerable)childPropertyInfo.GetValue(domainObjectBase, null))
                        {
                            if (childDomainObject != null)
                            {
                                if (!loadedIds.Contains(childDomainObject.Id))
                                {
                                    ForceChildrenToLoadRecursively(childDomainObject, loadedIds);
                                }
                            }
                        }
                    }
                    catch (TargetInvocationException exception)
                    {
                        BelridorException belridorException = exception.InnerException as BelridorException;
                    }
                }
            }
        }

        /// <summary>
        /// Reads A's shared items into the lookup fields. It also calls getters and discards the
        /// results, so their lazy child lists load now, since the cache is cleared for B
        /// afterwards.
        /// </summary>
        private void GetChildIds(Project project, Domain domain)
        {
            BACnetIDSettingMode mode = BACnetIDSettingMode.Basic;
            PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.ES_BACnet_ID, PreferenceTypes.UserPreference);
            if (null != preference)
            {
                mode = (BACnetIDSettingMode)preference.PreferenceValue;
            }
            // Basic is assumed when no preference exists.
            bacnetModeForDbA = new KeyValuePair<BACnetIDSettingMode, int>(mode, domain.BaseAddress); // Get databaseA's bacnet properties so we can change to advanced if the merged database are both not default

            DaylightingSetPointDefinitionDictionary.Clear();
            foreach (DaylightingSetPointDefinition dbObject in domain.GetDaylightingSetPointDefinitions())
            {
                DaylightingSetPointDefinitionDictionary.Add(dbObject.DaylightingSetPointNumber, dbObject.Id);
            }

            //Get child ids from database A
            EmitterChannelConfigDictionaryFromA.Clear();
            // For each (type, id) pair, the first config found wins.
            foreach (EmitterChannelConfig emitterChannelConfig in CacheManager.GetAll(ObjectType.EmitterChannelConfig).OfType<EmitterChannelConfig>())
            {
                var key = (emitterChannelConfig.ChannelConfigType, emitterChannelConfig.ChannelConfigID);
                if (!EmitterChannelConfigDictionaryFromA.ContainsKey(key))
                {
                    EmitterChannelConfigDictionaryFromA[key] = emitterChannelConfig.Id;
                }
            }

            DaliEmergencyTestGroupsInA.Clear();
            // These calls load the assigned controllers now, while A is still cached.
            foreach (DaliEmergencyTestGroup daliEmergencyTestGroup in domain.GetChildDaliEmergencyTestGroups())
            {
                DaliEmergencyTestGroupsInA.Add((uint)daliEmergencyTestGroup.TestGroupNumber, daliEmergencyTestGroup);
                daliEmergencyTestGroup.GetAssignedSwitchLegControllers();
                daliEmergencyTestGroup.GetAssignedEmitterControllers();
            }

            FacingDirectionsInA.Clear();
            foreach (FacingDirection facingDirection in domain.HyperionInfo.GetChildFacingDirections())
            {
                if (!FacingDirectionsInA.ContainsKey(facingDirection.Direction))
                {
                    FacingDirectionsInA.Add(facingDirection.Direction, facingDirection);
                }
            }

            VariableToVariableStatesMapInA.Clear();
            VariableStatesBToAMap.Clear();
            // Each variable's states and related lists are loaded, and the variable is recorded
            // with its states.
            foreach (Variable variable in domain.GetAllChildVariables())
            {
                List<VariableState> listOfVariableStates = variable.GetChildVariableStates().ToList();
                VariableToVariableStatesMapInA.Add(variable, listOfVariableStates);

                variable.GetAssignedSimpleConditionalProgrammingModel();
                variable.GetAssignedTimeclockAssignableObjectAssociations();
                _ = variable.ObservableSensorEventHandlers;
                foreach (VariableState variableState in listOfVariableStates)
                {
                    variableState.GetAssignedConditionalState();
                    _ = variableState.ObservableSensorModes;
                }
            }

            IntegrationCommandSetToCommandsMapInDBA.Clear();
            IntegrationCommandsBToAMap.Clear();
            // Each set's commands, their arguments and its third-party devices are loaded.
            foreach (IntegrationCommandSet commandSet in domain.GetChildIntegrationCommandSets())
            {
                List<IntegrationCommand> listOfCommands = commandSet.GetChildIntegrationCommands().ToList();
                IntegrationCommandSetToCommandsMapInDBA.Add(commandSet, listOfCommands);

                commandSet.GetAssignedThirdPartyDevices();

                foreach (IntegrationCommand command in listOfCommands)
                {
                    _ = command.ObservableIntegrationCommandArguments;
                }
            }

            // Uses Project.Fetch rather than the project argument, and collects every non-null
            // image path on floor-plan sheets.
            FloorPlanImagesInA.Clear();
            foreach (GraphicalSheet floorPlanSheetA in Project.Fetch().GetFloorPlanGraphicalItems().Where(grSheet => grSheet.GraphicalItemType == GraphicalItemType.FloorPlan))
            {
                foreach (FloorPlanImage floorPlanImageA in floorPlanSheetA.ObservableFloorPlanImages)
                {
                    if (floorPlanImageA.ImagePath != null)
                    {
                        FloorPlanImagesInA.Add(floorPlanImageA.ImagePath);
                    }
                }
            }

            TimeclockModes.Clear();
            // For each mode type, the first mode found is kept and its associations are loaded.
            foreach (TimeClockMode timeClockMode in domain.GetChildTimeClockModes())
            {
                if (!TimeclockModes.ContainsKey(timeClockMode.TimeClockModeType))
                {
                    TimeclockModes.Add(timeClockMode.TimeClockModeType, timeClockMode);
                    timeClockMode.GetAssignedTimeClockEventModeAssociations();
                }
            }

            hyperionOverrideSettingsForDbA = domain.GetChildHyperionOverrideSettings().ToList();

            DeviceTemplatesForDBA.Clear();
            foreach (DeviceTemplateBase template in project.ObservableDeviceTemplates)
            {
                if (!DeviceTemplatesForDBA.ContainsKey(template.Id))
                {
                    DeviceTemplatesForDBA.Add(template.Id, template);
                    template.GetAssociatedTemplateUsers();
                }
            }

            ColorSwatchTemplatesForDBA.Clear();
            foreach (ColorSwatchTemplate colorSwatchTemplate in project.ObservableColorSwatchTemplates)
            {
                if (!ColorSwatchTemplatesForDBA.ContainsKey(colorSwatchTemplate.Id))
                {
                    ColorSwatchTemplatesForDBA.Add(colorSwatchTemplate.Id, colorSwatchTemplate);
                }
            }

            // ToDictionary throws if two shows share an id.
            NaturalShowForDBA = project.ObservableNaturalShows.ToDictionary(naturalShow => naturalShow.Id, naturalShow => naturalShow);

            // Create a dictionary of template areas in db A for quick, hash-based lookup rather than iterating through the entite database
            // over and over again with linear search. This caches all the database searches.
            userList = project.GetUsers().ToList();
            // Dictionary.Add throws if two A template areas share a TemplateID.
            List<Area> allTemplateAreasInA = domain.GetAllAreas().Where(area => area.IsTemplateArea && !area.IsAreaIsChildOfMultiConnectedArea).ToList();
            templateAreasForDBA = new Dictionary<uint?, uint?>();
            foreach (Area templateArea in allTemplateAreasInA)
            {
                templateAreasForDBA.Add(templateArea.TemplateID, GetMaxInstanceNumber(templateArea));
            }
        }

        private static Domain GetDomainObjectFromCache()
        {
            // We know for sure that the domain object will be in the cache because one would not reach this stage of a merge / import process
            // in the absence of a domain object, thus we can safely return the first (and only) domain in the list w/o error checking.
            foreach (Domain domain in Cache.GetCache().GetAll(ObjectType.Domain))
            {
                // Returns the first cached domain, or null when none is cached.
                return domain;
            }
            return null;
        }

        private static void GetNextSortOrderForChildCollections(Project project, Domain domain, Area rootArea)
        {
            // Records the first free sort order for each collection in A.
            NextSortOrderDictionary.Clear();
            GetNextSortOrder<Fixture>(project.GetFixtures(), ObjectType.Fixture);
            GetNextSortOrder<OccupancyGroup>(domain.GetChildOccupancyGroups(), ObjectType.OccupancyGroup);
            GetNextSortOrder<Link>(domain.GetLinks(), ObjectType.Link);
            GetNextSortOrder<DaylightingGroup>(domain.GetChildDaylightingGroups(), ObjectType.DaylightingGroup);
            GetNextSortOrder<IRControlGroup>(domain.GetChildIRControlGroups(), ObjectType.IRControlGroup);
            GetNextSortOrder<Preset>(domain.GetGlobalPresets(), ObjectType.Preset);
            GetNextSortOrder<ProcessorSystem>(domain.GetChildProcessorSystems(), ObjectType.ProcessorSystem);
            GetNextSortOrder<TimeClock>(domain.GetChildTimeclocks(), ObjectType.TimeClock);
            GetNextSortOrder<ProgrammingModel>(domain.GetGlobalProgrammingModels(), ObjectType.ProgrammingModel);
            GetNextSortOrder<Sequence>(domain.GetChildSequences(), ObjectType.Sequence);

            GetNextSortOrder<Area>(rootArea.GetAreas(), ObjectType.Area);
            GetNextSortOrder<Zone>(rootArea.GetZones(), ObjectType.Zone);
            GetNextSortOrder<ControlStation>(rootArea.GetControlStations(), ObjectType.ControlStation);
            GetNextSortOrder<Sensor>(rootArea.GetSensors(), ObjectType.Sensor);
            GetNextSortOrder<Enclosure>(rootArea.GetEnclosures(), ObjectType.Enclosure);
            GetNextSortOrder<SwitchLeg>(rootArea.GetSwitchLegs(), ObjectType.SwitchLeg);
            GetNextSortOrder<DaylightingRegion>(rootArea.GetDaylightingRegions(), ObjectType.DaylightingRegion);
            GetNextSortOrder<PartitionWall>(rootArea.GetPartitionWalls(), ObjectType.PartitionWall);

            GetNextSortOrder<SystemUser>(project.GetSystemUsers(), ObjectType.SystemUser);
        }

        /// <summary>
        /// Example: sort orders 1, 3 and 7 give 8. An empty collection, or one holding only values
        /// at or below 0, gives 1.
        /// </summary>
        private static void GetNextSortOrder<T>(ReadOnlyCollection<T> readOnlyCollection, ObjectType objectType) where T : DomainObjectBase
        {
            OnStatusUpdate(languageManager.GetString(I18NStringKey.GETTING_NEXT_SORTORDER_FOR_COL_TYPE, new object[] { typeof(T).ToString() }));
            int nextSortOrderValue = 0;

            foreach (DomainObjectBase domainObject in readOnlyCollection)
            {
                if (domainObject.SortOrder > nextSortOrderValue)
                {
                    nextSortOrderValue = domainObject.SortOrder;
                }
            }

            SetNextSortOrder(objectType, nextSortOrderValue + 1);
        }

        /// <summary>
        /// Returns 0 for a type that has no entry.
        /// </summary>
        private static int GetNextSortOrderFromDictionary(ObjectType objectType)
        {
            int value = 0;
            NextSortOrderDictionary.TryGetValue(objectType, out value);
            return value;
        }

        private static Project GetProjectObjectFromCache()
        {
            // We know for sure that the project object will be in the cache because one would not reach this stage of a merge / import process
            // in the absence of a project object, thus we can safely return the first (and only) project in the list w/o error checking.
            foreach (Project projectObject in Cache.GetCache().GetAll(ObjectType.Project))
            {
                // The first cached project, or null when none is cached.
                return projectObject;
            }
            return null;
        }

        /// <summary>
        /// Loads every ObjectType except the ones listed below. Fixture groups are loaded only
        /// outside a merge. SelectedOperation is already Merge when A loads, so A's fixture groups
        /// are skipped as well.
        /// </summary>
        private static void LoadAllObjectsFromDatabase()
        {
            foreach (ObjectType objecType in Enum.GetValues(typeof(ObjectType)))
            {
                switch (objecType)
                {
                    case ObjectType.FixtureGroup:
                        //Command table isn't required and is not loaded in merge so there will be errors in loading fixture groups since the command table is absent.
                        if (SelectedOperation != ProcessOperation.Merge)
                        {
                            CacheLoader.CacheLoader.GetAllObjectsOfType(objecType);
                        }
                        break;

                    case ObjectType.ProgrammingModel:
                        //these are series of inner objects being loaded within processor and cache.
                        break;
                    case ObjectType.Mesh:
                        //these are series of inner objects being loaded within processor and cache.
                        break;

                    case ObjectType.EmitterController:
                        //these are series of inner objects being loaded within processor and cache.
                        break;

                    case ObjectType.TemplateEmitterChannelConfigurationProperties:
                    case ObjectType.SwitchLegAdvancedConfigurationProperties:
                    case ObjectType.HyperionInfo:
                    case ObjectType.BelridorGulliverSettings:
                    case ObjectType.FaceplateSystemGroupColor:
                    case ObjectType.ProjectFolder:
                    case ObjectType.DeviceGroup:
                    case ObjectType.EmitterChannelConfigurationProperties:
                    case ObjectType.AreaOverrideParamater:
                    case ObjectType.DomainModeOverrideParameter:
                    case ObjectType.TimeClockModeOverrideParameter:
                    case ObjectType.OccupiedActionModel:
                    case ObjectType.Season:
                    case ObjectType.ModeAssignment:
                    case ObjectType.OverrideParameter:
                    case ObjectType.UserPreference:
                    case ObjectType.UserPreferenceAssociation:
                    case ObjectType.ReportTemplate:
                    case ObjectType.InformationPage:
                    case ObjectType.SensorMode:
                    case ObjectType.SensorModeManager:
                    case ObjectType.TimeclockAssignableObjectAssociation:
                    case ObjectType.TimeClockEventModeAssociation:
                    case ObjectType.ConditionalState:
                    case ObjectType.IntegrationCommandArgument:
                    case ObjectType.HyperionSettings:
                    case ObjectType.LelmProcessor:
                    case ObjectType.LelmDimmerCoupling:
                    case ObjectType.LelmSwitchGroup:
                    case ObjectType.LelmSwitchLeg:
                    case ObjectType.LoadGroup:
                    case ObjectType.UnknownDomainObject:
                    case ObjectType.UnknownObject:
                        break;

                    case ObjectType.SystemDatePreferences:
                    case ObjectType.Area_MultiSuite:
                    case ObjectType.Area_MultiSuite_RoomTemplate_ForInteractionCache:
                    case ObjectType.Area_MultiSuite_RoomTemplate:
                        break;   // They are loaded by the sqldatacache. They don't actually need to be in the ids or database3.

                    default:
                        OnStatusUpdate(languageManager.GetString(I18NStringKey.LOADING_OBJ_TYPE, new object[] { objecType.ToString() }));
                        CacheLoader.CacheLoader.GetAllObjectsOfType(objecType);
                        break;
                }
            }
        }

        /// <summary>
        /// Each item is removed from the cache, given a fresh id without MarkNew, and then deleted.
        /// </summary>
        private static void MarkChildObjectsAsDeleted(Project project, Domain domain, Area rootArea)
        {
            if (project.EmailServerSettings != null)
            {
                Cache.GetCache().Remove(project.EmailServerSettings);
                SetObjectId(project.EmailServerSettings, IdFetcher.GetFetcher().NextId(), false);
                project.EmailServerSettings.Delete(false);
            }
            MarkDomainModesAsDeleted(domain);
            if (rootArea.SceneController != null)
            {
                Cache.GetCache().Remove(rootArea.SceneController);
                SetObjectId(rootArea.SceneController, IdFetcher.GetFetcher().NextId(), false);
                rootArea.SceneController.Delete(true);
            }

            DeleteAllItemsFrom(new List<DaylightingRegion>(rootArea.GetDaylightingRegions()));
            DeleteAllItemsFrom(new List<DaylightingSetPointLevelAssignment>(rootArea.GetChildDaylightingSetPointLevelAssignments()));

            MarkAreaModesAndTheirChildAssnmtsDeleted(rootArea);

            MarkSeasonsDeleted(domain);
            MarkLoadTypesDeleted(project);
            MarkDeviceFirmwareUpdateScheduledDeleted(domain);

            MarkProcessorSystemDeleted(domain);
        }

        private static void MarkProcessorSystemDeleted(Domain domain)
        {
            DeleteAllItemsFrom(domain.GetChildProcessorSystems().ToList());
        }

        private static void MarkDeviceFirmwareUpdateScheduledDeleted(Domain domain)
        {
            if (domain.DeviceFirmwareUpdateSchedule != null)
            {
                Cache.GetCache().Remove(domain.DeviceFirmwareUpdateSchedule);
                SetObjectId(domain.DeviceFirmwareUpdateSchedule, IdFetcher.GetFetcher().NextId(), false);
                domain.DeviceFirmwareUpdateSchedule.Delete(false);
            }
        }

        private static void MarkLoadTypesDeleted(Project project)
        {
            DeleteAllItemsFrom(new List<LoadTypeValues>(project.GetChildLoadTypeValues()));
        }

        private static void SetObjectIdsForFaceplateSystemGroupColor(Project project)
        {
            foreach (FaceplateSystemGroupColor obj in new List<FaceplateSystemGroupColor>(project.GetChildFacePlateSystemGroupColors()))
            {
                SetObjectId(obj, IdFetcher.GetFetcher().NextId(), false);
            }
        }

        private static void MarkFaceplateSystemGroupsDeleted(Project project)
        {
            foreach (FaceplateSystemGroupColor obj in new List<FaceplateSystemGroupColor>(project.GetChildFacePlateSystemGroupColors()))
            {
                obj.MarkOld();
            }
        }

        private static void MarkAreaModesAndTheirChildAssnmtsDeleted(Area rootArea)
        {
            // The loops run backwards because each delete shrinks the collection being indexed.
            for (int i = rootArea.GetAreaModes().Count - 1; i >= 0; i--)
            {
                AreaMode areaMode = rootArea.GetAreaModes()[i];

                if (areaMode.GetModeAssignments().Count > 0)
                {
                    for (int j = areaMode.GetModeAssignments().Count - 1; j >= 0; j--)
                    {
                        areaMode.GetModeAssignments()[j].Delete(true);
                    }
                }

                if (areaMode.ChildOverrideParameters.Count > 0)
                {
                    for (int j = areaMode.ChildOverrideParameters.Count - 1; j >= 0; j--)
                    {
                        areaMode.ChildOverrideParameters.Delete(j);
                    }
                }

                Cache.GetCache().Remove(areaMode);
                SetObjectId(areaMode, IdFetcher.GetFetcher().NextId(), false);

                areaMode.Delete(true);
            }
        }

        private static void MarkDomainModesAsDeleted(Domain domain)
        {
            // All modes leave the cache first; each is then deleted, walking backwards, after its
            // override parameters.
            foreach (DomainMode domainMode in domain.GetChildDomainModes())
            {
                Cache.GetCache().Remove(domainMode);
            }
            for (int i = domain.GetChildDomainModes().Count - 1; i >= 0; i--)
            {
                DomainMode domainMode = domain.GetChildDomainModes()[i];

                if (domainMode.ChildOverrideParameters.Count > 0)
                {
                    for (int j = domainMode.ChildOverrideParameters.Count - 1; j >= 0; j--)
                    {
                        domainMode.ChildOverrideParameters.Delete(j);
                    }
                }

                SetObjectId(domainMode, IdFetcher.GetFetcher().NextId(), false);

                domainMode.Delete(true);
            }
        }

        private static void MarkSeasonsDeleted(Domain domain)
        {
            foreach (TimeClock timeClock in domain.GetChildTimeclocks())
            {
                DeleteAllItemsFrom(new List<Season>(timeClock.GetChildSeasons()));
            }
        }

        /// <summary>
        /// Deletes B's modes, puts A's four modes into the domain's list, and marks the domain old
        /// again when only that change made it dirty.
        /// </summary>
        private static void MarkTimeclockModesDeleted(Domain domain)
        {
            bool wasDirty = domain.IsDirty;
            DeleteAllItemsFrom(new List<TimeClockMode>(domain.GetChildTimeClockModes()));
            //Since this is an included item it cannot be deleted using Remove and Delete methods and the associated business rules can't be satisfied thereby.
            ReplenishChildTimeclockModeListOfDomain(domain);

            //Since ReplenishChildTimeclockModeListOfDomain method affects how the saved file is interpreted, we need to save it as old so that the MergedFile.Dat is usable.
            if (false == wasDirty && domain.IsDirty)
            {
                domain.MarkOld();
            }
        }


        /// <summary>
        /// Inserts A's Holiday, Standby, Closed and TimeClockOpen modes at positions 0 to 3 through
        /// the list's non-public InsertItem. TimeclockModes must hold all four types, or the
        /// indexer throws.
        /// </summary>
        private static void ReplenishChildTimeclockModeListOfDomain(Domain domain)
        {
            Type t = typeof(TimeClockModeList);

            TimeClockModeList list = (TimeClockModeList)typeof(Domain).GetField("childTimeClockModes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(domain);

            MethodInfo method = t.GetMethod("InsertItem", BindingFlags.Instance | BindingFlags.NonPublic);
            method.Invoke(list, new object[] { 0, TimeclockModes[TimeClockModeType.Holiday] });
            method.Invoke(list, new object[] { 1, TimeclockModes[TimeClockModeType.Standby] });
            method.Invoke(list, new object[] { 2, TimeclockModes[TimeClockModeType.Closed] });
            method.Invoke(list, new object[] { 3, TimeclockModes[TimeClockModeType.TimeClockOpen] });
        }

        static private void MarkSystemTimeClockAsDeleted()
        {
            // Removes every system timeclock from the cache, then walks backwards to renumber and
            // delete each one.
            List<IDomainObject> timeClockList = Cache.GetCache().GetAll(ObjectType.TimeClock);
            List<IDomainObject> tempList = new List<IDomainObject>();
            tempList.AddRange(timeClockList);
            foreach (IDomainObject domObj in tempList)
            {
                if ((domObj as TimeClock).IsSystemTimeclock)
                {
                    Cache.GetCache().Remove(domObj);
                }
            }
            for (int i = timeClockList.Count - 1; i >= 0; i--)
            {
                TimeClock domObj = tempList[i] as TimeClock;
                if (domObj.IsSystemTimeclock)
                {
                    SetObjectId(tempList[i] as DomainObjectBase, IdFetcher.GetFetcher().NextId(), false);
                    domObj.Delete(true);
                }
            }
        }

        /// <summary>
        /// Every item leaves the cache before any is renumbered; deletion then runs backwards over
        /// the list.
        /// </summary>
        private static void DeleteAllItemsFrom<T>(List<T> list) where T : DomainObjectBase
        {
            foreach (T item in list)
            {
                Cache.GetCache().Remove(item);
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                SetObjectId(list[i], IdFetcher.GetFetcher().NextId(), false);
                list[i].Delete(true);
            }
        }

        private static void OnStatusUpdate(string message)
        {
            // When no handler is attached, the message is dropped.
            if (StatusUpdateEvent != null)
            {
                StatusUpdateEvent(message);
            }
        }

        private static void SetNextSortOrder(ObjectType objectType, int nextSortOrderValue)
        {
            // Inserts the value for the type, or overwrites it if the type already has one.
            if (NextSortOrderDictionary.ContainsKey(objectType))
            {
                NextSortOrderDictionary[objectType] = nextSortOrderValue;
            }
            else
            {
                NextSortOrderDictionary.Add(objectType, nextSortOrderValue);
            }
        }

        /// <summary>
        /// Captures the integration id first, because the manager finds it by the object before the
        /// id changes, and the code expects a value to be present. Dictionary.Add throws if the
        /// same object is captured twice in a run. The id is then written, MarkNew is invoked
        /// unless the object is deleted, and the object is added to the cache under its new id.
        /// </summary>
        private static void SetObjectId(DomainObjectBase domainObjectBase, uint newId, bool markNew)
        {
            DomainControlBase domainControlBase = domainObjectBase as DomainControlBase;
            if (null != domainControlBase && domainControlBase.HasIntegrationId)
            {
                Instance.integrationIdDictionary.Add(domainControlBase, IntegrationIdManager.GetManager().GetIntegrationId(domainControlBase).Value);
            }
            IdFieldInfo.SetValue(domainObjectBase, newId); //too many structures are dependent on ids so rather than dealing with all the structures, it is easier to just change them here

            if (markNew && !domainObjectBase.IsDeleted) //In cases where markNew has to be called even though the object's been marked deleted e.g. processorSystem
            {
                MarkNewMethodInfo.Invoke(domainObjectBase, null);
            }

            Cache.GetCache().Add(domainObjectBase); //also need to add the domain object back into the cache after it has been changed (since the hashing is dependent on id)
        }

        /// <summary>
        /// B's items are numbered after A's. Example: if A's highest fixture sort order is 7, B's
        /// fixtures become 8, 9 and 10 in their current order.
        /// </summary>
        private static void UpdateSortOrderForChildCollections(Project project, Domain domain, Area rootArea)
        {
            UpdateSortOrderForAllItemsInCollection(project.GetFixtures(), GetNextSortOrderFromDictionary(ObjectType.Fixture));
            UpdateSortOrderForAllItemsInCollection(domain.GetChildOccupancyGroups(), GetNextSortOrderFromDictionary(ObjectType.OccupancyGroup));
            UpdateSortOrderForAllItemsInCollection(domain.GetLinks(), GetNextSortOrderFromDictionary(ObjectType.Link));
            UpdateSortOrderForAllItemsInCollection(domain.GetChildDaylightingGroups(), GetNextSortOrderFromDictionary(ObjectType.DaylightingGroup));
            UpdateSortOrderForAllItemsInCollection(domain.GetChildIRControlGroups(), GetNextSortOrderFromDictionary(ObjectType.IRControlGroup));
            UpdateSortOrderForAllItemsInCollection(domain.GetGlobalPresets(), GetNextSortOrderFromDictionary(ObjectType.Preset));
            UpdateSortOrderForAllItemsInCollection(domain.GetChildProcessorSystems(), GetNextSortOrderFromDictionary(ObjectType.ProcessorSystem));
            UpdateSortOrderForAllItemsInCollection(domain.GetChildTimeclocks(), GetNextSortOrderFromDictionary(ObjectType.TimeClock));
            UpdateSortOrderForAllItemsInCollection(domain.GetGlobalProgrammingModels(), GetNextSortOrderFromDictionary(ObjectType.ProgrammingModel));
            UpdateSortOrderForAllItemsInCollection(domain.GetChildSequences(), GetNextSortOrderFromDictionary(ObjectType.Sequence));

            UpdateSortOrderForAllItemsInCollection(rootArea.GetAreas(), GetNextSortOrderFromDictionary(ObjectType.Area));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetZones(), GetNextSortOrderFromDictionary(ObjectType.Zone));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetControlStations(), GetNextSortOrderFromDictionary(ObjectType.ControlStation));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetSensors(), GetNextSortOrderFromDictionary(ObjectType.Sensor));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetEnclosures(), GetNextSortOrderFromDictionary(ObjectType.Enclosure));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetSwitchLegs(), GetNextSortOrderFromDictionary(ObjectType.SwitchLeg));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetDaylightingRegions(), GetNextSortOrderFromDictionary(ObjectType.DaylightingRegion));
            UpdateSortOrderForAllItemsInCollection(rootArea.GetPartitionWalls(), GetNextSortOrderFromDictionary(ObjectType.PartitionWall));

            UpdateSortOrderForAllItemsInCollection(project.GetSystemUsers(), GetNextSortOrderFromDictionary(ObjectType.SystemUser));
        }

        private static void UpdateSortOrderForAllItemsInCollection<T>(ReadOnlyCollection<T> readOnlyCollection, int newValue) where T : DomainObjectBase
        {
            OnStatusUpdate(languageManager.GetString(I18NStringKey.GETTING_NEXT_SORTORDER_FOR_COL_TYPE, new object[] { typeof(T).ToString() }));
            // Numbers the items consecutively from newValue, in collection order.
            foreach (DomainObjectBase domainObjectBase in readOnlyCollection)
            {
                domainObjectBase.SortOrder = newValue++;
            }
        }

        private static void BuildBACnetIdDictionary()
        {
            // Looks each managed object up in the cache by its type and B's load-time id, and
            // records its BACnet id.
            foreach (KeyValuePair<uint, ObjectType> pair in BACNetIdManager.GetManager().GetDomainObjectList())
            {
                IBACNetAssignableObject obj = (IBACNetAssignableObject)Cache.GetCache().Get(pair.Value, pair.Key);
                Instance.bacNetIdDictionary.Add(obj, BACNetIdManager.GetManager().GetBACNetId(obj).Value);
            }
        }

        /// <summary>
        /// Resets the manager and adds back the captured id of each non-deleted object of the
        /// listed types; other types are dropped. A refused id throws, except that a system
        /// timeclock, or an event of one, loses its BACnet id instead.
        /// </summary>
        private static void MergeBACNetIds()
        {
            BACNetIdManager.GetManager().Reset();
            BACNetIdManager.GetManager().BeginEdit();
            foreach (KeyValuePair<IBACNetAssignableObject, uint> pair in Instance.bacNetIdDictionary)
            {
                if (!((DomainObjectBase)pair.Key).IsDeleted)
                {
                    switch (pair.Key.ObjectType)
                    {
                        case ObjectType.Area:
                        case ObjectType.Load:
                        case ObjectType.Sensor:
                        case ObjectType.EmitterOutput:
                        case ObjectType.Processor:
                        case ObjectType.ProcessorSystem:
                        case ObjectType.Variable:
                        case ObjectType.VirtualDimmer:
                        case ObjectType.FacesPlateSwitchInterface:
                        case ObjectType.ButtonLED:
                        case ObjectType.AutoBACnetObject:
                            if (!BACNetIdManager.GetManager().AddBACNetId(pair.Key, pair.Value))
                            {
                                RaiseDuplicateBacnetIdException();
                            }
                            break;
                        case ObjectType.TimeClock: //timeclocks might already be being used.
                            if (!BACNetIdManager.GetManager().AddBACNetId(pair.Key, pair.Value))
                            {
                                TimeClock existingTimeClock = (TimeClock)pair.Key;

                                if (existingTimeClock.IsSystemTimeclock) //the existing timeclock in this case will always be the o ne from B since creationally this is the order in which we build the DLLs
                                {
                                    existingTimeClock.HasBACNetId = false;
                                }
                                else
                                {
                                    RaiseDuplicateBacnetIdException();
                                }
                            }
                            break;
                        case ObjectType.TimeClockEvent:
                            if (!BACNetIdManager.GetManager().AddBACNetId(pair.Key, pair.Value))
                            {
                                TimeClockEvent existingTimeClockEvent = (TimeClockEvent)pair.Key;
                                if ((existingTimeClockEvent.BelridorParent as TimeClock).IsSystemTimeclock)
                                {
                                    existingTimeClockEvent.HasBACNetId = false;
                                }
                                else
                                {
                                    RaiseDuplicateBacnetIdException();
                                }
                            }
                            break;
                    }
                }
            }
            BACNetIdManager.GetManager().EndEdit();
        }

        private static void RaiseDuplicateBacnetIdException()
        {
            throw new BelridorException("Found a duplicate BACnet id.\n Merge cannot succeed unless BACnet ids are unique across all the databases.\n Please fix the database and try merging again."); //these two lines of strings are too long to be added into the i18n mechanism.
        }

        private static void MergeIntegrationIds()
        {
            // Writes the summed GCU count to the first domain, resets the manager, and adds back
            // the id of each non-deleted object. A refused id on a third-party device clears its
            // flag; any other refused id throws.
            Project.Fetch().GetDomains()[0].GCUCount = Instance.cumulativeGCUCount;

            IntegrationIdManager.GetManager().Reset();
            IntegrationIdManager.GetManager().BeginEdit();
            foreach (KeyValuePair<DomainControlBase, uint> pair in Instance.integrationIdDictionary)
            {
                if (!pair.Key.IsDeleted && !IntegrationIdManager.GetManager().AddItegrationId(pair.Key, pair.Value))
                {
                    if (pair.Key.ObjectType == ObjectType.ThirdPartyDevice)
                    {
                        ClearHasIntegrationID(pair.Key);
                    }
                    else
                    {
                        throw new BelridorException("Found a duplicate RS-232/Ethernet integration id.\n Merge cannot succeed unless RS-232/Ethernet integration ids are unique across all the databases.\n Please fix the database and try merging again.");
                    }
                }
            }
            IntegrationIdManager.GetManager().EndEdit();

        }


        #endregion
    }
}

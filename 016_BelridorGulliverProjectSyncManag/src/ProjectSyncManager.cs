/*
 * Reads the homeowner edits recorded on a processor system and carries them into the project in
 * two phases, held by one shared manager instance. PopulateTweaksIfAvailable reads the
 * modification rows and PopulateTweaks splits them. ADD rows become SyncedObject values: each is
 * either checked against its current domain object and kept in SyncDataForTweakableObjects, or
 * handed to the mock object tree builder. EDIT and REMOVE rows become mock objects, which
 * CreateMockObjectTree arranges and validates into ProjectMockObjectsCollection and
 * ActivatableMockObjectsCollection. SyncTweaksWithProject writes the kept values and mock object
 * states into the domain objects, while SyncActivationTweaks and
 * SyncARDProgrammingModificationsToProject apply the activatable and keypad button parts. Progress
 * and failures go out through ProjectSyncStatusUpdate, and the presync collections stay on the
 * instance until the next populate or Cleanup, so populating must come before any sync call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects;
using SQLiteDBInfo = Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.SQLiteDataReaders;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// The Manager Class to act in case of any sync operation required
    /// </summary>
    [BelridorLogging]
    public class ProjectSyncManager : IDisposable
    {
        #region Private Properties

        /// <summary>
        /// Backing field for Instance. It is set on first access and reset to null by Cleanup, so
        /// the next access after a cleanup creates a new manager with empty collections.
        /// </summary>
        private static ProjectSyncManager instance;

        #endregion

        #region I18N string index
        // PRESYNC
        private const int projectPresyncStarted = 16373;

        /// <summary>
        /// These keys index the I18N string table. Each is cast to I18NStringKey and passed to
        /// BelridorI18NReader to log the start and end of a phase, and only that table gives the
        /// numbers meaning.
        /// </summary>
        private const int projectPresyncEnded = 16378;

        // SYNC
        private const int projectSyncStarted = 15304;

        private const int projectSyncCompleted = 15306;

        private const int beginProcessingCommands = 15309;

        private const int endProcessingCommands = 15310;

        /// <summary>
        /// The text for this key is formatted with the name of an AssignmentCommandType that
        /// neither the presync validation nor the sync step handles for the raise/lower option
        /// property.
        /// </summary>
        private const int invalidAssignmentCommandType = 15492;

        // LOGGING
        private const int loggingStringId = 15407;

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the ProjectSyncManager class.
        /// </summary>
        /// <value>The instance of the ProjectSyncManager class.</value>
        /// <returns>An instance of ProjectSyncManager</returns>
        public static ProjectSyncManager Instance
        {
            get
            {
                // The constructor runs only when the property is read while instance is null. That
                // happens on first use and again after Cleanup has cleared the field.
                if (instance == null)
                {
                    instance = new ProjectSyncManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets a collection of SyncData objects of tweakable objects retrieved during Pre-Sync operation.
        /// </summary>
        /// <value>The Collection of sync data from the pre-sync operation.</value>
        /// <returns>Collection of Sync Data</returns>
        public Collection<SyncedObject> SyncDataForTweakableObjects { get; private set; }

        /// <summary>
        /// Gets a collection of project mock objects retrieved during Pre-Sync operation.
        /// </summary>
        /// <value>The Collection of MockObject retrieved from the presync operation.</value>
        /// <returns>Collection of MockObject</returns>
        public List<MockObject> ProjectMockObjectsCollection { get; private set; }

        /// <summary>
        /// Gets a collection of activatable mock objects retrieved during Pre-Sync operation.
        /// </summary>
        /// <value>The collection of activatable mock objects.</value>
        /// <returns>Collection of activatable mock objects.</returns>
        public IList<ActivatableMockObject> ActivatableMockObjectsCollection { get; private set; }

        /// <summary>
        /// This property holds all activatable device objects which needs to be activated.
        /// </summary>
        public IList<IBleapActivatableObject> RecentlyActivatedDevices { get; private set; }

        /// <summary>
        /// This property holds all activatable CS Devices objects which needs to be activated.
        /// </summary>
        public IList<ControlStationDevice> RecentlyActivatedCSDevices { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the project has received prior attention from HomeOwner.
        /// </summary>
        /// <value>Returns the boolean value of Sync Confirmation Requirement.</value>
        /// <returns>True or False</returns>
        public bool IsSyncConfirmationRequired => SyncDataForTweakableObjects.Any() || ProjectMockObjectsCollection.Any();

        /// <summary>
        /// Gets an int which is the number of Tweaks which failed to Sync.
        /// </summary>
        /// <value>The number of failed tweaks.</value>
        /// <returns>Number of failed tweaks.</returns>
        public int FailedProgrammingTweaksCount { get; private set; }

        /// <summary>
        /// Gets an int which is the number of Tweaks which failed to Sync.
        /// </summary>
        /// <value>The number of failed tweaks.</value>
        /// <returns>Number of failed tweaks.</returns>
        public int FailedActivationTweaksCount { get; private set; }

        /// <summary>
        /// Gets an int which is the number of Objects which are not supported for sync.
        /// </summary>
        /// <value>The number of unsupported objects.</value>
        /// <returns>Number of unsupported objects</returns>
        public int UnsupportedObjectsCount { get; private set; }

        #endregion

        #region Members

        /// <summary>
        /// Represents the instance of Logger
        /// </summary>
        private static ILogger<ProjectSyncManager> Log => BelridorLogging<ProjectSyncManager>.Log;

        /// <summary>
        /// Set once by Dispose(bool). Later Dispose calls then do nothing, so the collections are
        /// cleared and nulled only once.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Literal to be used in logging
        /// </summary>
        private const string LogSeperator = ": ";

        #endregion

        #region Consturctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSyncManager"/> class
        /// Private Consturctor for singleton instance
        /// </summary>
        private ProjectSyncManager()
        {
            // The collections start empty rather than null, so IsSyncConfirmationRequired and the
            // Any checks in PopulateTweaks can run before any presync has filled them.
            ProjectMockObjectsCollection = new List<MockObject>();
            SyncDataForTweakableObjects = new Collection<SyncedObject>();
            ActivatableMockObjectsCollection = new List<ActivatableMockObject>();
            // RecentlyActivatedDevices is created once here and afterwards only cleared and
            // refilled by SyncActivatableMockObjects. A caller holding this list sees it change in
            // place from one activation run to the next.
            RecentlyActivatedDevices = new List<IBleapActivatableObject>();
        }

        #endregion

        /// <summary>
        /// Used to broadcast Status Updates during sync-time to interested UI and Non-UI components.
        /// </summary>
        public event EventHandler<ProjectSyncStatus> ProjectSyncStatusUpdate;

        /// <summary>
        /// Used to Raise Status Update event during sync-time to be consumed by interested UI and Non-UI components.
        /// </summary>
        /// <param name="status">The current status during the Sync operation.</param>
        private void RaiseStatusUpdateEvent(ProjectSyncStatus status)
        {
            // The null-conditional call makes raising with no subscribers a no-op. Handlers run
            // synchronously on whatever thread performs the populate or sync, and the caller
            // continues only after they return.
            ProjectSyncStatusUpdate?.Invoke(this, status);
        }

        /// <summary>
        /// Used to fetch and populate the last stored Tweaks/Changes made by HomeOwner if any.
        /// </summary>
        /// <param name="systemId">The system of the object being resynced.</param>
        public void PopulateTweaksIfAvailable(uint systemId)
        {
            // Passes null for the exclusion list, which the filter in the other overload treats as
            // keeping every object id.
            PopulateTweaksIfAvailable(systemId, null);
        }

        /// <summary>
        /// Used to fetch and populate the last stored Tweaks/Changes made by HomeOwner if any.
        /// </summary>
        /// <param name="systemId">The system of the object being resynced.</param>
        /// <param name="excludeObjectIds">Ids of the objects whose tweaks are ignored.</param>
        public void PopulateTweaksIfAvailable(uint systemId, IEnumerable<uint> excludeObjectIds)
        {
            // Every failure in reading or populating is caught below instead of thrown. The caller
            // learns of it only through the status event and the log.
            try
            {
                // Project Data Retrieval Started
                Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)projectPresyncStarted));
                // The reader gets the system id and the project's LastTweakTimestamp, which
                // SetLastTweakTimestamp keeps up to date. It is disposed at the end of this block,
                // so every use of its rows must happen inside it.
                using (var dbReader = new DatabaseModificationsSQLiteDataReader(systemId, Project.Fetch().LastTweakTimestamp))
                {
                    // This query is lazy: Any below runs it once, and PopulateTweaks runs it
                    // again, both while the reader is still open. With excludeObjectIds holding 7,
                    // a row for object 7 is dropped and a row for object 8 is kept. A null list
                    // keeps all rows.
                    var listOfProcessorDBDataForTweaks = dbReader.ProcessorDBDataCollection.OfType<DatabaseModificationsDBData>()
                                                                  .Where(m => excludeObjectIds == null || !excludeObjectIds.Contains(m.ObjectID));

                    // Fetch data from database if available
                    if (listOfProcessorDBDataForTweaks.Any())
                    {
                        // PopulateTweaks raises its own TweaksPopulated or NoTweaksFound event, so
                        // this branch raises nothing itself.
                        PopulateTweaks(listOfProcessorDBDataForTweaks);
                    }
                    else
                    {
                        // If no rows are left after the exclusion filter, this is treated the same
                        // as having no rows at all.
                        RaiseStatusUpdateEvent(ProjectSyncStatus.NoTweaksFound);
                    }
                }
            }
            catch (Exception ex)
            {
                // The status defaults to a populate error. Only a BelridorSQLiteException, raised
                // while reading, is reported as a database read error instead.
                var currentProjectSyncStatus = ProjectSyncStatus.ErrorInPopulatingObjects;

                if (ex is BelridorSQLiteException)
                {
                    currentProjectSyncStatus = ProjectSyncStatus.ErrorInReadingDatabase;
                }
                else
                {
                    // Only failures outside the database add to FailedProgrammingTweaksCount. They
                    // add the current sizes of ProjectMockObjectsCollection and
                    // SyncDataForTweakableObjects, whatever those hold when the exception is
                    // thrown.
                    this.UpdateInvalidTweaksCountForSyncingError();
                }

                this.RaiseStatusUpdateEvent(currentProjectSyncStatus);
                // The event is raised before the error is logged, so subscribers hear of the
                // failure first. The system id is the only context written with the exception.
                Log.LogError(ex, "System ID : {SystemId}", systemId);
            }
        }

        /// <summary>
        /// Checks for programming changes made by Pro user identifies duplicate programming.
        /// </summary>
        /// <param name="systemId"> System containing the levels to be synced.</param>
        /// <returns>True if duplicate syncable object is present.</returns>
        public bool IsDuplicateSyncableObject(uint systemId)
        {
            // Opens its own reader with the same arguments as PopulateTweaksIfAvailable, so it
            // sees the same rows, but it applies no exclusion list. Reader exceptions are not
            // caught here and reach the caller.
            bool duplicateObjExists = false;
            using (var dbReader = new DatabaseModificationsSQLiteDataReader(systemId, Project.Fetch().LastTweakTimestamp))
            {
                var dbModifications = dbReader.ProcessorDBDataCollection.OfType<DatabaseModificationsDBData>();                
                //Filter object types which are not to be checked for duplication                
                if(FeatureFlagType.AmbietiqTweakExport.IsFeatureFlagEnabled())
                {
                    // With the flag on, only rows whose ObjectType appears in the handler's type
                    // list are kept for both duplicate checks below. With the flag off, every row
                    // is checked.
                    dbModifications = dbModifications.Where(dbMod =>
                                                         ProcessorSyncingDuplicateObjectHandler.GetMockObjectTypesToFilterDuplicates().Contains(dbMod.ObjectType));  
                }                              
                //Check duplication on DB modifications before sync.
                duplicateObjExists = ProcessorSyncingDuplicateObjectHandler.DoesDuplicateObjectExistInDbModifications(dbModifications.Select(edit => (edit.ObjectType, edit.ObjectID)));
                // Check of duplication in GUI is carried out only if the duplicate objects are not already found as duplicate in DB modifications.

                if (!duplicateObjExists)
                {
                    // The GUI check runs only when the rows themselves held no duplicate. Either
                    // check returning true makes the method return true.
                    duplicateObjExists = this.IsDuplicateSyncableObjectInGui(dbModifications);
                }                
            }

            return duplicateObjExists;
        }

        /// <summary>
        /// Checks for programming changes which are made in GUI.
        /// </summary>
        /// <param name="databaseModifications"> DB modification objects.</param>
        /// <returns>True if duplicate syncable object is present in GUI.</returns>
        public bool IsDuplicateSyncableObjectInGui(IEnumerable<DatabaseModificationsDBData> databaseModifications)
        {
            // Returns false for an empty input or for one with no EDIT rows.
            bool duplicateObjExists = false;
            // Only EDIT rows are checked against the GUI; ADD and REMOVE rows are ignored here.
            // Count on the next line runs this lazy filter once for the log, and the loop runs it
            // again.
            var dbModifications = databaseModifications.Where(dbData => dbData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Update);
            Log.LogInformation("ProjectSyncManager | Started checking duplicate objects in GUI for {ObjectTweakCount} object tweaks", dbModifications.Count());
            foreach (var edit in dbModifications)
                {
                // The handler gets the pair in (ObjectID, ObjectType) order here. This is the
                // reverse of the (ObjectType, ObjectID) pairs given to the row-level check in
                // IsDuplicateSyncableObject.
                var tobeValidated = (edit.ObjectID, edit.ObjectType);
                duplicateObjExists = ProcessorSyncingDuplicateObjectHandler.DoesDuplicateObjectExistInGui(tobeValidated);
                if (duplicateObjExists)
                {
                    // Stops at the first duplicate; later rows are not checked.
                    break;
                }
            }

            Log.LogInformation("ProjectSyncManager | Completed checking duplicate objects in GUI");

            return duplicateObjExists;
        }

        #region Presync

        /// <summary>
        /// Used to process and populate all the edits made in the GUI as having its impact on the Processor
        /// </summary>
        /// <param name="databaseModifications">Collection of tweaks/changes made at DB level</param>
        internal void PopulateTweaks(IEnumerable<DatabaseModificationsDBData> databaseModifications)
        {
            // Only ADD rows become SyncedObject values. EDIT and REMOVE rows reach
            // CreateMockObjectsAndTree through the full databaseModifications passed further down.
            // ToList runs the filter once and allows the indexed loop below.
            var databaseModificationsDBDatas = databaseModifications.Where(dbData => dbData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Insert).ToList();
            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)beginProcessingCommands));
            // Holds values for objects that are built through the mock object tree instead of
            // being applied property by property. It lives only for this call and is handed to the
            // tree builder.
            var syncDataForBuildableObjects = new Collection<SyncedObject>();
            // Replaced on every populate, so values from an earlier presync are dropped before the
            // new rows are read.
            SyncDataForTweakableObjects = new Collection<SyncedObject>();
            ProjectMockObjectsCollection = new List<MockObject>();
            ActivatableMockObjectsCollection = new List<ActivatableMockObject>();
            for (int i = 0; i < databaseModificationsDBDatas.Count; i++)
            {
                var currentCommand = databaseModificationsDBDatas[i];
                // 1 - Validate object for sync support.
                var objectForSync = DomainObjectFactory.GetUnderlyingDomainObject(
                    currentCommand.ObjectType,
                    currentCommand.ObjectID);

                // A row whose domain object no longer exists is skipped with a log entry. None of
                // its properties are synced, and it is not counted in UnsupportedObjectsCount.
                if (objectForSync is null)
                {
                    Log.LogInformation("ObjectId:{ObjectId} of ObjectType {ObjectType} has been ignored from syncing as this Object is deleted from GUI or its corresponding Domain Object does not exist", currentCommand.ObjectID, currentCommand.ObjectType);
                    continue;
                }

                // 2- Populate property data for sync.
                foreach (var item in currentCommand.PropertyData)
                {
                    // Each PropertyData entry maps a configuration property number to its new
                    // value. A row with three entries therefore produces three SyncedObject values
                    // for the same object.
                    var propertyEnum = (ConfigurationPropertyNumberEnum)item.Key;
                    // For the properties they handle, the ValidateAndCheckIfSyncedObjectIsUpdated
                    // overloads later set OriginalValue from the current domain object and may
                    // convert UpdatedValue.
                    var syncData = new SyncedObject(
                                            currentCommand.ObjectID,
                                            propertyEnum,
                                            0,
                                            item.Value,
                                            currentCommand.ObjectType);

                    // Values for buildable objects go to the tree builder without validation here.
                    // These include time clock events, notification events and assignments of
                    // shared or global presets, plus activatable objects such as keypads and
                    // buttons. Every other value is validated now and kept only if it changed.
                    if (IsObjectBuildable(objectForSync) || IsActivatableObject(objectForSync.ObjectType))
                    {
                        // Buildable values are logged here, when collected, because only the
                        // tweakable path logs inside AddObjectToSyncDataForTweakableObjects.
                        Log.LogInformation("{SyncObjectDetails}", GetSyncedObjectLoggingDetails(syncData));
                        syncDataForBuildableObjects.Add(syncData);
                    }
                    else
                    {
                        AddObjectToSyncDataForTweakableObjects(syncData);
                    }
                }
            }

            // Receives every row, not just the ADD rows, together with the buildable values
            // gathered above. It fills ProjectMockObjectsCollection and
            // ActivatableMockObjectsCollection, which the status check below reads.
            CreateMockObjectsAndTree(databaseModifications, syncDataForBuildableObjects);

            // Project Data Retrieval Ended
            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)projectPresyncEnded));
            // A non-empty collection of any of the three kinds counts as found tweaks. This test
            // is wider than IsSyncConfirmationRequired, which ignores activatable mock objects.
            if (SyncDataForTweakableObjects.Any() || ProjectMockObjectsCollection.Any() || ActivatableMockObjectsCollection.Any())
            {
                // Notify UI of project data retrieval
                RaiseStatusUpdateEvent(ProjectSyncStatus.TweaksPopulated);
            }
            else
            {
                RaiseStatusUpdateEvent(ProjectSyncStatus.NoTweaksFound);
            }

            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)endProcessingCommands));
        }

        /// <summary>
        /// Creates the tree of mock objects based on modifications stored in the database.
        /// </summary>
        /// <param name="databaseModificationsDBDatas">The List of database modifications.</param>
        /// <param name="syncDataForBuildableObjects">The Collection of sync data for the objects which can be built.</param>
        private void CreateMockObjectsAndTree(IEnumerable<DatabaseModificationsDBData> databaseModificationsDBDatas, Collection<SyncedObject> syncDataForBuildableObjects)
        {
            // EDIT and REMOVE rows become mock objects; ADD rows were handled as SyncedObject
            // values by PopulateTweaks. This filter is lazy and runs once in the loop below.
            var modificationForSupportedActions = databaseModificationsDBDatas.Where(modificationsDBData =>
            modificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Update ||
            modificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Delete);

            // Mock objects grouped by their DomainObjectType, the shape MockObjectsTreeBuilder
            // takes. For example, two mocks of DomainObjectType ZONE and one of SCENE give two
            // keys: ZONE with two entries and SCENE with one.
            Dictionary<ObjectType, List<MockObject>> mockObjectsCollection = new Dictionary<ObjectType, List<MockObject>>();

            Log.LogInformation("Mock Object Creation Status Event - Beginning Mock Object Creation.");

            foreach (var databaseModificationsDBData in modificationForSupportedActions)
            {
                Log.LogInformation("Mock Object Creation Status Event - Creating {ObjectType} Mock Object with object id - {ObjectId}", databaseModificationsDBData.ObjectType, databaseModificationsDBData.ObjectID);
                var mockObject = default(MockObject);

                // A REMOVE row becomes an ATTRIBUTE mock object rather than a mock of the removed
                // object itself. The removed object's own id and type are passed where an EDIT row
                // passes its parent's.
                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Delete)
                {
                    // Create an attribute mock object.
                    mockObject = MockObjectFactory.CreateMockObject(
                        databaseModificationsDBData.ObjectID,
                        ObjectType.ATTRIBUTE,
                        databaseModificationsDBData.ObjectID,
                        databaseModificationsDBData.ObjectType);
                }
                else
                {
                    // Create respective mock objects.
                    mockObject = MockObjectFactory.CreateMockObject(
                        databaseModificationsDBData.ObjectID,
                        databaseModificationsDBData.ObjectType,
                        (uint)databaseModificationsDBData.ParentID,
                        databaseModificationsDBData.ParentType);

                    // Log a message if mock object is not supported for sync.
                    if (mockObject is null)
                    {
                        // Only the EDIT branch can reach this count. It is never reset in this
                        // class, so it grows across repeated populates on the same instance.
                        UnsupportedObjectsCount++;
                        Log.LogInformation("Object is not supported for syncing. ObjectId:{ObjectId}, ObjectType:{ObjectType}", databaseModificationsDBData.ObjectID, databaseModificationsDBData.ObjectType);
                        continue;
                    }
                }

                // Starts true for any non-null mock and is cleared by the catch below when a
                // property fails to apply. Only mocks that keep it true are grouped.
                bool isMockObjectCreated = mockObject != null;

                // Set property values.
                foreach (var item in databaseModificationsDBData.PropertyData)
                {
                    try
                    {
                        // Properties are applied in PropertyData order. The first one that throws
                        // abandons the rest and drops the whole mock object, so a partly filled
                        // mock never reaches the tree.
                        mockObject.SetProperty(item.Key, item.Value);
                    }
                    catch (Exception ex)
                    {
                        isMockObjectCreated = false;
                        Log.LogError(ex, "Exception occured while filling the property of mock object, ModificationsId:{ModificationsId}, ObjectId:{ObjectId}, ObjectType:{ObjectType}, PropertyNumber:{PropertyNumber}", databaseModificationsDBData.DatabaseModificationsID, databaseModificationsDBData.ObjectID, databaseModificationsDBData.ObjectType, item.Key);

                        // Exit the loop in case of exception in order to not process the remaining properties of the Mock Object.
                        break;
                    }
                }

                if (isMockObjectCreated)
                {
                    // Creates the group the first time a type is seen, then appends to it.
                    if (!mockObjectsCollection.ContainsKey(mockObject.DomainObjectType))
                    {
                        mockObjectsCollection.Add(mockObject.DomainObjectType, new List<MockObject>());
                    }

                    mockObjectsCollection[mockObject.DomainObjectType].Add(mockObject);
                }
            }

            // Create Mock Object Tree.
            this.CreateMockObjectTree(mockObjectsCollection, syncDataForBuildableObjects);
        }

        /// <summary>
        /// Used to create the tree of mock objects based on relationship between them which is derived from corresponding underlying domain objects.
        /// </summary>
        /// <param name="mockObjectsCollection">The List of Mockobjects to be validated.</param>
        /// <param name="syncDataForBuildableObjects">The Collection of Sync Data to populate the existing Mock Objects.</param>
        internal void CreateMockObjectTree(Dictionary<ObjectType, List<MockObject>> mockObjectsCollection, Collection<SyncedObject> syncDataForBuildableObjects)
        {
            // With neither mock objects nor buildable values there is nothing to build. In that
            // case both manager collections keep whatever they held before this call.
            if (mockObjectsCollection.Any() || syncDataForBuildableObjects.Any())
            {
                // Initialize Tree Builder
                MockObjectsTreeBuilder mockObjectsTreeBuilder = new MockObjectsTreeBuilder(mockObjectsCollection, syncDataForBuildableObjects);

                Log.LogInformation("Mock Object Creation Status Event - Ready to build the Mock Object tree structure.");
                // The builder links the grouped mock objects and the buildable values into a tree.
                // What it returns is then split by type into activatable mocks and all other
                // mocks.
                var treeOfMockObjects = mockObjectsTreeBuilder.BuildTreeFromMockObjects();
                ////First stored the activatable mocks in separate list.
                ActivatableMockObjectsCollection = treeOfMockObjects.OfType<ActivatableMockObject>().ToList();
                //// Take other mocks.
                ProjectMockObjectsCollection = treeOfMockObjects.Except(ActivatableMockObjectsCollection).ToList();
                // Validation runs before report data is prepared, so reports are built only for
                // the project mocks that survived it.
                ValidateMockObjects();
                Log.LogInformation("Homeowner Report Status Event - Preparing report information for all Mock Objects.");
                ProjectMockObjectsCollection.ForEach(mockObject => mockObject.PrepareDataForReports());
            }
        }

        /// <summary>
        /// Used to validate Mock Object tree and remove any child mock objects which are not valid.
        /// </summary>
        private void ValidateMockObjects()
        {
            Log.LogInformation("Mock Object Validation Status Event - Initiating Mock Object Validation Process.");
            // Each mock checks its children first, and only then is its own IsValid read. A mock
            // is removed according to the state ValidateChildObjects left it in.
            ProjectMockObjectsCollection.ForEach(mockObject => mockObject.ValidateChildObjects());
            ProjectMockObjectsCollection.RemoveAll(mockObject => !mockObject.IsValid);
            // Activatable mocks are checked with ValidateState instead of child validation, and
            // removed one by one below.
            ActivatableMockObjectsCollection.ForEach(mockObject => mockObject.ValidateState());
            // Iterates over a copy made by ToList because the loop removes from
            // ActivatableMockObjectsCollection itself. Removing from a List while enumerating that
            // same List throws InvalidOperationException.
            ActivatableMockObjectsCollection.ToList().ForEach(mockObject =>
            {
                //// Remove activatable objects from the manager's list which are not valid.
                if (!mockObject.IsValid)
                {
                    ActivatableMockObjectsCollection.Remove(mockObject);
                }
            });
        }

        /// <summary>
        /// This method takes the Synced Object as input and returns its corresponding Domain Object.
        /// </summary>
        /// <param name="syncedObject">Object which is being synced</param>
        /// <returns>Domain Object</returns>
        /// <exception cref="BelridorException">Thrown if the sync data doesn't map to a valid domain object</exception>
        public IDomainObject GetSyncedDomainObject(SyncedObject syncedObject)
        {
            // The cache is tried first, and a type-specific Fetch is used only on a miss. A miss
            // for a type not listed below, such as ZONE or LED, throws BelridorException.
            var domainObject = Cache.GetCache().Get(syncedObject.ObjectType, syncedObject.ObjectId);
            if (domainObject is null)
            {
                switch (syncedObject.ObjectType)
                {
                    case ObjectType.TimeClockEvent:
                        domainObject = TimeClockEvent.Fetch(syncedObject.ObjectId);
                        break;
                    case ObjectType.PresetAssignment:
                        domainObject = PresetAssignment.Fetch(syncedObject.ObjectId);
                        break;
                    case ObjectType.HvacDailySchedule:
                        domainObject = HvacDailySchedule.Fetch(syncedObject.ObjectId);
                        break;
                    case ObjectType.HvacScheduleEvent:
                        domainObject = HvacScheduleEvent.Fetch(syncedObject.ObjectId);
                        break;
                    case ObjectType.SwitchLeg:
                        domainObject = SwitchLeg.Fetch(syncedObject.ObjectId);
                        break;
                    default:
                        throw new BelridorException("Invalid Synced Object Type");
                }
            }

            return domainObject;
        }

        #endregion Presync

        #region Sync

        /// <summary>
        /// Used to sync the locally stored/available tweaks/changes into the Processor
        /// </summary>
        public void SyncTweaksWithProject(System.Windows.Threading.Dispatcher dispatcher = null)
        {
            // Value tweaks are applied first, then the mock object tree. The SyncCompleted event
            // and the version history record follow only if both finished without throwing.
            try
            {
                Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)projectSyncStarted));

                // Subscribers receive SyncingTweaks before any value is written to the project.
                RaiseStatusUpdateEvent(ProjectSyncStatus.SyncingTweaks);

                // Used to initiate value tweak sync
                Log.LogInformation("Project Sync Status Event - Initiating value tweaks sync.");
                // The dispatcher is optional and may be null. It is passed only to the overloads
                // that set names, load types and phase control through
                // UtilityFunctions.RunOnUIThread.
                this.SyncRetrievedTweaksToProject(dispatcher);

                // Used to initiate Object tweak sync
                Log.LogInformation("Project Sync Status Event - Initiating Object tweaks sync.");
                // Mock object states are applied only after every value tweak has run. Activatable
                // mocks are not part of this step.
                this.SyncRetrievedObjectTweaksToProject();

                // Raise notificaiton of Sync Operation completion
                this.RaiseStatusUpdateEvent(ProjectSyncStatus.SyncCompleted);

                Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)projectSyncCompleted));

                // Save project version to history
                VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.HomeownerTweaks);
            }
            catch (Exception ex)
            {
                // Every pending mock object and tweakable value is counted as failed, including
                // those applied before the exception. The error status is raised before logging,
                // so subscribers hear of it first.
                UpdateInvalidTweaksCountForSyncingError();
                RaiseStatusUpdateEvent(ProjectSyncStatus.ErrorInSyncingDatabase);
                Log.LogError(ex);
                // Only a DuplicateKeyInCacheException is rethrown after counting and reporting.
                // All other exceptions end here.
                if (ex is DuplicateKeyInCacheException)
                {
                    throw;
                }
            }
        }

        #endregion Sync

        #region Validate

        /// <summary>
        /// This method to validate the synced object. To see if the value has been changed and if the new value is valid
        /// This method will be usefull only if the parent object exist i.e. the object hierarchy will flow seemlessly with no breaks
        /// </summary>
        /// <param name="syncedObjectForValidation">The SyncedObject for validation</param>
        /// <param name="parentObject">The parent object of the property that is tweaked on the SyncedObject</param>
        /// <param name="propertyName">Property name to validate</param>
        /// <returns>True, if the value is valid AND the updated value is different from the previous. False otherwise</returns>
        private bool IsSyncedObjectValid(SyncedObject syncedObjectForValidation, ProjectDomainObjectBase parentObject, string propertyName)
        {
            // Validates the SyncedObject's own UpdatedValue. The other overload serves callers
            // that must validate a converted value instead, such as an enum or a single byte.
            return this.IsSyncedObjectValid(syncedObjectForValidation, parentObject, propertyName, syncedObjectForValidation.UpdatedValue);
        }

        /// <summary>
        /// This method to validate the synced object. To see if the value has been changed and if the new value is valid
        /// This method will be usefull only if the parent object exist i.e. the object hierarchy will flow seemlessly with no breaks
        /// </summary>
        /// <param name="syncedObjectForValidation">The SyncedObject for validation</param>
        /// <param name="parentObject">The parent object of the property that is tweaked on the SyncedObject</param>
        /// <param name="propertyName">Property name to validate</param>
        /// <param name="propertyValue">Property value to validate</param>
        /// <returns>True, if the value is valid AND the updated value is different from the previous. False otherwise</returns>
        private bool IsSyncedObjectValid(SyncedObject syncedObjectForValidation, ProjectDomainObjectBase parentObject, string propertyName, object propertyValue)
        {
            // Only PreValidationException is caught. Any other exception from the rules or the
            // name check propagates to the caller.
            bool isValid = false;

            try
            {
                // When the two values are not different, no rule runs and the value counts as
                // valid. The callers then drop it through their own converted equality checks.
                if (syncedObjectForValidation.UpdatedValue != syncedObjectForValidation.OriginalValue)
                {
                    // Asks the business rules whether propertyName on parentObject may take
                    // propertyValue. A rejection arrives as PreValidationException and leaves
                    // isValid false.
                    BusinessRuleManager.GetInstance().PreValidate(parentObject.GetType(), parentObject, propertyName, propertyValue);

                    // If this is the Name Property, additional validation is required.
                    if (syncedObjectForValidation.PropertyNumber == ConfigurationPropertyNumberEnum.Name)
                    {
                        // Names get a second check by NameValidationHelper on the value's string
                        // form, after the business rules have passed.
                        NameValidationHelper.ValidateName(propertyValue.ToString());
                    }
                }

                // Reached both when the checks passed and when nothing had changed.
                isValid = true;
            }
            catch (PreValidationException prevalidationException)
            {
                Log.LogError(prevalidationException, "{SyncObjectDetails}", GetSyncedObjectLoggingDetails(syncedObjectForValidation));
            }

            return isValid;
        }

        /// <summary>
        /// This method validates the Assignment Command Parameter Sync Data
        /// </summary>
        /// <param name="syncedObjectForValidation">The SyncedObject for validation</param>
        /// <param name="parentObject">Preset Assignment Object</param>
        /// <param name="parameterType">AssignmentCommandParamterType</param>
        /// <param name="parameterValue">Assignment Command Patameter value</param>
        /// <returns>True, if the value is valid AND the updated value is different from the previous. False otherwise</returns>
        private bool IsSyncedAssignmentCommandParameterValid(SyncedObject syncedObjectForValidation, PresetAssignment parentObject, AssignmentCommandParameterType parameterType, int parameterValue)
        {
            bool isValid = false;

            try
            {
                // Rules are skipped when either value is UNAFFECTED_LEVEL or when the two are
                // equal, and in all those cases the result is true. Only a change between two set
                // values builds a SetAssignmentCommandParameterCommand for pre-validation.
                if (!ReferenceInfoHelpers.UNAFFECTED_LEVEL.Equals(syncedObjectForValidation.UpdatedValue))
                {
                    if (!ReferenceInfoHelpers.UNAFFECTED_LEVEL.Equals(syncedObjectForValidation.OriginalValue) && syncedObjectForValidation.UpdatedValue != syncedObjectForValidation.OriginalValue)
                    {
                        // The command is built only for pre-validation. The value itself is
                        // written later by UpdateParameter in the preset overload of
                        // SyncTweakedData.
                        BusinessRuleManager.GetInstance().PreValidate(new SetAssignmentCommandParameterCommand<PresetAssignment>(parentObject.ChildAssignmentCommandParameterList, parameterType, parameterValue), parentObject);
                    }
                }

                isValid = true;
            }
            catch (PreValidationException prevalidationException)
            {
                Log.LogError(prevalidationException, "{SyncObjectDetails}", GetSyncedObjectLoggingDetails(syncedObjectForValidation));
            }

            return isValid;
        }

        /// <summary>
        /// This method is used to log a SyncedObject
        /// </summary>
        /// <param name="syncedObjectToLog">The SyncedObject to log</param>
        private string GetSyncedObjectLoggingDetails(SyncedObject syncedObjectToLog)
        {
        // This can be converted into string builder if requirement increases.
        var logMessage = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)loggingStringId, syncedObjectToLog.ObjectId, syncedObjectToLog.ObjectType.ToString(), syncedObjectToLog.PropertyNumber.ToString(), Convert.ToString(syncedObjectToLog.UpdatedValue));

            // The original value is appended only when it is not null. Convert.ToString also turns
            // a null UpdatedValue into an empty string instead of throwing.
            if (syncedObjectToLog.OriginalValue != null)
            {
                logMessage = $"{logMessage} | Original Value: {Convert.ToString(syncedObjectToLog.OriginalValue)}";
            }

            return logMessage;
        }

        /// <summary>
        /// Used to Add the synced Object to Manager's List for Tweakable Objects.
        /// </summary>
        /// <param name="presyncObject"> SyncObject to be validated and added to the collection</param>
        private void AddObjectToSyncDataForTweakableObjects(SyncedObject presyncObject)
        {
            // isValueAdded turns false when the matching overload finds the value unchanged, and
            // isInvalidObject marks a preset assignment with no AssignableObject. Types without a
            // case leave both flags at their starting values, so presyncObject.IsValid alone
            // decides for them.
            bool isValueAdded = true;
            bool isInvalidObject = false;

            switch (presyncObject.ObjectType)
            {
                case ObjectType.PresetAssignment:
                    PresetAssignment preset = PresetAssignment.Fetch(presyncObject.ObjectId);
                    // The preset overload reads AssignableObject.ControlType for the release time
                    // property, so an assignment without an assignable object is rejected before
                    // that overload is called.
                    if (preset.AssignableObject is not null)
                    {
                        // presyncObject is passed by ref, so the OriginalValue, UpdatedValue and
                        // IsValid set by the overload are what the final check and the log line
                        // below use.
                        isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, preset);
                    }
                    else
                    {
                        isInvalidObject = true;
                    }

                    break;
                case ObjectType.HvacDailySchedule:
                    var hvacDailySchedule = HvacDailySchedule.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, hvacDailySchedule);
                    break;
                case ObjectType.HvacScheduleEvent:
                    var hvacScheduleEventDO = HvacScheduleEvent.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, hvacScheduleEventDO);
                    break;
                case ObjectType.SwitchLeg:
                    var switchlegObject = SwitchLeg.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, switchlegObject);
                    break;
                // Zones, shade groups, scenes, control stations and areas all resolve to the
                // ProjectDomainObjectBase overload, which handles only the name property.
                case ObjectType.Zone:
                case ObjectType.ZONE_WRAPPED_MLP:
                    var zoneDO = Zone.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, zoneDO);
                    break;
                case ObjectType.ShadeGroup:
                    var shadeGroupDO = ShadeGroup.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, shadeGroupDO);
                    break;
                case ObjectType.Scene:
                    var sceneDO = Scene.FetchScene(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, sceneDO);
                    break;
                case ObjectType.ControlStation:
                    var controlStationDO = ControlStation.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, controlStationDO);
                    break;
                case ObjectType.Area:
                    var areaDO = Area.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, areaDO);
                    break;
                case ObjectType.Led:
                    var ledDO = Led.Fetch(presyncObject.ObjectId);
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, ledDO);
                    break;
            }

            // A value is stored only when its object is usable, its value changed and it passed
            // validation. Every value is logged either way, so the log also shows dropped values.
            if (!isInvalidObject && isValueAdded && presyncObject.IsValid)
            {
                SyncDataForTweakableObjects.Add(presyncObject);
            }

            Log.LogInformation("{SyncObjectDetails}", GetSyncedObjectLoggingDetails(presyncObject));
        }

        /// <summary>
        /// This method validates the updated values of Preset objects
        /// </summary>
        /// <param name="presyncObject">Sync Object to be validated</param>
        /// <param name="presetAssignmentObject">Preset object</param>
        /// <returns>True if the value os updated and the object is valid</returns>
        internal bool ValidateAndCheckIfSyncedObjectIsUpdated(ref SyncedObject presyncObject, PresetAssignment presetAssignmentObject)
        {
            // The outer switch picks the property. Properties not handled here return true without
            // setting OriginalValue or IsValid.
            bool isValueAdded = true;

            AssignmentCommandParameter assignmentCommandParameterObject;

            switch (presyncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_RAISE_LOWER_OPTION:
                    // UpdatedValue is converted to ushort up front. Convert throws
                    // OverflowException for values outside 0 to 65535, and that exception
                    // propagates out of presync.
                    var presyncObjUpdatedValueInInt = Convert.ToUInt16(presyncObject.UpdatedValue);
                    switch (presetAssignmentObject.AssignmentCommandType)
                    {
                        case AssignmentCommandType.RaiseLowerStartStop:
                            assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.RaiseLowerProcessorSteps);
                            if (assignmentCommandParameterObject != null)
                            {
                                // The raise/lower step parameter gives the current value. The new
                                // value is kept as a plain int and validated as given, with no
                                // level conversion.
                                presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue;
                                presyncObject.UpdatedValue = Convert.ToInt32(presyncObject.UpdatedValue);
                                presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, Convert.ToInt32(presyncObject.UpdatedValue));
                            }
                            else
                            {
                                presyncObject.IsValid = false;
                            }

                            break;
                        case AssignmentCommandType.SetDimLevelWithTimeSeconds:
                            assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.DimLevelProcessorSteps);
                            if (assignmentCommandParameterObject != null)
                            {
                                presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue;
                                // UNAFFECTED_LEVEL passes through unchanged; any other value is
                                // turned into a level by GetProcessorLevelAsDouble.
                                if (!ReferenceInfoHelpers.UNAFFECTED_LEVEL.Equals(presyncObjUpdatedValueInInt))
                                {
                                    var dimLevel = Infrastructure.DomainObjectFramework.Compiler.Utilities.GetProcessorLevelAsDouble(presyncObjUpdatedValueInInt);

                                    presyncObject.UpdatedValue = ((int)dimLevel.Value) > 100 ? 100 : (int)dimLevel.Value;
                                }

                                // Validation gets the converted value, while OriginalValue stays
                                // the raw parameter from the assignment. The equality test after
                                // this switch compares the two as ints.
                                presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, Convert.ToInt32(presyncObject.UpdatedValue));
                            }
                            else
                            {
                                presyncObject.IsValid = false;
                            }

                            break;
                        case AssignmentCommandType.SetDimLevelWithFadeTime:
                            // Handled the same way as the timed dim level, but read from the fade
                            // time step parameter.
                            assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.DimLevelWithFadeTimeProcessorSteps);
                            if (assignmentCommandParameterObject != null)
                            {
                                presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue;
                                if (!ReferenceInfoHelpers.UNAFFECTED_LEVEL.Equals(presyncObjUpdatedValueInInt))
                                {
                                    var dimLevel = Infrastructure.DomainObjectFramework.Compiler.Utilities.GetProcessorLevelAsDouble(presyncObjUpdatedValueInInt);
                                    presyncObject.UpdatedValue = ((int)dimLevel.Value) > 100 ? 100 : (int)dimLevel.Value;
                                }

                                presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, Convert.ToInt32(presyncObject.UpdatedValue));
                            }
                            else
                            {
                                presyncObject.IsValid = false;
                            }

                            break;
                        case AssignmentCommandType.ReportableSceneNumber:
                            assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.ReportableSceneNumberProcessorSteps);
                            if (assignmentCommandParameterObject != null)
                            {
                                presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue;
                                if (!ReferenceInfoHelpers.UNAFFECTED_LEVEL.Equals(presyncObjUpdatedValueInInt))
                                {
                                    // Scene numbers keep the converted value, truncated toward
                                    // zero by the int cast, with no further mapping.
                                    presyncObject.UpdatedValue = (int)Infrastructure.DomainObjectFramework.Compiler.Utilities.GetProcessorLevelAsDouble(presyncObjUpdatedValueInInt).Value;
                                }

                                presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, Convert.ToInt32(presyncObject.UpdatedValue));
                            }
                            else
                            {
                                presyncObject.IsValid = false;
                            }

                            break;
                        case AssignmentCommandType.TriggerScene:
                        case AssignmentCommandType.TriggerPresetWithFade:
                            // Scene triggers and preset-with-fade both read the preset step
                            // parameter, and SyncTweakedData later writes to the same parameter.
                            assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.PresetProcessorSteps);
                            if (assignmentCommandParameterObject != null)
                            {
                                presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue;
                                if (!ReferenceInfoHelpers.UNAFFECTED_LEVEL.Equals(presyncObjUpdatedValueInInt))
                                {
                                    presyncObject.UpdatedValue = (int)Infrastructure.DomainObjectFramework.Compiler.Utilities.GetProcessorLevelAsDouble(presyncObjUpdatedValueInInt).Value;
                                }

                                presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, Convert.ToInt32(presyncObject.UpdatedValue));
                            }
                            else
                            {
                                presyncObject.IsValid = false;
                            }

                            break;
                        case AssignmentCommandType.NoCommand:
                            // A NoAction assignment has no parameter to read, so OriginalValue is
                            // set to UNAFFECTED_LEVEL. The new value is converted without the
                            // UNAFFECTED_LEVEL check used above, and IsValid is left as it was. At
                            // sync time, SyncTweakedData switches such an assignment to
                            // TriggerPresetWithFade.
                            presyncObject.OriginalValue = ReferenceInfoHelpers.UNAFFECTED_LEVEL;
                            presyncObject.UpdatedValue = (int)Infrastructure.DomainObjectFramework.Compiler.Utilities.GetProcessorLevelAsDouble(Convert.ToUInt16(presyncObject.UpdatedValue)).Value;
                            break;
                        default:
                            // Unhandled command types are only logged. OriginalValue and IsValid
                            // stay as they were, and the comparison below still runs.
                            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)invalidAssignmentCommandType, presetAssignmentObject.AssignmentCommandType.ToString()));
                            break;
                    }

                    // Comparing as Int32 makes a boxed ushort and a boxed int holding the same
                    // number count as equal. An unchanged value is dropped even when it is valid.
                    if (Convert.ToInt32(presyncObject.OriginalValue).Equals(Convert.ToInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }
                    break;
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_RAISE_LOWER_RATE:
                    // When the command type does not support fade, the rate is set to zero and
                    // never stored.
                    if (!presetAssignmentObject.AssignmentCommandType.IsFadeSupported())
                    {
                        presyncObject.UpdatedValue = 0;
                        isValueAdded = false;
                        break;
                    }

                    presyncObjUpdatedValueInInt = Convert.ToUInt16(presyncObject.UpdatedValue);

                    // Convert the level to Processor level for sync.
                    if (presyncObjUpdatedValueInInt != ReferenceInfoHelpers.UNAFFECTED_LEVEL)
                    {
                        // Integer division by 4: a raw 10 becomes 2 and a raw 3 becomes 0.
                        presyncObject.UpdatedValue = presyncObjUpdatedValueInInt / 4;
                    }

                    // An unaffected assignment has no rate parameter. For it, OriginalValue
                    // becomes UNAFFECTED_LEVEL and IsValid keeps its prior value.
                    if (!presetAssignmentObject.IsUnaffected())
                    {
                        // Get Assignment Command Parameter to validate and check if sync is required.
                        assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.RaiseLowerRate);
                        if (assignmentCommandParameterObject != null)
                        {
                            // Convert the level back to the processor level.
                            presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue / 4;
                            // The parameter is divided by 4 the same way above, so both sides are
                            // compared in the same unit. Validation is given the raw value times
                            // 4, so a raw 10 is checked as 40.
                            presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, presyncObjUpdatedValueInInt * 4);
                        }
                        else
                        {
                            presyncObject.IsValid = false;
                        }
                    }
                    else
                    {
                        presyncObject.OriginalValue = ReferenceInfoHelpers.UNAFFECTED_LEVEL;
                    }

                    // With the parameter at 9, OriginalValue becomes 2. A raw update of 8 to 11
                    // also becomes 2, so it is dropped as unchanged.
                    if (Convert.ToInt32(presyncObject.OriginalValue).Equals(Convert.ToInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }
                    break;
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_IR_TRANSMIT_TIME_IN_0_25_SECONDS_INCREMENTS:
                    // Checks delay support on the assignable object's control type.
                    // AddObjectToSyncDataForTweakableObjects has already ensured that
                    // AssignableObject is set.
                    if (!presetAssignmentObject.AssignableObject.ControlType.DoesSupportDelay())
                    {
                        presyncObject.UpdatedValue = 0;
                        isValueAdded = false;
                        break;
                    }

                    presyncObjUpdatedValueInInt = Convert.ToUInt16(presyncObject.UpdatedValue);

                    // Convert the level to Processor level for sync.
                    if (presyncObjUpdatedValueInInt != ReferenceInfoHelpers.UNAFFECTED_LEVEL)
                    {
                        // Same quarter division as for the rate: a raw 12 becomes 3.
                        presyncObject.UpdatedValue = presyncObjUpdatedValueInInt / 4;
                    }

                    // The rate case asks IsUnaffected, but this branch checks whether
                    // AssignmentCommandType is NoAction.
                    if (presetAssignmentObject.AssignmentCommandType != AssignmentCommandType.NoCommand)
                    {
                        // Get Assignment Command Parameter to validate and check if sync is required.
                        assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(AssignmentCommandParameterType.TimeToRelease);
                        if (assignmentCommandParameterObject != null)
                        {
                            // Convert the level back to the processor level.
                            presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue / 4;
                            presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, presyncObjUpdatedValueInInt * 4);
                        }
                        else
                        {
                            presyncObject.IsValid = false;
                        }
                    }
                    else
                    {
                        presyncObject.OriginalValue = ReferenceInfoHelpers.UNAFFECTED_LEVEL;
                    }

                    if (Convert.ToInt32(presyncObject.OriginalValue).Equals(Convert.ToInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }
                    break;
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_TARGET_INTENSITY_IN_PROCESSOR_STEPS:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_TIME_SECONDS_TO_TARGET_INTENSITY:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_TARGET_TEMP_DEGREEC:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LIGHTSENSOR_CALIBRATION_POINT_LUX:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LUX_DEADBAND:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LUX_INTEGRAL_GAIN:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LED_OFF_DELAY_MINUTES:
                    // These seven properties map one to one onto parameter types through
                    // GetAssignmentCommandParameterType, and their values are compared without
                    // conversion.
                    assignmentCommandParameterObject = presetAssignmentObject.GetAssignmentCommandParameter(this.GetAssignmentCommandParameterType(presyncObject.PropertyNumber));

                    if (assignmentCommandParameterObject != null)
                    {
                        presyncObject.OriginalValue = assignmentCommandParameterObject.ParameterValue;
                        presyncObject.IsValid = this.IsSyncedAssignmentCommandParameterValid(presyncObject, presetAssignmentObject, assignmentCommandParameterObject.ParameterType, Convert.ToInt32(presyncObject.UpdatedValue));
                    }
                    else
                    {
                        presyncObject.IsValid = false;
                    }

                    if (Convert.ToInt32(presyncObject.OriginalValue).Equals(Convert.ToInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }
                    break;
            }

            return isValueAdded;
        }

        /// <summary>
        /// This method validates the updated values of Hvac Daily Schedule objects
        /// </summary>
        /// <param name="presyncObject">Sync Object to be validated</param>
        /// <param name="hvacDailyScheduleObject">HvacDailySchedule object</param>
        /// <returns>True if the value os updated and the object is valid</returns>
        private bool ValidateAndCheckIfSyncedObjectIsUpdated(ref SyncedObject presyncObject, HvacDailySchedule hvacDailyScheduleObject)
        {
            var isValueAdded = true;

            switch (presyncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.Name:
                    // The name goes through the general overload, so it is normalized and
                    // name-validated like any other project object's name.
                    isValueAdded = this.ValidateAndCheckIfSyncedObjectIsUpdated(ref presyncObject, (ProjectDomainObjectBase)hvacDailyScheduleObject);
                    break;
                case ConfigurationPropertyNumberEnum.HvacDaysAssignedTo:
                    // DaysAssignedTo is read as a byte, and the update is turned into a
                    // DayOfWeekTypes value for validation. Equality is then tested on both as
                    // Int32.
                    presyncObject.OriginalValue = (byte)hvacDailyScheduleObject.DaysAssignedTo;
                    var dayOfWeek = (DayOfWeekTypes)Enum.ToObject(typeof(DayOfWeekTypes), presyncObject.UpdatedValue);
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, hvacDailyScheduleObject, "DaysAssignedTo", dayOfWeek);
                    if (Convert.ToInt32(presyncObject.OriginalValue).Equals(Convert.ToInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;
            }

            return isValueAdded;
        }

        /// <summary>
        /// This method validates the updated values of HVAC Schedule Event objects
        /// </summary>
        /// <param name="presyncObject">Sync Object to be validated</param>
        /// <param name="hvacScheduleEventObject">HvacScheduleEvent object</param>
        /// <returns>True if the value os updated and the object is valid</returns>
        private bool ValidateAndCheckIfSyncedObjectIsUpdated(ref SyncedObject presyncObject, HvacScheduleEvent hvacScheduleEventObject)
        {
            var isValueAdded = true;
            switch (presyncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.HvacScheduleEventTime:
                    // Event time is held as minutes since midnight: 6 hours 30 minutes gives an
                    // original value of 390.
                    presyncObject.OriginalValue = (ushort)((hvacScheduleEventObject.EventTimeHours * 60) + hvacScheduleEventObject.EventTimeMinutes);

                    var value = Convert.ToUInt16(presyncObject.UpdatedValue);
                    // Hours and minutes are split from the minute count and validated separately
                    // on their two properties. For 390 this gives 6 and 30, each taken as byte 0
                    // of BitConverter.GetBytes, which is the low byte on a little-endian machine.
                    var hours = BitConverter.GetBytes(value / 60);
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, hvacScheduleEventObject, "EventTimeHours", hours[0]);

                    var minutes = BitConverter.GetBytes(value % 60);
                    // &= keeps IsValid false when the hours failed, even if the minutes pass.
                    presyncObject.IsValid &= this.IsSyncedObjectValid(presyncObject, hvacScheduleEventObject, "EventTimeMinutes", minutes[0]);

                    // Compared as UInt16, so a stored 390 and an update of 390 count as unchanged
                    // whatever their boxed types.
                    if (Convert.ToUInt16(presyncObject.OriginalValue).Equals(Convert.ToUInt16(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;
                case ConfigurationPropertyNumberEnum.HvacEventEnabled:
                    presyncObject.OriginalValue = hvacScheduleEventObject.EventEnabled;
                    // Validated with the SyncedObject's own UpdatedValue, then compared as
                    // booleans, so an update of 1 against a current true counts as unchanged.
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, hvacScheduleEventObject, "EventEnabled");
                    if (Convert.ToBoolean(presyncObject.OriginalValue).Equals(Convert.ToBoolean(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;

                case ConfigurationPropertyNumberEnum.HvacHeatSetPoint:
                    presyncObject.OriginalValue = hvacScheduleEventObject.HeatSetPoint;
                    // Set points are compared as doubles, so 21 and 21.0 count as unchanged.
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, hvacScheduleEventObject, "HeatSetPoint", presyncObject.UpdatedValue);
                    if (Convert.ToDouble(presyncObject.OriginalValue).Equals(Convert.ToDouble(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;

                case ConfigurationPropertyNumberEnum.HvacCoolSetPoint:
                    presyncObject.OriginalValue = hvacScheduleEventObject.CoolSetPoint;
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, hvacScheduleEventObject, "CoolSetPoint", presyncObject.UpdatedValue);
                    // Same double comparison as the heat set point, against CoolSetPoint.
                    if (Convert.ToDouble(presyncObject.OriginalValue).Equals(Convert.ToDouble(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;
            }

            return isValueAdded;
        }

        /// <summary>
        /// This method validates the updated values of SwitchLeg objects
        /// </summary>
        /// <param name="presyncObject">Sync Object to be validated</param>
        /// <param name="switchlegObject">Switch Leg object</param>
        /// <returns>True if the value os updated and the object is valid</returns>
        private bool ValidateAndCheckIfSyncedObjectIsUpdated(ref SyncedObject presyncObject, SwitchLeg switchlegObject)
        {
            var isValueAdded = true;
            switch (presyncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_SWITCH_LEG_NUMBER:
                    // PROPERTYNUM_SWITCH_LEG_NUMBER is checked against HighEnd and the standalone
                    // number against LowEnd, both compared as UInt32.
                    presyncObject.OriginalValue = switchlegObject.HighEnd;
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, switchlegObject, "HighEnd");
                    if (Convert.ToUInt32(presyncObject.OriginalValue).Equals(Convert.ToUInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;

                case ConfigurationPropertyNumberEnum.PROPERTYNUM_STANDALONE_SWITCH_LEG_NUMBER:
                    presyncObject.OriginalValue = switchlegObject.LowEnd;
                    presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, switchlegObject, "LowEnd");
                    if (Convert.ToUInt32(presyncObject.OriginalValue).Equals(Convert.ToUInt32(presyncObject.UpdatedValue)))
                    {
                        isValueAdded = false;
                    }

                    break;
            }

            return isValueAdded;
        }

        /// <summary>
        /// This method is used to validate the object whose properties need to be modified by the Homeowner.
        /// </summary>
        /// <param name="presyncObject">SyncedObject input to build and validate the mock object.</param>
        /// <param name="projectDO">Project DomainObject</param>
        /// <returns>True if the value os updated and the object is valid</returns>
        private bool ValidateAndCheckIfSyncedObjectIsUpdated(ref SyncedObject presyncObject, ProjectDomainObjectBase projectDO)
        {
            var isValueAdded = true;

            if (presyncObject.PropertyNumber == ConfigurationPropertyNumberEnum.Name)
            {
                // The name is normalized for this object before validation, and the equality test
                // uses the normalized name. An edit that normalizes to the current name is
                // therefore dropped.
                presyncObject.OriginalValue = projectDO.Name;
                presyncObject.UpdatedValue = DomainObjectNameUtils.GetNormalizedName(projectDO, Convert.ToString(presyncObject.UpdatedValue));
                presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, projectDO, "Name");

                if (presyncObject.OriginalValue.Equals(presyncObject.UpdatedValue))
                {
                    isValueAdded = false;
                }
            }

            return isValueAdded;
        }

        /// <summary>
        /// This method is used to validate whether the LED object whose properties need to be modified by the Homeowner.
        /// </summary>
        /// <param name="presyncObject">SyncedObject input to build and validate the mock object.</param>
        /// <param name="ledObject">LED DomainObject</param>
        private bool ValidateAndCheckIfSyncedObjectIsUpdated(ref SyncedObject presyncObject, Led ledObject)
        {
            var isValueAdded = true;

            if (presyncObject.PropertyNumber == ConfigurationPropertyNumberEnum.LedNumberOnLink)
            {
                // Checked under the same property name, LedNumberOnLink, that SyncTweakedData
                // later passes to SetProperty, and compared as UInt16.
                presyncObject.OriginalValue = ledObject.LedNumberOnLink;
                presyncObject.IsValid = this.IsSyncedObjectValid(presyncObject, ledObject, "LedNumberOnLink");
                if (Convert.ToUInt16(presyncObject.OriginalValue).Equals(Convert.ToUInt16(presyncObject.UpdatedValue)))
                {
                    isValueAdded = false;
                }
            }
            return isValueAdded;
        }

        #endregion

        #region UpdateSyncedObject

        /// <summary>
        /// This method is used for mapping the PropertyNumber of SyncedObject to AssignmentCommandParamterType
        /// </summary>
        /// <param name="property">The SyncedObject for which we want to sync the tweaked data</param>
        /// <returns>Returns the appropriate AssignmentCommandParameter associated with property</returns>
        private Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType GetAssignmentCommandParameterType(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum property)
        {
            // Properties other than the seven listed return
            // default(AssignmentCommandParameterType), the enum's zero value. Both callers pass
            // only the seven.
            InfoObjects.ReferenceInfo.AssignmentCommandParameterType parameterToCheck = default;
            switch (property)
            {
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_TARGET_INTENSITY_IN_PROCESSOR_STEPS:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.TargetIntensityProcessorSteps;
                    break;
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_TIME_SECONDS_TO_TARGET_INTENSITY:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.FadeTimeInSeconds;
                    break;
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_LIGHTSENSOR_CALIBRATION_POINT_LUX:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.LightSensorCalibrationPointLux;
                    break;
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_TARGET_TEMP_DEGREEC:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.TargetTempC;
                    break;
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_LUX_INTEGRAL_GAIN:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.LuxIntegralGain;
                    break;
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_LUX_DEADBAND:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.LuxIntegralDeadband;
                    break;
                case Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum.PROPERTYNUM_LED_OFF_DELAY_MINUTES:
                    parameterToCheck = InfoObjects.ReferenceInfo.AssignmentCommandParameterType.LightSensorOffDelay;
                    break;
            }

            return parameterToCheck;
        }

        /// <summary>
        /// This method is used to sync the tweaked data fetched through the SyncedObject by applying on to the
        /// object in the Project
        /// </summary>
        /// <param name="dispatcher">Dispatcher instance</param>
        private void SyncRetrievedTweaksToProject(System.Windows.Threading.Dispatcher dispatcher)
        {
            // Set by the SyncTweakedData overloads, which return an empty string for a property
            // they do not handle.
            string logMessage = string.Empty;

            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)beginProcessingCommands));
            // Only entries still marked valid are applied; others are skipped without a log line.
            foreach (var syncObject in SyncDataForTweakableObjects)
            {
                if (syncObject.IsValid)
                {
                    bool isInvalidObject = false;

                    // Validation is suspended through the BusinessRuleManager for the duration of
                    // this block; the values went through PreValidate during presync. The handle
                    // is disposed at the end of the block, including on continue or an exception.
                    using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                    {
                        switch (syncObject.ObjectType)
                        {
                            case ObjectType.PresetAssignment:
                                // Each object is fetched again by id. A value whose object has
                                // gone since presync, or whose preset assignment has lost its
                                // assignable object, is marked invalid and skipped instead of
                                // applied.
                                var presetAssignmentObject = PresetAssignment.Fetch(syncObject.ObjectId);
                                if (presetAssignmentObject != null && presetAssignmentObject.AssignableObject != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, presetAssignmentObject);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.TimeClockEvent:
                                var timeClockEventObject = TimeClockEvent.Fetch(syncObject.ObjectId);
                                if (timeClockEventObject != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, timeClockEventObject);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.HvacDailySchedule:
                                var hvacDailyScheduleObject = HvacDailySchedule.Fetch(syncObject.ObjectId);
                                if (hvacDailyScheduleObject != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, hvacDailyScheduleObject);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.HvacScheduleEvent:
                                var hvacScheduleEvent = HvacScheduleEvent.Fetch(syncObject.ObjectId);
                                if (hvacScheduleEvent != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, hvacScheduleEvent);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.SwitchLeg:
                                var switchlegObject = SwitchLeg.Fetch(syncObject.ObjectId);
                                if (switchlegObject != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, switchlegObject);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.Zone:
                            case ObjectType.ZONE_WRAPPED_MLP:
                                var zoneDO = Zone.Fetch(syncObject.ObjectId);
                                if (zoneDO != null)
                                {
                                    // Zones, scenes, shade groups, control stations and areas
                                    // share the ProjectDomainObjectBase overload, which renames
                                    // them through the dispatcher.
                                    logMessage = this.SyncTweakedData(syncObject, zoneDO, dispatcher);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.Scene:
                                var sceneDO = Scene.FetchScene(syncObject.ObjectId);
                                if (sceneDO != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, sceneDO, dispatcher);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.ShadeGroup:
                                var shadeGroupDO = ShadeGroup.Fetch(syncObject.ObjectId);
                                if (shadeGroupDO != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, shadeGroupDO, dispatcher);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.ControlStation:
                                var controlStationDO = ControlStation.Fetch(syncObject.ObjectId);
                                if (controlStationDO != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, controlStationDO, dispatcher);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }

                                break;
                            case ObjectType.Area:
                                var areaDO = Area.Fetch(syncObject.ObjectId);
                                if (areaDO != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, areaDO, dispatcher);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }
                                break;
                            case ObjectType.Load:
                                // LOAD entries are applied to a Fixture through their own
                                // overload, which handles load type and phase control.
                                var loadDO = Fixture.Fetch(syncObject.ObjectId);
                                if (loadDO != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, loadDO, dispatcher);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }
                                break;
                            case ObjectType.Led:
                                var ledDO = Led.Fetch(syncObject.ObjectId);
                                if (ledDO != null)
                                {
                                    logMessage = this.SyncTweakedData(syncObject, ledDO);
                                }
                                else
                                {
                                    isInvalidObject = true;
                                }
                                break;
                            default:
                                // continue skips the logging check below. The using block is still
                                // disposed, so the validation suspension ends for this entry.
                                continue;
                        }
                    }

                    // Only entries that an overload actually handled are logged after applying.
                    if (!isInvalidObject && logMessage != string.Empty)
                    {
                        Log.LogInformation("{SyncObjectDetails}", this.GetSyncedObjectLoggingDetails(syncObject));
                    }
                }
            }

            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)endProcessingCommands));
        }

        /// <summary>
        /// This method is used to Sync tweaked data to Switch Leg Domain Object
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="switchLeg">Switch Leg Domain Object</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, SwitchLeg switchLeg)
        {
            string message = string.Empty;
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_SWITCH_LEG_NUMBER:
                    // Convert.ToByte throws OverflowException above 255. That exception is not
                    // caught in this loop and ends the sync in the catch of SyncTweaksWithProject.
                    switchLeg.HighEnd = Convert.ToByte(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;

                case ConfigurationPropertyNumberEnum.PROPERTYNUM_STANDALONE_SWITCH_LEG_NUMBER:
                    switchLeg.LowEnd = Convert.ToByte(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;

                default:
                    Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
                    break;
            }

            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data of LED to its Domain Object.
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="led">LED Domain Object.</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, Led led)
        {
            string message = string.Empty;

            if (syncObject.PropertyNumber == ConfigurationPropertyNumberEnum.LedNumberOnLink)
            {
                // Set by property name, the same name the presync check validated against.
                led.SetProperty("LedNumberOnLink", Convert.ToUInt16(syncObject.UpdatedValue));
                message = syncObject.UpdatedValue.ToString();
            }
            else
            {
                Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
            }
            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data to ProjectDomainObject, with the help of dispatcher associated with UI thread
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="projectDO">ProjectDomainObject Domain Object</param>
        /// <param name="dispatcher">Dispatcher object of main UI thread</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, ProjectDomainObjectBase projectDO, System.Windows.Threading.Dispatcher dispatcher)
        {
            string message = string.Empty;
            if (syncObject.PropertyNumber == ConfigurationPropertyNumberEnum.Name)
            {
                // The lambda captures syncObject, so the assignment reads UpdatedValue whenever
                // RunOnUIThread runs it with the given dispatcher.
                UtilityFunctions.RunOnUIThread(dispatcher, () => projectDO.Name = Convert.ToString(syncObject.UpdatedValue));
                message = syncObject.UpdatedValue.ToString();
            }
            else
            {
                Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
            }

            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data to Fixture Domain Object
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="fixtureDO">Fixture Domain Object</param>
        /// <param name="dispatcher">Dispatcher object of main UI thread</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, Fixture fixtureDO, System.Windows.Threading.Dispatcher dispatcher)
        {
            var message = string.Empty;
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.LoadType:
                    // Enum.Parse accepts either a member name or a number in string form. A string
                    // matching no LoadType member throws ArgumentException.
                    UtilityFunctions.RunOnUIThread(dispatcher, () => fixtureDO.LoadType = (LoadType)Enum.Parse(typeof(LoadType), Convert.ToString(syncObject.UpdatedValue)));

                    message = syncObject.UpdatedValue.ToString();
                    break;
                case ConfigurationPropertyNumberEnum.PhaseControl:
                    UtilityFunctions.RunOnUIThread(dispatcher, () => fixtureDO.PhaseControl = (PhaseControl)Enum.Parse(typeof(PhaseControl), Convert.ToString(syncObject.UpdatedValue)));

                    message = syncObject.UpdatedValue.ToString();
                    break;
                default:
                    Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
                    break;
            }
            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data to HvacScheduleEvent Domain Object
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="hvacScheduleEvent">HvacScheduleEvent Domain Object</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, HvacScheduleEvent hvacScheduleEvent)
        {
            string message = string.Empty;
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.HvacScheduleEventTime:
                    // Same minutes-since-midnight split as in presync: 1005 sets hours to 16 and
                    // minutes to 45.
                    var value = Convert.ToUInt16(syncObject.UpdatedValue);
                    var hours = BitConverter.GetBytes(value / 60);
                    var minutes = BitConverter.GetBytes(value % 60);
                    hvacScheduleEvent.EventTimeHours = hours[0];
                    hvacScheduleEvent.EventTimeMinutes = minutes[0];
                    message = syncObject.UpdatedValue.ToString();
                    break;
                case ConfigurationPropertyNumberEnum.HvacEventEnabled:
                    // Convert.ToBoolean turns 0 into false and any other number into true.
                    hvacScheduleEvent.EventEnabled = Convert.ToBoolean(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;
                case ConfigurationPropertyNumberEnum.HvacHeatSetPoint:
                    hvacScheduleEvent.HeatSetPoint = Convert.ToDouble(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;
                case ConfigurationPropertyNumberEnum.HvacCoolSetPoint:
                    hvacScheduleEvent.CoolSetPoint = Convert.ToDouble(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;
                default:
                    Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
                    break;
            }

            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data to Preset Assignment Domain Object
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="presetAssignment">Preset Assignment Domain Object</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, PresetAssignment presetAssignment)
        {
            string message = string.Empty;
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_RAISE_LOWER_OPTION:
                    switch (presetAssignment.AssignmentCommandType)
                    {
                        case AssignmentCommandType.RaiseLowerStartStop:
                            // Writes the value presync stored in UpdatedValue, which was already
                            // converted for the dim level and scene cases.
                            presetAssignment.UpdateParameter(AssignmentCommandParameterType.RaiseLowerProcessorSteps, Convert.ToInt32(syncObject.UpdatedValue));
                            message = syncObject.UpdatedValue.ToString();
                            break;
                        case AssignmentCommandType.SetDimLevelWithTimeSeconds:
                            presetAssignment.UpdateParameter(AssignmentCommandParameterType.DimLevelProcessorSteps, Convert.ToInt32(syncObject.UpdatedValue));
                            message = syncObject.UpdatedValue.ToString();
                            break;
                        case AssignmentCommandType.TriggerScene:
                        case AssignmentCommandType.TriggerPresetWithFade:
                            presetAssignment.UpdateParameter(AssignmentCommandParameterType.PresetProcessorSteps, Convert.ToInt32(syncObject.UpdatedValue));
                            message = syncObject.UpdatedValue.ToString();
                            break;
                        case AssignmentCommandType.ReportableSceneNumber:
                            presetAssignment.UpdateParameter(AssignmentCommandParameterType.ReportableSceneNumberProcessorSteps, Convert.ToInt32(syncObject.UpdatedValue));
                            message = syncObject.UpdatedValue.ToString();
                            break;
                        case AssignmentCommandType.NoCommand:
                            // A NoAction assignment is first turned into TriggerPresetWithFade, so
                            // the value is written as a preset step on that command type.
                            presetAssignment.AssignmentCommandType = AssignmentCommandType.TriggerPresetWithFade;
                            presetAssignment.UpdateParameter(AssignmentCommandParameterType.PresetProcessorSteps, Convert.ToInt32(syncObject.UpdatedValue));
                            message = syncObject.UpdatedValue.ToString();
                            break;
                        default:
                            Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)invalidAssignmentCommandType, presetAssignment.AssignmentCommandType.ToString()));
                            break;
                    }

                    break;
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_RAISE_LOWER_RATE:
                    // Same NoAction conversion as above. It happens before the check below, so a
                    // converted assignment always gets its rate written.
                    if (presetAssignment.AssignmentCommandType == AssignmentCommandType.NoCommand)
                    {
                        presetAssignment.AssignmentCommandType = AssignmentCommandType.TriggerPresetWithFade;
                    }

                    if (presetAssignment.AssignmentCommandType != AssignmentCommandType.SetDimLevelWithTimeSeconds)
                    {
                        // The rate was divided by 4 in presync and is multiplied by 4 here, so a
                        // stored 2 is written as 8.
                        presetAssignment.UpdateParameter(AssignmentCommandParameterType.RaiseLowerRate, Convert.ToInt32(syncObject.UpdatedValue) * 4);
                        message = syncObject.UpdatedValue.ToString();
                    }

                    break;
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_IR_TRANSMIT_TIME_IN_0_25_SECONDS_INCREMENTS:
                    if (presetAssignment.AssignmentCommandType == AssignmentCommandType.NoCommand)
                    {
                        presetAssignment.AssignmentCommandType = AssignmentCommandType.TriggerPresetWithFade;
                    }

                    // Same quarter scaling for the release time: a stored 3 is written as 12.
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.TimeToRelease, Convert.ToInt32(syncObject.UpdatedValue) * 4);
                    message = syncObject.UpdatedValue.ToString();
                    break;
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_TARGET_INTENSITY_IN_PROCESSOR_STEPS:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_TIME_SECONDS_TO_TARGET_INTENSITY:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_TARGET_TEMP_DEGREEC:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LIGHTSENSOR_CALIBRATION_POINT_LUX:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LUX_DEADBAND:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LUX_INTEGRAL_GAIN:
                case ConfigurationPropertyNumberEnum.PROPERTYNUM_LED_OFF_DELAY_MINUTES:
                    // The seven direct properties are written to their mapped parameter unchanged.
                    presetAssignment.UpdateParameter(this.GetAssignmentCommandParameterType(syncObject.PropertyNumber), Convert.ToInt32(syncObject.UpdatedValue));
                    message = syncObject.UpdatedValue.ToString();
                    break;
                default:
                    Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
                    break;
            }

            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data to TimeClockEvent Domain Object
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="timeClockEvent">TimeClockEvent Domain Object</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, TimeClockEvent timeClockEvent)
        {
            string message = string.Empty;
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.TimeClockEventTime:
                    // TimeOfDay takes the value as ushort and Offset as int, and each conversion
                    // throws on values out of range for its type.
                    timeClockEvent.TimeOfDay = Convert.ToUInt16(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;
                case ConfigurationPropertyNumberEnum.TimeclockEventTimeOffset:
                    timeClockEvent.Offset = Convert.ToInt32(syncObject.UpdatedValue);
                    message = syncObject.UpdatedValue.ToString();
                    break;
                default:
                    Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
                    break;
            }

            return message;
        }

        /// <summary>
        /// This method is used to Sync tweaked data to HvacDailySchedule Domain Object
        /// </summary>
        /// <param name="syncObject">The SyncedObject for which we want to sync the tweaked data</param>
        /// <param name="hvacDailySchedule">HvacDailySchedule Domain Object</param>
        /// <returns>Returns the tweaked data as a string</returns>
        private string SyncTweakedData(SyncedObject syncObject, HvacDailySchedule hvacDailySchedule)
        {
            string message = string.Empty;
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.Name:
                    // The name is set directly here, not through a dispatcher as in the project
                    // object overload.
                    hvacDailySchedule.Name = syncObject.UpdatedValue.ToString();
                    message = syncObject.UpdatedValue.ToString();
                    break;

                case ConfigurationPropertyNumberEnum.HvacDaysAssignedTo:
                    // SyncHomeOwnerEdits receives the raw value. The message is then read from
                    // DaysAssignedTo, so the log shows the days the schedule ended up with.
                    hvacDailySchedule.SyncHomeOwnerEdits(syncObject.UpdatedValue);
                    message = hvacDailySchedule.DaysAssignedTo.ToString();
                    // A schedule left with no days is disabled; a disabled schedule that now has
                    // days is enabled.
                    if (hvacDailySchedule.DaysAssignedTo == DayOfWeekTypes.None)
                    {
                        hvacDailySchedule.ScheduleEnabled = false;
                    }
                    else if (!hvacDailySchedule.ScheduleEnabled)
                    {
                        // DaysAssignedTo is captured and written back after enabling, so the
                        // schedule ends up with the days SyncHomeOwnerEdits produced.
                        var daysOfWeek = hvacDailySchedule.DaysAssignedTo;
                        hvacDailySchedule.ScheduleEnabled = true;
                        hvacDailySchedule.DaysAssignedTo = daysOfWeek;
                    }

                    break;

                default:
                    Log.LogInformation("The property {PropertyNumber} is not supported for tweaking for object type {ObjectType}", syncObject.PropertyNumber, syncObject.ObjectType);
                    break;
            }

            return message;
        }

        #endregion

        /// <summary>
        /// This method is used to sync the retrieved object tweaks to project
        /// </summary>
        private void SyncRetrievedObjectTweaksToProject()
        {
            Log.LogInformation("Project Sync Status Event - Sync Started");
            // Each project mock object applies the state of its children. Activatable mocks are
            // not in this list and are applied by SyncActivationTweaks instead.
            this.ProjectMockObjectsCollection.ForEach(mockObject => mockObject.SyncChildObjectsState());
            Log.LogInformation("Project Sync Status Event - Sync Completed");
        }

        private bool IsObjectBuildable(DomainObjectBase objectToSync)
        {
            bool isBuildable = false;

            ObjectType currentObjectType = objectToSync.ObjectType;

            // Customizations which need to be synced should be added to the list below.
            switch (currentObjectType)
            {
                case ObjectType.PresetAssignment:
                    // A preset assignment is built through the tree only when its parent preset is
                    // shared or global. The parent is cast to Preset, so any other parent type
                    // throws InvalidCastException.
                    var preset = (Preset)objectToSync.BelridorParent;
                    isBuildable = preset.IsShared || preset.IsGlobal;
                    break;
                case ObjectType.TimeClockEvent:
                case ObjectType.NOTIFICATION_EVENT:
                case ObjectType.PHONE_NOTIFICATION_EVENT:
                case ObjectType.MOBILE_APP_NOTIFICATION_EVENT:
                case ObjectType.EMAIL_NOTIFICATION_EVENT:
                    // Time clock events and the four notification event types are always built.
                    isBuildable = true;
                    break;
            }

            // Objects which belong to a time schedule or a time clock event are built as well.
            if (!isBuildable && objectToSync.GetAncestorObject(ObjectType.TIMESCHEDULE) != null || objectToSync.GetAncestorObject(ObjectType.TimeClockEvent) != null)
            {
                isBuildable = true;
            }

            return isBuildable;
        }

        /// <summary>
        /// Used to fetch if the object is activatable or not.
        /// </summary>
        /// <param name="objectType"> Object type to check if its activatable. </param>
        /// <returns>True if the object is activatable. </returns>
        private bool IsActivatableObject(ObjectType objectType)
        {
            // Devices are checked first, then the button and control station types that also count
            // as activatable.
            var isActivatable = this.IsActivatableDevice(objectType);
            if (!isActivatable)
            {
                switch (objectType)
                {
                    case ObjectType.Button:
                    case ObjectType.ControlStationDevice:
                    case ObjectType.QS_BUTTON_LINK:
                        isActivatable = true;
                        break;
                }
            }

            return isActivatable;
        }

        /// <summary>
        /// Used to identify if the object is a device.
        /// </summary>
        /// <param name="objectType"> Object Type of the object to be identified. </param>
        /// <returns>True if the object is of device type. </returns>
        private bool IsActivatableDevice(ObjectType objectType)
        {
            var isActivatableDevice = false;
            switch (objectType)
            {
                // Keypads, dimming load link devices and control station devices count as
                // activatable devices.
                case ObjectType.KeypadDevice:
                case ObjectType.DIMMING_LOAD_LINK_DEVICE:
                case ObjectType.ControlStationDevice:
                    isActivatableDevice = true;
                    break;
            }

            return isActivatableDevice;
        }

        /// <summary>
        /// Used to Sync Mock Objects of Activatable devices.
        /// </summary>
        public void SyncActivationTweaks()
        {
            // Does nothing, and raises no event, when presync found no activatable mocks.
            if (ActivatableMockObjectsCollection.Any())
            {
                try
                {
                    Log.LogInformation("Project Sync Status Event - Initiating activation tweaks sync.");
                    // Failures of single mocks are counted inside and do not reach the catch
                    // below. The returned status is raised as is.
                    ProjectSyncStatus projectStatus = this.SyncActivatableMockObjects();
                    this.RaiseStatusUpdateEvent(projectStatus);
                    Log.LogInformation("Project Sync Status Event - Activation tweaks syncing completed.");
                }
                catch (Exception ex)
                {
                    // This path adds to FailedProgrammingTweaksCount, not
                    // FailedActivationTweaksCount.
                    UpdateInvalidTweaksCountForSyncingError();
                    RaiseStatusUpdateEvent(ProjectSyncStatus.ErrorInSyncingDatabase);
                    Log.LogError(ex);
                }
            }
        }

        /// <summary>
        /// This method validates and syncs the activatable mock object tweaks with respective domain objects
        /// </summary>
        /// <returns>ProjectSync Status after the Sync operation is complete.</returns>
        private ProjectSyncStatus SyncActivatableMockObjects()
        {
            // Both the recently activated list and the activation failure count restart on every
            // run. FailedProgrammingTweaksCount is left alone.
            this.RecentlyActivatedDevices.Clear();
            this.FailedActivationTweaksCount = 0;
            this.ActivatableMockObjectsCollection.ForEach(mockObject =>
            {
                try
                {
                    //// Syncs the Mock Object if it is activatable mock object.
                    mockObject.SyncState();

                    // Only mocks whose domain object implements IBleapActivatableObject are listed
                    // as recently activated. The others are still synced.
                    var bleapActivatableObject = mockObject.GetUnderlyingDomainObject() as IBleapActivatableObject;

                    if (bleapActivatableObject is not null)
                    {
                        this.RecentlyActivatedDevices.Add(bleapActivatableObject);
                    }
                }
                catch (Exception ex)
                {
                    // A failing mock is counted and logged, and the loop moves on to the next one.
                    this.FailedActivationTweaksCount++;
                    Log.LogError(ex, "Failed to sync activation data of ObjectId: {ObjectId} | ObjectType: {ObjectType}", mockObject.DomainObjectId, mockObject.DomainObjectType);
                }

            });

            // With 4 activatable mocks, 0 failures give success, 1 to 3 give a partial status, and
            // 4 give an error status.
            var projectStatus = ProjectSyncStatus.ActivationDataSyncSuccessful;

            // The number of failed activation tweaks.
            if (this.FailedActivationTweaksCount > 0)
            {
                // This is the code to handle the Project Sync status is completely synced or not.
                if (ActivatableMockObjectsCollection.Count == this.FailedActivationTweaksCount)
                {
                    projectStatus = ProjectSyncStatus.ErrorInSyncingDatabase;
                }
                else
                {
                    projectStatus = ProjectSyncStatus.ActivationDataSyncedPartially;
                }
            }

            return projectStatus;
        }

        /// <summary>
        /// Updates the invalid tweak count for syncing error.
        /// </summary>
        private void UpdateInvalidTweaksCountForSyncingError()
        {
            // Adds the current sizes of both presync collections. Nothing in this class resets the
            // count, so repeated failures accumulate: with 3 mock objects and 5 values, each
            // failure adds 8.
            FailedProgrammingTweaksCount += ProjectMockObjectsCollection.Count + SyncDataForTweakableObjects.Count;
        }

        /// <summary>
        /// Used to Sync the Modifications made to the project by ARD which contains programming, this starts by filtering all the mock objects then syncs the programming.
        /// </summary>
        public void SyncARDProgrammingModificationsToProject()
        {
            // Without the feature flag this does nothing, and ProjectMockObjectsCollection keeps
            // its keypad button mocks.
            if (!FeatureFlagType.AmbietiqTweakExport.IsFeatureFlagEnabled())
            {
                return;
            }
            try
            {
                Log.LogInformation("Project Sync Status Event - Syncing ARD Programming Started");

                // Picks keypad button mocks whose every child programming model has TweakType
                // Added. TrueForAll returns true for an empty list, so a button with no
                // programming models is picked too. The query is lazy and is enumerated again at
                // each use below.
                var mockObjects = ProjectMockObjectsCollection.Where(m => m is KeypadButtonMockObject kpBtn && kpBtn.ChildProgrammingModels.TrueForAll(p => p.TweakType == TweakType.Added));

                mockObjects.ForEach(mockObject => mockObject.SyncChildObjectsState());

                // Removing the synced buttons keeps SyncRetrievedObjectTweaksToProject from
                // applying them a second time in a later SyncTweaksWithProject call.
                ProjectMockObjectsCollection = ProjectMockObjectsCollection.Except(mockObjects).ToList();

                Log.LogInformation("Project Sync Status Event - Sync ARD Programming Completed");
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed to sync ARD programming sync");
                // The failure is reported through the event but neither counted nor rethrown.
                RaiseStatusUpdateEvent(ProjectSyncStatus.ErrorInSyncingDatabase);
            }
        }

        /// <summary>
        /// Used to set the last Tweak Timestamp, which is set to the current epoch datetime
        /// </summary>
        public static void SetLastTweakTimestamp()
        {
            // The timestamp is whole seconds since the fixed UTC epoch built on the next line. A
            // span of 90.7 seconds is stored as 90, because the cast to uint drops the fraction.
            DateTime dt = DateTime.UtcNow;
            var dt1 = new DateTime(2000, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            var TS = dt.Subtract(dt1);
            // The readers in PopulateTweaksIfAvailable and IsDuplicateSyncableObject are given
            // this value on their next call.
            Project.Fetch().LastTweakTimestamp = (uint)TS.TotalSeconds;
            Log.LogInformation("Updated Last Tweak Time Stamp - {LastTweakTimestamp}", Project.Fetch().LastTweakTimestamp);
        }

        /// <summary>
        /// Dispose method of the class.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) empties and releases the collections, and SuppressFinalize follows the
            // usual dispose pattern.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Used to Cleanup and Dispose off the singleton instance of ProjectSyncManager.
        /// </summary>
        public static void Cleanup()
        {
            if (instance is not null)
            {
                // Disposing empties and nulls the collections, and clearing instance makes the
                // next read of Instance build a new manager.
                instance.Dispose();
                instance = null;
            }
        }

        /// <summary>
        /// True if the object is disposed.
        /// </summary>
        /// <param name="disposing"> Handles the dispose. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // Collections are emptied before being dropped, so anyone still holding one of
                    // them sees it empty. Afterwards, members such as IsSyncConfirmationRequired
                    // throw NullReferenceException on this instance.
                    this.ProjectMockObjectsCollection.Clear();
                    this.ProjectMockObjectsCollection = null;
                    this.SyncDataForTweakableObjects.Clear();
                    this.SyncDataForTweakableObjects = null;
                    this.ActivatableMockObjectsCollection.Clear();
                    this.ActivatableMockObjectsCollection = null;
                }

                // Set even when disposing is false, so a later Dispose(true) then does nothing.
                this.isDisposed = true;
            }
        }
    }
}

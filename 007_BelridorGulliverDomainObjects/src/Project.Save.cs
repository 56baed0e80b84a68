/*
 * Holds the static save, audit and transfer entry points for the project root, plus instance
 * helpers that look up faceplate colors, HVAC zones, warranty options, syncable objects and ID
 * templates. Saving runs under a static lock with auto-save paused: preferences are written first,
 * then an optional integrity check, then a DataVisitor writes the dirty cache objects, then the ID
 * managers save, and everything commits in one global database transaction. Only after the commit
 * are the status flags marked clean and the toolbox refreshed. The color helpers share one lookup:
 * a faceplate system maps to a faceplate system group through a stored procedure, and the group
 * maps to a color through the project's ChildFacePlateSystemGroupColors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.RuntimeServerProxy;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Class that represents Project : This is the root node of the hierarchy in a PowerCAD project.
/// </summary>
public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
{
    /// <summary>
    /// Saves this project to the database
    /// </summary>
    /// <remarks>
    /// THIS ESTABLISHES A GLOBAL TRANSACTON WHOSE REPOSPONSIBILITY FOR CLOSURE IS MINE
    /// 
    /// In addition we create the data package for transport according to communication strategy and persist it in the database</remarks>
    ///<param name="raiseProjectSaveActivity">True if we need to publish a project saved activity</param>
    ///<param name="performDatabaseIntegrityCheck">False to skip performing database integrity check during project save</param>
    public static void SaveProject(bool raiseProjectSaveActivity = false, bool performDatabaseIntegrityCheck = true)
    {
        // The static lock makes a second caller wait until the running save has finished. A manual
        // save and an auto-save therefore never write the cache at the same time.
        lock (projectSaveLockObject)
        {
            //This was causing exceptions while closing the application when
            //AutoSaveThread would try to run
            //This is done to avoid that
            using (AutoSaveManager.Instance.DisableBlock())
            {
                // This flag is set back to false only at the end of the block. That happens after
                // the commit, the clean mark and the toolbox update have all returned.
                isProjectSaveInProgress = true;

                // * All database connections opened after this line will then use the isolation levels specified in the global
                //   configuration (see \CoreInfrastructure\GlobalTransactionSettingsBase.cs).

                using (GlobalTransaction dbGlobalTransaction = DataAccessManager.StartGlobalTransaction())
                {
                    //NOTE: We change the ordering of the saves here for Bug#72542
                    //We need to ensure that global preferences are saved first
                    //Because we use the Product Buildout Preferences
                    //Inside the Project save and if the project preferences are
                    //Saved first we might have a situation where the buildout preferences
                    //Exists in memory and are different from the ones on the db
                    //So, we hit an exception when we try to save project preferences
                    Singleton<PreferenceManager>.Instance.SaveProjectAndGlobalPreferences();

                    // The check runs inside the global transaction and after the preferences are
                    // saved. It runs before the visitor writes anything, so it sees the database
                    // as it was before this save's object writes.
                    PerformDatabaseIntegirtyCheck(performDatabaseIntegrityCheck);

                    // * BUILD THE PACKAGE
                    // Performs all validation and transfer model processing

                    //The visitor stores the objects that got saved into it
                    //Because we need that information for the project saved activity that we raise
                    DataVisitor dataVisitor = new DataVisitor(new DBWriter(DatabaseName.Project));
                    // The visitor walks the cache, writes the dirty objects through DBWriter and
                    // records their types in DirtyObjectTypes. The activity below needs that list,
                    // so the activity can only be raised after this call.
                    dataVisitor.Visit();

                    //Raise the activity to build the runtime objects
                    if (raiseProjectSaveActivity && GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.BelridorDesigner ||
                        GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.BelridorDesignTool && dataVisitor.DirtyObjectTypes.Count > 0)
                    {
                        // && binds tighter than ||, so the activity is raised in two cases. For
                        // BelridorDesigner it is raised only when raiseProjectSaveActivity is true.
                        // For BelridorDesignTool it is raised only when at least one object type
                        // was dirty, whatever the parameter says.
                        RaiseProjectSavedActivity(dataVisitor.DirtyObjectTypes);
                    }

                    // The ID managers save after the visitor and inside the same transaction.
                    // Their state then commits, or fails to commit, together with the objects that
                    // use those IDs.
                    IntegrationIdManager.GetManager().Save();
                    DynamicComponentNumberManager.Save(); // DynamicComponentNumberManager must be saved after IntegrationIdManager
                    BACNetIdManager.GetManager().Save();
                    // This is the last of the four ID saves.
                    IdFetcher.GetFetcher().Save();

                    // BUG 107113/76056 - Fix for not being able to delete more than one root folder of project heirarchy...
                    // Clear isMarkedForDeletion property after savingproject (database entries for deleted items are deleted from DB inside SaveMethod)
                    DeleteManager.Clear();

                    // * MARK PROJECT SAVED STATUS FLAGS AS OPEN
                    ProjectStatusFlags.GetInstance.SetRecoveryPossible();

                    // This is the only commit. If any step above throws, control leaves the using
                    // block without reaching it, and none of the later flag or toolbox steps run.
                    dbGlobalTransaction.CommitOpenTransactionsOnAllDatabases();
                }

                // The project is marked clean only after the transaction block has been left. A
                // failed save therefore never reports a clean state.
                ProjectStatusFlags.GetInstance.MarkClean();

                // The toolbox refresh runs outside the transaction, so any database access it
                // makes is not part of the save's commit.
                ApplicationData.ApplicationData.UpdateAppDynamicToolbox(Project.Fetch());

                isProjectSaveInProgress = false;
            }
        }
    }

    /// <summary>
    /// All three conditions must hold before the check runs: the DatabaseIntegirtyCheck feature
    /// flag is on, the code is not in test mode, and the caller did not pass false.
    /// </summary>
    private static void PerformDatabaseIntegirtyCheck(bool performDatabaseIntegrityCheck)
    {
        if (FeatureFlagServiceFactory.GetService().IsFeatureFlagEnabled(FeatureFlagType.DatabaseIntegirtyCheck) 
            && !CoreInfrastructureUtilities.IsInTestMode 
            && performDatabaseIntegrityCheck)
        {
            // Start and end times come from DateTime.Now. The elapsed milliseconds are their
            // difference, which is both logged and bucketed for telemetry.
            DateTime dbIntegrityCheckStartTime = DateTime.Now;
            Log.LogInformation("Database integrity check started at {StartTime}", dbIntegrityCheckStartTime);

            // The shared singleton visitor performs the actual check; this method only gates,
            // times and reports it.
            Singleton<DatabaseIntegrityCheckVisitor>.Instance.Visit();

            DateTime dbIntegrityCheckCompletedTime = DateTime.Now;
            double timeTakenInMs = (dbIntegrityCheckCompletedTime - dbIntegrityCheckStartTime).TotalMilliseconds;
            Log.LogInformation("Database integrity check completed at {CompletedTime}."
                               + "Total time taken is {TimeTakenInMs} ms",
                               dbIntegrityCheckCompletedTime, timeTakenInMs);

            //logging the time taken for integrity options, to app center
            LogIntegiryOperationDataToAppCenter(timeTakenInMs);
        }
    }

    /// <summary>
    /// Only a coarse range label is sent as the event property, never the exact duration.
    /// </summary>
    private static void LogIntegiryOperationDataToAppCenter(double timeTakenInMs)
    {
        /* 
           Data need to be categorized in app center miliseconds data has to converted into s;time taken range
           is
           0-5ms
           6-99 ms
           100-999ms(1s)
           1000-9999ms(10s)
           10000-119999ms(2min)
           more than 120000ms(2min)
           s;time taken are 
           0-5ms
           6-99 ms
           100ms-1s
           1-10s
           11s-2min
           more than 2 min
        */
        string timetakenRange = string.Empty;
        // Each bound is a strict less-than, so values on a boundary go up a bucket. For example,
        // 4.9 ms gives "<5 ms", exactly 100 ms gives "<1 s", 250 ms gives "<1 s", and exactly
        // 120000 ms gives ">2 mins".
        if (timeTakenInMs < 5) { timetakenRange = "<5 ms"; }
        else if (timeTakenInMs < 100) { timetakenRange = "<100 ms"; }
        else if (timeTakenInMs < 1000) { timetakenRange = "<1 s"; }
        else if (timeTakenInMs < 10000) { timetakenRange = "<10 s"; }
        else if (timeTakenInMs < 120000) { timetakenRange = "<2 mins"; }
        else { timetakenRange = ">2 mins"; }

        Dictionary<string, string> keyValuePair = new()
        {
            { "Time taken", timetakenRange }
        };
        // The event name and the single "Time taken" key are fixed strings. Anything reading this
        // telemetry groups on them, so changing either splits the data.
        DaldeVoUtilities.LogAppCenterEvent("Database Integirty Check", keyValuePair);
    }

    /// <summary>
    /// The dirty type list from the save's visitor becomes a parameter on a ProjectSaved activity
    /// keyed by the project's Id and ObjectType.
    /// </summary>
    private static void RaiseProjectSavedActivity(List<ObjectType> listOfObjectTypes)
    {
        var activityValue = new ActivityValue(new ActivityIdentifier(Project.Fetch().Id, Project.Fetch().ObjectType, ActivityType.ProjectSaved));
        activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.DirtyObjectTypes, listOfObjectTypes);

        try
        {
            // Failures to reach the activity server are logged and swallowed. A runtime-server
            // problem therefore never stops SaveProject from going on to the ID saves and the
            // commit.
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetActivityServer().Notify(activityValue);
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }
    }

    /// <summary>
    /// Returns true if there is data to save in this project.
    /// </summary>
    /// <returns></returns>
    public static bool NeedToSaveProject()
    {
        // A project counts as unsaved as soon as the cache holds at least one dirty item; an empty
        // dirty set returns false.
        return Cache.GetCache().DirtyItemCount() > 0;
    }

    /// <summary>
    /// Performs validation checks for a project
    /// </summary>
    /// <remarks>UnPack the data package and store it in memory. THIS FUNCTION ACCESSES ITEMS THAT ARE NOT STORED IN THE DATABASE. 
    /// Functionality TO BE EXECUTED AUTOMATICALLY ON ANY CAD PROJECT OPEN - THERE ARE REFERENCES TO THIS FUNCTION IN PCDESIGNER AND IN THE CALLBACK INTERFACE CLASS.
    /// 
    /// You need to call UnPackProject to ensure that nothing from the database is being concurrently accessed, which will create a db lock, and probably cause corruption</remarks>
    ///<param name = "transferStatusObject" >object that contains preferences used in the audit</param>
    public static void AuditProject(TransferStatusObject transferStatusObject)
    {
        // Auto-save stays disabled for the whole evaluation, so the cache is not written to the
        // database while the audit reads it.
        using (AutoSaveManager.Instance.DisableBlock())
        {
            // The evaluator takes its audit preferences from transferStatusObject.
            DomainObjectEvaluator dbEvaluator = new DomainObjectEvaluator(transferStatusObject);

            try
            {
                // The compiler processor is initialised before Evaluate is called, and both calls
                // share one try block.
                dbEvaluator.InitializeCompilerProcessor();
                dbEvaluator.Evaluate();
            }
            catch (Exception ex)
            {
                // Audit failures are processed at Medium severity and not rethrown, so the caller
                // returns normally even when evaluation failed.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
            }
            finally
            {
                // Dispose sits in finally so the evaluator is released both after a successful
                // audit and after a failed one.
                dbEvaluator.Dispose();
            }
        }
    }

    /// <summary>
    /// This function is called after system transfer to ensure that the transfer sequence is complete before the runtime
    /// can take over to do actual device configuration
    /// </summary>
    public static void AfterTransfer()
    {
        // This call pairs with BeginTransfer. Both act only in ByRuntimeServer mode and do nothing
        // in any other communication mode.
        if (CommunicationMode == TransferMode.ByRuntimeServer)
        {
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().AfterTransfer();
        }
    }

    /// <summary>
    /// This function is called before a system transfer to get the command execution engine in a clean runtime state so that it can be
    /// used after transfer for runtime configuration
    /// </summary>
    public static void BeginTransfer()
    {
        if (CommunicationMode == TransferMode.ByRuntimeServer)
        {
            // Runtime property registrations are dropped before BeginTransfer is sent, so the
            // command engine starts from a clean state. The same MonitorClient instance is then
            // passed in to re-attach.
            MonitorClient.GetInstance.UnregisterAllRuntimeProperties();
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().BeginTransfer(MonitorClient.GetInstance);
        }
    }

    /// <summary>
    /// Get NetworkWriterLoggingMode from GulliverConfiguration.Instance.NetworkWriterLoggingMode
    /// </summary>
    /// <returns></returns>
    public static NetworkWriterLoggingMode GetNetworkWriterLoggingModeFromConfig()
    {
        // A null log directory always yields None, whatever mode the configuration names.
        NetworkWriterLoggingMode loggingMode;

        // If TransferLogFileDirectory is null, set logging mode to None
        // If NetworkWriterLoggingMode is set to None, set logging mode to None
        // Else, use mode specified in config

        if (GulliverCoreConfiguration.Instance.TransferLogFileDirectory != null)
        {
            // default to TextFiles mode, since that is the most used mode
            loggingMode = NetworkWriterLoggingMode.TextFiles;

            // The comparison ignores case and uses the invariant culture, so "none" and "NONE"
            // both turn logging off.
            if (string.Compare(GulliverConfiguration.Instance.NetworkWriterLoggingMode, "None", true, I18NManager.InvariantCulture) == 0)
            {
                loggingMode = NetworkWriterLoggingMode.None;
            }
            else
            {
                // From here the result is built up from the mode words found anywhere in the
                // setting. For example, "TextFiles,BinaryFiles" gives TextFiles combined with
                // BinaryFiles.
                loggingMode = NetworkWriterLoggingMode.None;

                if (GulliverConfiguration.Instance.NetworkWriterLoggingMode.Contains("TextFiles"))
                {
                    loggingMode = NetworkWriterLoggingMode.TextFiles;
                }

                if (GulliverConfiguration.Instance.NetworkWriterLoggingMode.Contains("BinaryFiles"))
                {
                    // When nothing has been set yet, the flag is assigned alone. Otherwise it is
                    // ORed into the modes already found, and the same pattern repeats for the XML
                    // and CSV flags below.
                    loggingMode = loggingMode != NetworkWriterLoggingMode.None ? loggingMode |= NetworkWriterLoggingMode.BinaryFiles : NetworkWriterLoggingMode.BinaryFiles;
                }

                if (GulliverConfiguration.Instance.NetworkWriterLoggingMode.Contains("XMLFiles"))
                {
                    loggingMode = loggingMode != NetworkWriterLoggingMode.None ? loggingMode |= NetworkWriterLoggingMode.XMLFiles : NetworkWriterLoggingMode.XMLFiles;
                }

                if (GulliverConfiguration.Instance.NetworkWriterLoggingMode.Contains("CSVFiles"))
                {
                    loggingMode = loggingMode != NetworkWriterLoggingMode.None ? loggingMode |= NetworkWriterLoggingMode.CSVFiles : NetworkWriterLoggingMode.CSVFiles;
                }

                // A setting that names no known mode, for example "Verbose", falls back to
                // TextFiles and not None. Only the exact word None, or a null directory, turns
                // logging off.
                if (loggingMode == NetworkWriterLoggingMode.None)
                {
                    // default to TextFiles mode, since that is the most used mode
                    loggingMode = NetworkWriterLoggingMode.TextFiles;
                }
            }
        }
        else { loggingMode = NetworkWriterLoggingMode.None; }

        return loggingMode;
    }

    public void AddNewDefaultDeviceTemplates()
    {
        // Product types without device template support skip all of this.
        if (GulliverConfiguration.Instance.ProductType.IsDeviceTemplateSupported())
        {
            // The default templates depend on the channel types of the current user, so different
            // users can get different template sets.
            foreach (DeviceTemplateInfo deviceTemplateInfo in ProductInfo.Instance.GetDefaultTemplateForChannel(UserManager.Instance.GetCurrentUser().ChannelTypes))
            {
                var modelInfo = ModelInfoController.GetController().GetModelInfo(deviceTemplateInfo.ModelInfoID);
                // A template is created only for models for which IsModelFiltered returns true.
                // Other defaults are skipped without any message.
                if (IsModelFiltered(modelInfo))
                {
                    // createTemp is true for each of these template requests.
                    DeviceTemplateFactory.Instance.GetTemplate(modelInfo, true);
                }
            }
        }
    }

    public string GetUniqueNameForHVACZone(string areaName)
    {
        // The work is passed to the static helper on HVACZone; the project instance adds nothing
        // here.
        return HVACZone.GetUniqueNameForHVACZone(areaName);
    }

    public List<Zone> GetAllHVACZonesInProject()
    {
        // Only zones in leaf areas under the root area are collected. A zone is kept when at least
        // one of its load types is HVAC. A project without such zones returns an empty list, never
        // null.
        return
            GetRootArea().GetAllLeafAreas()
                .SelectMany(t => t.GetZones())
                .Where(p => p.LoadTypes.Any(loadType => loadType.IsHvac()))
                .ToList();
    }

    public void UpdateWarrantyOptionsIfLightingHubIsAdded()
    {
        // The option is switched only when the product supports area functions, the selected state
        // supports all service types, and the current option is not already HubAddedPastWarranty.
        // The last condition makes a repeated call a no-op.
        if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported()
                && SelectedState.SupportsAllServiceType
                && StartupWarrantyAndDurationInfo.StartupAndWarrantyType != StartupAndWarrantyType.HubAddedPastWarranty)
        {
            // The replacement is looked up by type in the full list of startup and warranty
            // options.
            StartupWarrantyAndDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.HubAddedPastWarranty);
        }
    }

    /// <summary>
    /// Returns if a TranslucentCover exists for a given FaceplateSystemInfo
    /// </summary>
    /// <param name="faceplateSystemInfo"></param>
    /// <returns></returns>
    internal bool GetHasTranslucentCover(FaceplateSystemInfo faceplateSystemInfo)
    {
        //Fetch a FaceplateSystemGroup Info from a faceplateSystemInfo
        FaceplateSystemGroupInfo faceplateSystemGroupInfo = null;
        // A null faceplate system, or one whose groups all fail to fetch, gives false.
        bool hasTranslucentCover = false;
        if (faceplateSystemInfo != null)
        {
            using IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpSysGrpByFpSys", true);
            // The stored procedure sel_FpSysGrpByFpSys maps a faceplate system ID to its group
            // rows.
            provider.Add("@FaceplateSystemID", faceplateSystemInfo.Id);

            IBelridorDataReader reader = provider.ExecuteReader();
            // Rows are read until one group fetch returns non-null. Unlike
            // GetColorInfo(FaceplateSystemInfo), later rows can be used if the first group cannot
            // be fetched.
            while (reader.Read())
            {
                faceplateSystemGroupInfo = FaceplateSystemGroupInfo.Fetch(reader.GetNotNullUInt32("FaceplateSystemGroupInfoID"));
                if (faceplateSystemGroupInfo != null) { break; }
            }
        }
        if (faceplateSystemGroupInfo != null)
        {
            // The answer comes from the project's own group color settings, through the group
            // overload below.
            hasTranslucentCover = GetHasTranslucentCover(faceplateSystemGroupInfo);
        }

        return hasTranslucentCover;
    }

    /// <summary>
    /// Gets the enclosure-related MyProject data.
    /// </summary>
    /// <returns>The enclosure-related MyProject data.</returns>
    /// <remarks>
    /// These objects under project folder will need to have separate pull routines that work on CMD layer objects.
    /// </remarks>
    public IEnumerable<IMyProjectSyncable> GetMyProjectSyncableObjects()
    {
        // The objects are gathered by object type from the cache, in a fixed type order. OfType
        // keeps only those that implement IMyProjectSyncable, so types without it add nothing.
        List<IMyProjectSyncable> myProjectSyncableObject = new List<IMyProjectSyncable>();
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.Enclosure).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.EnclosureControlStationDevice).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.CableRun).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.Wire).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.WireRun).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.SwitchedLoadEnclosureController).OfType<IMyProjectSyncable>());

        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.ElvDevice).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.ElvSystem).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.SubnetElvDevice).OfType<IMyProjectSyncable>());

        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.SwitchedLoadEnclosureSwitchedLoad).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.EnclosureLoad).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.Zone).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.LEDDriver).OfType<IMyProjectSyncable>());
        myProjectSyncableObject.AddRange(Cache.GetCache().GetAll(ObjectType.ControlZone).OfType<IMyProjectSyncable>());
        return myProjectSyncableObject;
    }

    #region Private Functions

    /// <summary>
    /// Gets if the faceplate system group color is translucent
    /// </summary>
    /// <param name="faceplateSystemGroupInfo"></param>
    /// <returns></returns>
    internal bool GetHasTranslucentCover(FaceplateSystemGroupInfo faceplateSystemGroupInfo)
    {
        bool hasTranslucentCover = false;
        // The first project group color whose group matches decides the result. No match gives
        // false.
        foreach (FaceplateSystemGroupColor faceplateSystemGroupColor in ChildFacePlateSystemGroupColors)
        {
            if (faceplateSystemGroupColor.FaceplateSystemGroupInfo == faceplateSystemGroupInfo)
            {
                hasTranslucentCover = faceplateSystemGroupColor.HasTranslucentLid;
                break;
            }
        }
        return hasTranslucentCover;
    }

    public ColorInfo GetColorInfo(FaceplateSystemInfo faceplateSystemInfo)
    {
        //Fetch a FaceplateSystemGroup Info from a faceplateSystemInfo
        FaceplateSystemGroupInfo faceplateSystemGroupInfo = null;
        ColorInfo cs = null;
        // A null faceplate system returns null without touching the database.
        if (faceplateSystemInfo != null)
        {
            using IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpSysGrpByFpSys", true);
            provider.Add("@FaceplateSystemID", faceplateSystemInfo.Id);

            IBelridorDataReader reader = provider.ExecuteReader();
            // Only the first row is used. If its group cannot be fetched, the faceplate system's
            // default color is returned instead.
            if (reader.Read())
            {
                faceplateSystemGroupInfo = FaceplateSystemGroupInfo.Fetch(reader.GetNotNullUInt32("FaceplateSystemGroupInfoID"));
            }

            if (faceplateSystemGroupInfo != null)
            {
                // When the group is found but the project has no color entry for it, the group
                // overload returns null, and so does this call.
                cs = GetColorInfo(faceplateSystemGroupInfo);
            }
            else
            {
                cs = faceplateSystemInfo.DefaultColor;
            }
        }

        return cs;
    }

    public ColorInfo GetColorInfo(ModelInfo modelInfo)
    {
        // Enclosure devices take a short path: the default color of their faceplate system, or
        // null when that system is missing.
        EnclosureDeviceInfo enc = modelInfo.GetEnclosureDeviceInfo();
        if (enc != null)
        {
            return enc.FaceplateSystemInfo?.DefaultColor;
        }
        ColorInfo cs = null;
        // Lookup order for other models: the color the project stores for the device's faceplate
        // system group. If there is no group, the device preference path below is used.
        FaceplateSystemGroupInfo faceplateSystemGroupInfo = FaceplateSystemGroupManager.GetManager().
                                                            GetFaceplateSystemGroupInfo(modelInfo.ControlStationDeviceInfo, PreferenceTypes.Common);
        try
        {
            if (faceplateSystemGroupInfo != null)
            {
                cs = GetColorInfo(faceplateSystemGroupInfo);
                // A model-specific default for the project's color ID replaces the group color
                // when the model defines one.
                if (cs != null && modelInfo.DefaultColorInfo(cs.Id) != null)
                {
                    cs = modelInfo.DefaultColorInfo(cs.Id);
                }
                if (cs != null && cs.IsObsolete)
                {
                    // An obsolete color is replaced by the available color with the lowest
                    // SortOrder. With no available colors the result is null.
                    cs = modelInfo.ControlStationDeviceInfo.AvailableColors.OrderBy(color => color.SortOrder).FirstOrDefault();
                }
            }
            else if (GetDevicePreferenceType(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType) == PreferenceInfoType.None)
            {
                // Device types without a preference mapping, such as anything other than the three
                // types in GetDevicePreferenceType, go straight to the faceplate system lookup.
                cs = GetColorInfo(modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo);
            }
            else
            {
                PreferenceDomainObjectBase pref = Singleton<PreferenceManager>.Instance.GetPreference(GetDevicePreferenceType(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType), PreferenceTypes.Common);
                if (pref != null)
                {
                    // The stored preference value is read as a color ID and looked up among the
                    // model's default colors.
                    cs = modelInfo.DefaultColorInfo(Convert.ToUInt32(pref.PreferenceValue));
                }
                else
                {
                    cs = GetColorInfo(modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo);
                }
            }
            if (cs != null && modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.ControlStationDevice)
            {
                // Only models whose first family category is ControlStationDevice get this final
                // adjustment against their available colors.
                cs = DomainObjectUtilities.GetUpdatedColorInfoFromAvailableColors(cs, modelInfo);
            }
        }
        catch (Exception ex)
        {
            Log.LogInformation("This ModelInfo Id:{ModelInfoId} is going to get color info using GetColorInfo(ModelInfo.ModelInfo modelInfo)", modelInfo.Id);
            ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
            // The exception is logged with the model ID and processed at Medium severity. It is
            // then rethrown unchanged, so callers still see the failure.
            throw;
        }
        return cs;
    }

    public ColorInfo GetColorInfo(FaceplateSystemGroupInfo faceplateSystemGroupInfo)
    {
        ColorInfo cs = null;
        // The first entry whose group is Equal to the argument wins. With no match the result is
        // null, and callers above fall back or pass that null on.
        foreach (FaceplateSystemGroupColor faceplateSystemGroupColor in ChildFacePlateSystemGroupColors)
        {
            if (faceplateSystemGroupColor.FaceplateSystemGroupInfo.Equals(faceplateSystemGroupInfo))
            {
                cs = faceplateSystemGroupColor.ColorInfo;
                break;
            }
        }
        return cs;
    }

    public static PreferenceInfoType GetDevicePreferenceType(ControlStationDeviceType csdDeviceType)
    {
        // Only three device types map to a preference. Every other value stays None, which sends
        // GetColorInfo(ModelInfo) to the faceplate system branch.
        PreferenceInfoType preferenceInfoType = PreferenceInfoType.None;

        switch (csdDeviceType)
        {
            case ControlStationDeviceType.ControlStationDevice:
            {
                preferenceInfoType = PreferenceInfoType.ControlStationDevice;
                break;
            }

            case ControlStationDeviceType.PanelDevice:
            {
                preferenceInfoType = PreferenceInfoType.BelridorProductsToolbox;
                break;
            }

            case ControlStationDeviceType.UnivesalInterface:
            {
                preferenceInfoType = PreferenceInfoType.UniversalInterface;
                break;
            }
        }
        return preferenceInfoType;
    }

    #endregion //PRIVATE FUNCTIONS

    /// <summary>
    /// Loads the project from the specified DB reader
    /// </summary>
    /// <param name="reader">Reader used to populate the project data</param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // A null reader is rejected with an invalid-argument exception instead of being skipped.
        if (reader != null)
        {
            // Every result set is drained. Row values are not read here; each row only triggers
            // Project.Fetch.
            do
            {
                while (reader.Read())
                {
                    Project project = Project.Fetch();

                    if (Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The discard exists only to run the RuntimeDomainObject getter, so the
                        // runtime object is created during load when the cache asks for runtime
                        // objects.
                        var _ = project.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }
        else
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "reader");
        }
    }

    public static Dictionary<IntegrationIDTemplateType, string> GetIntegrationIdTemplateTypes()
    {
        Dictionary<IntegrationIDTemplateType, string> integrationIdTemplateTypes = new Dictionary<IntegrationIDTemplateType, string>();
        // Every enum value except Unknown is listed, keyed by value, with the text from
        // GetValueString. A new enum member appears here without any other change.
        foreach (IntegrationIDTemplateType templateType in Enum.GetValues(typeof(IntegrationIDTemplateType)))
        {
            if (templateType.Equals(IntegrationIDTemplateType.Unknown))
            {
                continue;
            }
            integrationIdTemplateTypes.Add(templateType, templateType.GetValueString());
        }

        return integrationIdTemplateTypes;
    }

    public void SetIntegrationIdTemplate(IntegrationIDTemplateType templateType)
    {
        // The factory builds a fresh template instance for the chosen type, and it replaces
        // whatever template the project held before.
        CurrentIntegrationIdTemplate = IntegrationIDTemplateFactory.GetTemplateInstance(templateType);
    }
}

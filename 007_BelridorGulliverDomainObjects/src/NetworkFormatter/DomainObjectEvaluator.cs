/*
 * Prepares a design for transfer by running a fixed, ordered set of compiler processors, loads
 * every object of the listed kinds into the cache, then runs the business rules on each object and
 * gathers the ones with broken rules. Callers are expected to call InitializeCompilerProcessor
 * first, then Evaluate, optionally CanIgnoreAuditResults, and finally Dispose, which runs the
 * after-compile hooks and restores the cache setting changed during preparation. Progress and
 * status text flow out through the shared TransferStatusObject, both from this class and from each
 * processor's step callback. Broken objects are stored with a comma-separated list of the names of
 * the systems they transfer to, and system lookups are memoized per instance.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.Compiler;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter;

/// <summary>
/// Holds state for one evaluation run: the registered processors, the memoized systems and the
/// audit results all live on the instance and are cleared only by Dispose(true).
/// </summary>
[BelridorLogging]
public class DomainObjectEvaluator : IDisposable
{
    #region non-public fields
    /// <summary>
    /// A Map of system id and the system
    /// </summary>
    private Dictionary<uint, ProcessorSystem> processorSystems = new Dictionary<uint, ProcessorSystem>();

    /// <summary>
    /// The list of compiler processors to be called before evaluation.
    /// </summary>
    private List<ICompilerProcessor> compilerProcessors;

#pragma warning disable S1450 // Private fields only used as local variables in methods should become local variables

    /// <summary>
    /// Keeps track of disposed state.
    /// </summary>
    private bool disposed = false;
#pragma warning restore S1450 // Private fields only used as local variables in methods should become local variables

    /// <summary>
    /// Contains the domain objects with audit errors.
    /// </summary>
    private Dictionary<DomainObjectBase, string> domainObjectsWithAuditErrors = new Dictionary<DomainObjectBase, string>();

    /// <summary>
    /// The answer given to the audit results prompt raised by Evaluate, or null when none was given.
    /// </summary>
    private bool? auditResultsAnswer = null;

    /// <summary>
    /// The class that holds the progress, status, and log for the transfer operation
    /// </summary>
    private readonly TransferStatusObject transferStatusObject;

    /// <summary>
    /// Placed after every system name while building the list; GetSystemNamesForObject then trims
    /// the final one.
    /// </summary>
    private const string SYSTEM_NAME_SEPERATOR = ",";

    /// <summary>
    /// True only when PrepareBeforeCompile itself switched ForceStrongReferencesOnAdd on, so
    /// FinalizeCompilerProcessor turns it off again only in that case and leaves a setting that was
    /// already on untouched.
    /// </summary>
    private bool isForceStrongReferencesOnAddFlagSet = false;

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public DomainObjectEvaluator(TransferStatusObject transferStatusObject)
    {
        // May be null; the processor hooks, Visit and PreCompileObjectStepChanged check for null,
        // but Evaluate() and Evaluate(IDomainObject) use it directly.
        this.transferStatusObject = transferStatusObject;
    }

    #region non-public properties

    /// <summary>
    /// Gets the list of compiler processors to be called before evaluation
    /// </summary>
    protected List<ICompilerProcessor> CompilerProcessors
    {
        get
        {
            // Creates the list on first use, so every caller going through this property gets a
            // non-null list.
            if (compilerProcessors == null)
            {
                compilerProcessors = new List<ICompilerProcessor>();
            }

            return compilerProcessors;
        }
    }
    #endregion

    /// <summary>
    /// Exposes the live dictionary rather than a copy, so callers see results added by later
    /// evaluations and lose them when Dispose clears it.
    /// </summary>
    public Dictionary<DomainObjectBase, string> DomainObjectsWithAuditErrors
    {
        get
        {
            return domainObjectsWithAuditErrors;
        }
    }

    internal TransferStatusObject TransferStatusObject
    {
        get
        {
            return transferStatusObject;
        }
    }

    /// <summary>
    /// The setter swaps the memo wholesale; GetProcessorSystem and Dispose then work on whichever
    /// dictionary was assigned last.
    /// </summary>
    internal Dictionary<uint, ProcessorSystem> ProcessorSystems
    {
        get
        {
            return processorSystems;
        }
        set
        {
            processorSystems = value;
        }
    }

    /// <summary>
    /// Static, so every instance writes through the same shared logger.
    /// </summary>
    private static ILogger<DomainObjectEvaluator> Log
    {
        get
        {
            return BelridorLogging<DomainObjectEvaluator>.Log;
        }
    }

    /// <summary>
    /// The order matters: processors must be registered before their OnBeforeCompile hooks run, and
    /// the cache must be forced to strong references and reloaded before those hooks add objects to
    /// it. Every call should be matched by Dispose, which is where the after-compile hooks run and
    /// the cache flag is restored.
    /// </summary>
    public void InitializeCompilerProcessor()
    {
        RegisterCompilerProcessors();
        PrepareBeforeCompile();

        OnBeforeCompile();

        // Runs after the compilers so that LED state is rebuilt from the data they prepared.
        UpdateLedState();
    }

    private void PrepareBeforeCompile()
    {
        // Reset on every call so a flag left from an earlier call cannot make Finalize turn the
        // cache setting off when this run did not turn it on.
        isForceStrongReferencesOnAddFlagSet = false;
        // Reset the mappings between Domain Objects and Processors per validation
        ProcessorToSystemMap.Instance.Reset();
        // We have to be sure that strong references are on, otherwise in Evaluate() domainObject
        // could be NULL, prompting a wrench exception.
        if (!Cache.GetCache().ForceStrongReferencesOnAdd)
        {
            // Changes a setting on the shared cache, which affects every other user of the cache
            // until FinalizeCompilerProcessor restores it.
            Cache.GetCache().ForceStrongReferencesOnAdd = true;
            isForceStrongReferencesOnAddFlagSet = true;
        }

        // Try to bring back all the weak references to strong references before the compilation.
        // This ensures the cache is populated properly.
        // The objects added to cache during evaluation (compile phase) seem to carry weak references only.
        // However they have to be strong references so which ever the code path, DomainObjects always
        // return valid object from cache.
        // e.g.- A cache look up in Evaluate(IDomainObject) may break because the object resides as a WeakRef inside the cache.
        Cache.GetCache().MoveAllWeakRefsToStrongRefs();

    }

    /// <summary>
    /// OnAfterCompile runs before UnregisterCompilerProcessors because unregistering empties the
    /// list the hooks are read from; the cache is then updated, and only after that is the
    /// strong-reference setting restored when this instance set it.
    /// </summary>
    private void FinalizeCompilerProcessor()
    {
        OnAfterCompile();
        UnregisterCompilerProcessors();
        Cache.GetCache().Update();

        if (isForceStrongReferencesOnAddFlagSet)
        {
            Cache.GetCache().ForceStrongReferencesOnAdd = false;
        }
    }

    /// <summary>
    /// The registration order here is the order in which OnBeforeCompile and OnAfterCompile run,
    /// and UnregisterCompilerProcessors later removes them in reverse. Moving an entry changes
    /// which prepared data is available to the processors after it. Each Instance or
    /// InstanceWithoutLoad is shared, and RegisterCompilerProcessor ignores one already in the
    /// list.
    /// </summary>
    private void RegisterCompilerProcessors()
    {
        RegisterCompilerProcessor(ObjectToProcessorMap.InstanceWithoutLoad);

        ////Moved this to top, as we need lookup device to be Registered before AdvancedConditionalProgrammingModelCompiler is called.
        RegisterCompilerProcessor(AdvancedConditionalProgrammingModelCompiler.Instance);

        RegisterCompilerProcessor(SecurityModeProgrammingCompiler.Instance);

        RegisterCompilerProcessor(ResidentialThermostatProgrammingCompiler.Instance); 

        // these processors should just add all of their values to a hash of string and objects.
        RegisterCompilerProcessor(DeviceLookup.Instance);

        RegisterCompilerProcessor(LoadOutputNumberOnLinkCompiler.Instance);

        RegisterCompilerProcessor(CompileViaStoredProcedures.Instance);

        RegisterCompilerProcessor(DeviceSceneCompiler.Instance);

        RegisterCompilerProcessor(PowerLookupFunctionCompiler.Instance);

        RegisterCompilerProcessor(DeviceComponentMap.Instance);

        RegisterCompilerProcessor(DeviceDisplayNameMap.Instance);

        RegisterCompilerProcessor(ModelInfoIdToDeviceTypeMap.Instance);

        RegisterCompilerProcessor(ButtonGroupTemplateCompiler.Instance);

        RegisterCompilerProcessor(IRSensorConnectionCompiler.Instance);

        RegisterCompilerProcessor(DomainCompiler.Instance); //This cleans out pass id for some objects

        RegisterCompilerProcessor(HvacDailyScheduleCompiler.Instance);

        RegisterCompilerProcessor(TouchScreenFunctionGroupCompiler.Instance);

        RegisterCompilerProcessor(VacationModeTimeClocksCompiler.Instance);

        RegisterCompilerProcessor(ThirdPartyDeviceCompiler.Instance);

        RegisterCompilerProcessor(GracePeriodCompiler.Instance);

        RegisterCompilerProcessor(RaiseLowerProjectPreferenceCompiler.Instance);

        RegisterCompilerProcessor(ShadeToggleButtonProgrammingModelCompiler.Instance);
        RegisterCompilerProcessor(IntegrationCommandSetCompiler.Instance);

        //this compiler processor loads the members of 3 keypads and one shade group object into the cache.
        RegisterCompilerProcessor(LoadObjectsInCacheCompiler.Instance);
        RegisterCompilerProcessor(WindowTypeCompiler.Instance);
        RegisterCompilerProcessor(NaturalLightOptimizationProgrammingCompiler.Instance);
        // Last processor registered, so its OnBeforeCompile runs after all the others and its step
        // is reported with a counter equal to the list count.
        RegisterCompilerProcessor(SmartLampX96LinkCompiler.Instance);
    }

    private void UnregisterCompilerProcessors()
    {
        if (compilerProcessors != null)
        {
            // Walks backwards because each call removes the item from the same list; walking
            // forwards would shift the next item into the current slot and skip it.
            for (int ii = compilerProcessors.Count - 1; ii >= 0; --ii)
            {
                var item = compilerProcessors[ii];
                UnregisterCompilerProcessor(item);
            }
        }
    }

    internal void OnBeforeCompile()
    {
        // Gives a one-based step number, so with 25 processors the reports run 1 of 25 through 25
        // of 25.
        int checkCounter = 0;

        foreach (var compilerProcessor in CompilerProcessors)
        {
            if (this.TransferStatusObject != null)
            {
                // Reports the step before the processor runs, so the shown description is the step
                // now in progress.
                this.TransferStatusObject.RaisePreCompileStepChangedEvent(PreCompileStepProgressType.Compiler, ++checkCounter, compilerProcessor.Description, CompilerProcessors.Count);
            }

            //Invoke the registered processor, and pass it all of the objects in the project            
            compilerProcessor.OnBeforeCompile();
        }
    }

    private void OnAfterCompile()
    {
        // Runs the hooks in registration order, not in reverse.
        foreach (var compilerProcessor in CompilerProcessors)
        {
            compilerProcessor.OnAfterCompile();
        }
    }

    internal void RegisterCompilerProcessor(ICompilerProcessor compilerProcessor)
    {
        // The check keeps a processor from being subscribed twice, which would make each of its
        // step reports arrive twice.
        if (!CompilerProcessors.Contains(compilerProcessor))
        {
            //Hook up the parent progress changed method for this compiler processor
            compilerProcessor.ProgressStepChangedCallBack += PreCompileObjectStepChanged;

            //Add our event handler to the compilerProcessor event. Do the registration logic here immediately, because recursive comilers won't be able to register in the compilerProcessorsUI
            CompilerProcessors.Add(compilerProcessor);
        }
    }

    private void UnregisterCompilerProcessor(ICompilerProcessor compilerProcessor)
    {
        if (CompilerProcessors.Contains(compilerProcessor))
        {
            // Drops the handler so that a shared processor instance no longer reports into this
            // evaluator's status object after cleanup.
            compilerProcessor.ProgressStepChangedCallBack -= PreCompileObjectStepChanged;
            CompilerProcessors.Remove(compilerProcessor);
        }
    }

    private void PreCompileObjectStepChanged(int currentStep, int totalSteps, string stepDescription)
    {
        if (this.TransferStatusObject != null)
        {
            // Forwards a processor's own step report as a nested step under the current compiler
            // step reported by OnBeforeCompile.
            this.TransferStatusObject.RaisePreCompileStepChangedEvent(PreCompileStepProgressType.StepsWithinCompiler, currentStep, stepDescription, totalSteps);
        }
    }

    /// <summary>
    /// Works in two passes: first all listed kinds are loaded into the cache, then each kind is
    /// visited and validated. Loading everything first means a rule checking one object can find
    /// its related objects of other kinds already cached.
    /// </summary>
    public void Evaluate()
    {
        #region Used Locally
        Log.LogInformation("Evaluate GetVisitedObjectTypes.");
        var filteredObjectTypes = DomainObjectEvaluator.GetVisitedObjectTypes();
        // Counts the entries in the list as returned, so a kind listed twice is counted twice.
        this.TransferStatusObject.TotalNumberOfObjectTypes = filteredObjectTypes.Count;
        // Only reset here; nothing else in this class moves the index forward.
        this.TransferStatusObject.OneBasedIndexOfCurrentTransferObjectType = 0;
        this.TransferStatusObject.CurrentTransferObjectTypeStatus = TransferPhase.Compile;
        #endregion

        Log.LogDebug("Evaluate or Auditing started.");
        // Cache the current objects in the cache
        foreach (ObjectType objectType in filteredObjectTypes)
        {
            Log.LogDebug("Evaluate GetAllObjectsOfType :: {ObjectType}", objectType);
            // The return value is discarded; the call is made only to fill the cache that Visit
            // later reads through CacheManager.GetAll.
            CacheLoader.CacheLoader.GetAllObjectsOfType(objectType);
        }

        // Status text shown while the visit pass runs, read from the localized string table.
        transferStatusObject.CurrentTransferCommand = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DOMAINOBJECTS_EVALUATING_DESIGN_AUDIT_ERROR_TOOLTIP);
        foreach (ObjectType objectType in filteredObjectTypes)
        {
            Log.LogDebug("Evaluate Visit :: {ObjectType}", objectType);
            Visit(objectType);
        }

        transferStatusObject.CurrentTransferCommand = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DOMAINOBJECTS_DESIGN_COMPLETED);

        Log.LogDebug("Evaluate or Auditing completed.");

        // The audit results event is raised only when at least one object has broken rules;
        // otherwise the run ends without asking the user anything.
        if (domainObjectsWithAuditErrors.Any())
        {
            auditResultsAnswer = transferStatusObject.RaiseAuditResultsEvent(domainObjectsWithAuditErrors);
        }

        Log.LogInformation("Evaluate all done.");
    }

    /// <summary>
    /// Check if user clicked Ignore or No on the audit results prompt.
    /// </summary>
    /// <returns>Returns true if user clicked ignore or no. False if yes or cancel.</returns>
    public bool CanIgnoreAuditResults()
    {
        // Defaults to true so that with no audit errors the caller goes on without showing a
        // prompt.
        bool ignoreAuditResults = true;

        if (domainObjectsWithAuditErrors.Any())
        {
            // Returns the answer already given to the prompt raised by Evaluate; the audit results
            // event is raised here only when no answer has been given yet.
            ignoreAuditResults = auditResultsAnswer ?? this.TransferStatusObject.RaiseAuditResultsEvent(domainObjectsWithAuditErrors);
        }

        return ignoreAuditResults;
    }

    private void Visit(ObjectType objectType)
    {
        // Reads the objects loaded during the first pass of Evaluate.
        var all = CacheManager.GetAll(objectType);

        if (this.TransferStatusObject != null)
        {
            // Totals count every object of the kind, including those skipped below because they
            // have no target processors.
            this.TransferStatusObject.TotalNumberOfObjectsOfCurentObjectType = all.Count;
            this.TransferStatusObject.CurrentTransferObjectType = objectType;
        }

        if (all.Count > 0)
        {
            foreach (var item in all)
            {
                if (this.TransferStatusObject != null)
                {
                    // Set for skipped objects too, so the displayed current object always matches
                    // the loop position.
                    this.TransferStatusObject.CurrentTransferObject = item;
                }
                //#3587037 Custom scene for keypad is marked invalid though entries are intact.
                //we put a check to avoid evaluating the object if ProcessorsToTransferToIds is empty.
                //this will avoid assigning an empty string to the propert TransferStatusObject.CurrentTransferLogDisplay, which 
                //causes the old value to persist when using app.logger (since the multicoreprocessing code expects to see an empty value), then the transferlog is not cleared.
                if (item.ProcessorsToTransferToIds.Count > 0) ///#3587037 Custom scene for keypad is marked invalid though entries are intact.
                {
                    //Evaluate the domain object. This is where we figure out what system its going to as an object
                    Evaluate(item);
                }
            }
        }
    }
    #region SUBROUTINE  --> UpdateLedState
    private void UpdateLedState()
    {
        // LED state is rebuilt only when the configured product type passes
        // IsQuantumResiOrRadioRa3; for any other product this does nothing.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            // OfType skips any cached item under the Led kind that is not a Led instead of
            // throwing on a cast.
            foreach (Led led in Cache.GetCache().GetAll(ObjectType.Led).OfType<Led>())
            {
                led.UpdateLedState();
            }
        }
    }

    #endregion
    /// <summary>
    /// Method to allow the disposing of resources for this and all contained objects.
    /// </summary>
    public void Dispose()
    {
        // Runs the full cleanup, including the after-compile hooks and restoring the cache
        // setting; an evaluator that is never disposed leaves its processors registered and the
        // cache setting forced on.
        Dispose(true);

        // take this object off the finalization queue.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Internal dispose method to clean up objects and remove contained objects from the cache.
    /// </summary>
    /// <param name="disposing">True if dispose was called directly.</param>
    internal virtual void Dispose(bool disposing)
    {
        #region check	
        // Makes repeated Dispose calls no-ops, so the after-compile hooks and Cache.Update run at
        // most once per instance.
        if (disposed)
        {
            return;
        }
        #endregion
        if (disposing)
        {
            // Runs before the collections are cleared; clearing does not affect it, because the
            // after-compile hooks and cache work do not read the audit or system maps.
            FinalizeCompilerProcessor();

            // Empties the dictionary that DomainObjectsWithAuditErrors returns, so callers must
            // read the results before disposing.
            domainObjectsWithAuditErrors.Clear();
            ProcessorSystems.Clear();
        }

        disposed = true;
    }

    //destructor
    ~DomainObjectEvaluator()
    {
        // With disposing false only the disposed flag is set, so a collected but undisposed
        // evaluator never runs the after-compile hooks or restores ForceStrongReferencesOnAdd.
        Dispose(false);
    }

    /// <summary>
    /// Returns the memoized system when present; otherwise fetches it once and stores whatever
    /// Fetch returns under that id, so later calls in the same run reuse it.
    /// </summary>
    private ProcessorSystem GetProcessorSystem(uint systemId)
    {
        ProcessorSystem processorSystem = null;

        if (ProcessorSystems.ContainsKey(systemId))
        {
            processorSystem = ProcessorSystems[systemId];
        }
        else
        {
            processorSystem = ProcessorSystem.Fetch(systemId);
            ProcessorSystems.Add(systemId, processorSystem);
        }

        return processorSystem;
    }

    private string GetSystemNamesForObject(IDomainObject objectToTransfer)
    {
        var systemNames = string.Empty;

        // Devices always get an empty system list here, even when they have target processors.
        if (objectToTransfer.ObjectType != ObjectType.Device)
        {
            uint? systemId;
            uint singleSystemId = 0;
            var systemNameBuilder = new StringBuilder();
            // Direct cast, so a non-device object that is not a ProjectDomainObjectBase throws
            // InvalidCastException here, outside the try block in Evaluate(IDomainObject).
            var systemIds = ((ProjectDomainObjectBase)objectToTransfer).ProcessorsToTransferToIds;
            var processorSystemIds = new List<uint>();

            //need to get a single system id for the object, because the object might connect to multiple
            foreach (var processorId in systemIds)
            {
                // Several processors can belong to one system, and a processor with no mapping
                // yields null and is left out.
                systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(processorId);

                // Lists each system once; for example, processors 10, 11 and 12 mapped to systems
                // 3, 3 and 7 give two names, for system 3 then system 7, in processor order.
                if (systemId != null && !processorSystemIds.Contains((uint)systemId))
                {
                    singleSystemId = (uint)systemId;
                    processorSystemIds.Add(singleSystemId);
                    // When the fetched system is null, the null-conditional adds an empty name, so
                    // the result can contain an empty item between separators.
                    systemNameBuilder.AppendFormat("{0}{1}", GetProcessorSystem(singleSystemId)?.Name, SYSTEM_NAME_SEPERATOR);
                }
            }
            // Drops the final separator: with names A and B the builder holds "A,B," and
            // ToString(0, 3) returns "A,B"; an empty builder gives an empty string rather than
            // failing on length minus one.
            systemNames = systemNameBuilder.Length > 0 ? systemNameBuilder.ToString(0, systemNameBuilder.Length - 1) : string.Empty;
        }
        return systemNames;
    }

    /// <summary>
    /// Run the specific rulebases to validate the DefaultValidationRules.
    /// </summary>
    /// <param name="domainObject">The domain object passed on by designer.</param>
    internal void Evaluate(IDomainObject domainObject)
    {
        // Combines the Error and Warning flags into one limit, so rules of both severities are run
        // by PostValidate.
        var sevLimit = BusinessRuleSeverity.Error;
        sevLimit |= BusinessRuleSeverity.Warning;

        try
        {
            // Runs every rule whether or not it is marked application level, within the severity
            // limit above.
            BusinessRuleManager.GetInstance().PostValidate(domainObject, /*runAllRulesRegardlessOfNonApplicationLevels*/ true, sevLimit);
        }
        catch (Exception exc)
        {
            // A rule that throws does not stop the run: the failure is logged and turned into an
            // Error-severity validation error on the object, so it is reported like any other
            // broken rule.
            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

            string displayPath = GetDisplayPathForObject(domainObject);

            Log.LogError(exc, "Exception occurred while validating object '{ObjectPath}' with id {ObjectId} and type {ObjectType}.", displayPath, domainObject.Id, domainObject.ObjectType);

            string errorMessage = reader.GetString(I18NStringKey.DOMAINOBJECTS_CATCH_EXCEPTION, displayPath);
            string longDescription = reader.GetString(I18NStringKey.DOMAINOBJECTS_CONTACT_SUPPORT);

            ValidationError validationError = new ValidationError(errorMessage, longDescription, BusinessRuleSeverity.Error);

            domainObject.ValidationState.AddValidationError(validationError);
            // Set by hand so that the checks below treat the object as broken even if
            // AddValidationError does not set it.
            domainObject.ValidationState.HasBrokenRules = true;
        }

        if (domainObject.ValidationState.HasBrokenRules)
        {
            foreach (var validationError in domainObject.ValidationState.GetValidationErrors())
            {
                // Additional commands for each validation error.
                if (validationError.Severity.Equals(BusinessRuleSeverity.Error))
                {
                    // Each Error-severity message overwrites the previous one, so after the loop
                    // the display holds the last error; warnings never reach it.
                    this.TransferStatusObject.CurrentTransferLogDisplay = validationError.ErrorMessage;
                }
            }
        }

        if (domainObject.ValidationState?.HasBrokenRules == true)
        {
            // Cast to DomainObjectBase, the dictionary key type; the value is computed here, at
            // the time of the check, from the object's current target processors.
            domainObjectsWithAuditErrors[(DomainObjectBase)domainObject] = GetSystemNamesForObject(domainObject);
        }
    }

    /// <summary>
    /// Prefers the object's full path and falls back to its Name when it is not a
    /// ProjectDomainObjectBase, its path is blank, or building the path throws.
    /// </summary>
    private string GetDisplayPathForObject(IDomainObject domainObject)
    {
        try
        {
            ProjectDomainObjectBase domainObjectBase = domainObject as ProjectDomainObjectBase;

            if (domainObjectBase != null)
            {
                string displayPath = domainObjectBase.Path.FullPath;

                if (!string.IsNullOrWhiteSpace(displayPath))
                {
                    return displayPath;
                }
            }
        }
        catch (Exception exc)
        {
            // Only a warning is logged, because a display path is a convenience and the caller
            // still gets the name.
            Log.LogWarning(exc, "Unable to build display path for object with id {ObjectId} and type {ObjectType}.", domainObject.Id, domainObject.ObjectType);
        }

        return domainObject.Name;
    }

    public static List<ObjectType> GetVisitedObjectTypes()
    {
        // Returns a new list on every call, in the order the kinds are loaded and visited. No
        // duplicates are removed: the four RiverBed kinds appear twice, so Evaluate loads and
        // visits them twice and counts them twice in TotalNumberOfObjectTypes.
        return new List<ObjectType>()
        {
            ObjectType.Project,
            ObjectType.Processor,
            ObjectType.Dummy,
            ObjectType.UnitInstallGroup,
            ObjectType.UnitInstallGroupBus,
            ObjectType.UnitInstallGroupBusLineSink,
            ObjectType.UnitInstallGroupBusLineSource,
            ObjectType.RiverBed,
            ObjectType.RiverBedBus,
            ObjectType.RiverBedBusLineSink,
            ObjectType.RiverBedBusLineSource,
            ObjectType.VirtualBssBinding,
            ObjectType.Area,
            ObjectType.SystemGroup,
            ObjectType.HvacLoadGroup,
            ObjectType.ClimateZoneSensor,
            ObjectType.RoutingTable,
            ObjectType.AppliedRouting,
            ObjectType.AreaClimateZoneRelationship,
            ObjectType.RoomSchedule,
            ObjectType.Zone,
            ObjectType.ProcessorToProcessorTransactionALink,
            ObjectType.ProcessorToProcessorTransactionBLink,
            ObjectType.CCOLink,
            ObjectType.AssociationHead,
            ObjectType.AssociationTail,
            ObjectType.PowerSensorAssignment,
            ObjectType.IRReceptionPortAssignment,
            ObjectType.PowerSensorLink,
            ObjectType.PowerSensorOverrideSetting,
            ObjectType.ExcludedSensorGroupLink,
            ObjectType.VersaverLightingRestrictionLink,
            ObjectType.GroupLinkAreaSceneControl,
            ObjectType.GroupLinkUserGroup,
            ObjectType.ConditionalLink,
            ObjectType.ConditionalLinkAndOr,
            ObjectType.ConditionalLinkAndOrSource,
            ObjectType.ConditionalLinkAssociation,
            ObjectType.IRLink,
            ObjectType.IRLevelAdjustmentLink,
            ObjectType.IRRxSensorDataLink,
            ObjectType.IRSensorControlDataLink,
            ObjectType.IRSensorInputLink,
            ObjectType.IRSceneActionLink,
            ObjectType.PhantomButtonPressLink,
            ObjectType.TriggerLink,
            ObjectType.TriggerLinkAndOr,
            ObjectType.TriggerLinkAndOrSource,
            ObjectType.TriggerLinkAssociation,
            ObjectType.Led,
            ObjectType.Group,
            ObjectType.AreaSceneControl,
            ObjectType.StationSceneControl,
            ObjectType.Keypad,
            ObjectType.SivoiaQsWirelessKeypad,
            ObjectType.FlexOutputDevice,
            ObjectType.LegacyHvacDevice,
            ObjectType.ShadeGrade,
            ObjectType.RadioProKeypad,
            ObjectType.ColorTuningIntensitySceneControl,
            ObjectType.AreaColorTuningIntensitySceneControl,
            ObjectType.StationColorTuningIntensitySceneControl,
            ObjectType.HvacZoneController,
            ObjectType.GroupedBlind,
            ObjectType.ShadeGroup,
            ObjectType.WirelessBiasSourceGroup,
            ObjectType.DigitalSignalDevice,
            ObjectType.HvacOutdoorUnit,
            ObjectType.WindowWall,
            ObjectType.SystemControllerGroup,
            ObjectType.SeeTouchKeypad,
            ObjectType.SivoiaQsWirelessShadeController,
            ObjectType.SivoiaQsWirelessTeleShadeController,
            ObjectType.SivoiaQsWirelessWallMountedShadeController,
            ObjectType.SivoiaQsWirelessHvacDisplayController,
            ObjectType.GroupedFan,
            ObjectType.WrappedOctoDaliBallast,
            ObjectType.WrappedVectrBallast,
            ObjectType.FanController,
            ObjectType.DmxDmcSceneControl,
            ObjectType.AreaDmxDmcSceneControl,
            ObjectType.StationDmxDmcSceneControl,
            ObjectType.QuantumProcessor,
            ObjectType.Room,
            ObjectType.RoomAndRoomGroupCalendarEventEntry,
            ObjectType.UpDownLinkAssociation,
            ObjectType.HvacDevice,
            ObjectType.HvacPackagedAhu,
            ObjectType.Door,
            ObjectType.ExponentialScalingTable,
            ObjectType.ReductionConversionTable,
            ObjectType.RoutingSpecialZoneMap,
            ObjectType.ButtonGroup,
            ObjectType.MappedScene,
            ObjectType.VirtualBssBindingLink,
            ObjectType.PowerLightingSettingLink,
            ObjectType.OccupiedHvacConditioningTargetsLink,
            ObjectType.UnoccupiedHvacConditioningTargetsLink,
            ObjectType.DaylightLevelLink,
            ObjectType.ConditionalProgrammingModelConditionLink,
            ObjectType.StageActionLink,
            ObjectType.ConditionalProgrammingModelStage,
            ObjectType.ConditionalProgrammingModel,
            ObjectType.SecurityModeProgrammingModel,
            ObjectType.SecurityProgrammingModelSwitchLink,
            ObjectType.EntityProgrammingDataSourceLink,
            ObjectType.EntityProgrammingDataSource,
            ObjectType.ShadeToggleButtonProgrammingModel,
            ObjectType.IntegrationCommandSet,
            ObjectType.IntegrationCommand,
            ObjectType.ResidentialThermostatProgrammingModel, 
            ObjectType.DaliLumosDevice,
            ObjectType.DaliGroup,
            ObjectType.WirelessWorkstationSettingProfileLink,
            ObjectType.DaliEmergencyInvertedRelayInverterOctoDaliBallastConfiguration,
            ObjectType.DaliFixture,
            ObjectType.ConfigurableShadeDrive,
            ObjectType.ConfigurableShadeWindow,
            ObjectType.PresetControl,
            ObjectType.PresetControlSetting,
            ObjectType.SmartBridgePro,
            ObjectType.ProjectPreferenceOverrideSetting,
            ObjectType.ProjectPreferenceOverrideSettingLink,
            ObjectType.LegacyDelayDevice,
            ObjectType.LightsensorTargets,
            ObjectType.LayeredLoadGroup,
            ObjectType.LampDevice,
            ObjectType.ProjectPreferenceLogicalAreaOverrideLink,
            ObjectType.ProjectPreferenceLogicalArea,
            ObjectType.ProjectPreferenceLogicalAreaOverrideSetting,
            ObjectType.CustomSiletLink,
            ObjectType.HardenedButton,
            ObjectType.VectraButton,
            ObjectType.ER1Device,
            ObjectType.DimmingLoadDevice,
            ObjectType.VoltageTriggeredRelayDevice,
            ObjectType.FF1FanDevice,
            ObjectType.Repeater,
            ObjectType.PicoCCIDevice,
            ObjectType.Router,
            ObjectType.WirelessSignalStrengthTestSetting,
            ObjectType.WirelessSignalStrengthTestMap,
            ObjectType.WirelessSignalStrengthTestMapLink,
            ObjectType.RoomScheduleTemplateLink,
            ObjectType.SensorGroupSensorLink,
            ObjectType.MailBox,
            ObjectType.PassiveInfraRedSensor,
            ObjectType.DailyScheduleTemplateTimeClockEntryLink,
            ObjectType.DailyScheduleTemplateCategoryTimeClockEntry,
            ObjectType.DailyScheduleTemplateTimeClockEntry,
            ObjectType.DailyScheduleTemplateTimeClockEntryEntryPointManualOverride,
            ObjectType.DailyScheduleTemplateTimeClockEntryTimeClockEntryType,
            ObjectType.DailyScheduleTemplateTimeClockEntryVacationModeTimeClock,
            ObjectType.DaliHistoryLoadController,
            ObjectType.EntityTransactionLink,
            ObjectType.GenericTransportDevice,
            ObjectType.DaliDeviceUnitController,
            ObjectType.SerialDriverDeviceCommand,
            ObjectType.EmbeddedSerialDriverDevice,
            ObjectType.TouchscreenFunctionGroup,
            ObjectType.DailyScheduleTemplate,
            ObjectType.ChaseDevice,
            ObjectType.RoomEntityTransactionLink,
            ObjectType.NeutralCrossDevice,
            ObjectType.GracePeriod,
            ObjectType.ProjectPreferenceLoggingContactLink,
            ObjectType.VacationModeTimeClocks,
            ObjectType.CableBroadcastAlert,
            ObjectType.CablePowerAllocationAlert,
            ObjectType.RadioRa3ShadeDevice,
            ObjectType.DaliLighting,
            ObjectType.IRSensorVectorLink,
            ObjectType.RoomScheduleTemplateTimeClockEntryLink,
            ObjectType.RoomScheduleTemplateCategoryTimeClockEntry,
            ObjectType.RoomScheduleTemplateTimeClockEntry,
            ObjectType.RoomScheduleTemplateTimeClockEntryEntryPointManualOverride,
            ObjectType.RoomScheduleTemplateTimeClockEntryTimeClockEntryType,
            ObjectType.RoomScheduleTemplateTimeClockEntryVacationModeTimeClock,
            ObjectType.BridgeKeypadScene,
            ObjectType.PoeCamera,
            ObjectType.CircuitBreaker,
            ObjectType.SceneEnabledStatusLink,
            ObjectType.StairwayLampDevice,
            ObjectType.PowCameraBowieArea,
            ObjectType.AreaScheduleTemplateLink,
            ObjectType.AreaSchedule,
            ObjectType.AreaScheduleTemplateLinkCategoryTimeClockEntry,
            ObjectType.AreaScheduleTemplateLinkTimeClockEntry,
            ObjectType.AreaScheduleTemplateTimeClockEntryVacationModeTimeClock,
            ObjectType.AreaScheduleTemplateTimeClockEntryEntryPointManualOverride,
            ObjectType.AreaScheduleTemplateTimeClockEntryTimeClockEntryType,
            ObjectType.PassiveInfraRedSensorEnergySavingsOverrideModeLink,
            ObjectType.LegacyUdiDevice,
            ObjectType.BridgeMultiRoomKeypadScene,
            ObjectType.UnscheduledQsLink,
            ObjectType.RaiseLowerProjectPreferenceOverrideLink,
            ObjectType.RaiseLowerProjectPreferenceOverrideSetting,
            ObjectType.ProjectPreferenceWirelessDeviceBatteryMonitoring,
            ObjectType.QsLibraryEntryLink,
            ObjectType.EcosystemClientDevice,
            ObjectType.Phase,
            ObjectType.ColorMaintenanceOverrideMappingEntry,
            ObjectType.Device,
            ObjectType.VarpentDevice,
            ObjectType.FukumiDevice,
            ObjectType.AreaScheduleTemplate,
            ObjectType.Location,
            ObjectType.WirelessWorkstationSettingProfile,
            ObjectType.WirelessWorkstationSetting,
            ObjectType.DaliLampDriver,
            ObjectType.IntegrationModeButtonAssociation,
            ObjectType.MqttBridge,
            ObjectType.ProcessorToProcessorTransactionALinkWithLocation,
            ObjectType.ProcessorToProcessorTransactionBLinkWithLocation,
            ObjectType.MqttDevice,
            ObjectType.MqttOutput,
            ObjectType.MqttButton,
            ObjectType.MqttLed,
            ObjectType.MqttZone,
            ObjectType.MqttEntityMap,
            ObjectType.MqttCommand,
            ObjectType.MqttField,
            ObjectType.MqttSwitch,
            ObjectType.MqttRoomOccupancy,
            ObjectType.MqttSensorInput,
            ObjectType.MqttSensorOutput,
            ObjectType.MqttModeSelect,
            ObjectType.MqttModeOutput,
            ObjectType.MqttTriggerDevice,
            ObjectType.MqttHvac,
            ObjectType.MqttKeypadButtonMapEntry,
            ObjectType.MqttModeSelectMap,
            ObjectType.MqttModeSelectMapEntry,
            ObjectType.MqttDevicePubSubConfig,
            ObjectType.MqttOutputPubSubConfig,
            ObjectType.MqttButtonPubSubConfig,
            ObjectType.MqttLedPubSubConfig,
            ObjectType.MqttZonePubSubConfig,
            ObjectType.MqttSwitchPubSubConfig,
            ObjectType.MqttOccupancyPubSubConfig,
            ObjectType.MqttSensorInputPubSubConfig,
            ObjectType.MqttSensorPubSubConfig,
            ObjectType.MqttModeSelectPubSubConfig,
            ObjectType.MqttHvacPubSubConfig,
            ObjectType.MqttTriggerDevicePubSubConfig,
            ObjectType.MqttMultiServerConnection,
            ObjectType.MqttMultiServerMessageScope,
            ObjectType.MqttMultiServerOutput,
            ObjectType.MqttMultiServerButton,
            ObjectType.MqttMultiServerLed,
            ObjectType.MqttMultiServerTrigger,
            ObjectType.RiverBed,
            ObjectType.RiverBedBus,
            ObjectType.RiverBedBusLineSink,
            ObjectType.RiverBedBusLineSource,
            ObjectType.I2SREventLineStatus
        };
    }
}

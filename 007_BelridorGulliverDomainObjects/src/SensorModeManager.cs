/*
 * Keeps a sensor's threshold settings: the delays before moving to a lower or higher state, the
 * daily enable window with its offsets, the enable-time mode and the logging bitmap. It also holds
 * an ordered list of SensorMode children, an optional programming model and a lazily resolved link
 * to a Variable. Every setter goes through SetProperty into SetPropertyInternal, where business
 * rules pre-validate the value, the field changes only when it differs, and the change is raised
 * and marked dirty. FetchInternal returns a cached object first and otherwise fills a new one from
 * a data reader via InitializeFromDatabase, and WriteProperties writes the same columns back.
 * CopySingleChildPropertyInternal trims or extends the target's mode list before copying each mode
 * and, unless clipboard options turn it off, the local programming model.
 */
namespace Belridor.Gulliver.DomainObjects;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

/// <summary>
/// A manager for the single child SensorMode.
/// </summary>
public class SensorModeManager : DomainControlBase, 
    IAssociationObject<SensorModeManager, Variable>, IProgrammableItem
{
    #region Fields and Construction
    /// <summary>
    /// Written to the FilteringAlgorithm column on every save; InitializeFromDatabase never reads
    /// it back.
    /// </summary>
    internal const byte FilteringAlgorithm = 1;
    /// <summary>
    /// Built and fetched on first use by the SensorModeList property, so read it through that
    /// property rather than this field.
    /// </summary>
    private SensorModeList sensorModeList;
    private ushort lowerStateTransitionTime;
    private ushort higherStateTransitionTime;
    private ushort startTimeOfDay;
    private short startTimeOffset;
    private ushort endTimeOfDay;
    private short endTimeOffset;
    private byte sensorLoggingOptionsBitmap;
    /// <summary>
    /// Null until a variable is assigned or a stored variable id is loaded; AssociatedVariable
    /// resolves the Variable through this wrapper.
    /// </summary>
    private ReferenceLazyLoad<uint, ObjectType, Variable> associatedVariable;
    /// <summary>
    /// Created on demand by the ProgrammingModelContainer property.
    /// </summary>
    private ProgrammingModelContainer programmingModelContainer;
    /// <summary>
    /// Custom applies only to newly constructed objects; InitializeFromDatabase overwrites it with
    /// the stored value.
    /// </summary>
    private SensorEnableTimeMode sensorEnableTimeMode = SensorEnableTimeMode.Custom;

    /// <summary>
    /// Runs once for the type and registers its business rules: bounds of 0 and 180 for both
    /// transition times, the sensor mode validation tied to AddNewSensorModeCommand, and the
    /// per-project logging limit checked against SensorLoggingOptionsBitmap.
    /// </summary>
    static SensorModeManager()
    {
        RangeValidationRules<uint>.Create(typeof(SensorModeManager), "LowerStateTransitionTime", 0u, 180u);
        RangeValidationRules<uint>.Create(typeof(SensorModeManager), "HigherStateTransitionTime", 0u, 180u);
        SensorModeValidation.Create(typeof(AddNewSensorModeCommand), typeof(SensorModeManager), I18NStringKey.SensorModeValidation_InvalidSensorMode);
        MaximumSensorDataLoggingPerProjectRule.Create(typeof(SensorModeManager), "SensorLoggingOptionsBitmap", I18NStringKey.MaximumSensorDataLoggingPerProjectRule_LimitExceeded);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SensorModeManager"/> class.
    /// </summary>
    protected SensorModeManager()
    {
        // Used only by FetchInternal; every field except ObjectType is filled afterwards by
        // InitializeFromDatabase.
        ObjectType = ObjectType.SensorModeManager;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SensorModeManager"/> class.
    /// </summary>
    protected SensorModeManager(string name, ProjectDomainObjectBase belridorParent)
        : base(ObjectType.SensorModeManager, name, belridorParent)
    {
        // Defaults for a newly created manager; the start and end times of day get fixed default
        // values and both offsets start at zero.
        this.higherStateTransitionTime = 0;
        this.startTimeOffset = 0;
        this.startTimeOfDay = 2000;
        this.endTimeOffset = 0;
        this.endTimeOfDay = 2001;
        
        // The parent must be a SensorBase. Temperature sensors start with a lower-state delay of
        // 0, and every other sensor type starts with 30.
        if ((belridorParent as SensorBase).SensorTypes.IsTemperatureSensor())
        {
            this.lowerStateTransitionTime = 0;
        }
        else
        {
            this.lowerStateTransitionTime = 30;
        }

        // An integration id is given only when the manager sits under an Area.
        if (GetAncestorObject(ObjectType.Area) is Area)
        {
            SetIntegrationId(true);
        }

        //create default VS for threshold sensor and associate the new variable
        this.CreateAndAssociateVariable();
    }

    /// <summary>
    /// Brackets the change between BeginEdit and EndEdit on the shared IntegrationIdManager; keep
    /// the two calls paired around the assignment.
    /// </summary>
    internal void SetIntegrationId(bool hasIntegrationId)
    {
        IntegrationIdManager.GetManager().BeginEdit();
        HasIntegrationId = hasIntegrationId;
        IntegrationIdManager.GetManager().EndEdit();
    }

    /// <summary>
    /// Determines whether the project uses half degree Celsius units and the parent is a temperature sensor.
    /// </summary>
    public bool DoesSupportHalfDegreeCelsius
    {
        // Both conditions must hold: the project uses Celsius units and the parent is a
        // temperature sensor. The project is fetched again on every read.
        get { return Project.Fetch().TemperatureUnits == TemperatureUnitType.Celsius && IsParentTemperatureSensor; }
    }

    public bool IsParentTemperatureSensor
    {
        get { return (BelridorParent as SensorBase).SensorTypes.IsTemperatureSensor(); }
    }

    // Returns true if the programming model is a simple conditional one
    // and any of its conditional states uses an advanced conditional programming model.
    public bool IsProgrammingAdvancedConditional
    {
        get
        {
            var isAdvancedConditional = false;
            if (ProgrammingModel is SimpleConditionalProgrammingModel simpleConditionanlProgrammingModel)
            {
                // A single conditional state with an advanced model is enough. The result stays
                // false when there is no model or the model is not a simple conditional one.
                isAdvancedConditional = simpleConditionanlProgrammingModel.ObservableConditionalStates
                    .Any(cs => cs.ProgrammingModel is AdvancedConditionalProgrammingModel);
            }
            return isAdvancedConditional;
        }
    }
    #endregion


    #region Properties
    /// <summary>
    /// The childs for this manager.
    /// </summary>
    public BelridorObservableReadOnlyCollection<SensorMode> ObservableSensorModes
    {
        get
        {
            // Reading this triggers the lazy fetch of the mode list when it has not been loaded
            // yet.
            return SensorModeList.GetObservableContents();
        }
    }

    public SensorEnableTimeMode SensorEnableTimeMode
    {
        get
        {
            return this.sensorEnableTimeMode;
        }
        set
        {
            // SetProperty routes to SetPropertyInternal, which pre-validates the value and raises
            // a change only when the value differs.
            SetProperty("SensorEnableTimeMode", value);
        }
    }
    public ushort LowerStateTransitionTime
    {
        get
        {
            return this.lowerStateTransitionTime;
        }
        set
        {
             // The value is checked by the range rule registered in the static constructor before
             // it is stored.
             SetProperty("LowerStateTransitionTime", value);
        }
    }

    public ushort HigherStateTransitionTime
    {
        get
        {
            return this.higherStateTransitionTime;
        }
        set
        {
            SetProperty("HigherStateTransitionTime", value);
        }
    }

    public ushort StartTimeOfDay
    {
        get
        {
            return this.startTimeOfDay;
        }
        set
        {
            SetProperty("StartTimeOfDay", value);
        }
    }

    public short StartTimeOffset
    {
        get
        {
            return this.startTimeOffset;
        }
        set
        {
            SetProperty("StartTimeOffset", value);
        }
    }

    public ushort EndTimeOfDay
    {
        get
        {
            return this.endTimeOfDay;
        }
        set
        {
            SetProperty("EndTimeOfDay", value);
        }
    }

    public short EndTimeOffset
    {
        get
        {
            return this.endTimeOffset;
        }
        set
        {
            SetProperty("EndTimeOffset", value);
        }
    }

    public byte SensorLoggingOptionsBitmap
    {
        get
        {
            return this.sensorLoggingOptionsBitmap;
        }
        set
        {
            SetProperty("SensorLoggingOptionsBitmap", value);
        }
    }

    /// <summary>
    /// Gets the display name as ControlStationName + Override Programming for template object
    /// </summary>
    public override string DisplayName
    {
        get
        {
            // Under a ControlStation the name is the station name, a space and a localized suffix;
            // for example, station "Lobby" gives "Lobby " followed by that suffix. Everywhere else
            // the base name is used.
            ControlStation controlStation = GetAncestorObject(ObjectType.ControlStation) as ControlStation;
            if (controlStation != null)
            {
                return string.Format("{0} {1}", controlStation.Name, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SCMP_DisplayName));
            }
            return base.DisplayName;
        }
    }

    private ProgrammingModelContainer ProgrammingModelContainer
    {
        get
        {
            if (programmingModelContainer == null)
            {
                // The container is bound to the "ProgrammingModel" property name.
                programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
            }
            return programmingModelContainer;
        }
    }

    public ProgrammingModel ProgrammingModel 
    {
        get
        {
            return this.ProgrammingModelContainer.ProgrammingModel;
        }
        set
        {
            SetProperty("ProgrammingModel", value);
        }
    }

    private void CreateAndAssociateVariable()
    {
        // Adds a new Variable to the root area, passing this object's Id as text, and makes this
        // manager its sensor event handler. It runs at the end of the constructor, after the base
        // constructor has set up the object.
        RootAreaParent.AddNewVariable(this.Id.ToString()).AssignSensorEventHandler(this);
    }

    /// <summary>
    /// Creates a simple conditional programming model if none exists yet.
    /// </summary>
    public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable variable)
    {
        // A model is created only when none exists. When a model is already present, it is
        // returned unchanged and the variable argument is not used.
        if(ProgrammingModel == null)
        {
            // The command's result is discarded; the new model is read back through the
            // ProgrammingModel property.
            _ = (SensorModeManager)new CreateSimpleConditionalProgrammingModelCommand(this, variable).Execute();
        }
        return ProgrammingModel;
    }
    public ProgrammingModel ChangeProgrammingModel(ObjectType programmingModelObjectType)
    {
        // The command does the work, and the model is read back afterwards.
        new ChangeProgrammingModelOfAllConditionalStateInSCMPCommand(this, programmingModelObjectType).Execute();
        return ProgrammingModel;
    }
    internal void ChangeProgrammingModelOfAllConditionalState(ObjectType programmingModelObjectType)
    {
        // Precondition: ProgrammingModel must be a SimpleConditionalProgrammingModel. Each of its
        // conditional states gets a new model of the requested type.
        foreach (ConditionalState cs in (ProgrammingModel as SimpleConditionalProgrammingModel).ObservableConditionalStates)
        {
            cs.CreateProgrammingModel(programmingModelObjectType);
        }
    }
    internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variable)
    {
        // The model is created directly in the container and the change is raised here, bypassing
        // SetProperty, so no business-rule pre-validation runs for this change.
        ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variable);
        RaisePropertyChangeAndMarkDirty("ProgrammingModel");
        return ProgrammingModel;
    }

    public SensorMode AddNewSensorMode(string name, double lowEnd, double highEnd, bool isSystemMode)
    {
        // The command returns this manager, and the new mode is read back as the last entry of the
        // list.
        SensorModeManager addedSensorMode = (SensorModeManager)new AddNewSensorModeCommand(this, ObjectType.SensorMode, name, lowEnd, highEnd, isSystemMode).Execute();
        return addedSensorMode.SensorModeList[addedSensorMode.SensorModeList.Count - 1];
    }

    private SensorModeList SensorModeList
    {
        get
        {
            // On first access the list is created and immediately fetched, so it holds the stored
            // modes.
            if (sensorModeList == null)
            {
                sensorModeList = new SensorModeList(this, "SensorModeList");
                sensorModeList.Fetch();
            }
            return sensorModeList;
        }
    }
    #endregion

    #region Static methods
    /// <summary>
    /// Fetches the <see cref="SensorModeManager"/> definition representing the supplied id.
    /// </summary>
    /// <param name="id">
    /// The common id of the wall station object being fetched.
    /// </param>
    /// <returns>
    /// The fetched wall station object.
    /// </returns>
    internal static SensorModeManager Fetch(uint id)
    {
        // With no reader, a cache miss loads the row from the database.
        return FetchInternal(id, null);
    }
    #endregion

    #region Database interaction
    /// <summary>
    /// Fetches the specified entity from the database and adds it to the cache.
    /// </summary>
    /// <param name="id">
    /// id to fetch.
    /// </param>
    protected void DBFetch(uint id)
    {
        // Only the first row is used. If no row comes back, the object stays uninitialized and is
        // never cached, because InitializeFromDatabase is what adds it to the cache.
        using (IDBProvider db = DataAccessManager.NewProjectProvider("Sel_SensorEventHandler"))
        {
            db.Add("@EventHandlerId", new uint?(id));
            IBelridorDataReader reader = db.ExecuteReader();
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }
    #endregion

    #region Factory
    internal static SensorModeManager Create(string name, SensorBase belridorParent)
    {
        return new SensorModeManager(name, belridorParent);
    }

    internal static SensorModeManager CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        // The reader must be positioned on a row that has a SensorEventHandlerId column.
        return FetchInternal(reader.GetNotNullUInt32("SensorEventHandlerId"), reader);
    }

    private static SensorModeManager FetchInternal(uint id, IBelridorDataReader reader)
    {
        // Objects pending deletion return null, even when a cached instance exists.
        if(DeleteManager.IsContained(ObjectType.SensorModeManager, id))
        {
            return null;
        }
        // On a cache hit the existing instance is returned and the reader's row is not applied to
        // it.
        SensorModeManager cachedObject = Cache.GetCache().Get(ObjectType.SensorModeManager, id) as SensorModeManager;
        if (cachedObject == null)
        {
            cachedObject = new SensorModeManager();
            // check the reader is null or not
            // if the reader is null then call DBFetch(id) otherwise call the InitializeFromDatabase(reader) method.
            if (reader == null)
            {
                cachedObject.DBFetch(id);
            }
            else
            {
                cachedObject.InitializeFromDatabase(reader);
            }
        }
        // Every non-deleted result, cached or newly loaded, passes through ValidateAndReturn.
        return DomainObjectBase.ValidateAndReturn(cachedObject);
    }

    /// <summary>
    /// Exposed method for loading all DomainObjects from the database via the provided reader.
    /// </summary>
    /// <param name="reader">
    /// The provider built to access the data store.
    /// </param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        if (reader == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionFramework_LD_ReaderIsNull, new object[] { "reader" });
        }
        // Because we have more than 1 result set containing data, we need to check for that.
        do
        {
            // Each row in every result set is created and cached, or skipped when already cached;
            // the outer do-while moves through all result sets.
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }
        while (reader.NextResult());
    }
    #endregion

    #region Association handling
    public Variable AssociatedVariable
    {
        get
        {
            if (associatedVariable != null)
            {
                // Reading Value on a wrapper that holds an id runs Variable.Fetch on first access.
                return associatedVariable.Value;
            }
            return null;
        }
        private set
        {
            // An existing wrapper is reused, and a new wrapper holding the instance is made only
            // when there is none.
            if (associatedVariable != null)
            {
                associatedVariable.Value = value;
            }
            else
            {
                associatedVariable = new ReferenceLazyLoad<uint, ObjectType, Variable>(value);
            }
        }
    }

    void IAssociationObject<SensorModeManager, Variable>.SetAssociationCallback(AssociationCallbackMethods<SensorModeManager, Variable> callbackMethods)
    {
        // The unassign delegate is chosen once, when the callbacks are registered:
        // NullUnassignDelegate with no variable, otherwise that variable's
        // UnassignSensorEventHandler.
        callbackMethods.SetCallbackMethods(this.GetAssociatedVariable, this.SetAssociatedVariable, this.AssociatedVariable == null ? callbackMethods.NullUnassignDelegate : this.AssociatedVariable.UnassignSensorEventHandler, this.LoadAssociatedVariable);
    }

    private Variable GetAssociatedVariable()
    {
        return this.AssociatedVariable;
    }

    private void SetAssociatedVariable(Variable newVariable)
    {
        // Assigning marks the object dirty only on a real change. LoadAssociatedVariable sets the
        // same reference without raising a change or marking anything dirty.
        if (this.AssociatedVariable != newVariable)
        {
            this.AssociatedVariable = newVariable;
            this.RaisePropertyChangeAndMarkDirty("AssociatedVariable");
        }
    }

    private void LoadAssociatedVariable(Variable newVariable)
    {
        if (this.AssociatedVariable != newVariable)
        {
            this.AssociatedVariable = newVariable;
        }
    }
    #endregion

    internal override void CloneAssociations()
    {
        // The programming model's associations are cloned only under the same conditions that
        // govern copying it.
        if (CanCopyProgramming())
        {
            ProgrammingModel.CloneAssociations();
        }
    }
    protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
    {
        SensorModeManager otherSensorModeManager = target as SensorModeManager;
        // Values are copied through the public setters, so each passes validation and marks the
        // target dirty.
        otherSensorModeManager.LowerStateTransitionTime = LowerStateTransitionTime;
        otherSensorModeManager.HigherStateTransitionTime = HigherStateTransitionTime;
        otherSensorModeManager.StartTimeOfDay = this.StartTimeOfDay;
        otherSensorModeManager.StartTimeOffset = StartTimeOffset;
        otherSensorModeManager.EndTimeOfDay = this.EndTimeOfDay;
        otherSensorModeManager.EndTimeOffset = EndTimeOffset;
        otherSensorModeManager.SensorEnableTimeMode = this.SensorEnableTimeMode;
        // Removes the target's extra modes from the end until both lists are the same length; for
        // example, a target with 5 modes and a source with 3 loses its last two. The loop ends
        // only because each Delete shrinks the list.
        while (otherSensorModeManager.SensorModeList.Count > SensorModeList.Count)
        {
            otherSensorModeManager.SensorModeList[otherSensorModeManager.SensorModeList.Count - 1].Delete();
        }
        // Validation is suspended for the whole block, so rules do not run against a partly copied
        // mode list.
        using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
        {
            for (int i = 0; i < SensorModeList.Count; i++)
            {
                SensorMode nestedSensorMode = SensorModeList[i];
                // Source indices beyond the target's last entry are added as new modes, and the
                // others are copied onto the existing mode. For example, with 4 source modes and 2
                // target modes, i=0 and i=1 copy, while i=2 and i=3 add.
                if (otherSensorModeManager.SensorModeList.Count - 1 < i)
                {
                    otherSensorModeManager.AddNewSensorMode(nestedSensorMode.Name, nestedSensorMode.LowEnd, nestedSensorMode.HighEnd, nestedSensorMode.IsSystemMode);
                }
                else
                {
                    nestedSensorMode.CopySingleChildProperty(otherSensorModeManager.SensorModeList[i]);
                }
            }
        }
        if (CanCopyProgramming())
       {
            // The target's container is emptied before pasting, so the paste does not land on an
            // existing model.
            otherSensorModeManager.ProgrammingModelContainer.Clear();
            ProgrammingModel.PasteIn(otherSensorModeManager);
        }
    }

    private bool CanCopyProgramming()
    {
        // Programming is copied only when a model exists, it is local rather than global, and the
        // clipboard options allow it.
        return ProgrammingModel != null && !ProgrammingModel.IsGlobal && NeedsToCopyProgramming();
    }

    private bool NeedsToCopyProgramming()
    {
        var needsToCopyProgramming = true;
        // When the option is absent, copying defaults to true.
        if (ClipboardContext.Instance.Options.ContainsKey("CopyProgramming"))
        {
            needsToCopyProgramming = (bool)ClipboardContext.Instance.Options["CopyProgramming"];
        }
        return needsToCopyProgramming;
    }

    protected override bool IsCloneOfInternal(DomainObjectBase target)
    {
        SensorModeManager otherSensorModeManager = (SensorModeManager)target;
        // The two managers match when both have no programming model, or both have models that are
        // clones. The transition times, the start and end times of day, the enable-time mode and
        // the mode lists must also match.
        return (ProgrammingModel == null && otherSensorModeManager.ProgrammingModel == null ||
            ProgrammingModel != null && otherSensorModeManager.ProgrammingModel != null && ProgrammingModel.IsCloneOf(otherSensorModeManager.ProgrammingModel)) &&
            LowerStateTransitionTime == otherSensorModeManager.LowerStateTransitionTime &&
            this.HigherStateTransitionTime == otherSensorModeManager.HigherStateTransitionTime &&
            this.StartTimeOfDay == otherSensorModeManager.StartTimeOfDay &&
            this.EndTimeOfDay == otherSensorModeManager.EndTimeOfDay &&
            this.SensorEnableTimeMode == otherSensorModeManager.SensorEnableTimeMode &&
            SensorModeList.IsCloneOf(otherSensorModeManager.SensorModeList);
    }

    internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, double lowEnd, double highEnd, bool isSystemMode)
    {
        if (childObjectType == ObjectType.SensorMode)
        {
            // Only SensorMode children can be added; any other type throws.
            return SensorModeList.AddNewSenorMode(name, lowEnd, highEnd, isSystemMode);
        }
        throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionFramework_LD_InvalidChildObjectType, new object[] { typeof(SensorModeManager).ToString() });
    }

    internal override void LoadChildInternal(DomainObjectBase child)
    {
        if (child.ObjectType == ObjectType.SensorMode)
        {
            // SensorMode children go into the mode list, and other types fall through to the base
            // loader.
            SensorModeList.LoadItem((SensorMode)child);
            return;
        }
        base.LoadChildInternal(child);
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Fields are assigned directly with events suppressed, so loading raises no changes.
        // MarkOld then sets the object's clean state.
        SuppressEvent = true;
        this.id = reader.GetUInt32("SensorEventHandlerId").Value;
        uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
        this.templateID = reader.GetUInt32("TemplateID");
        this.templateUsedID = reader.GetUInt32("TemplateUsedID");
        this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
        this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
        SetWhereUsed(whereUsedId);
        SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
        this.sortOrder = reader.GetNotNullInt32("SortOrder");
        // The name is not stored and is built from the id; for example, id 17 gives "Default_17".
        this.name = ("Default_" + this.id).ToString();
        this.lowerStateTransitionTime = reader.GetNotNullUInt16("LowerStateTransitionTime");
        this.higherStateTransitionTime = reader.GetNotNullUInt16("HigherStateTransitionTime");
        this.startTimeOfDay = reader.GetNotNullUInt16("StartTimeOfDay");
        this.startTimeOffset = reader.GetNotNullInt16("StartTimeOffset");
        this.endTimeOfDay = reader.GetNotNullUInt16("EndTimeOfDay");
        this.endTimeOffset = reader.GetNotNullInt16("EndTimeOffset");
        uint? tempAssociatedVariableId = reader.GetUInt32("AssociatedVariable");
        uint? tempProgrammingModelId = reader.GetUInt32("ProgrammingModelId");
        sensorEnableTimeMode = (SensorEnableTimeMode)reader.GetNotNullUInt16("SensorEnableTimeMode");
        this.sensorLoggingOptionsBitmap = reader.GetByte("SensorLoggingOptionsBitmap");
        MarkOld();
        SuppressEvent = false;
        // The object is cached before its variable link and programming model are set up, so a
        // lookup of this id during the model fetch finds this instance instead of creating a
        // second one.
        Cache.GetCache().Add(this);
        if (tempAssociatedVariableId != null)
        {
            // Only the id is kept here, and Variable.Fetch runs on first access to
            // AssociatedVariable.
            this.associatedVariable = new ReferenceLazyLoad<uint, ObjectType, Variable>(tempAssociatedVariableId, new ReferenceLazyLoad<uint, ObjectType, Variable>.TypeFetchMethod(Variable.Fetch));
        }
        if (tempProgrammingModelId != null)
        {
            ProgrammingModelContainer.FetchProgrammingModel(tempProgrammingModelId.Value);
        }
    }

    protected override void SetParent(ObjectType parentObjectType, uint? parentID)
    {
        // The parent is resolved lazily. SensorGroup parents use SensorGroup.Fetch,
        // ComponentStation and Sensor parents both use Sensor.Fetch, and any other type throws.
        switch (parentObjectType)
        {
            case ObjectType.SensorGroup:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(SensorGroup.Fetch)));
                return;
            case ObjectType.ComponentStation:
            case ObjectType.Sensor:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Sensor.Fetch)));
                return;
            default:
                throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionFramework_CN_InvalidParentTypeError, new object[] { parentObjectType, this.ObjectType });
        }
    }

    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Pre-validation runs for every property, including those that fall through to the base
        // class.
        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
        switch (propertyName)
        {
            case "LowerStateTransitionTime":
                // Each case returns the previous value boxed. The unboxing cast needs the exact
                // type, so passing a boxed int here throws InvalidCastException instead of
                // converting to ushort.
                object lowerStateTransitionTimeReturn = lowerStateTransitionTime;
                ushort lowerStateTransitionTimeValue = (ushort)propertyValue;
                if (lowerStateTransitionTime != lowerStateTransitionTimeValue)
                {
                    lowerStateTransitionTime = lowerStateTransitionTimeValue;
                    RaisePropertyChangeAndMarkDirty("LowerStateTransitionTime");
                }
                return lowerStateTransitionTimeReturn;
            case "HigherStateTransitionTime":
                object higherStateTransitionTimeReturn = higherStateTransitionTime;
                var higherStateTransitionTimeValue = (ushort)propertyValue;
                if (higherStateTransitionTime != higherStateTransitionTimeValue)
                {
                    higherStateTransitionTime = higherStateTransitionTimeValue;
                    RaisePropertyChangeAndMarkDirty("HigherStateTransitionTime");
                }
                return higherStateTransitionTimeReturn;
            case "StartTimeOfDay":
                object startTimeOfDayReturn = startTimeOfDay;
                var startTimeOfDayValue = (ushort)propertyValue;
                if (startTimeOfDay != startTimeOfDayValue)
                {
                    startTimeOfDay = startTimeOfDayValue;
                    RaisePropertyChangeAndMarkDirty("StartTimeOfDay");
                }
                return startTimeOfDayReturn;
            case "EndTimeOfDay":
                object endTimeOfDayReturn = endTimeOfDay;
                var endTimeOfDayValue = (ushort)propertyValue;
                if (endTimeOfDay != endTimeOfDayValue)
                {
                    endTimeOfDay = endTimeOfDayValue;
                    RaisePropertyChangeAndMarkDirty("EndTimeOfDay");
                }
                return endTimeOfDayReturn;
            case "StartTimeOffset":
                object startTimeOffsetReturn = startTimeOffset;
                var startTimeOffsetValue = (short)propertyValue;
                if (startTimeOffset != startTimeOffsetValue)
                {
                    startTimeOffset = startTimeOffsetValue;
                    RaisePropertyChangeAndMarkDirty("StartTimeOffset");
                }
                return startTimeOffsetReturn;
            case "EndTimeOffset":
                object endTimeOffsetReturn = endTimeOffset;
                var endTimeOffsetValue = (short)propertyValue;
                if (endTimeOffset != endTimeOffsetValue)
                {
                    endTimeOffset = endTimeOffsetValue;
                    RaisePropertyChangeAndMarkDirty("EndTimeOffset");
                }
                return endTimeOffsetReturn;
            case "ProgrammingModel":
                object programmingModelReturn = ProgrammingModel;
                var programmingModelValue = propertyValue as ProgrammingModel;
                // The models are compared by reference.
                if (this.ProgrammingModelContainer.ProgrammingModel != programmingModelValue)
                {
                    this.ProgrammingModelContainer.ProgrammingModel = programmingModelValue;
                    RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                }
                return programmingModelReturn;
            case "SensorEnableTimeMode":
                object sensorEnableTimeModeReturn = this.SensorEnableTimeMode;
                var sensorEnableTimeModeValue =(SensorEnableTimeMode) propertyValue;
                if (this.sensorEnableTimeMode != sensorEnableTimeModeValue)
                {
                    this.sensorEnableTimeMode = sensorEnableTimeModeValue;
                    RaisePropertyChangeAndMarkDirty("SensorEnableTimeMode");
                }
                return sensorEnableTimeModeReturn;
            case "SensorLoggingOptionsBitmap":
                object sensorLoggingOptionsBitmapReturn = SensorLoggingOptionsBitmap;
                byte sensorLoggingOptionsBitmapValue = (byte) propertyValue;
                if (sensorLoggingOptionsBitmap != sensorLoggingOptionsBitmapValue)
                {
                    sensorLoggingOptionsBitmap = sensorLoggingOptionsBitmapValue;
                    RaisePropertyChangeAndMarkDirty(nameof(SensorLoggingOptionsBitmap));
                }
                return sensorLoggingOptionsBitmapReturn;
            default:
                return base.SetPropertyInternal(propertyName, propertyValue);
        }
    }

    protected override void DeleteDescendants()
    {
        // The variable is deleted only when this manager is its sole sensor event handler; a
        // variable shared with other handlers is kept.
        if (AssociatedVariable != null && AssociatedVariable.ObservableSensorEventHandlers.Count() == 1)
        {
            AssociatedVariable.Delete();
        }

        SensorModeList.DeleteAll();
        this.ProgrammingModelContainer.Clear();
    }

    internal override void SetTemplateIDBasedOnParent()
    {
        // The parent's template ids are updated first, because this object's ids are derived from
        // them.
        this.BelridorParent.SetTemplateIDBasedOnParent();
        base.SetTemplateIDBasedOnParent();
    }

    internal override void WriteProperties(IWriter writer)
    {
        // Sel_SensorEventHandler - insert, update
        writer.Write("Id", this.Id);
        // For a deleted object only the Id is written.
        if (IsDeleted)
        {
            return;
        }
        writer.Write("WhereUsedId", GetWhereUsedId());
        // The template ids are refreshed just before they are written.
        SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", this.TemplateID);
        writer.Write("TemplateUsedID", this.TemplateUsedID);
        writer.Write("TemplateReferenceID", this.TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
        writer.Write("ObjectType", (ushort)this.ObjectType);
        writer.Write("ParentId", this.BelridorParent.Id);
        writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
        writer.Write("SortOrder", new int?(this.SortOrder));
        writer.Write("IntegrationID", this.IntegrationId);
        writer.Write("MasterProcessorId", GetMasterProcessorID());
        writer.Write("DefaultModeId", GetDefaultModeID());
        writer.Write("LowerStateTransitionTime", this.lowerStateTransitionTime);
        writer.Write("HigherStateTransitionTime", this.higherStateTransitionTime);
        writer.Write("SensorEnableTimeMode", (ushort)this.sensorEnableTimeMode);
        writer.Write("StartTimeOfDay", this.startTimeOfDay);
        writer.Write("StartTimeOffset", this.startTimeOffset);
        writer.Write("EndTimeOfDay", this.endTimeOfDay);
        writer.Write("EndTimeOffset", this.endTimeOffset);
        writer.Write("FilteringAlgorithm", FilteringAlgorithm);
        
        // A missing model or variable is written as a null id.
        if (ProgrammingModel != null)
        {
            writer.Write("ProgrammingModelId", this.ProgrammingModel.Id);
        }
        else
        {
            writer.Write("ProgrammingModelId", (uint?)null);
        }

        if (AssociatedVariable != null)
        {
            writer.Write("AssociatedVariable", AssociatedVariable.Id);
        }
        else
        {
            writer.Write("AssociatedVariable", (uint?)null);
        }
        writer.Write("SensorLoggingOptionsBitmap", sensorLoggingOptionsBitmap);
    }

    internal uint? GetDefaultModeID()
    {
        if (AssociatedVariable == null)
        {
            return null;
        }
        // Returns the id of the variable's default state, or null when no variable is linked.
        return this.AssociatedVariable.DefaultVariableState.Id;
    }

    internal uint? GetMasterProcessorID()
    {
        // Returns null when no variable is linked.
        return this.AssociatedVariable?.MasterProcessorId;
    }

    #region IProgrammableItem realization

    #region Condition source values

    public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
    {
        switch (propertyEnum)
        {
            case RuntimePropertyNumberEnum.SensorEventHandler_CurrentMode:
                // The operand lists the modes ordered by LowEnd, ascending; for example, modes
                // with LowEnd 40, 10 and 25 come out as 10, 25, 40.
                var sensorModes = new List<object>();
                ObservableSensorModes.ToList().ForEach(sensorMode =>
                {
                    sensorModes.Add(sensorMode);
                });

                return new DomainObjectBasedConditionOperand(sensorModes.OrderBy(mode => ((SensorMode)mode).LowEnd).ToList());
            default:
                return base.GetConditionOperandValue(propertyEnum, conditionType);
        }
    }

    #endregion

    public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
    {
        return null;
    }
    #endregion
}

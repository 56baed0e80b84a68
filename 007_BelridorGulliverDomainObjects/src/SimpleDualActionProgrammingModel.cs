/*
 * Models a button or contact input with a press scene and, when double tap is allowed, a
 * double-tap scene, each held in a preset container that is built on first read. While double tap
 * is on, list-change handlers on each preset copy assignment additions, deletions and moves onto
 * the other preset, and detach the opposite handler while they do so the change does not echo
 * back. Loading reads one data-reader row with events suppressed, then fetches both presets and
 * marks the model old; saving writes a fixed set of named columns, with nulls for columns that
 * only other model kinds use. Cloning first creates the copy under its new parent, then copies
 * presets with handlers detached; LoadState takes over settings from other button model types.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.DomainObjects;

public class SimpleDualActionProgrammingModel : ProgrammingModel
{
    #region Fields

    /// <summary>
    /// Backing field for PressPresetContainer, created on first read so its label can depend on
    /// whatever contact-closure ancestor is reachable at that moment.
    /// </summary>
    private PresetContainer pressPresetContainer;
    /// <summary>
    /// Backing field for DoubleTapPresetContainer, also created on first read; it can exist while
    /// double tap is off, so having a container does not mean a double-tap preset is in use.
    /// </summary>
    private PresetContainer doubleTapPresetContainer;

    #endregion

    #region Constructors

    /// <summary>
    /// Sets only the object type and creates no preset, unlike the named constructor; presets reach
    /// a model built this way only later, for example through the fetches in
    /// InitializeFromDatabase.
    /// </summary>
    internal SimpleDualActionProgrammingModel()
    {
        ObjectType = ObjectType.SimpleDualActionProgrammingModel;
    }

    /// <summary>
    /// Gives the model the default name "SDAPM" when no name is supplied.
    /// </summary>
    private SimpleDualActionProgrammingModel(ProjectDomainObjectBase belridorParent)
        : this("SDAPM", belridorParent)
    {
    }

    /// <summary>
    /// The press preset is created here as a new local preset, and reading PressPresetContainer at
    /// this point fixes its label from the ancestors already reachable through belridorParent.
    /// </summary>
    private SimpleDualActionProgrammingModel(string name, ProjectDomainObjectBase belridorParent)
        : base(name, belridorParent, ObjectType.SimpleDualActionProgrammingModel)
    {
        PressPresetContainer.CreateNewLocalPreset();
        // Assigned through the field, so the "AllowDoubleTap" branch of SetPropertyInternal, which
        // would create and seed a double-tap preset, does not run here.
        allowDoubleTap = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Builds the container on first read and picks its label from the contact-closure ancestor:
    /// NormallyOpen gives the OpenPreset label, any other normal state gives ClosedPreset, and no
    /// such ancestor (for instance a keypad button parent) gives PressPreset. The label is fixed
    /// once built, so a later change of the contact's normal state does not relabel it. The
    /// container is handed pressPreset_BelridorListChanged, which keeps the double-tap preset in
    /// step.
    /// </summary>
    public PresetContainer PressPresetContainer
    {
        get
        {
            if (pressPresetContainer == null)
            {
                var contactClosureInputSensorConnection = (ContactClosureInputSensorConnection)
                    GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);
                if (contactClosureInputSensorConnection != null)
                {
                    if (contactClosureInputSensorConnection.ContactClosureInputNormalState ==
                        ContactNormalState.NormallyOpen)
                    {
                        pressPresetContainer = new PresetContainer(this,
                            modelInfoStringManager.GetString(I18NStringKey.OpenPreset), pressPreset_BelridorListChanged,
                            "PressPreset");
                    }
                    else
                    {
                        pressPresetContainer = new PresetContainer(this,
                            modelInfoStringManager.GetString(I18NStringKey.ClosedPreset), pressPreset_BelridorListChanged,
                            "PressPreset");
                    }
                }
                else
                {
                    // This label is read through BelridorI18NReader, while the two contact labels
                    // above come from modelInfoStringManager.
                    pressPresetContainer = new PresetContainer(this,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PressPreset),
                        pressPreset_BelridorListChanged, "PressPreset");
                }
            }

            return pressPresetContainer;
        }
    }

    /// <summary>
    /// Reads and writes go straight to the container, so setting the preset here skips the
    /// business-rule prevalidation that SetPropertyInternal performs.
    /// </summary>
    public Preset PressPreset
    {
        get => PressPresetContainer.Preset;
        internal set => PressPresetContainer.Preset = value;
    }

    /// <summary>
    /// Always labelled DoubleTapPreset and wired to doubleTapPreset_BelridorListChanged, whatever
    /// the parent type.
    /// </summary>
    public PresetContainer DoubleTapPresetContainer
    {
        get
        {
            if (doubleTapPresetContainer == null)
            {
                doubleTapPresetContainer = new PresetContainer(this,
                    modelInfoStringManager.GetString(I18NStringKey.DoubleTapPreset), doubleTapPreset_BelridorListChanged,
                    "DoubleTapPreset");
            }

            return doubleTapPresetContainer;
        }
    }

    /// <summary>
    /// Reading is always allowed and returns whatever the container holds, possibly null. Writing
    /// is refused with BelridorInvalidArgumentException when AllowDoubleTap is false, so callers
    /// must turn double tap on first; because the check compares with false, a null AllowDoubleTap
    /// lets the write through.
    /// </summary>
    public Preset DoubleTapPreset
    {
        get => DoubleTapPresetContainer.Preset;
        internal set
        {
            if (AllowDoubleTap == false)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DoubleTapNotAllowed);
            }

            // The container is only touched when a different preset is given, so setting the same
            // preset again does nothing.
            if (DoubleTapPresetContainer.Preset != value)
            {
                DoubleTapPresetContainer.Preset = value;
            }
        }
    }

    /// <summary>
    /// Rebuilt on every read into the inherited childPresets field: the press preset always comes
    /// first, and the double-tap preset follows only when AllowDoubleTap is true. Reading .Value
    /// requires AllowDoubleTap to have a value.
    /// </summary>
    protected override List<Preset> ChildPresets
    {
        get
        {
            childPresets = new List<Preset>();

            childPresets.Add(PressPreset);
            if (AllowDoubleTap.Value)
            {
                childPresets.Add(DoubleTapPreset);
            }

            return childPresets;
        }
    }

    /// <summary>
    /// Clears and refills the inherited childPresetContainers list on every read, so a list
    /// returned earlier changes under its holder. Each preset is matched to its container by
    /// reference, giving [press container] or [press container, double-tap container] in the order
    /// of ChildPresets.
    /// </summary>
    public override List<PresetContainer> ChildPresetContainers
    {
        get
        {
            childPresetContainers.Clear();

            foreach (var preset in ChildPresets)
            {
                if (preset == PressPreset)
                {
                    childPresetContainers.Add(PressPresetContainer);
                }
                else if (preset == DoubleTapPreset)
                {
                    childPresetContainers.Add(DoubleTapPresetContainer);
                }
            }

            return childPresetContainers;
        }
    }

    /// <summary>
    /// The processor is told this model is a DualActionProgrammingModel; WriteProperties writes
    /// this value as ObjectTypeToProcessor.
    /// </summary>
    private ObjectType ObjectTypeToProcessor => ObjectType.DualActionProgrammingModel;

    #endregion

    #region Public Methods

    internal static SimpleDualActionProgrammingModel Create(ProjectDomainObjectBase belridorParent)
    {
        return new SimpleDualActionProgrammingModel(belridorParent);
    }

    /// <summary>
    /// A null or empty name falls back to the default constructor, so Create("", parent) yields a
    /// model named "SDAPM".
    /// </summary>
    internal static SimpleDualActionProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent)
    {
        if (string.IsNullOrEmpty(name))
        {
            return new SimpleDualActionProgrammingModel(belridorParent);
        }

        return new SimpleDualActionProgrammingModel(name, belridorParent);
    }

    #endregion

    #region Protected/Private Methods

    /// <summary>
    /// Restores the model from one reader row. SuppressEvent stays true for the whole load and is
    /// released only after both presets are fetched, and MarkOld comes last so the model counts as
    /// loaded rather than new.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        SuppressEvent = true;
        id = reader.GetNotNullUInt32("ProgrammingModelID");

        // The where-used ID is read into a local and applied only after the template IDs have been
        // read.
        uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
        templateID = reader.GetUInt32("TemplateID");
        templateUsedID = reader.GetUInt32("TemplateUsedID");
        templateReferenceID = reader.GetUInt32("TemplateReferenceID");
        templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
        SetWhereUsed(whereUsedID);

        name = reader.GetNotNullString("Name");
        databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
        sortOrder = reader.GetNotNullInt32("SortOrder");
        ledLogic = (LedLogicType)reader.GetByte("LedLogic");
        useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
        notes = reader.GetNotNullString("Notes");
        stopQedShadesIfMoving = reader.GetBool("StopQedShadesIfMoving");

        // ControlType is nullable; when it is missing, LightingControlType keeps whatever value it
        // already had.
        if (reader.GetNullableByte("ControlType").HasValue)
        {
            LightingControlType = (LightingControlType)reader.GetByte("ControlType");
        }

        // The parent is stored as a lazy reference chosen by parent type; see SetParent.
        SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));

        // The model enters the cache before its presets are fetched.
        Cache.GetCache().Add(this);

        // A missing PressPresetID leaves the press container without a preset; no new preset is
        // created on load.
        if (reader.GetUInt32("PressPresetID").HasValue)
        {
            PressPresetContainer.FetchPreset(reader.GetUInt32("PressPresetID").Value);
        }

        // The double-tap preset is fetched whenever its ID is present, whatever the stored
        // AllowDoubleTap flag says.
        allowDoubleTap = reader.GetBool("AllowDoubleTap");
        if (reader.GetUInt32("DoubleTapPresetID").HasValue)
        {
            DoubleTapPresetContainer.FetchPreset(reader.GetUInt32("DoubleTapPresetID").Value);
        }

        SuppressEvent = false;

        MarkOld();
    }

    /// <summary>
    /// Clears both containers; the double-tap container is cleared even when double tap is off.
    /// </summary>
    protected override void DeleteDescendants()
    {
        PressPresetContainer.Clear();
        DoubleTapPresetContainer.Clear();
    }

    /// <summary>
    /// Runs business-rule prevalidation first, then applies the change and returns the previous
    /// value. Names other than the three handled here go to the base implementation.
    /// </summary>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
        object oldValue;

        switch (propertyName)
        {
            // The value changes only when allowDoubleTap was null or differs from the new value;
            // oldValue is returned in both cases. Turning it on creates a local double-tap preset
            // and seeds it from the press preset, so a press preset with three assignments gives a
            // double-tap preset with three assignments that use default command types. Turning it
            // off clears the double-tap container, and a change event is raised only when the
            // value actually changed.
            case "AllowDoubleTap":
                oldValue = AllowDoubleTap;
                if (!allowDoubleTap.HasValue || allowDoubleTap.Value != (bool)propertyValue)
                {
                    // The field is set before the preset work, so AllowDoubleTap already reads
                    // true while the double-tap preset is built and seeded.
                    allowDoubleTap = (bool)propertyValue;
                    if ((bool)propertyValue)
                    {
                        //add the presets and their assignments
                        DoubleTapPresetContainer.CreateNewLocalPreset();
                        InitializeDoubleTapPresetAssignments();
                    }
                    else
                    {
                        //destroy the presets and assignments
                        DoubleTapPresetContainer.Clear();
                    }

                    RaisePropertyChangeAndMarkDirty("AllowDoubleTap");
                }

                break;
            case "PressPreset":
                oldValue = PressPreset;
                PressPreset = (Preset)propertyValue;
                break;
            case "DoubleTapPreset":
                oldValue = DoubleTapPreset;
                DoubleTapPreset = (Preset)propertyValue;
                break;
            default:
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return oldValue;
    }

    /// <summary>
    /// Records which processors this model is sent to. A manually programmed control-station
    /// ancestor is checked first, then a manually programmed enclosure ancestor; either one maps
    /// the model by Id alone. Otherwise the parent's processor list and master processor are used
    /// when both exist, and the Id-only mapping is the final fallback.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
        var element = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

        if (element is { IsManuallyProgrammed: true })
        {
            ObjectToProcessorMap.Add(Id);
            return;
        }

        var element2 = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;

        if (element2 is { IsManuallyProgrammed: true })
        {
            ObjectToProcessorMap.Add(Id);
            return;
        }

        var processorsToTransferToIds = BelridorParent.ProcessorsToTransferToIds;
        var masterProcessorId = BelridorParent.MasterProcessorId;

        if (processorsToTransferToIds.Count > 0 && masterProcessorId.HasValue)
        {
            ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
            return;
        }

        ObjectToProcessorMap.Add(Id);
    }

    /// <summary>
    /// Orphans the press preset first, then the double-tap preset.
    /// </summary>
    internal override void OrphanAllPresets()
    {
        OrphanPressPreset();
        OrphanDoubleTapPreset();
    }

    /// <summary>
    /// Only the press preset's assignable objects are reported; the double-tap preset's objects are
    /// not added.
    /// </summary>
    public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
    {
        return PressPreset.GetListOfAssignableObjects();
    }

    internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject,
        TemplateProgrammingModelInfo templateProgrammingModelInfo)
    {
    }

    internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject,
        TemplateProgrammingModelInfo templateProgrammingModelInfo)
    {
    }

    /// <summary>
    /// The object is always removed from the press preset, and from the double-tap preset only when
    /// AllowDoubleTap is true, which must have a value here.
    /// </summary>
    internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
    {
        PressPreset.RemovePresetAssignment(assignableObject);

        if (AllowDoubleTap.Value)
        {
            DoubleTapPreset.RemovePresetAssignment(assignableObject);
        }
    }

    /// <summary>
    /// Counts, by Id, how many of this model's slots use the given preset, from 0 to 2; for
    /// example, one preset used for both press and double tap gives 2. The double-tap slot counts
    /// only when AllowDoubleTap is true, and a null value is treated as false.
    /// </summary>
    internal override int GetPresetReferenceCount(Preset preset)
    {
        int count = 0;
        if (PressPreset.Id == preset.Id)
        {
            count = count + 1;
        }

        if (AllowDoubleTap.GetValueOrDefault())
        {
            if (DoubleTapPreset.Id == preset.Id)
            {
                count = count + 1;
            }
        }

        return count;
    }

    /// <summary>
    /// Creates the copy through the new parent, so it is attached there from the start; a keypad
    /// button is read back through its ProgrammingModelContainer, while the other two parent types
    /// return the model directly. Any other parent type throws NotImplementedException.
    /// </summary>
    protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
    {
        SimpleDualActionProgrammingModel clonedPogrammingModel;
        switch (parent.ObjectType)
        {
            case ObjectType.Button:
                var keypadButton = (KeypadButton)parent;
                keypadButton.CreateProgrammingModel(ObjectType);
                clonedPogrammingModel = (SimpleDualActionProgrammingModel)keypadButton.ProgrammingModelContainer
                    .ProgrammingModel;
                break;
            case ObjectType.ConditionalState:
                clonedPogrammingModel =
                    (SimpleDualActionProgrammingModel)((ConditionalState)parent).CreateProgrammingModel(ObjectType);
                break;
            case ObjectType.ContactClosureInputSensorConnection:
                clonedPogrammingModel =
                    (SimpleDualActionProgrammingModel)((ContactClosureInputSensorConnection)parent)
                    .CreateProgrammingModel(ObjectType);
                break;
            default:
                throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" +
                                                  parent.GetType().ToString() + ".");
        }

        // Runs before the double-tap check below, which reads the clone's AllowDoubleTap.
        CopySingleChildProperty(clonedPogrammingModel);

        // Handlers are detached so that assignments copied into one of the clone's presets are not
        // also copied into its other preset; RestoreEventHandlers reattaches them after both
        // presets are cloned.
        clonedPogrammingModel.RemoveEventHandlers();

        // The double-tap preset is cloned only when double tap applies to the clone and the clone
        // has double tap switched on; the press preset is always cloned.
        if (CanCloneDoubleTap(clonedPogrammingModel))
        {
            if (clonedPogrammingModel.AllowDoubleTap.HasValue)
            {
                if (clonedPogrammingModel.AllowDoubleTap.Value == true)
                {
                    ClonePreset(DoubleTapPreset, clonedPogrammingModel,
                        clonedPogrammingModel.DoubleTapPresetContainer);
                }
            }
        }

        ClonePreset(PressPreset, clonedPogrammingModel, clonedPogrammingModel.PressPresetContainer);

        clonedPogrammingModel.RestoreEventHandlers();

        return clonedPogrammingModel;
    }

    /// <summary>
    /// Defers to the target model's own IsDoubleTapApplicable.
    /// </summary>
    protected override bool CanCloneDoubleTap(ProgrammingModel copiedProgrammingModel)
    {
        return copiedProgrammingModel.IsDoubleTapApplicable();
    }

    /// <summary>
    /// Beyond the base comparison, the target's press preset must be a clone of this one's, and its
    /// double-tap preset must pass IsDoubleTapPresetClonned.
    /// </summary>
    protected override bool IsCloneOfInternal(DomainObjectBase target)
    {
        if (base.IsCloneOfInternal(target))
        {
            var clonedSimpleDualActionProgrammingModel = (SimpleDualActionProgrammingModel)target;
            return (PressPreset.IsCloneOf(clonedSimpleDualActionProgrammingModel.PressPreset) &&
                    IsDoubleTapPresetClonned(clonedSimpleDualActionProgrammingModel));
        }

        return false;
    }

    /// <summary>
    /// When double tap does not apply to the target, the double-tap preset is ignored and the check
    /// passes. Otherwise AllowDoubleTap must have a value, and either both double-tap presets are
    /// null or the target's is a clone of this one's.
    /// </summary>
    bool IsDoubleTapPresetClonned(SimpleDualActionProgrammingModel clonedProgrammingModel)
    {
        if (CanCloneDoubleTap(clonedProgrammingModel))
        {
            return (AllowDoubleTap.HasValue && ((DoubleTapPreset == null &&
                                                 clonedProgrammingModel.DoubleTapPreset == null) ||
                                                DoubleTapPreset.IsCloneOf(clonedProgrammingModel.DoubleTapPreset)));
        }

        return true;
    }

    private void OrphanDoubleTapPreset()
    {
        DoubleTapPresetContainer.Preset = null;
        AllowDoubleTap = false;
    }

    private void OrphanPressPreset()
    {
        PressPreset = null;
    }

    /// <summary>
    /// Only a global press preset is detached; a local press preset stays in place.
    /// </summary>
    public void RemoveGlobalPressPreset()
    {
        if (PressPreset.IsGlobal)
        {
            PressPreset = null;
        }
    }

    /// <summary>
    /// Same rule as for the press preset, applied only while double tap is on.
    /// </summary>
    public void RemoveGlobalDoubleTapPreset()
    {
        if (AllowDoubleTap.Value)
        {
            if (DoubleTapPreset.IsGlobal)
            {
                DoubleTapPreset = null;
            }
        }
    }

    /// <summary>
    /// Unsubscribes directly on the presets. RestoreEventHandlers must follow with AllowDoubleTap
    /// unchanged, so the double-tap handler is removed and put back in step; both methods need
    /// AllowDoubleTap to have a value.
    /// </summary>
    protected override void RemoveEventHandlers()
    {
        PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
        if (AllowDoubleTap.Value)
        {
            DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
        }
    }

    protected override void RestoreEventHandlers()
    {
        PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
        if (AllowDoubleTap.Value)
        {
            DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
        }
    }

    /// <summary>
    /// Takes over another model's settings. UseReverseLedLogic is copied first because both valid
    /// LED-logic lists depend on it. The source's LedLogic is kept only when the source has more
    /// than one valid type and this model accepts it; otherwise this model's first valid type is
    /// used, so a source limited to one LED type always gives validLedLogicList[0].
    /// </summary>
    internal override void LoadState(ProgrammingModel programmingModel)
    {
        UseReverseLedLogic = programmingModel.UseReverseLedLogic;
        var validLedLogicList = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(this.ObjectType, UseReverseLedLogic);
        var otherInstanceValidLedLogicList = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(programmingModel.ObjectType, programmingModel.UseReverseLedLogic);
        if (otherInstanceValidLedLogicList.Count != 1 && validLedLogicList.Contains(programmingModel.LedLogic))
            LedLogic = programmingModel.LedLogic;
        else
            LedLogic = validLedLogicList[0];
        Notes = programmingModel.Notes;
        // In each branch AllowDoubleTap is copied before DoubleTapPreset, because the
        // DoubleTapPreset setter rejects the write while double tap is off. The double-tap preset
        // is taken only when the source allows double tap; a raise/lower source gives just its
        // preset, and unlisted types copy nothing further.
        switch (programmingModel.ObjectType)
        {
            case ObjectType.SingleActionProgrammingModel:
            {
                SingleActionProgrammingModel singleActionProgrammingModel =
                    (SingleActionProgrammingModel)programmingModel;
                AllowDoubleTap = singleActionProgrammingModel.AllowDoubleTap;
                PressPreset = singleActionProgrammingModel.Preset;
                if (singleActionProgrammingModel.AllowDoubleTap.Value)
                {
                    DoubleTapPreset = singleActionProgrammingModel.DoubleTapPreset;
                }

                break;
            }

            case ObjectType.DualActionProgrammingModel:
            {
                DualActionProgrammingModel dualActionProgrammingModel = (DualActionProgrammingModel)programmingModel;
                AllowDoubleTap = dualActionProgrammingModel.AllowDoubleTap;
                // The source's listeners on its press-preset assignments are removed before its
                // press preset is taken over.
                dualActionProgrammingModel.RemoveListnersOfPressPresetAssignments();
                PressPreset = dualActionProgrammingModel.PressPreset;
                if (dualActionProgrammingModel.AllowDoubleTap.Value)
                {
                    DoubleTapPreset = dualActionProgrammingModel.DoubleTapPreset;
                }

                break;
            }

            case ObjectType.ToggleProgrammingModel:
            {
                ToggleProgrammingModel toggleProgrammingModel = (ToggleProgrammingModel)programmingModel;
                AllowDoubleTap = toggleProgrammingModel.AllowDoubleTap;
                PressPreset = toggleProgrammingModel.Preset;
                if (toggleProgrammingModel.AllowDoubleTap.Value)
                {
                    DoubleTapPreset = toggleProgrammingModel.DoubleTapPreset;
                }

                break;
            }

            case ObjectType.SingleSceneRaiseLowerProgrammingModel:
            {
                var singleSceneRaiseLowerProgrammingModel = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
                PressPreset = singleSceneRaiseLowerProgrammingModel.Preset;
                break;
            }

            case ObjectType.AdvancedToggleProgrammingModel:
            {
                var advancedToggleProgrammingModel = (AdvancedToggleProgrammingModel)programmingModel;
                // Here the source's on-level preset becomes the press preset, and it is assigned
                // before AllowDoubleTap.
                advancedToggleProgrammingModel.RemoveListnersForOnPresetAssignments();
                PressPreset = advancedToggleProgrammingModel.OnLevelPreset;
                AllowDoubleTap = advancedToggleProgrammingModel.AllowDoubleTap;
                if (advancedToggleProgrammingModel.AllowDoubleTap.Value)
                {
                    DoubleTapPreset = advancedToggleProgrammingModel.DoubleTapPreset;
                }

                break;
            }
            default:
                //do nothing
                break;
        }
    }

    /// <summary>
    /// Press is always needed; MultiTap is added when allowed, giving [Press, MultiTap].
    /// </summary>
    internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
    {
        var buttonActionTypes = new List<ButtonActionTypes>();
        buttonActionTypes.Add(ButtonActionTypes.Press);

        if (AllowDoubleTap.Value)
        {
            buttonActionTypes.Add(ButtonActionTypes.MultiTap);
        }

        return buttonActionTypes.AsReadOnly();
    }

    /// <summary>
    /// Gives the double-tap preset an assignment for every press assignment it lacks, each with the
    /// default command type for that assignment's group. For example, press with lights A and B and
    /// an empty double-tap preset (2 against 0) gains A and B. It returns early when there is no
    /// press preset, and when the two counts already match, whatever the contents are.
    /// </summary>
    private void InitializeDoubleTapPresetAssignments()
    {
        if (PressPreset == null)
        {
            return;
        }

        var pressPresetAssignments = PressPreset.GetChildPresetAssignments();
        if (DoubleTapPreset.GetChildPresetAssignments().Count == pressPresetAssignments.Count)
        {
            return;
        }


        if (pressPresetAssignments.Count > 0)
        {
            // Detached while adding so the new double-tap assignments are not copied back onto the
            // press preset.
            DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;

            AssignmentCommandType commandType = AssignmentCommandType.Unknown;
            foreach (PresetAssignment presetAssignment in pressPresetAssignments)
            {
                if (DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup) == false)
                {
                    commandType =
                        Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment
                            .AssignmentCommandGroup);
                    DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, commandType);
                }
            }

            DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
        }
    }

    /// <summary>
    /// Copies press-preset list changes onto the double-tap preset. It ignores them when double tap
    /// is off, when there is no double-tap preset, or when the changed item is not a
    /// PresetAssignment. A null AllowDoubleTap does not stop it, since the test compares with
    /// false.
    /// </summary>
    private void pressPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
    {
        if (AllowDoubleTap == false || DoubleTapPreset == null)
        {
            return;
        }

        var presetAssignment = e.ObjectAffected as PresetAssignment;
        if (presetAssignment == null)
        {
            return;
        }

        // The copy uses the group's default command type, not the command set on the press
        // assignment.
        AssignmentCommandType commandType =
            Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment
                .AssignmentCommandGroup);

        // Detached so that the change applied to the double-tap preset does not run
        // doubleTapPreset_BelridorListChanged and come back here; it is reattached at the end.
        DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;

        // When the product supports double tap, additions and moves keep the same index, and
        // deletions are copied too.
        if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported())
        {
            switch (e.ChangeType)
            {
                case BelridorListChangedType.ItemAdded:
                    DoubleTapPreset.AddNewPresetAssignment(e.ItemIndex, presetAssignment.AssignableObject,
                        commandType);
                    break;
                case BelridorListChangedType.ItemDeleted:
                    DoubleTapPreset.RemovePresetAssignment(presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup);
                    break;
                case BelridorListChangedType.ItemMoved:
                    DoubleTapPreset.MovePresetAssignment(e.ItemIndex, presetAssignment);
                    break;
            }
        }
        else
        {
            // Otherwise deletions are not copied; an addition is made only for an object not
            // already present, without an index, and the move runs only when the object is absent.
            switch (e.ChangeType)
            {
                case BelridorListChangedType.ItemAdded:
                    {
                        if (DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject,
                                presetAssignment.AssignmentCommandGroup) == false)
                        {
                            DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, commandType);
                        }

                        break;
                    }

                case BelridorListChangedType.ItemMoved:
                    {
                        if (DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject,
                                presetAssignment.AssignmentCommandGroup) == false)
                        {
                            DoubleTapPreset.MovePresetAssignment(presetAssignment);
                        }
                    }
                    break;
            }
        }

        DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
    }

    /// <summary>
    /// Mirror of pressPreset_BelridorListChanged in the other direction, with the press handler
    /// detached during the change. When the product supports double tap, additions, deletions and
    /// moves are copied at the same index; otherwise only a deletion is copied, and only when the
    /// press preset holds that object, so additions made on the double-tap side stay there.
    /// </summary>
    private void doubleTapPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
    {
        if (AllowDoubleTap == false || PressPreset == null)
        {
            return;
        }

        var presetAssignment = e.ObjectAffected as PresetAssignment;
        if (presetAssignment == null)
        {
            return;
        }

        AssignmentCommandType commandType =
            Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment
                .AssignmentCommandGroup);
        PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;

        if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported())
        {
            switch (e.ChangeType)
            {
                case BelridorListChangedType.ItemAdded:
                    PressPreset.AddNewPresetAssignment(e.ItemIndex, presetAssignment.AssignableObject, commandType);
                    break;
                case BelridorListChangedType.ItemDeleted:
                    PressPreset.RemovePresetAssignment(presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup);
                    break;
                case BelridorListChangedType.ItemMoved:
                    PressPreset.MovePresetAssignment(e.ItemIndex, presetAssignment);
                    break;
            }
        }
        else
        {
            if (e.ChangeType == BelridorListChangedType.ItemDeleted)
            {
                if (PressPreset.ContainsAssignableObject(presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup))
                {
                    PressPreset.RemovePresetAssignment(presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup);
                }
            }
        }

        PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
    }

    /// <summary>
    /// The parent's template IDs are set before this model's own.
    /// </summary>
    internal override void SetTemplateIDBasedOnParent()
    {
        BelridorParent.SetTemplateIDBasedOnParent();
        base.SetTemplateIDBasedOnParent();
    }

    /// <summary>
    /// A deleted model writes only its Id, the DeleteDescendants flag from deletePresets and
    /// NeedsTransfer. Otherwise template IDs are refreshed before they are written, columns that
    /// belong to other model kinds are written as null, and AllowDoubleTap and
    /// StopQedShadesIfMoving must have values because .Value is read.
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
        writer.Write("Id", Id);
        if (IsDeleted)
        {
            writer.Write("DeleteDescendants", deletePresets);
        }
        else
        {
            writer.Write("WhereUsedId", GetWhereUsedId());
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)ObjectType);
            writer.Write("ObjectTypeToProcessor", (ushort)ObjectTypeToProcessor);
            writer.Write("ParentId", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

            // Written as a fixed design revision of 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name", Name);
            writer.Write("LedLogic", (byte)LedLogic);
            writer.Write("UseReverseLedLogic", UseReverseLedLogic);
            writer.Write("Notes", Notes);
            writer.Write("LightingControlType_Processor", (byte)lightingControlType);

            //These are null for a simple dual acton programming model
            AdvancedConditionalProgrammingModel.WriteNullProperties(writer);

            //UPI/Open Press Close Press only
            writer.Write("AllowDoubleTap", AllowDoubleTap.Value);
            writer.Write("HeldButtonAction", (byte?)null);
            writer.Write("HoldTime", (byte?)null);

            writer.Write("StopQedShadesIfMoving", StopQedShadesIfMoving.Value);
            writer.Write("Direction", (byte?)null);
            writer.Write("PresetId", (int?)null);
            if (PressPreset != null)
            {
                writer.Write("PressPresetId", PressPreset.Id);
            }
            else
            {
                writer.Write("PressPresetId", (int?)null);
            }

            // Besides the stored preset Id, a separate processor-facing Id comes from
            // Preset.GetIdForTransfer; the double-tap preset is written the same way below.
            writer.Write("PressPresetIdForProcessor", Preset.GetIdForTransfer(PressPreset));
            writer.Write("ReleasePresetId", (int?)null);
            writer.Write("ReleasePresetIdForProcessor", (int?)null);

            //Advanced toggle only
            writer.Write("OnPresetID", (int?)null);
            writer.Write("OffPresetID", (int?)null);

            if (DoubleTapPreset != null)
            {
                writer.Write("DoubleTapPresetId", DoubleTapPreset.Id);
            }
            else
            {
                writer.Write("DoubleTapPresetId", (int?)null);
            }

            writer.Write("DoubleTapPresetIdForProcessor", Preset.GetIdForTransfer(DoubleTapPreset));
            writer.Write("HoldPresetId", (int?)null);

            writer.Write("CanNotBeRaiseLowered", CanNotBeRaiseLowered());

            writer.Write("LightingControlType", (byte)lightingControlType);
            writer.Write("VariableId", (int?)null);

            WriteCommonProperties(writer);
        }

        // Written in both the deleted and the normal branch.
        writer.Write("NeedsTransfer", NeedsTransfer);
    }


    #endregion

    #region Private Methods

    /// <summary>
    /// Stores the parent as a lazy reference that is fetched by ID through the loader for its type;
    /// a contact-closure parent is loaded through SensorConnection.Fetch. A parent type not listed
    /// here sets no parent.
    /// </summary>
    protected override void SetParent(ObjectType parentObjectType, uint? parentID)
    {
        switch (parentObjectType)
        {
            case ObjectType.ConditionalState:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ConditionalState.Fetch));
                return;
            case ObjectType.Project:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                return;
            case ObjectType.Button:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
                return;
            case ObjectType.PartitionWall:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PartitionWall.Fetch));
                return;
            case ObjectType.ContactClosureInputSensorConnection:
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                    SensorConnection.Fetch));
                return;
        }
    }

    /// <summary>
    /// True when either preset holds at least one assignment; the double-tap preset counts even
    /// while double tap is off.
    /// </summary>
    public override bool IsProgrammed()
    {
        return ((PressPreset != null && PressPreset.GetChildPresetAssignments().Count > 0) ||
                (DoubleTapPreset != null && DoubleTapPreset.GetChildPresetAssignments().Count > 0));
    }

    #endregion
}

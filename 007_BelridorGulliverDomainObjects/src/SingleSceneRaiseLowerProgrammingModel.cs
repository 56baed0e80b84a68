/*
 * Represents one scene's raise or lower programming for a keypad button, conditional state or
 * contact-closure input, holding a direction and a single preset kept in a lazily built preset
 * container. Objects are built through Create or loaded through InitializeFromDatabase, and later
 * changes arrive through SetPropertyInternal. A direction change removes assignments whose control
 * type no longer fits and recomputes shade command types. Cloning, conversion from other
 * programming models (LoadState) and processor mapping all act on that one preset. WriteProperties
 * flattens the state into a row shared with other programming models, so fields that belong to
 * other kinds are written as null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  public class SingleSceneRaiseLowerProgrammingModel : ProgrammingModel
  {
    /// <summary>
    /// Starts as NA until a value is loaded, set, copied from a clone source or taken over from a
    /// master raise/lower model.
    /// </summary>
    private RaiseLowerDirection direction = RaiseLowerDirection.NA;
    /// <summary>
    /// Built on first access of PresetContainer, so it may still be null here after the
    /// parameterless constructor.
    /// </summary>
    private PresetContainer? presetContainer = null;
    /// <summary>
    /// Control types accepted when the programming model type is not jog raise/lower.
    /// </summary>
    private static ControlType[] SingleSceneRaiseAllowedControlTypes = [ControlType.Button, ControlType.Lcd, ControlType.PicoKeypad, ControlType.SingleSceneRepeat, ControlType.SwitchedLightingKeypad];
    /// <summary>
    /// Control types accepted when the programming model type is jog raise/lower; the two lists are
    /// exclusive by model type, not merged.
    /// </summary>
    private static ControlType[] JogRaiseLowerAllowedControlTypes = [ControlType.PicoRaiseLower];

    /// <summary>
    /// Creates no preset and sets no parent, so the model starts empty until its state is read in
    /// or assigned.
    /// </summary>
    internal SingleSceneRaiseLowerProgrammingModel()
    {
      ObjectType = ObjectType.SingleSceneRaiseLowerProgrammingModel;
    }

    /// <summary>
    /// Falls back to the default name "SSRLPM".
    /// </summary>
    private SingleSceneRaiseLowerProgrammingModel(ProjectDomainObjectBase belridorParent)
      : this("SSRLPM", belridorParent)
    {
    }

    private SingleSceneRaiseLowerProgrammingModel(string name, ProjectDomainObjectBase belridorParent)
      : base(name, belridorParent, ObjectType.SingleSceneRaiseLowerProgrammingModel)
    {
      // Reading PresetContainer here builds the container, so the parent set by the base
      // constructor is already needed for the ancestor lookup that picks the preset name.
      PresetContainer.CreateNewLocalPreset();
    }

    #region properties

    public RaiseLowerDirection Direction
    {
      get
      {
        return direction;
      }
      set
      {
        SetPropertyInternal("Direction", value);
      }
    }


    /// <summary>
    /// Lazily creates the container. Under a contact-closure input connection the preset takes that
    /// connection's default preset name, otherwise the localized single-scene-raise string.
    /// </summary>
    public PresetContainer PresetContainer
    {
      get
      {
        if (presetContainer == null)
        {
          var contactClosureInputSensorConnection = (ContactClosureInputSensorConnection?)GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);
          if (contactClosureInputSensorConnection != null) 
          {
            presetContainer = new(this, contactClosureInputSensorConnection.GetDefaultPresetName(), null, "Preset");
          }
          else
          {
            presetContainer = new(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SingleSceneRaise), null, "Preset");
          }
        }
        return presetContainer;
      }
    }

    /// <summary>
    /// Forwards to the container, so the preset and the container always stay in step; the internal
    /// setter bypasses SetPropertyInternal and raises no change here.
    /// </summary>
    public Preset? Preset
    {
      get
      {
        return PresetContainer.Preset;
      }
      internal set
      {
        PresetContainer.Preset = value;
      }
    }

    #endregion


    #region protected properties

    /// <summary>
    /// Rebuilds the inherited list on every read, holding the preset or nothing when there is none.
    /// </summary>
    protected override List<Preset> ChildPresets
    {
      get
      {
        childPresets = [];
        if (Preset != null)
        {
          childPresets.Add(Preset);
        }
        return childPresets;
      }
    }

    /// <summary>
    /// Reuses and clears the inherited list each time. Because ChildPresets holds at most this
    /// model's own preset, the result is either the single container or empty.
    /// </summary>
    public override List<PresetContainer> ChildPresetContainers
    {
      get
      {
        childPresetContainers.Clear();

        foreach (Preset preset in ChildPresets)
        {
          if (preset == Preset)
          {
            childPresetContainers.Add(PresetContainer);
          }
        }
        return childPresetContainers;
      }
    }

    #endregion

    #region public methods

    internal static SingleSceneRaiseLowerProgrammingModel Create(ProjectDomainObjectBase belridorParent)
    {
      return new SingleSceneRaiseLowerProgrammingModel(belridorParent);
    }

    internal static SingleSceneRaiseLowerProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent)
    {
      // A null or empty name gives the same result as the parent-only overload, named "SSRLPM".
      return string.IsNullOrEmpty(name) ? new SingleSceneRaiseLowerProgrammingModel(belridorParent) : new SingleSceneRaiseLowerProgrammingModel(name, belridorParent);
    }

    internal override void OrphanAllPresets()
    {
      // Detaches the only preset by setting it to null.
      OrphanPreset();
    }

    #endregion

    #region protected methods

    protected override void DeleteDescendants()
    {
      PresetContainer.Clear();
    }

    /// <summary>
    /// Events stay suppressed while fields are filled directly, so loading does not look like a
    /// user edit.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      SuppressEvent = true;
      id = reader.GetNotNullUInt32("ProgrammingModelID");
      uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
      templateID = reader.GetUInt32("TemplateID");
      templateUsedID = reader.GetUInt32("TemplateUsedID");
      templateReferenceID = reader.GetUInt32("TemplateReferenceID");
      templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
      SetWhereUsed(whereUsedId);
      name = reader.GetNotNullString("Name");
      databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
      sortOrder = reader.GetNotNullInt32("SortOrder");
      ledLogic = (LedLogicType)reader.GetByte("LedLogic");
      useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
      notes = reader.GetNotNullString("Notes");
      direction = (RaiseLowerDirection)reader.GetByte("Direction");
      // The control type column may be null; in that case lightingControlType keeps its current
      // value.
      if (reader.GetNullableByte("ControlType").HasValue)
      {
        lightingControlType = (LightingControlType)reader.GetByte("ControlType");
      }

      SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));

      // The model is cached before its preset is fetched, so the fetch runs with this object
      // already registered.
      Cache.GetCache().Add(this);

      uint? presetId = reader.GetUInt32("PresetID");
      if (presetId.HasValue)
      {
        PresetContainer.FetchPreset(presetId.Value);
      }

      SuppressEvent = false;
      // Marked old only after all fields and the preset are in place; a missing Xid is generated
      // afterwards.
      MarkOld();
      xid = reader.GetString("Xid");
      if (xid == null)
      {
        generateXID(true);
      }
    }

    #endregion

    /// <summary>
    /// Runs business-rule pre-validation before any change and returns the value the property had
    /// before the call.
    /// </summary>
    public override object? SetPropertyInternal(string propertyName, object? propertyValue)
    {
      BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
      object? oldValue;
      switch (propertyName)
      {
        case "Direction":
          oldValue = Direction;
          RaiseLowerDirection value1 = (RaiseLowerDirection)(ValueType)oldValue;
          // Setting the same direction is a no-op: nothing is pruned, no event is raised and the
          // object is not marked dirty.
          if (value1 == ((RaiseLowerDirection?)propertyValue))
          {
            break;
          }
          direction = (RaiseLowerDirection)propertyValue;
          // Order matters: the new direction is stored before incompatible assignments are pruned
          // and shade command types recomputed, and the change event comes last.
          UpdatePresetAssignmentsOnDirectionChanged(value1, direction);
          AssignCommandToVenetianShades();
          RaisePropertyChangeAndMarkDirty("Direction");
          break;

        case "Preset":
          oldValue = Preset;
          // Goes through the internal Preset setter, so no property-change event is raised from
          // this branch.
          Preset = (Preset)propertyValue;
          break;
        default:
          oldValue = base.SetPropertyInternal(propertyName, propertyValue);
          break;
      }
      return oldValue;
    }

    /// <summary>
    /// Manually programmed control station or enclosure ancestors map the model by Id alone and
    /// skip the parent's processor list.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
      if (GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice controlStationDevice && controlStationDevice.IsManuallyProgrammed)
      {
        ObjectToProcessorMap.Add(Id);
        return;
      }

      if (GetAncestorObject(ObjectType.EnclosureDevice) is EnclosureDevice enclosureDevice && enclosureDevice.IsManuallyProgrammed)
      {
        ObjectToProcessorMap.Add(Id);
        return;
      }

      var processorsToTransferToIds = ((ProjectDomainObjectBase)BelridorParent!).ProcessorsToTransferToIds;
      var masterProcessorId = ((ProjectDomainObjectBase)BelridorParent!).MasterProcessorId;
      // The parent's processor list is used only when it is non-empty and a master processor is
      // known; otherwise the model is mapped by Id alone.
      if ((processorsToTransferToIds.Count > 0) && masterProcessorId.HasValue)
      {
        ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
      }
      else
      {
        ObjectToProcessorMap.Add(Id);
      }
    }

    public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
    {
      // Assumes a preset is present.
      return Preset!.GetListOfAssignableObjects();
    }

    /// <summary>
    /// Only OnPreset creates a new local preset, which replaces the current one in the container;
    /// any other preset type returns null and changes nothing.
    /// </summary>
    internal Preset? AddNewLocalPresetForPresetType(PresetMockObjectType presetType)
    {
      Preset? result = null;
      if (presetType == PresetMockObjectType.OnPreset)
      {
        PresetContainer.CreateNewLocalPreset();
        result = Preset;
      }
      return result;
    }

    internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject? assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
    {
      // Adds the assignment first so the following update finds it and applies the template
      // values.
      Preset!.AddNewPresetAssignment(assignableObject);
      UpdatePresetAssignmentsForTemplateValues(assignableObject, templateProgrammingModelInfo);
    }
    internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject? assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
    {
      ReadOnlyCollection<TemplatePresetAssignmentInfo> templatePresetAssignmentInfos;
      // The lower template type selects the lower info; every other type is cast as raise info.
      if (templateProgrammingModelInfo.ProgrammingModelInfoType == TemplateProgramingModelInfoType.SingleSceneLower)
      {
        templatePresetAssignmentInfos = ((TemplateSingleSceneLowerProgrammingModelInfo)templateProgrammingModelInfo).TemplatePresetInfo.TemplatePresetAssignmentInfos;
      }
      else
      {
        templatePresetAssignmentInfos = ((TemplateSingleSceneRaiseProgrammingModelInfo)templateProgrammingModelInfo).TemplatePresetInfo.TemplatePresetAssignmentInfos;
      }

      PresetAssignment? currentPresetAssignment = Preset!.GetPresetAssignment(assignableObject);
      // When the object has no assignment in this preset, the template values are not applied.
      if (currentPresetAssignment != null)
      {
        currentPresetAssignment.UpdatePresetAssignmentsForTemplateValues(templatePresetAssignmentInfos);
      }
    }

    /// <summary>
    /// Both directions are accepted but only control-type compatibility decides removal: each
    /// assigned object whose control type fails the check loses all its assignments in this preset.
    /// </summary>
    private void UpdatePresetAssignmentsOnDirectionChanged(RaiseLowerDirection oldDirection, RaiseLowerDirection updatedDirection)
    {
      foreach (IAssignableObject assignableObject in GetAssignableObjectsAssigned())
      {
        if (!IsControlTypeCompatibleWithProgrammingModel(assignableObject.ControlType))
        {
          RemoveAllPresetAssignmentsForAssignableObject(assignableObject);
        }
      }
    }
    private bool IsMotorZoneSpecificDirection(RaiseLowerDirection direction)
    {
      bool isMotorZoneSpecific = false;
      if (direction == RaiseLowerDirection.MotorZoneAOpen ||
          direction == RaiseLowerDirection.MotorZoneAClose ||
          direction == RaiseLowerDirection.MotorZoneBOpen ||
          direction == RaiseLowerDirection.MotorZoneBClose)
      {
        isMotorZoneSpecific = true;
      }

      return isMotorZoneSpecific;
    }
    /// <summary>
    /// Removes the object's assignment from the single preset.
    /// </summary>
    internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
    {
      Preset!.RemovePresetAssignment(assignableObject);
    }

    /// <summary>
    /// The parent creates the new model so the clone is attached to it; only keypad buttons,
    /// conditional states and contact-closure input connections are handled and other parents
    /// throw.
    /// </summary>
    protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
    {
      SingleSceneRaiseLowerProgrammingModel clone;
      switch (parent.ObjectType)
      {
        case ObjectType.Button:
          KeypadButton sensorKeypadButton = (KeypadButton)parent;
          sensorKeypadButton.CreateProgrammingModel(ObjectType.SingleSceneRaiseLowerProgrammingModel);
          clone = (SingleSceneRaiseLowerProgrammingModel)sensorKeypadButton.ProgrammingModelContainer.ProgrammingModel!;
          break;
        case ObjectType.ConditionalState:
          clone = (SingleSceneRaiseLowerProgrammingModel)((ConditionalState)parent).CreateProgrammingModel(ObjectType.SingleSceneRaiseLowerProgrammingModel)!;
          break;
        case ObjectType.ContactClosureInputSensorConnection:
          clone = (SingleSceneRaiseLowerProgrammingModel)((ContactClosureInputSensorConnection)parent).CreateProgrammingModel(ObjectType.SingleSceneRaiseLowerProgrammingModel)!;
          break;
        default:
          throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
      }
      // Copying sets Direction through the property on the clone, so the clone's direction-change
      // rules run before its event handlers are removed and the preset is copied.
      CopySingleChildProperty(clone);
      clone.RemoveEventHandlers();
      ClonePreset(Preset!, clone, clone.PresetContainer);
      // Records the source-to-clone pairing in the clipboard cache.
      ClipboardContext.Instance.Cache.Add(this, clone);

      return clone;
    }

    /// <summary>
    /// A clone must also match in direction and have a preset that is a clone of this one, on top
    /// of the base checks.
    /// </summary>
    protected override bool IsCloneOfInternal(DomainObjectBase target)
    {
      bool isCloneOf = base.IsCloneOfInternal(target);
      if (isCloneOf)
      {
        var _target = (SingleSceneRaiseLowerProgrammingModel)target;
        if ((Direction != _target.Direction) || (!(Preset!.IsCloneOf(_target.Preset!))))
        {
          return false;
        }
      }
      return isCloneOf;
    }

    /// <summary>
    /// Maps the stored parent type to its fetch routine: Room is fetched through Domain and the
    /// contact-closure input connection through SensorConnection. Any other type throws.
    /// </summary>
    protected override void SetParent(ObjectType parentObjectType, uint? parentID)
    {
      switch (parentObjectType)
      {
        case ObjectType.Room:
          SetParent(new(parentID, Domain.Fetch));
          break;
        case ObjectType.Button:
          SetParent(new(parentID, KeypadButton.Fetch));
          break;
        case ObjectType.PartitionWall:
          SetParent(new(parentID, PartitionWall.Fetch));
          break;
        case ObjectType.ContactClosureInputSensorConnection:
          SetParent(new(parentID, SensorConnection.Fetch));
          break;
        case ObjectType.ConditionalState:
          SetParent(new(parentID, ConditionalState.Fetch));
          break;
        default:
          throw new BelridorException(I18NStringKey.CannotSetParentObjectTypeOfType2, parentObjectType.ToString(), BelridorEnum.GetValueString(ObjectType.SingleSceneRaiseLowerProgrammingModel));
      }
    }

    protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
    {
      var _target = (SingleSceneRaiseLowerProgrammingModel)target;
      base.CopySingleChildPropertyInternal(_target);

      // Assigning through the property runs the target's direction-change handling, so the target
      // may lose incompatible assignments.
      _target.Direction = Direction;
    }

    public override bool IsControlTypeCompatibleWithProgrammingModel(ControlType controlType)
    {
      // Uses this model's own programming model type for the static check.
      return IsControlTypeCompatibleWithProgrammingModel(controlType, ProgrammingModelType);
    }

    /// <summary>
    /// Example: PicoRaiseLower is accepted only for a jog raise/lower type, while Button is
    /// accepted only for the other types.
    /// </summary>
    public static bool IsControlTypeCompatibleWithProgrammingModel(ControlType controlType, ProgrammingModelType programmingModelType)
    {
      bool isControlTypeCompatible = false;

      if (ProgrammingModel.IsJogRaiseLower(programmingModelType) && JogRaiseLowerAllowedControlTypes.Contains(controlType))
      {
        isControlTypeCompatible = true;
      }
      else if (!ProgrammingModel.IsJogRaiseLower(programmingModelType) && SingleSceneRaiseAllowedControlTypes.Contains(controlType))
      {
        isControlTypeCompatible = true;
      }

      return isControlTypeCompatible;
    }

    /// <summary>
    /// Asks each assignment to recompute its command type for shade groups; this runs after a
    /// direction change and after LoadState.
    /// </summary>
    private void AssignCommandToVenetianShades()
    {
      foreach (PresetAssignment presetAssignment in Preset!.ObservablePresetAssignments)
      {
        presetAssignment.UpdateAssignmentCommandTypeForShadeGroup();
      }
    }

    private void OrphanPreset()
    {
      Preset = null;
    }

    /// <summary>
    /// Converts another programming model into this one, keeping LED logic when it is valid and
    /// otherwise using the first valid type.
    /// </summary>
    internal override void LoadState(ProgrammingModel programmingModel)
    {
      UseReverseLedLogic = false; //LoadState method is called during conversion to different programming model. In case reverse led logic is on for other device it has to be set to off
      List<LedLogicType> validLedLogicTypes = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(ObjectType.SingleSceneRaiseLowerProgrammingModel, UseReverseLedLogic);

      if (validLedLogicTypes.Contains(programmingModel.LedLogic))
      {
        LedLogic = programmingModel.LedLogic;
      }
      else
      {
        LedLogic = validLedLogicTypes[0];
      }

      Notes = programmingModel.Notes;
      // Direction is taken only from a master raise/lower model and is written to the field, so no
      // pruning or change event happens. Dual-action and advanced-toggle sources have their
      // listeners removed before their press or on-level preset is taken; unlisted source types
      // leave the preset as it is.
      switch (programmingModel.ObjectType)
      {
        case ObjectType.MasterRaiseLowerProgrammingModel:
          direction = ((MasterRaiseLowerProgrammingModel)programmingModel).Direction;
          break;
        case ObjectType.SingleActionProgrammingModel:
          SingleActionProgrammingModel singleActionPM = (SingleActionProgrammingModel)programmingModel;
          Preset = singleActionPM.Preset;
          break;
        case ObjectType.DualActionProgrammingModel:
          DualActionProgrammingModel dualActionPM = (DualActionProgrammingModel)programmingModel;
          dualActionPM.RemoveListnersOfPressPresetAssignments();
          Preset = dualActionPM.PressPreset;
          break;
        case ObjectType.SimpleDualActionProgrammingModel:
          SimpleDualActionProgrammingModel simpleDualActionPM = (SimpleDualActionProgrammingModel)programmingModel;
          Preset = simpleDualActionPM.PressPreset;
          break;
        case ObjectType.ToggleProgrammingModel:
          ToggleProgrammingModel togglePM = (ToggleProgrammingModel)programmingModel;
          Preset = togglePM.Preset;
          break;
        case ObjectType.AdvancedToggleProgrammingModel:
          AdvancedToggleProgrammingModel advToggleProgrammingModel = (AdvancedToggleProgrammingModel)programmingModel;
          advToggleProgrammingModel.RemoveListnersForOnPresetAssignments();
          Preset = advToggleProgrammingModel.OnLevelPreset;
          break;
      }

      // A shared scene preset is not kept; the shade command types are then refreshed and
      // assignments left with an invalid command type are handled.
      RemoveSharedScenePresetIfApplied();
      if (Preset != null)
      {
        AssignCommandToVenetianShades();

        Preset.ObservablePresetAssignments.Where(presetAssignment => presetAssignment.AssignmentCommandType == AssignmentCommandType.InvalidAssignmentCommandType)
                                                  .ForEach(pa => pa.HandleInvalidAssignmentCommandType());
      }
    }

    private void RemoveSharedScenePresetIfApplied()
    {
      if (Preset != null && Preset.IsShared)
      {
        Preset = null;
      }
    }

    /// <summary>
    /// Returns Press and Release when the preset holds programming. For the product types named in
    /// the configuration check, an unprogrammed model still returns Press alone; otherwise the list
    /// is empty.
    /// </summary>
    internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
    {
      List<ButtonActionTypes> buttonActions = [];
      if (DoesProgrammingExist(Preset))
      {
        buttonActions.Add(ButtonActionTypes.Press);
        buttonActions.Add(ButtonActionTypes.Release);
      }
      if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
      {
        if (buttonActions.Count == 0)
        {
          buttonActions.Add(ButtonActionTypes.Press);
        }
      }
      return buttonActions.AsReadOnly();
    }

    /// <summary>
    /// Only a global preset is detached; a local one is kept.
    /// </summary>
    public void RemoveGlobalPreset()
    {
      if (Preset!.IsGlobal)
      {
        Preset = null;
      }
    }

    /// <summary>
    /// Needs a preset with at least one child assignment; an empty preset counts as unprogrammed.
    /// </summary>
    public override bool IsProgrammed()
    {
      if (Preset != null && Preset.GetChildPresetAssignments().Count > 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The parent's template ID is updated before this model's own.
    /// </summary>
    internal override void SetTemplateIDBasedOnParent()
    {
      BelridorParent!.SetTemplateIDBasedOnParent();
      base.SetTemplateIDBasedOnParent();
    }

    #region internal methods

    internal override void WriteProperties(IWriter writer)
    {
      writer.Write("Id", Id);

      // A deleted model writes only its Id, the delete-descendants flag, NeedsTransfer and Xid.
      if (IsDeleted)
      {
        writer.Write("DeleteDescendants", deletePresets);
      }
      else
      {
        writer.Write("WhereUsedId", WhereUsed.Id);
        // Refreshes template IDs so the values written next are current.
        SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", TemplateID);
        writer.Write("TemplateUsedID", TemplateUsedID);
        writer.Write("TemplateReferenceID", TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
        writer.Write("ObjectType", (ushort)ObjectType);
        writer.Write("ParentId", BelridorParent!.Id);
        writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
        // The design revision is always written as 1.
        ushort designRevision = 1;
        writer.Write("DesignRevision", designRevision);
        writer.Write("DatabaseRevision", DatabaseRevision);
        writer.Write("SortOrder", sortOrder);
        writer.Write("Name", Name);
        writer.Write("LedLogic", (byte)LedLogic);
        writer.Write("UseReverseLedLogic", UseReverseLedLogic);
        writer.Write("Notes", Notes);
        writer.Write("LightingControlType_Processor", (byte)lightingControlType);

        // The row is shared with other programming models, so their fields are written as null
        // here and below.
        AdvancedConditionalProgrammingModel.WriteNullProperties(writer);

        writer.Write("AllowDoubleTap", (bool?)null);
        writer.Write("HeldButtonAction", (byte?)null);
        writer.Write("HoldTime", (byte?)null);
        writer.Write("StopQedShadesIfMoving", (bool?)null);

        writer.Write("Direction", (byte)Direction);
        // RaiseLowerData is derived from the current direction when written.
        writer.Write("RaiseLowerData", (byte)GetRaiseLowerData(Direction));

        // With no preset, PresetId is written as null.
        if (Preset != null)
        {
          writer.Write("PresetId", Preset.Id);
        }
        else
        {
          writer.Write("PresetId", (int?)null);
        }
        writer.Write("PresetIdForProcessor", Preset.GetIdForTransfer(Preset));
        writer.Write("PressPresetId", (int?)null);
        writer.Write("ReleasePresetId", (int?)null);
        writer.Write("OnPresetID", (int?)null);
        writer.Write("OffPresetID", (int?)null);
        writer.Write("DoubleTapPresetId", (int?)null);
        writer.Write("HoldPresetId", (int?)null);

        // The lighting control type is written under both this key and the processor key above.
        writer.Write("LightingControlType", (byte)lightingControlType);
        writer.Write("VariableId", (int?)null);

        WriteCommonProperties(writer);
      }
      writer.Write("NeedsTransfer", NeedsTransfer);
      writer.Write("Xid", Xid);
    }

    #endregion
  }
}

/*
 * Represents a toggle button's programming as a domain object with up to three presets: a main
 * preset, a double-tap preset and a hold preset. Each preset sits behind a PresetContainer that is
 * created the first time it is read. InitializeFromDatabase loads the settings from a database
 * row, and WriteProperties writes them back out. SetPropertyInternal routes property changes and
 * creates or clears the double-tap and hold presets when their allow flags flip. Two list-changed
 * handlers copy assignment additions, deletions and moves between the main and double-tap presets,
 * and each one detaches the opposite handler while it edits so a change does not bounce back.
 * Other members work out button actions, the held action and the hold time from the ancestor
 * control station or enclosure, choose the processors to transfer to, copy state from other
 * programming model types, and clone the model under a new parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents the Toggle Programming Model
    /// </summary>
    public class ToggleProgrammingModel : ProgrammingModel
    {
        #region Private Fields
        /// <summary>
        /// Backing field for PresetContainer. It stays null until the property is first read, and
        /// its container is the only one wired to preset_BelridorListChanged.
        /// </summary>
        private PresetContainer presetContainer;
        /// <summary>
        /// Backing field for DoubleTapPresetContainer. It is built on first access with
        /// doubleTapPreset_BelridorListChanged as its change handler.
        /// </summary>
        private PresetContainer doubleTapPresetContainer;
        /// <summary>
        /// Backing field for HoldPresetContainer. Its container is given a null change handler, so
        /// edits to the hold preset are never copied into the main or double-tap preset.
        /// </summary>
        private PresetContainer holdPresetContainer;
        #endregion

        #region Constructors
        /// <summary>
        /// Only sets the object type and leaves every other field at its default. The fields are
        /// filled afterwards, for example by InitializeFromDatabase when the object is read back
        /// from storage.
        /// </summary>
        internal ToggleProgrammingModel()
        {
            ObjectType = ObjectType.ToggleProgrammingModel;
        }

        /// <summary>
        /// Supplies the fixed name "TPM". Both Create overloads use this constructor when no usable
        /// name is given.
        /// </summary>
        private ToggleProgrammingModel(ProjectDomainObjectBase belridorParent)
            : this("TPM", belridorParent)
        { }

        private ToggleProgrammingModel(string name, ProjectDomainObjectBase belridorParent)
            : base(name, belridorParent, ObjectType.ToggleProgrammingModel)
        {
            // A new model always starts with a fresh local main preset, with double-tap and hold
            // off and a hold time of zero. ChildPresets therefore holds only the main preset until
            // one of the flags is switched on.
            PresetContainer.CreateNewLocalPreset();
            allowDoubleTap = false;
            allowHold = false;
            holdTime = (byte)0x0;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Created on the first read, titled with the localized PRESET string and hooked to
        /// preset_BelridorListChanged. Every later read returns that same instance.
        /// </summary>
        public PresetContainer PresetContainer
        {
            get
            {
                if (presetContainer == null)
                {
                    presetContainer = new PresetContainer(this,
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESET),
                            this.preset_BelridorListChanged, "Preset");
                }

                return presetContainer;
            }
        }

        /// <summary>
        /// Reads and writes the main preset through PresetContainer. The setter adds no checks of
        /// its own, so assigning null leaves the model without a main preset.
        /// </summary>
        public Preset Preset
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

        /// <summary>
        /// Follows the same lazy pattern as PresetContainer, but its title comes from
        /// modelInfoStringManager and its change handler is the double-tap one.
        /// </summary>
        public PresetContainer DoubleTapPresetContainer
        {
            get
            {
                if (doubleTapPresetContainer == null)
                {
                    doubleTapPresetContainer = new PresetContainer(this,
                            modelInfoStringManager.GetString(I18NStringKey.DOUBLE_TAP_PRESET),
                            this.doubleTapPreset_BelridorListChanged, "DoubleTapPreset");
                 }

                return doubleTapPresetContainer;
            }
        }

        public Preset DoubleTapPreset
        {
            get
            {
                return DoubleTapPresetContainer.Preset;
            }
            internal set
            {
                // A double-tap preset can only be assigned while AllowDoubleTap is on. Otherwise
                // the setter throws before it touches the container.
                if (AllowDoubleTap == false)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.NA);
                }
                // Assigning the preset the container already holds is skipped, so the container
                // never receives a redundant set.
                if (DoubleTapPresetContainer.Preset != value)
                {
                    DoubleTapPresetContainer.Preset = value;
                }
            }
        }

        /// <summary>
        /// Created lazily like the other containers, but with a null change handler, so hold
        /// assignments stay independent of the main preset.
        /// </summary>
        public PresetContainer HoldPresetContainer
        {
            get
            {
                if (holdPresetContainer == null)
                {
                    holdPresetContainer = new PresetContainer(this,
                            modelInfoStringManager.GetString(I18NStringKey.HOLD_PRESET),
                            null,
                            "HoldPreset");
                }

                return holdPresetContainer;
            }
        }

        public Preset HoldPreset
        {
            get
            {
                return HoldPresetContainer.Preset;
            }
            internal set
            {
                // A non-null hold preset is accepted only while AllowHold is on. A null value
                // passes this check whatever the flag says.
                if (value != null && AllowHold == false)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.NA);
                }
                else if (HoldPresetContainer.Preset != value)
                {
                    // Null with hold disabled clears the container instead of storing null. Any
                    // other change is stored and announced, so assigning a new preset with
                    // AllowHold true raises "HoldPreset" and marks the model dirty.
                    if (value == null && AllowHold == false)
                    {
                        HoldPresetContainer.Clear();
                    }
                    else
                    {
                        HoldPresetContainer.Preset = value;
                        RaisePropertyChangeAndMarkDirty("HoldPreset");
                    }
                }
            }
        }
        #endregion

        #region Overrides

        protected override List<Preset> ChildPresets
        {
            get
            {
                // Rebuilt into the shared childPresets field on every read. The order is the main
                // preset when present, then the double-tap preset if AllowDoubleTap is true, then
                // the hold preset if AllowHold is true. With only double-tap on, the list is
                // [Preset, DoubleTapPreset].
                childPresets = new List<Preset>();

                if (Preset != null)
                {
                    childPresets.Add(Preset);
                }

                if (AllowDoubleTap.Value)
                {
                    childPresets.Add(DoubleTapPreset);
                }

                // AllowHold is nullable, and a null value is treated the same as false here.
                if (AllowHold != null)
                {
                    if (AllowHold == true)
                    {
                        childPresets.Add(HoldPreset);
                    }
                }

                return childPresets;
            }
        }

        /// <summary>
        /// This method returns all presetContainers owned by this programmingModel.
        /// </summary>
        public override List<PresetContainer> ChildPresetContainers
        {
            get
            {
                // The same list instance is cleared and refilled on each read, so a caller still
                // holding an earlier result sees its contents change.
                childPresetContainers.Clear();

                foreach (Preset preset in ChildPresets)
                {
                    // Each preset from ChildPresets is matched back to its owning container by
                    // reference, checking the main, double-tap and hold presets in that order.
                    if (preset == Preset)
                    {
                        childPresetContainers.Add(PresetContainer);
                    }
                    else if (preset == DoubleTapPreset)
                    {
                        childPresetContainers.Add(DoubleTapPresetContainer);
                    }
                    else if (preset == HoldPreset)
                    {
                        childPresetContainers.Add(HoldPresetContainer);
                    }
                }

                return childPresetContainers;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Factory over the private constructors. This overload always gets the default name.
        /// </summary>
        internal static ToggleProgrammingModel Create(ProjectDomainObjectBase belridorParent)
        {
            return new ToggleProgrammingModel(belridorParent);
        }

        internal static ToggleProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // A null or empty name falls back to the default-named constructor.
            if (string.IsNullOrEmpty(name))
            {
                return new ToggleProgrammingModel(belridorParent);
            }
            else
            {
                return new ToggleProgrammingModel(name, belridorParent);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled from the row, so loading raises no
            // change notifications. They are turned back on just before MarkOld flags the object
            // as matching what is stored.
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
            // HoldTime is overwritten only when the column is non-null. Otherwise the field keeps
            // the value it already had.
            if (reader.GetNullableByte("HoldTime") != null)
            {
                holdTime = reader.GetByte("HoldTime");
            }
            allowDoubleTap = reader.GetBool("AllowDoubleTap");
            heldButtonAction = (HeldButtonActionType)reader.GetByte("HeldButtonAction");
            stopQedShadesIfMoving = reader.GetBool("StopQedShadesIfMoving");

            // The parent reference is set and the object is registered in the cache before any of
            // its presets are fetched.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            Cache.GetCache().Add(this);

            // Each preset ID column is optional. A null ID leaves that container unfetched, so the
            // matching preset property stays null.
            if (reader.GetUInt32("PresetID") != null)
            {
                PresetContainer.FetchPreset((uint)reader.GetUInt32("PresetID"));
            }

            if (reader.GetUInt32("DoubleTapPresetID") != null)
            {
                DoubleTapPresetContainer.FetchPreset((uint)reader.GetUInt32("DoubleTapPresetID"));
            }

            if (reader.GetNullableByte("ControlType") != null)
            {
                lightingControlType = (LightingControlType)reader.GetByte("ControlType");
            }

            if (reader.GetUInt32("HoldPresetId") != null)
            {
                HoldPresetContainer.FetchPreset((uint)reader.GetUInt32("HoldPresetId"));
            }

            // AllowHold is not read from its own column. It is derived from whether a hold preset
            // was fetched, so a row with a HoldPresetId always comes back with hold enabled.
            if (HoldPreset != null)
            {
                allowHold = true;
            }
            else
            {
                allowHold = false;
            }
            SuppressEvent = false;
            MarkOld();
        }

        /// <summary>
        /// Clears the main and double-tap containers unconditionally, but the hold container only
        /// when hold is on. It then switches double-tap off through the property.
        /// </summary>
        protected override void DeleteDescendants()
        {
            PresetContainer.Clear();
            DoubleTapPresetContainer.Clear();
            if (AllowHold == true)
            {
                HoldPresetContainer.Clear();
            }
            AllowDoubleTap = false;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are pre-validated for every property name, including the names handed
            // to the base class at the end.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case ("AllowDoubleTap"):
                    {
                        // Each case returns the value held before the change. When the new value
                        // equals the current one, it returns early without creating presets or
                        // raising events.
                        object returnValue = AllowDoubleTap;
                        if (allowDoubleTap == (bool)propertyValue)
                        {
                            return returnValue;
                        }
                        allowDoubleTap = (bool)propertyValue;
                        // Turning double-tap on creates a new local preset and seeds it with
                        // default-command assignments for the main preset's objects. Turning it
                        // off clears the container.
                        if (allowDoubleTap == true)
                        {
                            DoubleTapPresetContainer.CreateNewLocalPreset();
                            InitializeDoubleTapPreset();
                        }
                        else
                        {
                            DoubleTapPresetContainer.Clear();
                        }

                        RaisePropertyChangeAndMarkDirty("AllowDoubleTap");
                        return returnValue;
                    }
                case ("AllowHold"):
                    {
                        object returnValue = AllowHold;
                        if (allowHold == (bool)propertyValue)
                        {
                            return returnValue;
                        }
                        allowHold = (bool)propertyValue;
                        if (allowHold == true)
                        {
                            // Unlike double-tap, hold gets an empty local preset, with nothing
                            // copied from the main preset.
                            HoldPresetContainer.CreateNewLocalPreset();
                        }
                        else
                        {
                            HoldPresetContainer.Clear();
                        }

                        RaisePropertyChangeAndMarkDirty("AllowHold");
                        return returnValue;
                    }

                case ("HoldTime"):
                    {
                        object returnValue = HoldTime;
                        // propertyValue must be a boxed byte, because the unboxing cast throws for
                        // any other boxed type.
                        if (holdTime == (byte)propertyValue)
                        {
                            return returnValue;
                        }
                        holdTime = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("HoldTime");
                        return returnValue;
                    }

                case ("Preset"):
                    {
                        object returnValue = Preset;
                        // Preset and DoubleTapPreset go through their property setters, so the
                        // rule that double-tap must be allowed still applies here.
                        Preset = (Preset)propertyValue;
                        return returnValue;
                    }
                case ("DoubleTapPreset"):
                    {
                        object returnValue = DoubleTapPreset;
                        DoubleTapPreset = (Preset)propertyValue;
                        return returnValue;
                    }
            }
            // Any name not handled above falls through to the base implementation, which receives
            // the same value.
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// Maps OnPreset to the main preset and DoubleTap to the double-tap preset. Every other
        /// preset type returns null.
        /// </summary>
        internal Preset GetChildPresetForPresetType(PresetMockObjectType presetType)
        {
            Preset preset = null;
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    preset = Preset;
                    break;

                case PresetMockObjectType.DoubleTap:
                    preset = DoubleTapPreset;
                    break;
            }
            return preset;
        }

        /// <summary>
        /// OnPreset replaces the main preset with a new local one. DoubleTap sets AllowDoubleTap to
        /// true and returns whatever DoubleTapPreset then holds. Any other type returns null
        /// without changing anything.
        /// </summary>
        internal Preset AddNewLocalPresetForPresetType(PresetMockObjectType presetType)
        {
            Preset preset = null;
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    PresetContainer.CreateNewLocalPreset();
                    preset = Preset;
                    break;

                case PresetMockObjectType.DoubleTap:
                    AllowDoubleTap = true;
                    preset = DoubleTapPreset;
                    break;
            }

            return preset;
        }

        public override void CompileProcessorsToTransferTo()
        {
            var controlStation = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
            var enclosure = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
            // A model under a manually programmed control station or enclosure is mapped by its ID
            // alone. In that case the parent's processor list is never consulted.
            if ((controlStation != null && controlStation.IsManuallyProgrammed) || (enclosure != null && enclosure.IsManuallyProgrammed))
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                var processorsToTransferToIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
                var masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
                // The parent's mapping is used only with a non-empty processor list and a master
                // ID. For example, three processor IDs with a null master still take the ID-only
                // path.
                if (processorsToTransferToIds.Count > 0 && masterProcessorId.HasValue)
                {
                    ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
        }
        /// <summary>
        /// Detaches the main and double-tap presets, and leaves the hold preset in place.
        /// </summary>
        internal override void OrphanAllPresets()
        {
            this.OrphanPreset();
            this.OrphanDoubleTapPreset();
        }

        public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
        {
            // Reports only the main preset's assignable objects. Objects assigned only in the
            // double-tap or hold preset are not included.
            return Preset.GetListOfAssignableObjects();
        }

        #region Assignable Object related
        /// <summary>
        /// Adds the object to the main preset and applies the template values. When double-tap is
        /// on, it also adds the object to the double-tap preset and runs the same update again,
        /// which covers both presets.
        /// </summary>
        internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            Preset.AddNewPresetAssignment(assignableObject);
            this.UpdatePresetAssignmentsForTemplateValues(assignableObject, templateProgrammingModelInfo);

            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.AddNewPresetAssignment(assignableObject);
                this.UpdatePresetAssignmentsForTemplateValues(assignableObject, templateProgrammingModelInfo);
            }
        }

        internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            // The template info must be a TemplateDefaultToggleProgrammingModelInfo, or the cast
            // throws. When the main preset has no assignment for the object, the double-tap preset
            // is not updated either.
            PresetAssignment presetAssignment = Preset.GetPresetAssignment(assignableObject);
            if (presetAssignment != null)
            {
                presetAssignment.UpdatePresetAssignmentsForTemplateValues((((TemplateDefaultToggleProgrammingModelInfo)templateProgrammingModelInfo).TemplatePresetInfo.TemplatePresetAssignmentInfos));
                if (AllowDoubleTap.Value)
                {
                    presetAssignment = DoubleTapPreset.GetPresetAssignment(assignableObject);

                    if (presetAssignment != null)
                    {
                        presetAssignment.UpdatePresetAssignmentsForTemplateValues((((TemplateDefaultToggleProgrammingModelInfo)templateProgrammingModelInfo).TemplateDoubleTapPresetInfo.TemplatePresetAssignmentInfos));
                    }
                }
            }
        }
        /// <summary>
        /// Removes the object from the main preset and, when double-tap is on, from the double-tap
        /// preset. The hold preset is left untouched.
        /// </summary>
        internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
        {
            Preset.RemovePresetAssignment(assignableObject);
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.RemovePresetAssignment(assignableObject);
            }
        }

        #endregion

        public void AddGlobalPreset(Preset preset)
        {
            // Non-global presets are ignored, so only a global preset can be attached this way.
            if (preset.IsGlobal)
            {
                Preset = preset;
            }
        }

        private void OrphanPreset()
        {
            Preset = null;
        }

        private void OrphanDoubleTapPreset()
        {
            AllowDoubleTap = false;
            DoubleTapPreset = null;
        }

        public void RemoveGlobalPreset()
        {
            // Clears the main preset only if it is global. A local main preset stays in place.
            if (Preset.IsGlobal)
            {
                Preset = null;
            }
        }

        public void RemoveGlobalDoubleTapPreset()
        {
            // The && stops before DoubleTapPreset is read whenever double-tap is off.
            if ((AllowDoubleTap.Value == true) && DoubleTapPreset.IsGlobal)
            {
                DoubleTapPreset = null;
            }
        }

        #region Event Handlers
        /// <summary>
        /// Detaches this model's handlers from the main preset and, when double-tap is on, from the
        /// double-tap preset. RestoreEventHandlers reattaches them, and the two are paired around
        /// bulk edits such as cloning.
        /// </summary>
        protected override void RemoveEventHandlers()
        {
            Preset.BelridorListChanged -= new BelridorListChangedEventHandler(preset_BelridorListChanged);
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged -= new BelridorListChangedEventHandler(doubleTapPreset_BelridorListChanged);
            }
        }

        /// <summary>
        /// Each call adds one more subscription. Calling it without a prior removal makes the
        /// handler run twice for every list change.
        /// </summary>
        protected override void RestoreEventHandlers()
        {
            Preset.BelridorListChanged += new BelridorListChangedEventHandler(preset_BelridorListChanged);
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged += new BelridorListChangedEventHandler(doubleTapPreset_BelridorListChanged);
            }
        }
        #endregion

        #endregion

        #region Load State
        internal override void LoadState(ProgrammingModel programmingModel)
        {
            // Reverse LED logic is copied first, because the list of valid LED logic types depends
            // on it.
            UseReverseLedLogic = programmingModel.UseReverseLedLogic;
            List<LedLogicType> validLedLogicTypeList =
            ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(ObjectType, UseReverseLedLogic);
            // The source's LED logic is kept only if it is valid for this type and the source type
            // offered more than one valid choice. Otherwise the first valid entry for this type is
            // used, so a source with a single valid logic type always yields
            // validLedLogicTypeList[0].
            if ((ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(programmingModel.ObjectType, programmingModel.UseReverseLedLogic).Count == 1) ||
                !validLedLogicTypeList.Contains(programmingModel.LedLogic))
                {
                    LedLogic = validLedLogicTypeList[0];
                }
            else
            {
                LedLogic = programmingModel.LedLogic;
            }
            Notes = programmingModel.Notes;
            // Each source type contributes the fields it has. A type not listed here transfers
            // only LED logic, reverse LED logic and notes.
            switch (programmingModel.ObjectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    SingleActionProgrammingModel singleActionProgrammingModel = (SingleActionProgrammingModel)programmingModel;
                    // The allow flags are copied before the presets, so the DoubleTapPreset and
                    // HoldPreset setters find double-tap and hold already enabled and do not
                    // throw.
                    AllowDoubleTap = singleActionProgrammingModel.AllowDoubleTap;
                    AllowHold = singleActionProgrammingModel.AllowHold;
                    HeldButtonAction = singleActionProgrammingModel.HeldButtonAction;
                    StopQedShadesIfMoving = singleActionProgrammingModel.StopQedShadesIfMoving;
                    Preset = singleActionProgrammingModel.Preset;
                    if (singleActionProgrammingModel.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = singleActionProgrammingModel.DoubleTapPreset;
                    }

                    if (singleActionProgrammingModel.AllowHold.Value)
                    {
                        HoldPreset = singleActionProgrammingModel.HoldPreset;
                        // A null hold time on the source becomes 0.
                        HoldTime = singleActionProgrammingModel.HoldTime != null ? singleActionProgrammingModel.HoldTime :
                                    (byte)0;
                    }

                    break;

                case ObjectType.DualActionProgrammingModel:
                    DualActionProgrammingModel dualActionProgrammingModel = (DualActionProgrammingModel)programmingModel;
                    AllowDoubleTap = dualActionProgrammingModel.AllowDoubleTap;
                    // Dual action sources carry no held action, so the held action is reset to
                    // NO_ACTION.
                    HeldButtonAction = HeldButtonActionType.NO_ACTION;
                    // Listeners on the source's press preset assignments are removed before that
                    // press preset is taken over as this model's main preset.
                    dualActionProgrammingModel.RemoveListnersOfPressPresetAssignments();
                    Preset = dualActionProgrammingModel.PressPreset;
                    if (dualActionProgrammingModel.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = dualActionProgrammingModel.DoubleTapPreset;
                    }
                    break;

                case ObjectType.SimpleDualActionProgrammingModel:
                    SimpleDualActionProgrammingModel simpleDualActionProgrammingModel = (SimpleDualActionProgrammingModel)programmingModel;
                    AllowDoubleTap = simpleDualActionProgrammingModel.AllowDoubleTap;
                    HeldButtonAction = HeldButtonActionType.NO_ACTION;
                    Preset = simpleDualActionProgrammingModel.PressPreset;
                    if (simpleDualActionProgrammingModel.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = simpleDualActionProgrammingModel.DoubleTapPreset;
                    }
                    //Can't copy hold because it is replaced by release which cannot be copied here
                    break;

                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerProgrammingModel = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
                    // Only the preset is carried over from a single-scene raise/lower source.
                    Preset = singleSceneRaiseLowerProgrammingModel.Preset;
                    break;

                case ObjectType.AdvancedToggleProgrammingModel:
                    AdvancedToggleProgrammingModel advancedToggleProgrammingModel =
                        (AdvancedToggleProgrammingModel)programmingModel;
                    // Listeners on the source's on-preset assignments are removed before its
                    // on-level preset becomes this model's main preset.
                    advancedToggleProgrammingModel.RemoveListnersForOnPresetAssignments();
                    Preset = advancedToggleProgrammingModel.OnLevelPreset;
                    // This branch writes the field directly, so unlike the other branches no
                    // property setter runs for the held action.
                    heldButtonAction = advancedToggleProgrammingModel.HeldButtonAction;
                    StopQedShadesIfMoving = advancedToggleProgrammingModel.StopQedShadesIfMoving;
                    AllowDoubleTap = advancedToggleProgrammingModel.AllowDoubleTap;
                    AllowHold = advancedToggleProgrammingModel.AllowHold;
                    if (advancedToggleProgrammingModel.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = advancedToggleProgrammingModel.DoubleTapPreset;
                    }
                    if (advancedToggleProgrammingModel.AllowHold == true)
                    {
                        HoldPreset = advancedToggleProgrammingModel.HoldPreset;
                        HoldTime = advancedToggleProgrammingModel.HoldTime != null ? advancedToggleProgrammingModel.HoldTime :
                                    (byte)0;
                    }
                    break;
            }
            // The held action is recalculated once, after whichever branch ran.
            RecalculateHeldButtonAction();
        }
        #endregion
        
        #region Button Action
        internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
        {
            // The list is built in a fixed order. Press is added when the main preset has
            // programming, then MultiTap and Hold when those presets are enabled and
            // programmed.
            List<ButtonActionTypes> buttonActionsNeeded = new List<ButtonActionTypes>();

            if (DoesProgrammingExist(Preset))
            {
                buttonActionsNeeded.Add(ButtonActionTypes.Press);
            }

            if ((AllowDoubleTap.Value) && (DoesProgrammingExist(DoubleTapPreset)))
            {
                buttonActionsNeeded.Add(ButtonActionTypes.MultiTap);
            }

            if ((AllowHold.Value) && (DoesProgrammingExist(HoldPreset)))
            {
                buttonActionsNeeded.Add(ButtonActionTypes.Hold);
            }

            // HOLD adds Hold. SAVE removes Press if present and adds Hold and OFF_PUSH, so
            // a programmed main preset with SAVE gives [Hold, OFF_PUSH].
            switch (HeldButtonAction)
            {
                case (HeldButtonActionType.Hold):
                    buttonActionsNeeded.Add(ButtonActionTypes.Hold);
                    break;
                case (HeldButtonActionType.SAVE):
                    buttonActionsNeeded.Remove(ButtonActionTypes.Press);
                    buttonActionsNeeded.Add(ButtonActionTypes.Hold);
                    buttonActionsNeeded.Add(ButtonActionTypes.OFF_PUSH);
                    break;
            }

            
            // For product types matched by this configuration check, an empty result becomes a
            // single Press, so the button always has at least one action on those products.
            if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && buttonActionsNeeded.Count == 0)
                buttonActionsNeeded.Add(ButtonActionTypes.Press);

            return buttonActionsNeeded.AsReadOnly();
        }
        #endregion
    
        #region Preset Reference Count
        internal override int GetPresetReferenceCount(Preset preset)
        {
            // Counts how many slots refer to the preset by ID: the main slot, plus the double-tap
            // slot when double-tap is on. The hold preset is not counted, so the result is 0, 1 or
            // 2.
            int referenceCount = 0;
            if (Preset.Id == preset.Id)
            {
                referenceCount++;
            }

            if ((AllowDoubleTap == true) && (DoubleTapPreset.Id == preset.Id))
            {
                referenceCount++;
            }
            return referenceCount;
        }
        #endregion

        #region IsCloneOf Explicit Operator

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ToggleProgrammingModel cloneProgrammingModel = null;
            // The clone is created by the new parent itself, which must be a keypad button,
            // conditional state or sensor connection. Any other parent type throws
            // NotImplementedException.
            switch (parent.ObjectType)
            {
                case ObjectType.Button:
                    KeypadButton keypadButton = (KeypadButton)parent;
                    keypadButton.CreateProgrammingModel(ObjectType.ToggleProgrammingModel);
                    // The keypad button creates the model, and the clone is then read back from
                    // the button's programming model container.
                    cloneProgrammingModel = (ToggleProgrammingModel)keypadButton.ProgrammingModelContainer.ProgrammingModel;
                    break;
                case ObjectType.ConditionalState:
                    cloneProgrammingModel = (ToggleProgrammingModel)((ConditionalState)parent).CreateProgrammingModel(ObjectType.ToggleProgrammingModel);
                    break;
                case ObjectType.SensorConnection:
                    cloneProgrammingModel = (ToggleProgrammingModel)((ContactClosureInputSensorConnection)parent).CreateProgrammingModel(ObjectType.ToggleProgrammingModel);
                    break;
                default:
                    throw new System.NotImplementedException("Cannot create clone " +
                                " for "
                                + this.GetType().ToString()
                                + "parent" + parent.GetType().ToString() + ".");
            }
            // Common properties, including HeldButtonAction via CopySingleChildPropertyInternal,
            // are copied before any presets.
            CopySingleChildProperty(cloneProgrammingModel);
            // Handlers on the clone's presets are removed first, so copying assignments into one
            // preset does not trigger the handlers that copy them into the other.
            cloneProgrammingModel.RemoveEventHandlers();
            // The double-tap and hold presets are cloned only where the target permits them and
            // the clone's own flag is on. A null flag counts as off.
            if (CanCloneDoubleTap(cloneProgrammingModel))
            {
                if (cloneProgrammingModel.AllowDoubleTap != null)
                {
                    if (cloneProgrammingModel.AllowDoubleTap.Value == true)
                    {
                        ClonePreset(DoubleTapPreset, cloneProgrammingModel, cloneProgrammingModel.DoubleTapPresetContainer);
                    }
                }
            }
            if (CanCloneHoldPreset(cloneProgrammingModel))
            {
                if (cloneProgrammingModel.AllowHold != null)
                {
                    if (cloneProgrammingModel.AllowHold.Value == true)
                    {
                        ClonePreset(HoldPreset, cloneProgrammingModel, cloneProgrammingModel.HoldPresetContainer);
                    }
                }
            }

            // The main preset is cloned last. The source and clone pair is then recorded in the
            // clipboard cache.
            ClonePreset(Preset, cloneProgrammingModel, cloneProgrammingModel.PresetContainer);
            ClipboardContext.Instance.Cache.Add(this, cloneProgrammingModel);
            return cloneProgrammingModel;
        }

        protected override bool CanCloneDoubleTap(ProgrammingModel copiedProgrammingModel)
        {
            // The double-tap preset can be cloned only when the target model reports double-tap as
            // applicable.
            return copiedProgrammingModel.IsDoubleTapApplicable();
        }

        protected override bool CanCloneHoldPreset(ProgrammingModel copiedProgrammingModel)
        {
            // The hold preset can be cloned only when the target has no sensor connection among
            // its ancestors.
            return copiedProgrammingModel.GetAncestorObject(ObjectType.SensorConnection) == null;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (base.IsCloneOfInternal(cloneDomainObject))
            {
                ToggleProgrammingModel clonedProgrammingModel = (ToggleProgrammingModel)cloneDomainObject;
                // Beyond the base comparison, a clone must match the hold time and held action and
                // have cloned main, hold and double-tap presets.
                if (HoldTime == clonedProgrammingModel.HoldTime &&
                    HeldButtonAction == clonedProgrammingModel.HeldButtonAction &&
                    Preset.IsCloneOf(clonedProgrammingModel.Preset) &&
                    IsHoldPresetClonned(clonedProgrammingModel) &&
                    IsDoubleTapPresetClonned(clonedProgrammingModel)
                    )
                    return true;
            }
            return false;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ToggleProgrammingModel targetProgrammingModel = (ToggleProgrammingModel)target;
            base.CopySingleChildPropertyInternal(targetProgrammingModel);
            // Adds HeldButtonAction to the properties the base class copies.
            targetProgrammingModel.HeldButtonAction = this.HeldButtonAction;
        }

        private bool IsHoldPresetClonned(ToggleProgrammingModel clonedProgrammingModel)
        {
            // Returns true without comparing when the hold preset could not have been cloned into
            // the target. Otherwise two null hold presets count as cloned, and a null AllowHold on
            // this model counts as not cloned.
            if (CanCloneHoldPreset(clonedProgrammingModel))
            {
                if (AllowHold != null)
                {
                    return
                        ((HoldPreset == null && clonedProgrammingModel.HoldPreset == null)
                        || (HoldPreset.IsCloneOf(clonedProgrammingModel.HoldPreset)));
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsDoubleTapPresetClonned(ToggleProgrammingModel clonedProgrammingModel)
        {
            // Follows the same rule for the double-tap preset. It returns true when double-tap
            // does not apply to the target, and false when AllowDoubleTap is null.
            if (CanCloneDoubleTap(clonedProgrammingModel))
            {
                if (AllowDoubleTap != null)
                {
                    return
                        ((DoubleTapPreset == null && clonedProgrammingModel.DoubleTapPreset == null)
                        || (DoubleTapPreset.IsCloneOf(clonedProgrammingModel.DoubleTapPreset)));
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private void InitializeDoubleTapPreset()
        {
            // Does nothing without a main preset.
            if (this.Preset == null)
            {
                return;
            }
            ReadOnlyCollection<PresetAssignment> preseteAssignmentDefaultMappers = this.Preset.GetChildPresetAssignments();
            // Also does nothing when the double-tap preset already has as many assignments as the
            // main preset. Only the counts are compared, not which objects are assigned.
            if (this.DoubleTapPreset.GetChildPresetAssignments().Count == preseteAssignmentDefaultMappers.Count)
            {
                return;
            }
            if (preseteAssignmentDefaultMappers.Count > 0)
            {
                // The double-tap handler is detached while filling, so the new assignments are not
                // copied back into the main preset. It is reattached afterwards.
                this.DoubleTapPreset.BelridorListChanged -= new BelridorListChangedEventHandler(doubleTapPreset_BelridorListChanged);
                AssignmentCommandType defaultCommandType = AssignmentCommandType.Unknown;
                foreach (PresetAssignment presetAssignment in preseteAssignmentDefaultMappers)
                {
                    // Only objects missing from the double-tap preset for the same command group
                    // are added, each with that group's default command type. If the main preset
                    // has A and B and the double-tap preset has A, only B is added.
                    if (!this.DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                    {
                        defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
                        DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, defaultCommandType);
                    }
                }
                this.DoubleTapPreset.BelridorListChanged += new BelridorListChangedEventHandler(doubleTapPreset_BelridorListChanged);
            }
        }

        void preset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // Forwards main-preset list changes to the dependent-preset update, passing the
            // affected item as a PresetAssignment, or null if it is not one.
            UpdateDependentPresetsOnPressPresetProgrammingChange(e.ObjectAffected as PresetAssignment, e.ItemIndex, e.ChangeType);

        }

        internal override void UpdateDependentPresetsOnPressPresetProgrammingChange(PresetAssignment presetAssignment, int itemIndex, BelridorListChangedType changeType)
        {
            // Changes are ignored while double-tap is off, when there is no double-tap preset, or
            // when the affected item is not a PresetAssignment.
            if (AllowDoubleTap == false || DoubleTapPreset == null || presetAssignment == null)
            {
                return;
            }
            AssignmentCommandType  defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
            // The double-tap handler is detached for the duration, so these edits do not echo back
            // into the main preset. It is reattached at the end.
            this.DoubleTapPreset.BelridorListChanged -= new BelridorListChangedEventHandler(doubleTapPreset_BelridorListChanged);
            // When double-tap is supported, additions, deletions and moves are copied at the same
            // index. Otherwise only additions and moves of missing objects are copied, and
            // deletions in the main preset leave the double-tap preset unchanged.
            if (TorlanorConfiguration.Instance.ProductType.IsDoubleTapSupported())
            {
                switch (changeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        DoubleTapPreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, defaultCommandType);
                        break;
                    case BelridorListChangedType.ItemDeleted:
                        DoubleTapPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                        break;
                    case BelridorListChangedType.ItemMoved:
                        DoubleTapPreset.MovePresetAssignment(itemIndex, presetAssignment);
                        break;
                }
            }
            else
            {
                switch (changeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        if (!DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                        {
                            DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, defaultCommandType);
                        }
                        break;
                    case BelridorListChangedType.ItemMoved:
                        if (!DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                        {
                            DoubleTapPreset.MovePresetAssignment(presetAssignment);
                        }
                        break;
                }
            }

            this.DoubleTapPreset.BelridorListChanged += new BelridorListChangedEventHandler(doubleTapPreset_BelridorListChanged);
        }

        void doubleTapPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // Works in the reverse direction, applying double-tap preset changes to the main
            // preset. It does nothing while double-tap is off or when there is no main preset.
            if (AllowDoubleTap == false || this.Preset == null)
            {
                return;
            }
            PresetAssignment presetAssignment = e.ObjectAffected as PresetAssignment;
            if (presetAssignment == null)
            {
                return;
            }
            AssignmentCommandType defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
            // The main preset's handler is detached while it is edited, so the change does not
            // come back into the double-tap preset.
            this.Preset.BelridorListChanged -= new BelridorListChangedEventHandler(preset_BelridorListChanged);
            if (TorlanorConfiguration.Instance.ProductType.IsDoubleTapSupported())
            {
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        this.Preset.AddNewPresetAssignment(e.ItemIndex, presetAssignment.AssignableObject, defaultCommandType);
                        break;
                    case BelridorListChangedType.ItemDeleted:
                        this.Preset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                        break;
                    case BelridorListChangedType.ItemMoved:
                        this.Preset.MovePresetAssignment(e.ItemIndex, presetAssignment);
                        break;
                }
            }
            else
            {
                // Without double-tap support only deletions flow back, and only when the main
                // preset holds the same object in the same command group.
                if (e.ChangeType == BelridorListChangedType.ItemDeleted &&
                    this.Preset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                {
                    this.Preset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                }
            }

            this.Preset.BelridorListChanged += new BelridorListChangedEventHandler(preset_BelridorListChanged);
        }

        #endregion
        public override bool IsProgrammed()
        {
            // The model counts as programmed when any of the three presets exists and has at least
            // one assignment. The allow flags are not consulted.
            return (((Preset != null) && (Preset.GetChildPresetAssignments().Count > 0))
                || ((DoubleTapPreset != null) && (DoubleTapPreset.GetChildPresetAssignments().Count > 0))
                || ((HoldPreset != null) && (HoldPreset.GetChildPresetAssignments().Count > 0)));
        }

        internal override HeldButtonActionType GetResultantHeldButtonAction()
        {
            HeldButtonActionType heldButtonAction = HeldButtonActionType.NO_ACTION;
                // A control station ancestor takes precedence, and the enclosure is checked only
                // when there is none. With neither ancestor, the result is NO_ACTION.
                ControlStationDevice controlStationDevice = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
                if (controlStationDevice != null)
                {
                    heldButtonAction = this.GetResultantButtonActionTypeForDevice(controlStationDevice);
                }
                else
                {
                    EnclosureDevice enclosureDevice = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                    if (enclosureDevice != null)
                    {
                        heldButtonAction = this.GetResultantButtonActionTypeForDevice(enclosureDevice);
                    }
                }
            return heldButtonAction;
        }

        private HeldButtonActionType GetResultantButtonActionTypeForDevice(DomainDeviceBase device)
        {
            HeldButtonActionType heldButtonAction = HeldButtonActionType.NO_ACTION;
            // With scene save enabled on the device, the result is SAVE if the lighting control
            // type supports it and NO_ACTION otherwise. Without scene save, the model's own held
            // action passes through unless it is NO_ACTION or SAVE.
            if (device.IsSceneSaveEnabled)
            {
                if (LightingControlTypeExtensionMethods.IsSceneSaveSupportedToLightingControlType(this.LightingControlType))
                {
                    heldButtonAction = HeldButtonActionType.SAVE;
                }
            }
            else
            {
                if (HeldButtonAction != HeldButtonActionType.NO_ACTION && HeldButtonAction != HeldButtonActionType.SAVE)
                {
                    heldButtonAction = HeldButtonAction;
                }
            }
            return heldButtonAction;
        }

        internal override byte? GetResultantHoldTime()
        {
            byte dimmingOrScenesHoldTime = 0;
            // Uses the same ancestor lookup as GetResultantHeldButtonAction. The result is 0 when
            // there is neither a control station nor an enclosure, so it never comes back null.
            ControlStationDevice controlStationDevice = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
            if (controlStationDevice != null)
            {
                dimmingOrScenesHoldTime = this.GetResultantHoldTime(controlStationDevice);
            }
            else
            {
                EnclosureDevice enclosureDevice = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                if (enclosureDevice != null)
                {
                    dimmingOrScenesHoldTime = this.GetResultantHoldTime(enclosureDevice);
                }
            }
            return dimmingOrScenesHoldTime;
        }

        private byte GetResultantHoldTime(DomainDeviceBase device)
        {
            byte dimmingOrScenesHoldTime = 0;
            // The result is 7 only when the device has scene save enabled and the control type
            // supports it. In every other case it is 0, and the model's own HoldTime is not used.
            if (device.IsSceneSaveEnabled)
            {
                if (LightingControlTypeExtensionMethods.IsSceneSaveSupportedToLightingControlType(this.LightingControlType))
                {
                    dimmingOrScenesHoldTime = (byte)7;
                }
            }
            return dimmingOrScenesHoldTime;
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The parent ID is wrapped in a lazy reference whose fetch function matches the stored
            // parent type.
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.SensorConnection:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
                    break;
                case ObjectType.Button:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
                    break;
                case ObjectType.TimeClockEvent:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClockEvent.Fetch));
                    break;
                case ObjectType.PartitionWall:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PartitionWall.Fetch));
                    break;
                case ObjectType.ConditionalState:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ConditionalState.Fetch));
                    break;
                default:
                    // Events are turned back on before throwing, because InitializeFromDatabase
                    // calls this while events are suppressed.
                    SuppressEvent = false;
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_PARENT_TYPE, parentObjectType, ObjectType);
            }
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template IDs are set first, then this model's own through the base
            // class.
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Method to set properties in the writer. This method is only used to write the properties onto the writer.
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            writer.Write(XmlStringManager.ID, this.Id);
            // A deleted model writes only its ID, the delete-descendants flag and NeedsTransfer.
            if (IsDeleted)
            {
                writer.Write(XmlStringManager.DELETE_DESCENDANTS, this.deletePresets);
            }
            else
            {
                writer.Write(XmlStringManager.WHERE_USED_ID, this.GetWhereUsedId());
                // Template IDs are refreshed from the parent just before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write(TemplateIDStringManager.TEMPLATE_ID, this.TemplateID);
                writer.Write(TemplateIDStringManager.TEMPLATE_USED_ID, this.TemplateUsedID);
                writer.Write(TemplateIDStringManager.TEMPLATE_REFERENCE_ID, this.TemplateReferenceID);
                writer.Write(TemplateIDStringManager.TEMPLATE_INSTANCE_NUMBER, this.TemplateInstanceNumber);
                writer.Write(XmlStringManager.OBJECT_TYPE, (ushort)ObjectType.ToggleProgrammingModel);
                writer.Write(XmlStringManager.PARENT_ID, this.BelridorParent.Id);
                writer.Write(XmlStringManager.PARENT_TYPE, (ushort)this.BelridorParent.ObjectType);
                writer.Write(XmlStringManager.DESIGN_REVISION, (ushort)CurrentDesignRevision.Revision);
                writer.Write(XmlStringManager.DATABASE_REVISION, this.DatabaseRevision);
                writer.Write(XmlStringManager.SORT_ORDER, this.SortOrder);
                writer.Write(XmlStringManager.NAME, this.Name);
                writer.Write(XmlStringManager.LED_LOGIC, (byte)this.LedLogic);
                writer.Write(XmlStringManager.USE_REVERSE_LED_LOGIC, this.UseReverseLedLogic);
                writer.Write(XmlStringManager.NOTES, this.Notes);
                writer.Write(XmlStringManager.LIGHTING_CONTROL_TYPE_PROCESSOR, ((byte)this.lightingControlType));

                AdvancedConditionalProgrammingModel.WriteNullProperties(writer);

                // Reads .Value on AllowDoubleTap, so the flag must be non-null when the model is
                // written.
                writer.Write(XmlStringManager.ALLOW_DOUBLE_TAP, this.AllowDoubleTap.Value);
                writer.Write(XmlStringManager.HELD_BUTTON_ACTION, (byte)(this.HeldButtonAction));
                // A null HoldTime is written as an explicit null byte rather than being left out.
                if (HoldTime != null)
                {
                    writer.Write(XmlStringManager.HOLD_TIME, this.HoldTime);
                }
                else
                {
                    writer.Write(XmlStringManager.HOLD_TIME, (Byte?)null);
                }
                writer.Write(XmlStringManager.STOP_QED_SHADES_IF_MOVING, this.StopQedShadesIfMoving.Value);
                writer.Write(XmlStringManager.DIRECTION, (Byte?)null); //Toggle does not use this property
                // Each preset slot writes its ID or an explicit null, then the value from
                // Preset.GetIdForTransfer. That value is requested even when the preset is null.
                if (this.Preset != null)
                {
                    writer.Write(XmlStringManager.PRESET_ID, this.Preset.Id);
                }
                else
                {
                    writer.Write(XmlStringManager.PRESET_ID, (int?)null);
                }
                writer.Write(XmlStringManager.PRESET_ID_FOR_PROCESSOR, Preset.GetIdForTransfer(this.Preset));
                // Press, release, on and off preset slots are always written as null for this
                // model.
                writer.Write(XmlStringManager.PRESS_PRESET_ID, (int?)null);
                writer.Write(XmlStringManager.RELEASE_PRESET_ID, (int?)null);
                writer.Write(XmlStringManager.ON_PRESET_ID, (int?)null);
                writer.Write(XmlStringManager.OFF_PRESET_ID, (int?)null);
                if (this.DoubleTapPreset != null)
                {
                    writer.Write(XmlStringManager.DOUBLE_TAP_PRESET_ID, this.DoubleTapPreset.Id);
                }
                else
                {
                    writer.Write(XmlStringManager.DOUBLE_TAP_PRESET_ID, (int?)null);
                }
                writer.Write(XmlStringManager.DOUBLE_TAP_PRESET_ID_FOR_PROCESSOR, Preset.GetIdForTransfer(this.DoubleTapPreset));

                if (this.HoldPreset != null)
                {
                    writer.Write(XmlStringManager.HOLD_PRESET_ID, this.HoldPreset.Id);
                }
                else
                {
                    writer.Write(XmlStringManager.HOLD_PRESET_ID, (int?)null);
                }
                writer.Write(XmlStringManager.HOLD_PRESET_ID_FOR_PROCESSOR, Preset.GetIdForTransfer(this.HoldPreset));
                writer.Write(XmlStringManager.CAN_NOT_BE_RAISE_LOWERED, this.CanNotBeRaiseLowered());
                writer.Write(XmlStringManager.LIGHTING_CONTROL_TYPE, ((byte)this.lightingControlType));
                writer.Write(XmlStringManager.VARIABLE_ID, (uint?)null);
                
                base.WriteCommonProperties(writer);
            }
            // NeedsTransfer is written for both deleted and live models, after the branch-specific
            // fields.
            writer.Write(XmlStringManager.NEEDS_TRANSFER, this.NeedsTransfer);
        }
    }
}

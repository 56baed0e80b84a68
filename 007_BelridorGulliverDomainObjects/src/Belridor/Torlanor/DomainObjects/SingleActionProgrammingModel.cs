/*
 * Models one button or trigger action that recalls a main preset, plus an optional double-tap
 * preset and an optional hold preset. Each preset lives in its own lazily created PresetContainer.
 * Loading from the database, property writes routed through SetPropertyInternal, and LoadState
 * from other programming model types all fill these containers, and the AllowDoubleTap and
 * AllowHold flags decide which containers hold a live preset. While double tap is on, list-change
 * handlers on the main and double-tap presets copy assignments between the two. Each handler
 * detaches the opposite handler during its edit so the copy does not bounce back. Cloning, clone
 * comparison, button-action and held-action derivation, and XML writing for the database and
 * processor all read these same three presets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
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
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines programming criteria for actions that can be performed on a controlled load.
    /// </summary>
    public class SingleActionProgrammingModel : ProgrammingModel
    {      
        /// <summary>
        /// Backing field for PresetContainer. It stays null until the property getter first runs,
        /// and that first run also subscribes presetContainer_PropertyChanged.
        /// </summary>
        private PresetContainer presetContainer;
        /// <summary>
        /// Backing field for DoubleTapPresetContainer, created on first read of that property.
        /// </summary>
        private PresetContainer doubleTapPresetContainer;
        /// <summary>
        /// Backing field for HoldPresetContainer, created on first read of that property.
        /// </summary>
        private PresetContainer holdPresetContainer;
        /// <summary>
        /// Control types accepted by IsControlTypeCompatibleWithProgrammingModel when
        /// LightingControlType is ShadeButton. For any other lighting control type, every control
        /// type is accepted.
        /// </summary>
        private static readonly Infrastructure.DomainObjectFramework.ControlType[] ShadeToggle_AllowedControlTypes = new Infrastructure.DomainObjectFramework.ControlType[3] { Infrastructure.DomainObjectFramework.ControlType.Open, Infrastructure.DomainObjectFramework.ControlType.Close, Infrastructure.DomainObjectFramework.ControlType.Stop };

        /// <summary>
        /// Sets only ObjectType. Unlike the other two constructors, it passes no name or parent to
        /// the base constructor.
        /// </summary>
        internal SingleActionProgrammingModel()
        {
            ObjectType = ObjectType.SingleActionProgrammingModel;
        }

        /// <summary>
        /// Uses the fixed name "SAPM". Create falls back to this constructor when the given name is
        /// null or empty.
        /// </summary>
        private SingleActionProgrammingModel(ProjectDomainObjectBase belridorParent)
            : this("SAPM", belridorParent)
        {
        }

        private SingleActionProgrammingModel(string name, ProjectDomainObjectBase belridorParent)
            : base(name, belridorParent, ObjectType.SingleActionProgrammingModel)
        {
        }

        #region Public Methods

        /// <summary>
        /// Returns an assignable object representing the preset associated with this programming model. A stub object is returned if this programming model is unassigned. 
        /// </summary>
        public PresetContainer PresetContainer
        {
            // The container and its display name are chosen once, on first access. Later changes
            // to the ancestors do not rename an existing container.
            get
            {
                // Ancestors are tested in a fixed order: a contact closure connection, then a
                // keypad button reporting IsVingCardButton, then an occupancy group. If none of
                // these is found, the generic localized on/off name is used.
                if (presetContainer == null)
                {
                    ContactClosureInputSensorConnection contactClosureInputSensorConnection = (ContactClosureInputSensorConnection)this.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);
                    KeypadButton parentKeypadButton = this.GetAncestorObject(ObjectType.Button) as KeypadButton;
                    if (contactClosureInputSensorConnection != null)
                    {
                        // A contact closure connection supplies its own default preset name
                        // through GetDefaultPresetName.
                        presetContainer = new PresetContainer(this, contactClosureInputSensorConnection.GetDefaultPresetName(), preset_BelridorListChanged, "Preset");

                    }
                    else if (parentKeypadButton != null && parentKeypadButton.IsVingCardButton)
                    {
                        // Buttons reporting IsVingCardButton always get the fixed container name
                        // "Close".
                        presetContainer = new PresetContainer(this, "Close", preset_BelridorListChanged, "Preset");
                    }
                    else if (GetAncestorObject(ObjectType.OccupancyGroup) != null)
                    {
                        // Occupancy group programming takes its name from VisualIdManager rather
                        // than from BelridorI18NReader.
                        presetContainer = new PresetContainer(this, VisualIdManager.GetManager().GetString(I18NStringKey.IDS_ON_OFF_IMPROMPTU_PRESET_NAME), preset_BelridorListChanged, "Preset");

                    }
                    else
                    {
                        // Fallback name for every other parent, read with a null culture.
                        presetContainer = new PresetContainer(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_PROGRAM_MODEL_ON_OFF, (CultureInfo)null), preset_BelridorListChanged, "Preset");
                    }

                    // The handler is attached only here, at creation. From then on, replacing the
                    // main preset runs presetContainer_PropertyChanged. RemoveEventHandlers and
                    // RestoreEventHandlers detach and reattach this same handler through the
                    // field.
                    presetContainer.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.presetContainer_PropertyChanged);
                }
                return presetContainer;
            }
        }

        /// <summary>
        /// Gets preset of the current presetContainer.
        /// </summary>
        public Preset Preset
        {
            // Reading Preset always creates the container first, so the getter never fails on a
            // missing container. The preset inside it can still be null.
            get { return PresetContainer.Preset; }
            internal set
            {
                // This setter raises no change itself. Change notification and dirty marking come
                // from presetContainer_PropertyChanged when the container reports a "Preset"
                // property change.
                PresetContainer.Preset = value;
            }
        }

        /// <summary>
        /// Returns an assignable object representing the double tap preset,default pico preset associated with this programming model. A stub object is returned if this programming model is unassigned. 
        /// </summary>
        public PresetContainer DoubleTapPresetContainer
        {
            get
            {
                if (doubleTapPresetContainer == null)
                {
                    // Passes doubleTapPreset_BelridorListChanged so edits made directly to the
                    // double-tap preset can be copied back into the main preset. Unlike the main
                    // container, no PropertyChanged handler is attached here.
                    doubleTapPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.IDS_PROGRAM_MODEL_DOUBLEtAP_PRESENT, (CultureInfo)null), doubleTapPreset_BelridorListChanged, "DoubleTapPreset");
                }
                return doubleTapPresetContainer;
            }
        }

        /// <summary>
        /// Gets double tap preset of the current double tap presetContainer.
        /// </summary>
        public Preset DoubleTapPreset
        {
            get { return DoubleTapPresetContainer.Preset; }
            internal set
            {
                // Assignment is rejected only when AllowDoubleTap is explicitly false. A null
                // AllowDoubleTap lets the assignment through. The check also runs when the value
                // being assigned is null.
                bool? markIncomplete = AllowDoubleTap;
                if (markIncomplete.GetValueOrDefault() == false && markIncomplete.HasValue)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.IDS_PROGRAM_MODEL_PRESET_NULL);
                }

                // Skips the container write when the same preset object is already held.
                if (DoubleTapPresetContainer.Preset != value)
                {
                    DoubleTapPresetContainer.Preset = value;
                }
            }
        }

        /// <summary>
        /// Returns an assignable object representing the hold preset,default pico preset associated with this programming model. A stub object is returned if this programming model is unassigned. 
        /// </summary>
        public PresetContainer HoldPresetContainer
        {
            get
            {
                if (holdPresetContainer == null)
                {
                    // No list-changed handler is passed, so edits to the hold preset are never
                    // copied to the main or double-tap preset.
                    holdPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.IDS_PROGRAMMODEL_HOLD_PRESENT, (CultureInfo)null), null, "HoldPreset");
                }
                return holdPresetContainer;
            }
        }

        /// <summary>
        /// Gets hold preset of the current hold presetContainer.
        /// </summary>
        public Preset HoldPreset
        {
            get { return HoldPresetContainer.Preset; }
            internal set
            {
                // Only a non-null preset is rejected while AllowHold is explicitly false. Null
                // passes this check so the hold slot can still be cleared after hold is turned
                // off.
                if (value != null)
                {
                    bool? flag = AllowHold;
                    bool flg = false;

                    if (flag.GetValueOrDefault() == flg && flag.HasValue)
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.IDS_PROGRAM_MODEL_PRESET_NULL);
                    }
                }

                if (HoldPresetContainer.Preset != value)
                {
                    // Assigning null while AllowHold is false clears the container and returns
                    // early. In that case no HoldPreset change is raised and the object is not
                    // marked dirty.
                    if (value == null)
                    {
                        bool? flag = AllowHold;
                        bool flg = false;

                        if (flag.GetValueOrDefault() == flg && flag.HasValue)
                        {
                            HoldPresetContainer.Clear();
                            return;
                        }
                    }
                    // Unlike the Preset and DoubleTapPreset setters, this setter raises the change
                    // and marks the object dirty itself. It does so only when the stored preset
                    // actually changes.
                    HoldPresetContainer.Preset = value;
                    RaisePropertyChangeAndMarkDirty("HoldPreset");
                }
            }
        }

        /// <summary>
        /// Returns the presets of the SingleActionProgrammingModel.
        /// </summary>
        protected override List<Preset> ChildPresets
        {
            get
            {
                // Rebuilt into the inherited childPresets field on every read, so the list always
                // reflects the current Allow flags.
                childPresets = new List<Preset>();

                // Presets are added in the order main, double tap, hold, and ChildPresetContainers
                // walks them in this order. Only the main preset is null-checked. The double-tap
                // and hold presets are added whenever their flags are true.
                if (Preset != null)
                {
                    childPresets.Add(Preset);
                }
                // Reads AllowDoubleTap.Value, so this getter requires a non-null AllowDoubleTap.
                if (AllowDoubleTap.Value)             
                {
                    childPresets.Add(DoubleTapPreset);
                }
                // A null AllowHold is treated the same as false, and the hold preset is left out.
                if (AllowHold != null)
                {
                    if ((bool)AllowHold)
                    {
                        childPresets.Add(HoldPreset);
                    }
                }

                return childPresets;
            }
        }

        /// <summary>
        /// Returns a list of preset containers contained by this programming model. 
        /// </summary>
        /// <returns>A list of preset containers contained by this programming model. </returns>
        public override List<PresetContainer> ChildPresetContainers
        {
            get
            {
                // The inherited list is cleared and refilled, so every call returns the same list
                // instance. Any caller still holding an earlier result sees the new contents.
                childPresetContainers.Clear();

                foreach (Preset childpreset in ChildPresets)
                {
                    // Each preset is matched to its container by reference, testing main, then
                    // double tap, then hold. If two slots hold the same preset object, each
                    // occurrence adds the first matching container. For example, one global preset
                    // in both the main and double-tap slots adds PresetContainer twice.
                    if (childpreset == Preset)
                    {
                        childPresetContainers.Add(PresetContainer);
                    }
                    else if (childpreset == DoubleTapPreset)
                    {
                        childPresetContainers.Add(DoubleTapPresetContainer);
                    }
                    else if (childpreset == HoldPreset)
                    {
                        childPresetContainers.Add(HoldPresetContainer);
                    }
                }

                return childPresetContainers;
            }
        }

        /// <summary>
        /// Gets IsHeldButtonActionAllowed
        /// </summary>
        public override bool IsHeldButtonActionAllowed
        {
            get
            {
                // Starts as allowed and turns false at the first restriction that matches. The
                // checks run top to bottom, and later checks are skipped once an earlier one
                // matches.
                bool ctrlButtonAllowed = true;
                KeypadButton kButton = this.GetAncestorObject(ObjectType.Button) as KeypadButton;
                // Programming inside a timeclock schedule never allows a held button action.
                if (GetAncestorObject(ObjectType.TimeclockSchedule) != null)
                {
                    ctrlButtonAllowed = false;
                }
                else if (GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) != null || GetAncestorObject(ObjectType.IntegrationCommandArgument) != null)
                {
                    // Contact closure inputs and integration command arguments are not physical
                    // presses, so they are excluded as well.
                    ctrlButtonAllowed = false;
                }
                else if (kButton != null && (kButton.IsIRButton == true || kButton.IsVingCardButton == true))
                {
                    // Keypad buttons reporting IsIRButton or IsVingCardButton are excluded.
                    ctrlButtonAllowed = false;
                }
                else if (IsProgrammedToRFPICO())
                {
                    // Programming for which IsProgrammedToRFPICO returns true is excluded.
                    ctrlButtonAllowed = false;
                }
                else if (IsKeySwitch())
                {
                    // Programming for which IsKeySwitch returns true is excluded.
                    ctrlButtonAllowed = false;
                }
                else
                {
                    // Reached only when no earlier rule matched. A control station whose model id
                    // is a dynamic keypad, or which is a homeowner keypad, also blocks held
                    // actions.
                    ControlStationDevice parentCSD = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                    if(parentCSD!=null && (ControlStationDevice.IsDynamicKeypad(parentCSD.ModelInfo.Id) || parentCSD.IsHomeownerKeypad))
                    {
                        ctrlButtonAllowed = false;
                    }
                }
                return ctrlButtonAllowed;
            }
        }

        #endregion

        #region Static Type Creators

        /// <summary>
        /// Creates a SingleActionProgrammingModel.  This function creates a follower programming model.
        /// </summary>
        /// <param name="belridorParent">Object type of programmming `model's parent object.</param>
        /// <returns> A reference to the created object.</returns>
        internal static SingleActionProgrammingModel Create(ProjectDomainObjectBase belridorParent)
        {
            // Always uses the default "SAPM" name.
            return new SingleActionProgrammingModel(belridorParent);
        }

        /// <summary>
        /// Creates a SingleActionProgrammingModel with the specified name.  This function creates a follower programming model.
        /// </summary>
        /// <param name="name">Name of the programming model.</param>
        /// <param name="belridorParent">Object type of programmming `model's parent object.</param>
        /// <returns> A reference to the created object.</returns>
        internal static SingleActionProgrammingModel Create(String name, ProjectDomainObjectBase belridorParent)
        {
            // A null or empty name falls back to the default "SAPM" name instead of storing an
            // empty one.
            if (String.IsNullOrEmpty(name))
            {
                return new SingleActionProgrammingModel(belridorParent);
            }
            else
            {
                return new SingleActionProgrammingModel(name, belridorParent);
            }
        }

        #endregion


        #region internal Methods
        /// <summary>
        /// Method that is called when the object is initialized. This method must be overridden by derived classes to perform any processing after the object is initialized.
        /// </summary>
        internal override void OnInitialized()
        {
            // The main slot gets a fresh local preset before base initialization runs, so base
            // processing already sees a non-null Preset. Double-tap and hold presets are created
            // only when their Allow flags turn true.
            PresetContainer.CreateNewLocalPreset();
            base.OnInitialized();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes this domainobject by reading the database, if id has a value greater than 0.
        /// </summary>
        /// <param name="reader">Database reader to read information from.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Every field below is filled while SuppressEvent is true. SuppressEvent is reset to
            // false just before MarkOld at the end.
            SuppressEvent = true;
            id = reader.GetNotNullUInt32("ProgrammingModelID");
            // Read as a non-null value and handed to SetWhereUsed, rather than stored directly.
            uint whereUsedNotNull = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedNotNull);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // LED logic and held button action are stored as raw bytes and cast to their enum
            // types.
            ledLogic = (LedLogicType)reader.GetByte("LedLogic");
            useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
            notes = reader.GetNotNullString("Notes");            

            // When the HoldTime column is null, holdTime keeps its current value.
            if (reader.GetNullableByte("HoldTime") != null)
            {
                holdTime = reader.GetByte("HoldTime");
            }

            allowDoubleTap = reader.GetBool("AllowDoubleTap");
            heldButtonAction = (HeldButtonActionType)reader.GetByte("HeldButtonAction");
            stopQedShadesIfMoving = reader.GetBool("StopQedShadesIfMoving");
            needsTransfer = reader.GetBool("NeedsTransfer");

            // When the ControlType column is null, lightingControlType keeps its current value.
            if (reader.GetNullableByte("ControlType") != null)
            {
                lightingControlType = (LightingControlType)reader.GetByte("ControlType");
            }

            // The parent is attached through a lazy reference built by SetParent. SetParent throws
            // for any parent type it does not list.
            SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
            // The object is added to the cache before its presets are fetched.
            Cache.GetCache().Add(this);

            // Each preset is fetched only when its id column is non-null. Even without a fetched
            // preset, the getter call here still creates the container.
            if (reader.GetUInt32("PresetID") != null)
            {
                PresetContainer.FetchPreset(reader.GetUInt32("PresetID").Value);
            }

            if (reader.GetUInt32("DoubleTapPresetID") != null)
            {
                DoubleTapPresetContainer.FetchPreset(reader.GetUInt32("DoubleTapPresetID").Value);
            }

            if (reader.GetUInt32("HoldPresetId") != null)
            {
                HoldPresetContainer.FetchPreset(reader.GetUInt32("HoldPresetId").Value);
            }

            // allowHold has no column of its own here. It is derived from whether a hold preset
            // was loaded, whereas allowDoubleTap is read straight from its column.
            if (HoldPreset != null)
            {
                allowHold = true;
            }
            else
            {
                allowHold = false;
            }

            SuppressEvent = false;
            // MarkOld runs only after SuppressEvent is back to false.
            MarkOld();

            xid = reader.GetString("Xid");
            // A row with no stored Xid gets a new one generated once loading is complete.
            if (xid == null)
            {
                generateXID(true);
            }
        }

        /// <summary>
        /// Sets default values to few properties based on preferences.
        /// </summary>
        internal override void InitializeDefaultValuesFromPreference()
        {
            // Flags and hold time are reset first. The early return below therefore still leaves
            // double tap and hold off and a hold time of 0.
            allowDoubleTap = false;
            allowHold = false;
            holdTime = 0;

            // Programming under time clock events, domains and integration command arguments skips
            // every preference-based default, including the base class ones.
            if (BelridorParent is TimeClockEvent || BelridorParent is Domain || BelridorParent is IntegrationCommandArgument)
            {
                return;
            }
            base.InitializeDefaultValuesFromPreference();

            // Fetched up front but applied only at the end, and only if IsHeldButtonActionAllowed.
            PreferenceDomainObjectBase preferenceDomainObjectHeldButtonAction = GetProjectPreference(PreferenceInfoType.HELD_BUTTON_ACTION);

            // Hold time is copied from existing programming models when that helper returns true.
            // Otherwise the project DEFAULT_HOLD_TIME preference is used and then adjusted by
            // SetHoldTimeForHWIKeypadFromExistingProgrammingModel. If neither applies, hold time
            // stays at 0.
            if (!SetHoldTimeForVariableProgrammingFromExistingProgrammingModels())
            {
                PreferenceDomainObjectBase preferenceDomainObjectTimeReference = GetProjectPreference(PreferenceInfoType.Programming_HoldTime);
                if (preferenceDomainObjectTimeReference != null)
                {
                    // Convert.ToByte throws when the preference value does not fit in a byte.
                    holdTime = Convert.ToByte(preferenceDomainObjectTimeReference.PreferenceValue);
                    SetHoldTimeForHWIKeypadFromExistingProgrammingModel();
                }
            }
            // LED logic is taken from the programming model type's preference and left unchanged
            // when none exists.
            IntializeLedLogicFromPreference();
            // When held actions are not allowed or there is no preference, heldButtonAction keeps
            // whatever base initialization set.
            if (IsHeldButtonActionAllowed && preferenceDomainObjectHeldButtonAction != null)
            {
                heldButtonAction = (HeldButtonActionType)(preferenceDomainObjectHeldButtonAction.PreferenceValue);
            }
        }

        /// <summary>
        /// This method must be overridden by derived classes to delete descendants.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // The main and double-tap containers are always cleared. The hold container is cleared
            // only when AllowHold is true.
            PresetContainer.Clear();
            DoubleTapPresetContainer.Clear();

            if (AllowHold == true)
            {
                HoldPresetContainer.Clear();
            }

            // Turning AllowDoubleTap off after the clears brings the flag in line with the emptied
            // double-tap container.
            AllowDoubleTap = false;
        }

        #endregion

        #region Public Methods

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules pre-validate the raw value before any change. Each case returns the
            // property's previous value.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object valueToReturn;
            switch (propertyName)
            {
                // The flag and hold-time cases go through the On...Change helpers. Enabling a flag
                // creates (and for double tap, seeds) the preset, disabling clears it, and each
                // change raises and marks dirty.
                case "AllowDoubleTap":
                    valueToReturn = this.AllowDoubleTap;
                    // Unboxing with (bool) throws InvalidCastException for a value that is not a
                    // bool, and NullReferenceException for null.
                    this.OnAllowDoubleTapChange((bool)propertyValue);
                    break;
                case "AllowHold":
                    valueToReturn = this.AllowHold;
                    this.OnAllowHoldChange((bool)propertyValue);
                    break;
                case "HoldTime":
                    valueToReturn = this.HoldTime;
                    // Unboxing with (byte) requires the boxed value to be exactly a byte. A boxed
                    // int throws here.
                    this.OnHoldTimeChange((byte)propertyValue);
                    break;
                case "Preset":
                    valueToReturn = this.Preset;
                    this.Preset = (Preset)propertyValue;
                    break;
                case "DoubleTapPreset":
                    valueToReturn = this.DoubleTapPreset;
                     // Goes through the DoubleTapPreset setter, which throws if AllowDoubleTap is
                     // explicitly false.
                     this.DoubleTapPreset = (Preset)propertyValue;
                    break;
                case "LightingControlType":
                    // The base setter's return value is treated as the old lighting control type.
                    // It is passed on so LED logic is reloaded from preference only when the type
                    // actually changes to non-dimming.
                    valueToReturn = base.SetPropertyInternal(propertyName, propertyValue);
                    OnLightingControlTypChangeUpdateLedLogic((LightingControlType)valueToReturn);
                    break;
                default:
                    valueToReturn = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return valueToReturn;

        }

        public override void CompileProcessorsToTransferTo()
        {
            // Manually programmed control stations and enclosures map this object to its own id
            // only, and the parent's processor list is never consulted.
            ControlStationDevice controlStation = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

            if (controlStation != null && controlStation.IsManuallyProgrammed)
            {
                ObjectToProcessorMap.Add(this.Id);
                return;
            }

            EnclosureDevice enclosureDevice = this.GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;

            if (enclosureDevice != null && enclosureDevice.IsManuallyProgrammed)
            {
                ObjectToProcessorMap.Add(this.Id);
                return;
            }

            // Otherwise the parent's processor list and master processor are used when both are
            // present. An empty list or a missing master falls back to the id-only mapping below.
            ReadOnlyCollection<uint> processorsToTransfertoIds = ((ProjectDomainObjectBase)this.BelridorParent).ProcessorsToTransferToIds;
            uint? masterProcessorId = ((ProjectDomainObjectBase)this.BelridorParent).MasterProcessorId;

            if (processorsToTransfertoIds.Count > 0 && masterProcessorId != null)
            {
                ObjectToProcessorMap.Add(this, processorsToTransfertoIds, masterProcessorId);
                return;
            }

            ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Only the main and double-tap presets can be reached by type. Any other
        /// PresetMockObjectType yields null.
        /// </summary>
        internal Preset GetChildPresetForPresetType(PresetMockObjectType presetType)
        {
            Preset preset = null;
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    preset = this.Preset;
                    break;
                case PresetMockObjectType.DoubleTap:
                    preset = this.DoubleTapPreset;
                    break;
            }
            return preset;
        }

        /// <summary>
        /// The OnPreset case replaces the main preset with a new local one. The DoubleTap case
        /// creates nothing directly: it sets AllowDoubleTap to true and returns whatever
        /// DoubleTapPreset then holds.
        /// </summary>
        internal Preset AddNewLocalPresetForPresetType(PresetMockObjectType presetType)
        {
            Preset preset = null;
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    PresetContainer.CreateNewLocalPreset();
                    preset = this.Preset;
                    break;
                case PresetMockObjectType.DoubleTap:
                    this.AllowDoubleTap = true;
                    preset = this.DoubleTapPreset;
                    break;
            }

            return preset;
        }

        /// <summary>
        /// Presets that are not global are ignored, and the current main preset stays.
        /// </summary>
        public void AddGlobalPreset(Preset preset)
        {
            if (preset.IsGlobal)
            {
                Preset = preset;
            }
        }

        internal override void OrphanAllPresets()
        {
        }

        /// <summary>
        /// Gets the assignable objects that are assigned to the preset
        /// assignments.
        /// </summary>
        /// <returns>List of assignable Objects</returns>
        public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
        {
            // Reports only the main preset's assignable objects. The double-tap and hold presets
            // are not consulted.
            return Preset.GetListOfAssignableObjects();
        }

        internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            // Adds a plain assignment first, then applies the template values to it through
            // UpdatePresetAssignmentsForTemplateValues.
            Preset.AddNewPresetAssignment(assignableObject);
            UpdatePresetAssignmentsForTemplateValues(assignableObject, templateProgrammingModelInfo);
        }

        internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            // Nothing happens when the object has no assignment in the main preset. The cast below
            // requires a TemplateSingleActionProgrammingModelInfo.
            PresetAssignment presetAssignmentUpdate = Preset.GetPresetAssignment(assignableObject);
            if (presetAssignmentUpdate != null)
            {
                presetAssignmentUpdate.UpdatePresetAssignmentsForTemplateValues(((TemplateSingleActionProgrammingModelInfo)templateProgrammingModelInfo).TemplatePresetInfo.TemplatePresetAssignmentInfos);
            }
        }
        internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
        {
            // Removes the assignment from the main preset only. The double-tap preset changes only
            // if preset_BelridorListChanged copies the removal.
            Preset.RemovePresetAssignment(assignableObject);
        }

        #region Method required for Bulk set Processor property of Programming Model

        public override bool IsControlTypeCompatibleWithProgrammingModel(Infrastructure.DomainObjectFramework.ControlType controlType)
        {
            // Example: a ShadeButton model accepts Open, Close and Stop and rejects any other
            // control type. Every other lighting control type accepts all control types.
            return LightingControlType!=LightingControlType.ShadeButton ||ShadeToggle_AllowedControlTypes.Contains(controlType);
        }

        private bool IsHoldPresetClonned(SingleActionProgrammingModel clonedProgrammingModel)
        {
            // If the hold preset cannot be cloned to the target, the comparison counts as
            // matching. Otherwise AllowHold must be non-null, and either both hold presets are
            // null or this one reports IsCloneOf the target's.
            if (CanCloneHoldPreset(clonedProgrammingModel))
            {
                return (AllowHold != null
                    && ((HoldPreset == null && clonedProgrammingModel.HoldPreset == null) || HoldPreset.IsCloneOf(clonedProgrammingModel.HoldPreset))
                    );
            }
            return true;
        }

        private bool IsDoubleTapPresetClonned(SingleActionProgrammingModel clonedProgrammingModel)
        {
            // Same rule as the hold comparison, applied to the double-tap preset and
            // AllowDoubleTap.
            if (CanCloneDoubleTap(clonedProgrammingModel))
            {
                return (AllowDoubleTap != null
                 && ((DoubleTapPreset == null && clonedProgrammingModel.DoubleTapPreset == null) || DoubleTapPreset.IsCloneOf(clonedProgrammingModel.DoubleTapPreset))
                 );
            }
            return true;

        }

        private bool IsHeldButtonActionCloned(SingleActionProgrammingModel clonedProgrammingModel)
        {
            // Counts as matching when the target cannot clone a held action; otherwise the two
            // actions must be equal.
            return !clonedProgrammingModel.CanCloneHeldButtonAction() || HeldButtonAction == clonedProgrammingModel.HeldButtonAction;
        }

        #endregion

        #region Private Methods

        private void OrphanPreset()
        {
            Preset = null;
        }

        private void OrphanDoubleTapPreset()
        {
            this.AllowDoubleTap = false;
            DoubleTapPreset = null;
        }

        public void RemoveGlobalPreset()
        {
            // Clears the main slot only when it holds a global preset. A local preset is kept.
            if (Preset.IsGlobal)
            {
                Preset = null;
            }
        }

        public void RemoveGlobalDoubleTapPreset()
        {
            // Clears only when double tap is on and the double-tap preset is global.
            // AllowDoubleTap must be non-null because .Value is read.
            if (AllowDoubleTap.Value && DoubleTapPreset.IsGlobal)
            {
                DoubleTapPreset = null;
            }
        }

        /// <summary>
        /// Removes event handlers.
        /// </summary>
        protected override void RemoveEventHandlers()
        {
            // Detaches the handlers that RestoreEventHandlers attaches. The double-tap handler is
            // detached only while double tap is on.
            if (Preset != null)
            {
                Preset.BelridorListChanged -= preset_BelridorListChanged;
            }
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
            }
            // Uses the field directly, so the main container must already have been created
            // through the PresetContainer getter.
            presetContainer.PropertyChanged -= presetContainer_PropertyChanged;
        }

        /// <summary>
        /// Add event handlers.
        /// </summary>
        protected override void RestoreEventHandlers()
        {
            // Shared main presets do not get the mirroring handler reattached. The double-tap
            // handler is reattached whenever double tap is on.
            if (!Preset.IsShared)
            {
                Preset.BelridorListChanged += preset_BelridorListChanged;
            }

            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }
            presetContainer.PropertyChanged += presetContainer_PropertyChanged;
        }

        internal override bool CanNotBeRaiseLowered()
        {
            // True only when the main preset's first assignment targets a ModeSequence. A null
            // main preset or one with no assignments gives false.
            return Preset==null? false:(Preset.ObservablePresetAssignments.Count > 0 && Preset.ObservablePresetAssignments[0].AssignableObject is ModeSequence);
        }

        internal override int GetPresetReferenceCount(Preset preset)
        {
            // Counts the enabled slots whose preset has the given Id. For example, with hold
            // allowed and both the main and hold slots holding preset 12, the result is 2. The
            // double-tap slot counts only when AllowDoubleTap is true.
            int retVal = 0;
            if (Preset.Id == preset.Id)
            {
                retVal++;
            }
            if (AllowHold != null)
            {
                if ((bool)AllowHold)
                {

                    if (HoldPreset.Id == preset.Id)
                    {
                        retVal++;
                    }
                }
            }

            if (AllowDoubleTap == true)
            {
                if (DoubleTapPreset.Id == preset.Id)
                {
                    retVal++;
                }
            }

            return retVal;
        }

        internal override void LoadState(ProgrammingModel programmingModel)
        {
            // Reverse LED logic is copied first because the list of valid LED logic types depends
            // on it.
            UseReverseLedLogic = programmingModel.UseReverseLedLogic;


            List<LedLogicType> ledLogicTypes = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(this.ObjectType, UseReverseLedLogic);
            List<LedLogicType> listOfLedTypeOfCopiedModel = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(programmingModel.ObjectType, programmingModel.UseReverseLedLogic);
            // The project preference wins when present; otherwise the source model's LED logic is
            // used. That candidate is applied only if it is valid for this type and there is more
            // than one valid choice; otherwise the first valid type is taken. Example: valid {A,
            // B} with candidate B gives B, while valid {A} gives A whatever the candidate is.
            LedLogicType preferenceType = LedLogicType.None;
            PreferenceDomainObjectBase preference = ProgrammingModelFactory.GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel);
            if (preference != null)
            {
                preferenceType = (LedLogicType)preference.PreferenceValue;
            }
            else
            {
                preferenceType = programmingModel.LedLogic;
            }

            if (ledLogicTypes.Count == 1 || !ledLogicTypes.Contains(preferenceType))
            {
                LedLogic = ledLogicTypes[0];
            }
            else
            {
                LedLogic = preferenceType;
            }

            Notes = programmingModel.Notes;

            // Source types not listed below copy only reverse LED logic, LED logic and notes
            // before RecalculateHeldButtonAction runs.
            switch (programmingModel.ObjectType)
            {
                case ObjectType.ToggleProgrammingModel:
                    ToggleProgrammingModel toggleProgrammingModel = (ToggleProgrammingModel)programmingModel;
                    // Flags are set before their presets because the DoubleTapPreset and
                    // HoldPreset setters reject a non-null preset while the matching flag is
                    // explicitly false.
                    AllowDoubleTap = toggleProgrammingModel.AllowDoubleTap;
                    AllowHold = toggleProgrammingModel.AllowHold;
                    HeldButtonAction = toggleProgrammingModel.HeldButtonAction;
                    StopQedShadesIfMoving = toggleProgrammingModel.StopQedShadesIfMoving;
                    Preset = toggleProgrammingModel.Preset;

                    if (toggleProgrammingModel.AllowDoubleTap.GetValueOrDefault())
                    {
                        DoubleTapPreset = toggleProgrammingModel.DoubleTapPreset;
                    }

                    // The source's AllowHold must be non-null here because .Value is read.
                    if (toggleProgrammingModel.AllowHold.Value)
                    {
                        HoldPreset = toggleProgrammingModel.HoldPreset;
                        // A null source hold time becomes 0.
                        HoldTime = toggleProgrammingModel.HoldTime != null ? toggleProgrammingModel.HoldTime : (byte)0;
                    }
                    break;

                case ObjectType.DualActionProgrammingModel:
                    DualActionProgrammingModel dualActionProgrammingModel = (DualActionProgrammingModel)programmingModel;
                    AllowDoubleTap = dualActionProgrammingModel.AllowDoubleTap;
                    // Dual-action sources carry no held action, so it is reset to None and hold is
                    // left as it was.
                    HeldButtonAction = HeldButtonActionType.None;
                    // Listeners on the source's press preset assignments are removed before its
                    // press preset becomes this model's main preset.
                    dualActionProgrammingModel.RemoveListnersOfPressPresetAssignments();
                    Preset = dualActionProgrammingModel.PressPreset;

                    if (dualActionProgrammingModel.AllowDoubleTap.GetValueOrDefault())
                    {
                        DoubleTapPreset = dualActionProgrammingModel.DoubleTapPreset;
                    }
                    break;
                case ObjectType.SimpleDualActionProgrammingModel:
                    SimpleDualActionProgrammingModel simpleDualActionProgrammingModel = (SimpleDualActionProgrammingModel)programmingModel;
                    AllowDoubleTap = simpleDualActionProgrammingModel.AllowDoubleTap;
                    HeldButtonAction = HeldButtonActionType.None;
                    Preset = simpleDualActionProgrammingModel.PressPreset;

                    if (simpleDualActionProgrammingModel.AllowDoubleTap.GetValueOrDefault())
                    {
                        DoubleTapPreset = simpleDualActionProgrammingModel.DoubleTapPreset;
                    }
                    break;
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerProgrammingModel = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
                    // Only the preset is taken from a single-scene raise/lower source. Flags, held
                    // action and hold time stay unchanged.
                    Preset = singleSceneRaiseLowerProgrammingModel.Preset;
                    break;
                case ObjectType.AdvancedToggleConfiguration:
                    AdvancedToggleProgrammingModel advancedToggleConfiguration = (AdvancedToggleProgrammingModel)programmingModel;
                    // Listeners on the source's on-level preset assignments are removed before
                    // that preset becomes this model's main preset.
                    advancedToggleConfiguration.RemoveListnersForOnPresetAssignments();
                    AllowDoubleTap = advancedToggleConfiguration.AllowDoubleTap;
                    AllowHold = advancedToggleConfiguration.AllowHold;
                    // Writes the heldButtonAction field directly instead of going through the
                    // HeldButtonAction property used by the toggle case.
                    heldButtonAction = advancedToggleConfiguration.HeldButtonAction;
                    Preset = advancedToggleConfiguration.OnLevelPreset;
                    StopQedShadesIfMoving = advancedToggleConfiguration.StopQedShadesIfMoving;

                    if ((bool)advancedToggleConfiguration.AllowDoubleTap)
                    {
                        DoubleTapPreset = advancedToggleConfiguration.DoubleTapPreset;
                    }

                    if (advancedToggleConfiguration.AllowHold.Value)
                    {
                        HoldPreset = advancedToggleConfiguration.HoldPreset;
                        HoldTime = (advancedToggleConfiguration.HoldTime != null ? advancedToggleConfiguration.HoldTime : (byte)0);
                    }
                    break;
            }
            // Runs for every source type, after all copied values are in place.
            RecalculateHeldButtonAction();
        }

        /// <summary>
        /// Returns the list of ButtonAction based on Presets
        /// </summary>
        /// <returns>List of Type ButtonActionTypes</returns>
        internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
        {
            // Builds the list from what is actually programmed. Example: a programmed main preset
            // gives [QED]. Adding a hold preset with assignments turns it into [Hold, HeldQED],
            // and with HeldButtonAction None nothing further changes.
            List<ButtonActionTypes> buttonActionPrint = new List<ButtonActionTypes>();
            if (DoesProgrammingExist(Preset))
            {
                buttonActionPrint.Add(ButtonActionTypes.QED);
            }

            // The double-tap entry needs double tap on and programming in the double-tap preset.
            if ((bool)this.AllowDoubleTap && DoesProgrammingExist(DoubleTapPreset))
            {
               buttonActionPrint.Add(ButtonActionTypes.DoubleQED);
            }

            // When hold is on and the hold preset has assignments, any QED entry is rewritten as
            // Hold and HeldQED is appended.
            if ((bool)this.AllowHold && (DoesProgrammingExist(HoldPreset) && HoldPreset != null && HoldPreset.GetChildPresetAssignments().Count > 0))
            {
                if (buttonActionPrint.Contains(ButtonActionTypes.QED))
                {
                    buttonActionPrint.Remove(ButtonActionTypes.QED);
                    buttonActionPrint.Add(ButtonActionTypes.Hold);
                }
                buttonActionPrint.Add(ButtonActionTypes.HeldQED);
            }

            // A held action of Hold repeats the hold rewrite. SceneCapture always drops a QED
            // entry and appends both HeldQED and Hold. Other actions add nothing.
            switch (HeldButtonAction)
            {
                case HeldButtonActionType.Hold:
                    if (buttonActionPrint.Contains(ButtonActionTypes.QED))
                    {
                        buttonActionPrint.Remove(ButtonActionTypes.QED);
                        buttonActionPrint.Add(ButtonActionTypes.Hold);
                    }
                    buttonActionPrint.Add(ButtonActionTypes.HeldQED);
                    break;
                case HeldButtonActionType.SceneCapture:
                    buttonActionPrint.Remove(ButtonActionTypes.QED);
                    buttonActionPrint.Add(ButtonActionTypes.HeldQED);
                    buttonActionPrint.Add(ButtonActionTypes.Hold);
                    break;
            }

            // For product types reporting IsQuantumResiOrRadioRa3, an empty result is replaced by
            // a single QED entry.
            if (TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && buttonActionPrint.Count == 0)
            {
                buttonActionPrint.Add(ButtonActionTypes.QED);
            }

            return buttonActionPrint.AsReadOnly();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// When overridden in a derived class, it creates a clone of this programming models object hierarchy.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Each supported parent builds a new SingleActionProgrammingModel through its own
            // CreateProgrammingModel. The result is then read back from the parent, or taken from
            // the call's return value.
            SingleActionProgrammingModel copyOfProgrammingModel = null;

            switch (parent.ObjectType)
            {
                case ObjectType.Button:
                    {
                        KeypadButton keypadButton = (KeypadButton)parent;
                        keypadButton.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                        copyOfProgrammingModel = (SingleActionProgrammingModel)keypadButton.ProgrammingModelContainer.ProgrammingModel;
                    }
                    break;
                case ObjectType.ConditionalState:
                    {
                        copyOfProgrammingModel = (SingleActionProgrammingModel)((ConditionalState)parent).CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                    }
                    break;

                case ObjectType.TimeClockEvent:
                    {
                        TimeClockEvent timeClockEvent = (TimeClockEvent)parent;
                        timeClockEvent.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                        copyOfProgrammingModel = (SingleActionProgrammingModel)timeClockEvent.ProgrammingModel;
                    }
                    break;

                case ObjectType.ContactClosureInputSensorConnection:
                    {
                        copyOfProgrammingModel = (SingleActionProgrammingModel)((ContactClosureInputSensorConnection)parent).CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                    }
                    break;

                case ObjectType.IntegrationCommandArgument:
                    {
                        copyOfProgrammingModel = (SingleActionProgrammingModel)((IntegrationCommandArgument)parent).CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                    }
                    break;
                default:
                    // Parent types not listed here, such as OccupancyGroup, are rejected.
                    throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // Single-child properties, including the held action when allowed, are copied first.
            // The copy's handlers are then detached so cloning its presets does not trigger the
            // mirroring between main and double-tap presets.
            CopySingleChildProperty(copyOfProgrammingModel);
            copyOfProgrammingModel.RemoveEventHandlers();

            // Double-tap and hold presets are cloned only when the target can take them and the
            // copy's flag is true.
            if (CanCloneDoubleTap(copyOfProgrammingModel))
            {
                if (copyOfProgrammingModel.AllowDoubleTap != null)
                {
                    if ((bool)copyOfProgrammingModel.AllowDoubleTap)
                    {
                        ClonePreset(DoubleTapPreset, copyOfProgrammingModel, copyOfProgrammingModel.DoubleTapPresetContainer);
                    }
                }
            }

            if (CanCloneHoldPreset(copyOfProgrammingModel))
            {
                if (copyOfProgrammingModel.AllowHold != null)
                {
                    if ((bool)copyOfProgrammingModel.AllowHold)
                    {
                        ClonePreset(HoldPreset, copyOfProgrammingModel, copyOfProgrammingModel.HoldPresetContainer);
                    }
                }
            }

            // The main preset is always cloned, after the optional ones.
            ClonePreset(Preset, copyOfProgrammingModel, copyOfProgrammingModel.PresetContainer);

            ((IDictionary<object, object>)ClipboardContext.Instance.Cache).Add(this, copyOfProgrammingModel);
            // The pairing of source and copy was recorded in ClipboardContext's cache just before
            // this return.
            return copyOfProgrammingModel;
        }

        /// <summary>
        /// Returns true if the target isn not null and is of the same 
        /// type (ObjectType property) as this object. This method is 
        /// called during a clone operation to determine which children
        /// of this object are also children of the target. This method 
        /// is explicitly called by child objects of this object to 
        /// determine whether their parents have been cloned as a 
        /// precondition to determine if the child objects are clones
        /// of each other. All classes that implement this method should 
        /// execute this base method at the beginning of their present 
        /// processing.
        /// </summary>
        /// <param name="target">The object being compared to this object.</param>
        /// <returns>True if the class passes the comparison's base path.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            // Every check must pass. Hold times are compared as nullable ints, so two null hold
            // times match.
            if (base.IsCloneOfInternal(target))
            {
                SingleActionProgrammingModel clonedProgrammingModel = (SingleActionProgrammingModel)target;
                if (
                         Preset.IsCloneOf(clonedProgrammingModel.Preset)
                         && IsHoldPresetClonned(clonedProgrammingModel)
                         && IsDoubleTapPresetClonned(clonedProgrammingModel)
                         && (int?)HoldTime == (int?)clonedProgrammingModel.HoldTime
                         && IsHeldButtonActionCloned(clonedProgrammingModel)
                  )
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool ShouldPresetUsePreferenceValueForPresetAssignment(Preset childPreset)
        {
            // Only the main preset of a non-shade model uses preference values, and not inside a
            // VacationMode time clock. Double-tap and hold presets never do.
            if (PresetContainer.Preset == childPreset && this.LightingControlType != LightingControlType.ShadeButton)
            {
                TimeClock containingTimeClock = this.GetAncestorObject(ObjectType.TimeClock) as TimeClock;
               
                if (containingTimeClock == null || containingTimeClock.TimeClockType != TimeClockType.VacationMode)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            SingleActionProgrammingModel copyOfProgrammingModel = (SingleActionProgrammingModel)target;
            base.CopySingleChildPropertyInternal(copyOfProgrammingModel);
            // The held action is copied only when the target itself allows cloning it.
            if (copyOfProgrammingModel.CanCloneHeldButtonAction())
            {
                copyOfProgrammingModel.HeldButtonAction = this.HeldButtonAction;
            }
        }

        protected override bool CanCloneDoubleTap(ProgrammingModel copiedProgrammingModel)
        {
            // Decided entirely by the target's IsDoubleTapApplicable.
            return copiedProgrammingModel.IsDoubleTapApplicable();
        }

        /// <summary>
        /// Validaites whether hold preset needs tobe copied
        /// </summary>
        protected override bool CanCloneHoldPreset(ProgrammingModel copiedProgrammingModel)
        {
            bool retValue = copiedProgrammingModel.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) == null && copiedProgrammingModel.GetAncestorObject(ObjectType.IntegrationCommandArgument) == null;
            if (retValue)
            {
                // After the ancestor check, a SingleActionProgrammingModel target for which
                // IsProgrammedToRFPICO returns true cannot take a hold preset. Other model types
                // keep the ancestor result.
                SingleActionProgrammingModel singleActionProgrammingModel = copiedProgrammingModel as SingleActionProgrammingModel;
                if (singleActionProgrammingModel != null)
                {
                    retValue = (!singleActionProgrammingModel.IsProgrammedToRFPICO());
                }
            }
            return retValue;
        }
        #endregion

        public bool IsSunnataLoadControllerOffButtonProgrammingModel
        {
            get
            {
                // True when the parent keypad button reports IsSunnataLoadControllerButton and its
                // ButtonNumber equals that of the last entry in its control station device's
                // ChildButtons.
                KeypadButton parentKeypadButton = this.GetAncestorObject(ObjectType.Button) as KeypadButton;
                if (parentKeypadButton?.IsSunnataLoadControllerButton == true
                && (parentKeypadButton?.BelridorParent as ControlStationDevice)?.ChildButtons.LastOrDefault()?.ButtonNumber == parentKeypadButton?.ButtonNumber)
                {
                    return true;
                }
                return false;
            }
        }

        private void InitializeDoubleTapPreset()
        {
            // Seeds the double-tap preset with one assignment for each main-preset assignment it
            // lacks. Nothing happens when there is no main preset.
            if (Preset == null)
            {
                return;
            }
            ReadOnlyCollection<PresetAssignment> onPresetAssignments = Preset.GetChildPresetAssignments();
            // Equal assignment counts are treated as already in step, and no per-object check
            // runs. Example: two presets with 3 assignments each return here without comparing
            // their objects.
            if (DoubleTapPreset.GetChildPresetAssignments().Count == onPresetAssignments.Count)
            {
                return;
            }
            if (onPresetAssignments.Count > 0)
            {
                // The double-tap handler is detached while adding, so these additions are not
                // copied back into the main preset. It is reattached after the loop.
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
                AssignmentCommandType defaultCommandType = AssignmentCommandType.Unknown;
                foreach (PresetAssignment onPresetAssignment in onPresetAssignments)
                {
                    if (!DoubleTapPreset.ContainsAssignableObject(onPresetAssignment.AssignableObject, onPresetAssignment.AssignmentCommandGroup))
                    {
                        defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(onPresetAssignment);
                        // FanSpeed and QSShadeLevel groups get an unaffected assignment. On the
                        // load-controller off button, a default off assignment is added.
                        // Everything else gets the default command type derived from the source
                        // assignment.
                        if (onPresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.FanSpeed
                            || onPresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.QSShadeLevel)
                        {
                            DoubleTapPreset.AddNewUnaffectedPresetAssignment(onPresetAssignment.AssignableObject, onPresetAssignment.AssignmentCommandGroup);
                        }
                        else if(IsSunnataLoadControllerOffButtonProgrammingModel){
                            DoubleTapPreset.AddDefaultOffPresetAssignment(onPresetAssignment.AssignableObject, onPresetAssignment.AssignmentCommandGroup);              
                        }                                                
                        else {
                            DoubleTapPreset.AddNewPresetAssignment(onPresetAssignment.AssignableObject, defaultCommandType);
                        }
                    }
                }
                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }
        }

        private bool IsSceneSaveSupported(DomainDeviceBase device)
        {
            // Scene save applies when the lighting control type supports it. It also applies when
            // the device class passes IsDeviceClassSupportedForPICO and the type is still Unknown.
            return this.LightingControlType.IsSceneSaveSupportedToLightingControlType() || (device.DeviceClassType.IsDeviceClassSupportedForPICO() && lightingControlType == LightingControlType.Unknown);
        }

        private void IntializeLedLogicFromPreference()
        {
            // Leaves LedLogic unchanged when no preference exists.
            PreferenceDomainObjectBase preference = ProgrammingModelFactory.GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel);
            if (preference != null)
            {
                LedLogic = (LedLogicType)preference.PreferenceValue;

            }
        }

        /// <summary>
        /// Called when LightingControlType changes.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        private void OnLightingControlTypChangeUpdateLedLogic(LightingControlType oldValue)
        {
            // Only a change to NonDimmingLightingControl reloads LED logic from preference. Other
            // new types, and an unchanged type, leave it as is.
            if (oldValue != this.LightingControlType)
            {
                switch (this.LightingControlType)
                {
                    case LightingControlType.NonDimmingLightingControl:
                        IntializeLedLogicFromPreference();
                        break;

                }

            }
        }

        private void OnAllowDoubleTapChange(bool newValue)
        {
            // Does nothing when the value is unchanged, so repeated sets neither rebuild the
            // preset nor mark the object dirty.
            if (allowDoubleTap != newValue)
            {
                allowDoubleTap = newValue;

                if (allowDoubleTap.GetValueOrDefault())
                {
                    // A fresh local preset replaces any earlier one and is then seeded from the
                    // main preset's assignments.
                    DoubleTapPresetContainer.CreateNewLocalPreset();
                    InitializeDoubleTapPreset();
                }
                else
                {
                    // Turning double tap off discards the double-tap preset through the container.
                    DoubleTapPresetContainer.Clear();
                }

                RaisePropertyChangeAndMarkDirty("AllowDoubleTap");
            }
        }

        private void OnAllowHoldChange(bool newValue)
        {
            if (allowHold != newValue)
            {
                allowHold = newValue;

                // Unlike double tap, a new hold preset starts empty and is not seeded from the
                // main preset.
                if (allowHold.GetValueOrDefault())
                {
                    HoldPresetContainer.CreateNewLocalPreset();
                }
                else
                {
                    HoldPresetContainer.Clear();
                }

                RaisePropertyChangeAndMarkDirty("AllowHold");
            }
        }

        private void OnHoldTimeChange(byte newValue)
        {
            // Compared as nullable ints, so a null current hold time always differs from the new
            // byte and is replaced.
            if ((int?)holdTime != (int)newValue)
            {
                holdTime = newValue;
                RaisePropertyChangeAndMarkDirty("HoldTime");
            }
        }

        #endregion

        #region Event Handlers

        private void presetContainer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to replacement of the main preset. With double tap on, each assignment
            // of the new preset is added to the double-tap preset with its group's default command
            // type.
            if (e.PropertyName == "Preset")
            {
                if (AllowDoubleTap.GetValueOrDefault())
                {
                    // Detached so the additions below do not run
                    // doubleTapPreset_BelridorListChanged and echo back into the main preset.
                    DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
                    foreach (PresetAssignment presetAssignment in Preset.ObservablePresetAssignments)
                    {
                        AssignmentCommandType defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
                        // With IsDoubleTapSupported, an assignment is added even when the
                        // double-tap preset already has one for that object and group. Otherwise
                        // only missing ones are added.
                        if (TorlanorConfiguration.Instance.ProductType.IsDoubleTapSupported())
                        {
                            DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, defaultCommandType);
                        }
                        else if (!DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                        {
                            DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, defaultCommandType);
                        }
                    }
                    DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
                }
                // Raised whether or not double tap is on. This is the path by which assigning the
                // main preset marks the model dirty.
                RaisePropertyChangeAndMarkDirty("Preset");
            }
        }

        private void preset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // An ObjectAffected that is not a PresetAssignment becomes null, and the callee
            // ignores it.
            UpdateDependentPresetsOnPressPresetProgrammingChange(e.ObjectAffected as PresetAssignment, e.ItemIndex, e.ChangeType);
        }

        internal override void UpdateDependentPresetsOnPressPresetProgrammingChange(PresetAssignment presetAssignment, int itemIndex, BelridorListChangedType changeType)
        {
            // Returns when AllowDoubleTap is false, the double-tap preset is null, or there is no
            // assignment. A null AllowDoubleTap does not compare equal to false, so it goes on.
            if (AllowDoubleTap == false || DoubleTapPreset == null || presetAssignment == null)
            {
                return;
            }
            // Here the default command type comes from the whole assignment, whereas the other two
            // handlers use only its command group.
            AssignmentCommandType defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment);
            DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
            // With IsDoubleTapSupported, adds, removals and moves are copied at the same index.
            // Otherwise only adds and moves for objects the double-tap preset lacks are copied,
            // and removals are not.
            if (TorlanorConfiguration.Instance.ProductType.IsDoubleTapSupported())
            {
                switch (changeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        DoubleTapPreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, defaultCommandType);
                        break;
                    case BelridorListChangedType.ItemRemoved:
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
                            // FanSpeed and QSShadeLevel groups become unaffected assignments rather
                            // than default commands.
                            if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.FanSpeed 
                                || presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.QSShadeLevel)
                            {
                                DoubleTapPreset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                            }
                            else
                            {
                                DoubleTapPreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, defaultCommandType);
                            }
                        }
                        break;
                    case BelridorListChangedType.ItemMoved:
                        if (!DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                        {
                            // Moves in this branch use the overload without an index.
                            DoubleTapPreset.MovePresetAssignment(presetAssignment);
                        }
                        break;
                }
            }
            // Reattached after every path, so the handler is restored even when the change type
            // matched no case.
            DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
        }

        private void doubleTapPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // Copies edits made on the double-tap preset back into the main preset. Skipped when
            // AllowDoubleTap is false or there is no main preset.
            if (AllowDoubleTap == false || Preset == null)
            {
                return;
            }
            PresetAssignment presetAssignment = e.ObjectAffected as PresetAssignment;
            if (presetAssignment == null)
            {
                return;
            }
            AssignmentCommandType defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
            // The main handler is detached so these edits do not bounce back to the double-tap
            // preset.
            Preset.BelridorListChanged -= preset_BelridorListChanged;

            // With IsDoubleTapSupported, adds, removals and moves are copied. Otherwise only
            // removals of objects present in the main preset are copied, so additions and moves
            // stay in the double-tap preset.
            if (TorlanorConfiguration.Instance.ProductType.IsDoubleTapSupported())
            {
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        Preset.AddNewPresetAssignment(e.ItemIndex, presetAssignment.AssignableObject, defaultCommandType);
                        break;
                    case BelridorListChangedType.ItemRemoved:
                        Preset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                        break;
                    case BelridorListChangedType.ItemMoved:
                        Preset.MovePresetAssignment(e.ItemIndex, presetAssignment);
                        break;
                }
            }
            else
            {
                if (e.ChangeType == BelridorListChangedType.ItemRemoved
                        && Preset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
                {
                    Preset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                }
            }
            Preset.BelridorListChanged += preset_BelridorListChanged;

        }

        #endregion Event Handlers

        public override bool IsProgrammed()
        {
            // Any of the three presets with at least one assignment counts, regardless of the
            // Allow flags.
            if ((Preset!=null && Preset.GetChildPresetAssignments().Count > 0)
                || (DoubleTapPreset != null && DoubleTapPreset.GetChildPresetAssignments().Count > 0)
                || (HoldPreset != null && HoldPreset.GetChildPresetAssignments().Count > 0))
            {
                return true;
            }
            return false;
        }

        internal override HeldButtonActionType GetResultantHeldButtonAction()
        {
            HeldButtonActionType resultantHeldButtonAction = HeldButtonActionType.None;
            // A result derived from the keypad button wins. Otherwise the nearest control station
            // device is used, then an enclosure device; with neither, the result is None.
            HeldButtonActionType? buttonActionTypeDerivedFromKeypadButton = GetResultantButtonActionTypeForKeypadButton();
            if (buttonActionTypeDerivedFromKeypadButton != null)
            {
                resultantHeldButtonAction = (HeldButtonActionType)buttonActionTypeDerivedFromKeypadButton;
            }
            else
            {
                ControlStationDevice ownerControlStationDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

                if (ownerControlStationDevice != null)
                {
                    resultantHeldButtonAction = GetResultantButtonActionTypeForDevice(ownerControlStationDevice);
                }
                else
                {
                    EnclosureDevice ownerEnclosureDevice = this.GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                    if (ownerEnclosureDevice != null)
                    {
                        resultantHeldButtonAction = GetResultantButtonActionTypeForDevice(ownerEnclosureDevice);
                    }
                }
            }
            return resultantHeldButtonAction;
        }

        private HeldButtonActionType GetResultantButtonActionTypeForDevice(DomainDeviceBase device)
        {
            HeldButtonActionType resultantHeldButtonAction = HeldButtonActionType.None;
            // Scene save on the device overrides the model: SceneCapture if scene save is
            // supported, else None even when HeldButtonAction is set. Without scene save, the
            // model's own action is used unless it is None or SceneCapture. Example: Hold on a
            // device without scene save stays Hold.
            if (device.IsSceneSaveEnabled)
            {
                if (IsSceneSaveSupported(device))
                {
                    resultantHeldButtonAction = HeldButtonActionType.SceneCapture;
                }
            }
            else if (HeldButtonAction != HeldButtonActionType.None && HeldButtonAction != HeldButtonActionType.SceneCapture)
            {
                resultantHeldButtonAction = HeldButtonAction;
            }
            return resultantHeldButtonAction;
        }

        internal override byte? GetResultantHoldTime()
        {
            // Stays equal to HoldTime when neither a control station nor an enclosure device owns
            // this model.
            byte? holdTimerDisablePictos = HoldTime;
            ControlStationDevice ownerControlStationDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

            if (ownerControlStationDevice != null)
            {
                holdTimerDisablePictos = GetResultantHoldTime(ownerControlStationDevice);
            }
            else
            {
                EnclosureDevice ownerEnclosureDevice = this.GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                if (ownerEnclosureDevice != null)
                {
                    holdTimerDisablePictos = GetResultantHoldTime(ownerEnclosureDevice);
                }
            }
            return holdTimerDisablePictos;
        }

        private byte? GetResultantHoldTime(DomainDeviceBase device)
        {
            byte? holdTimerDisablePictos = HoldTime;
            // When scene save is enabled and supported, the result is fixed at 7. Otherwise the
            // model's own HoldTime is returned unchanged.
            if (device.IsSceneSaveEnabled && IsSceneSaveSupported(device))
            {
                holdTimerDisablePictos = 7;
            }
            return holdTimerDisablePictos;
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template ids are set before this model's own.
            this.BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();            
        }

        #region serialization

        /// <summary>
        /// Writes properties and child object XML using the Writer.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Id, NeedsTransfer and Xid are written in both cases. A deleted object adds only
            // DeleteDescendants.
            writer.Write("Id", Id);

            if (IsDeleted)
            {
                // These properties are necessary for deleting using the individual XML delete actions.
                writer.Write("DeleteDescendants", deletePresets);
            }
            else
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                
                // Template ids are refreshed from the parent right before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                UInt16 designRevisionByteForProgrammer = 1;
                // The design revision is always written as the constant 1.
                writer.Write("DesignRevision", designRevisionByteForProgrammer);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                writer.Write("LedLogic", (Byte)LedLogic);
                writer.Write("LedLogicForProcessor", GetLedLogicForProcessor());  //for feedback(hiberenatation) part
                writer.Write("UseReverseLedLogic", UseReverseLedLogic);
                writer.Write("Notes", Notes);
                writer.Write("LightingControlType_Processor", (Byte)lightingControlType);

                // Properties this model type does not use are written as nulls: here through
                // AdvancedConditionalProgrammingModel.WriteNullProperties, and below for
                // Direction, press/release and on/off preset ids and VariableId.
                AdvancedConditionalProgrammingModel.WriteNullProperties(writer);

                // Reading .Value requires AllowDoubleTap, and later StopQedShadesIfMoving, to be
                // non-null when writing.
                writer.Write("AllowDoubleTap", AllowDoubleTap.Value);
                writer.Write("HeldButtonAction", (Byte)HeldButtonAction);

                if (HoldTime != null)
                {
                    writer.Write("HoldTime", HoldTime);
                }
                else
                {
                    writer.Write("HoldTime", (byte?)null);
                }
                writer.Write("StopQedShadesIfMoving", StopQedShadesIfMoving.Value);
                writer.Write("Direction", (byte?)null);

                // Each slot writes its database id, or null when empty, followed by a separate
                // processor id from GetIdForTransfer. That call receives the slot's preset even
                // when it is null.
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
                
                if (DoubleTapPreset != null)
                {
                    writer.Write("DoubleTapPresetId", DoubleTapPreset.Id);
                }
                else
                {
                    writer.Write("DoubleTapPresetId", (int?)null);
                }
                writer.Write("DoubleTapPresetIdForProcessor", Preset.GetIdForTransfer(DoubleTapPreset));

                if (HoldPreset != null)
                {
                    writer.Write("HoldPresetId", HoldPreset.Id);
                }
                else
                {
                    writer.Write("HoldPresetId", (int?)null);
                }
                writer.Write("HoldPresetIdForProcessor", Preset.GetIdForTransfer(HoldPreset));

                // Written from the computed ModeSequence check; it is not a stored field.
                writer.Write("CanNotBeRaiseLowered", CanNotBeRaiseLowered());
                writer.Write("LightingControlType", (Byte)lightingControlType);
                writer.Write("VariableId", (int?)null);

                WriteCommonProperties(writer);
            }
            writer.Write("NeedsTransfer", NeedsTransfer);

            writer.Write("Xid", Xid);
        }

        internal byte GetLedLogicForProcessor()
        {
            // Shade buttons translate LED logic through
            // GetLedLogicTypeOfShadeToggleProgrammingModel. Every other type sends the stored
            // value.
            byte ledLogicForProcessor = (byte)LedLogic;
            if (this.LightingControlType == LightingControlType.ShadeButton)
            {
                ledLogicForProcessor = (byte)LedLogic.GetLedLogicTypeOfShadeToggleProgrammingModel();
            }
            return ledLogicForProcessor;
        }
        #endregion serialization

        #region Utility Methods

        /// <summary>
        /// Sets the parent of this programming model according to type of its parent either to unattached devices, keypad button or time clock event.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Each supported parent type gets a lazy reference whose fetch delegate loads the
            // parent by id when it is first needed.
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.OccupancyGroup:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, OccupancyGroup.Fetch));
                    break;
                case ObjectType.ContactClosureInputSensorConnection:
                    // Contact closure connections are fetched through SensorConnection.Fetch.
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
                case ObjectType.IntegrationCommandArgument:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, IntegrationCommandArgument.Fetch));
                    break;
                case ObjectType.GPDGroup:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, GPDGroup.Fetch));
                    break;
                case ObjectType.NaturalLightOptimizerStage:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, NaturalLightOptimizerStage.Fetch));
                    break;
                case ObjectType.RentableSpaceProgrammingCriteria:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, RentableSpaceProgrammingCriteria.Fetch));
                    break;
                case ObjectType.CloudCoverageBucket:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, CloudCoverageBucket.Fetch));
                    break;
                default:
                    {
                        // SuppressEvent is turned off before throwing. InitializeFromDatabase sets
                        // it to true before calling here, and it would otherwise stay on after the
                        // exception.
                        SuppressEvent = false;
                        throw new BelridorInvalidArgumentException(I18NStringKey.IDS_PROGRAM_MODEL_INVALID_PARENT_OBJECT_TYPE, parentObjectType, this.ObjectType);
                    }
            }
        }

        #endregion Protected Methods
    }
}

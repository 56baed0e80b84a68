/*
 * Defines the abstract base for every keypad button or event programming model. It holds the
 * shared settings: LED logic, double tap, hold, hold time, held-button action,
 * stop-shades-if-moving, notes and lighting control type. Every change goes through
 * SetPropertyInternal, which prevalidates with business rules, stores the field, raises change
 * notifications and cascades dependent settings. Static factory and fetch methods choose the
 * concrete subclass from an ObjectType, checking the delete manager and cache before the database.
 * Copying moves settings to a target model and converts hold times through the shared
 * HoldTimeMappings tables when source and target keypads differ.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Linq;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Acts both as a node in the project tree and as the owning side of a one-to-one association
    /// with a Preset, the preset used for LED feedback. That association is wired only through
    /// SetAssociationCallback near the end of the class.
    /// </summary>
    public abstract class ProgrammingModel : ProjectDomainObjectBase, IAssociationObject<ProgrammingModel, Preset>
    {
        #region Constructors

        /// <summary>
        /// Used by FetchProgrammingModel before InitializeFromDatabase fills the fields. It skips
        /// every step of the named constructor, so no recalculation, mapping setup, OnInitialized
        /// or double-tap preference happens for loaded models.
        /// </summary>
        protected ProgrammingModel()
        {
        }

        protected ProgrammingModel(string name, ProjectDomainObjectBase belridorParent, ObjectType objectType)
            : base(objectType, name, belridorParent)
        {
            // Runs first so holdTime and HeldButtonAction start from the subclass's resultant
            // values. Those methods are virtual, so an override runs here before the subclass
            // constructor body has executed and sees only its field initializers.
            RecalculateHeldButtonAction();

            // Fills the process-wide hold-time conversion tables. The Count checks inside make
            // every call after the first a no-op.
            PopulateHoldTimeMapping();

            // Starts the flag at false rather than null. The getter, the copy step and the clone
            // comparison all treat a non-null value as "feature present" for this model.
            stopQedShadesIfMoving = false;

            // Only the five model types listed below consult the double-tap preference; every
            // other type leaves allowDoubleTap untouched.
            bool isDoubleTapApplicable = false;
         
            //Checking for QS/HWS PMs
            switch (this.ObjectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                case ObjectType.ToggleProgrammingModel:
                case ObjectType.DualActionProgrammingModel:
                case ObjectType.AdvancedToggleProgrammingModel:
                case ObjectType.SimpleDualActionProgrammingModel:
                     {
                         //HandleAllowDoubleTap should be set at the end
                          isDoubleTapApplicable = IsDoubleTapApplicable();
                         // The applicability test runs before OnInitialized, but the preference is
                         // applied only after it, so subclasses have created their children first.
                         break;
                     }
            }            

            // Hook for subclasses to build their child objects; the base implementation is empty.
            OnInitialized();

            if (isDoubleTapApplicable == true)
            {
                //fetch the design preference value only after all child objects are populated
                PreferenceDomainObjectBase allowDoubleTapPreference = GetProjectPreference(PreferenceInfoType.Programming_Enable_DoubleTap);
                if (allowDoubleTapPreference != null)
                {                    
                    // The stored preference value is converted with Convert.ToBoolean and assigned
                    // through the AllowDoubleTap setter, so prevalidation, change notification and
                    // dirty marking all apply. When no preference exists, allowDoubleTap stays at
                    // its prior value.
                    AllowDoubleTap = Convert.ToBoolean(allowDoubleTapPreference.PreferenceValue);
                }               
            }
        }
        /// <summary>
        /// Hacky way to get lutronparent for other prog models
        /// </summary>
        public DomainObjectBase BelridorParentForProcessor => (this.BelridorParent.ObjectType == ObjectType.TimeClockEvent) ? this.GetAncestorObject(ObjectType.TimeClock) : BelridorParent;

        /// <summary>
        /// Defaults to true and can only be changed through the internal write-only DeletePresets
        /// setter; subclasses read the field.
        /// </summary>
        protected bool deletePresets = true;

        internal bool DeletePresets
        {
            set
            {
                deletePresets = value;
            }
        }

        /// <summary>
        /// Per-instance localized string reader, obtained when the object is constructed and
        /// available to subclasses.
        /// </summary>
        protected IBelridorI18NReaderInstance modelInfoStringManager = BelridorI18NReader.GetReader().GetInstance();

        protected LedLogicType ledLogic;

        /// <summary>
        /// The setter routes through SetPropertyInternal, where a real change also refreshes the
        /// parent button's LED states through UpdateLedState.
        /// </summary>
        public LedLogicType LedLogic
        {
            get
            {
                return ledLogic;
            }
            set
            {
                SetPropertyInternal("LedLogic", value);
            }
        }

        /// <summary>
        /// Wraps the lazily loaded LED preset reference. A null wrapper reads as no preset. The
        /// first non-null assignment creates the wrapper, and later assignments, including null,
        /// reuse it by setting its Value.
        /// </summary>
        private Preset LazyReferencePresetForLed
        {
            get
            {
                if (referencePresetForLed != null)
                    return referencePresetForLed.Value;

                return null;
            }
            set
            {
                if (referencePresetForLed != null)
                    referencePresetForLed.Value = value;
                else
                {
                    referencePresetForLed = new ReferenceLazyLoad<uint, ObjectType, Preset>(value);
                }
            }
        }

        /// <summary>
        /// Property name raised in change notifications when SetAssignedPreset replaces the LED
        /// preset.
        /// </summary>
        protected const string REFRENCE_PRESET_FOR_LED = "ReferencePresetForLed";

        /// <summary>
        /// Read-only here. The value changes only through the association callbacks
        /// SetAssignedPreset and LoadAssociatedPreset registered in SetAssociationCallback.
        /// </summary>
        public Preset ReferencePresetForLed
        {
            get
            {
                return this.GetAssignedPreset();
            }

        }

        /// <summary>
        /// Plain backing field; only the UseReverseLedLogic case of SetPropertyInternal writes it
        /// after construction.
        /// </summary>
        protected bool useReverseLedLogic = false;

        public bool UseReverseLedLogic
        {
            get
            {
                return useReverseLedLogic;
            }
            set
            {
                SetPropertyInternal("UseReverseLedLogic", value);
            }
        }

        protected string notes = string.Empty;

        public string Notes
        {
            get
            {
                return notes;
            }
            // Compares and marks the object dirty itself, without business-rule prevalidation. The
            // Notes case of SetPropertyInternal delegates here after its own prevalidation.
            internal set
            {
                if (notes != value)
                {
                    notes = value;
                    RaisePropertyChangeAndMarkDirty("Notes");
                }
            }
        }

        /// <summary>
        /// True only when the immediate parent is the Domain. MakeGlobal uses this to return early.
        /// </summary>
        public bool IsGlobal
        {
            get
            {
                return BelridorParent is Domain;
            }
        }

        /// <summary>
        /// Tri-state: null means double tap does not apply to this model. A value, once set, cannot
        /// be cleared through the property.
        /// </summary>
        protected bool? allowDoubleTap;

        /// <summary>
        /// Double tap is not valid on shades.
        /// </summary>
        public virtual bool? AllowDoubleTap
        {
            get
            {
                return allowDoubleTap;
            }
            // There is no AllowDoubleTap case in this class's SetPropertyInternal, so the value
            // goes to the base implementation. A null value is rejected with
            // NotImplementedException.
            set
            {
                if (value != null)
                {
                    SetPropertyInternal("AllowDoubleTap", (Convert.ToBoolean(value)));
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Same tri-state scheme as allowDoubleTap. GetResultantButtonActionTypeForKeypadButton
        /// tests it against false, so null and true behave alike there.
        /// </summary>
        protected bool? allowHold;

        /// <summary>
        /// Hold is not valid on shades.
        /// </summary>
        public virtual bool? AllowHold
        {
            get
            {
                return allowHold;
            }
            // Like AllowDoubleTap, this is handled by the base SetPropertyInternal, and null is
            // rejected with an exception.
            set
            {
                if (value != null)
                {
                    SetPropertyInternal("AllowHold", (Convert.ToBoolean(value)));
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Raw hold time. The constructor, RecalculateHeldButtonAction and the existing-programming
        /// helpers write this field directly, which bypasses prevalidation, notification and dirty
        /// marking.
        /// </summary>
        protected byte? holdTime;

        public virtual byte? HoldTime
        {
            get
            {
                return holdTime;
            }
            // Non-null values are converted to byte and handed to the base SetPropertyInternal,
            // because no HoldTime case exists in this class.
            set
            {
                if (value != null)
                {
                    SetPropertyInternal("HoldTime", (Convert.ToByte(value)));
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        protected bool? stopQedShadesIfMoving;
        /// <summary>
        /// Protected constant available to subclasses.
        /// </summary>
        protected const byte HoldTimeSceneSave = 7;
        /// <summary>
        /// Fallback used by GetHoldTimeValueToCopy when a source hold time has no entry in the HWQS
        /// mapping table.
        /// </summary>
        private const byte HoldTimeDefaultValue = 3;
        public virtual bool? StopQedShadesIfMoving
        {
            get
            {
                // Under the one configured product type tested here, a model that supports the
                // feature reports the project-wide Domain.StopQSShadesIfMoving instead of its own
                // field. A null field stays null under every product type.
                if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumTotalTint && stopQedShadesIfMoving != null)
                {
                    return Domain.StopQSShadesIfMoving;
                }
                return stopQedShadesIfMoving;
            }
            set
            {
                if (value != null)
                {
                    SetPropertyInternal("StopQedShadesIfMoving", (Convert.ToBoolean(value)));
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// True when this model is itself a simple conditional (variable) model or is nested anywhere below one.
        /// </summary>
        public bool IsVariableProgramming => ObjectType == ObjectType.SimpleConditionalProgrammingModel || GetAncestorObject(ObjectType.SimpleConditionalProgrammingModel) != null;

        protected LightingControlType lightingControlType;
        public LightingControlType LightingControlType
        {
            get
            {
                return lightingControlType;
            }

            // Goes through SetProperty. The side effects live in the LightingControlType case of
            // SetPropertyInternal: notifications, forcing stop-shades off, and recalculating the
            // held action.
            set
            {
                SetProperty("LightingControlType", value);
            }
        }

        protected HeldButtonActionType heldButtonAction;
        public HeldButtonActionType HeldButtonAction
        {
            get
            {
                return heldButtonAction;
            }
            // Also goes through SetProperty. The HeldButtonAction case of SetPropertyInternal may
            // rewrite HoldTime as part of the change.
            set
            {
                SetProperty("HeldButtonAction", value);
            }
        }
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Subclass contract. IsProgrammed covers both preset and third-party programming, which is
        /// broader than the preset-only DoesProgrammingExist check further down.
        /// </summary>
        public abstract bool IsProgrammed();

        internal abstract void LoadState(ProgrammingModel programmingModel);

        internal abstract void OrphanAllPresets();

        internal abstract ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded();

        /// <summary>
        /// Returns the assignable objects this model's presets currently act on. It works alongside
        /// the template methods below, which add, update or remove assignments for one assignable
        /// object.
        /// </summary>
        public abstract ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned();

        internal abstract void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo);

        internal abstract void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo);

        internal abstract void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject);

        #endregion

        #region Child Objects accessor
        /// <summary>
        /// Backing list for ChildPresets. The base getter overwrites it on every access.
        /// </summary>
        protected List<Preset> childPresets;

        /// <summary>
        /// The base version returns a fresh empty list on each call, so ObservablePresets,
        /// GetPresetAssignments and CloneAssociations see no presets unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual List<Preset> ChildPresets
        {
            get
            {
                childPresets = new List<Preset>();
                return childPresets;
            }
        }

        /// <summary>
        /// Created empty once per instance and returned by reference, so callers change the model's
        /// own list.
        /// </summary>
        protected List<PresetContainer> childPresetContainers = new List<PresetContainer>();

        public virtual List<PresetContainer> ChildPresetContainers
        {
            get
            {
                return childPresetContainers;
            }
        }

        public BelridorObservableReadOnlyCollection<Preset> ObservablePresets
        {
            get
            {
                // Builds a new observable wrapper on every access over the current ChildPresets,
                // tagged "PresetList" for change notification.
                return new BelridorObservableReadOnlyCollection<Preset>(ChildPresets, this, "PresetList");
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Defaults to false; subclasses that support a held-button action override it.
        /// </summary>
        public virtual bool IsHeldButtonActionAllowed
        {
            get
            {
                return false;
            }
        }

        public virtual bool MoreThanOnePresetAssignmentsExist
        {
            get
            {
                // Any() makes a single assignment that is not a dimmer local load enough for true,
                // whatever the property name suggests. Dimmer local loads never count.
                return GetPresetAssignments(presetAssignment => !presetAssignment.IsDimmerLocalLoad).Any();
            }
        }

        /// <summary>
        /// This boolean denotes if the PM supports the 'Stop shade if moving' feature.
        /// </summary>
        public bool IsStopShadeIfMovingSupported
        {
            get
            {
                // Starts at true, and the switch can only clear it. Types outside the three listed
                // always get false.
                bool isSupported = true;
                DomainObjectBase owningButton;
                switch (this.ObjectType)
                {
                    case ObjectType.SingleActionProgrammingModel:
                    case ObjectType.ToggleProgrammingModel:
                    case ObjectType.AdvancedToggleProgrammingModel:
                        {
                            // The first non-null ancestor wins, checked in this order: keypad
                            // button (dimmed, or dimmed and shade: both carry Button), integration
                            // command argument.
                            DomainObjectBase button = GetAncestorObject(ObjectType.Button) ?? GetAncestorObject(ObjectType.IntegrationCommandArgument);
                            owningButton = button;

                            // Three reasons reject the model: no owner, a shade-button control
                            // type, or a keypad-button owner that is a dimmer or slider button. An
                            // integration command argument owner is not a KeypadButton, so only
                            // the first two tests apply to it. Example: a toggle model under a
                            // dimmed keypad button that is neither, with a non-shade control type,
                            // stays true.
                            if (owningButton == null || LightingControlType == LightingControlType.ShadeButton || (owningButton as KeypadButton != null && ((KeypadButton)owningButton).IsDimmerOrGrafikTSliderButton))
                            {
                                isSupported = false;
                            }
                            break;
                        }
                    default:
                        isSupported = false;
                        break;
                }
                return isSupported;
            }
        }

        public ProgrammingModelType ProgrammingModelType
        {
            get
            {
                // Recomputed by the factory on every read; nothing is cached.
                return ProgrammingModelFactory.GetProgrammingModelType(this);
            }
        }

        #endregion

        #region Public Methods

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Delegates the whole check and repair to the association resolver, which covers this
            // model's preset association.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }
        #endregion  

        #region Protected Methods For Fetch

        /// <summary>
        /// Resolves a programming model by id in three steps. An id pending deletion under any
        /// programming-model type returns null. Otherwise the cached instance is used, and only
        /// then the database. With a supplied reader, the current row is assumed to belong to the
        /// id; without one, a dedicated query runs and only its first row is read.
        /// </summary>
        private static ProgrammingModel FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Must list the same nine types that FetchProgrammingModel and
            // CreateNewProgrammingModel handle; a type missing here is never found in the cache or
            // the deleted set.
            ObjectType[] validTypes = { ObjectType.SingleActionProgrammingModel, ObjectType.ToggleProgrammingModel, ObjectType.DualActionProgrammingModel,
                ObjectType.MasterRaiseLowerProgrammingModel, ObjectType.SingleSceneRaiseLowerProgrammingModel, ObjectType.AdvancedToggleProgrammingModel, 
                                 ObjectType.SimpleDualActionProgrammingModel, ObjectType.SimpleConditionalProgrammingModel ,ObjectType.AdvancedConditionalProgrammingModel};

            if (DeleteManager.IsContained(validTypes, id))
                return null;

            // Searches all nine types at once, because only the id is known at this point.
            var pm = (ProgrammingModel)Cache.GetCache().Get(validTypes, id);
            if (pm == null)
            {
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ProgrammingModel"))
                    {
                        dbProvider.Add("@InpProgrammingModelID", id);
                        reader = dbProvider.ExecuteReader();

                        // If no row comes back, pm stays null and is passed on to
                        // ValidateAndReturn like any other result.
                        if (reader.Read())
                            pm = FetchProgrammingModel(reader);
                    }
                }
                else
                    pm = FetchProgrammingModel(reader);
            }

            // Applied on every path, including cache hits and a null result.
            return ValidateAndReturn<ProgrammingModel>(pm);
        }

        /// <summary>
        /// Chooses the concrete class from the ObjectType byte column and builds it with the
        /// parameterless constructor, so constructor defaults and preferences are not applied. All
        /// state comes from InitializeFromDatabase, and an unrecognized type throws before any
        /// object is populated.
        /// </summary>
        private static ProgrammingModel FetchProgrammingModel(IBelridorDataReader reader)
        {
            ProgrammingModel pm;

            ObjectType objType = (ObjectType)reader.GetByte("ObjectType");
            switch (objType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    pm = new SingleActionProgrammingModel();
                    break;
                case ObjectType.ToggleProgrammingModel:
                    pm = new ToggleProgrammingModel();
                    break;
                case ObjectType.MasterRaiseLowerProgrammingModel:
                    pm = new MasterRaiseLowerProgrammingModel();
                    break;
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    pm = new SingleSceneRaiseLowerProgrammingModel();
                    break;
                case ObjectType.DualActionProgrammingModel:
                    pm = new DualActionProgrammingModel();
                    break;
                case ObjectType.SimpleDualActionProgrammingModel:
                    pm = new SimpleDualActionProgrammingModel();
                    break;
                case ObjectType.AdvancedToggleProgrammingModel:
                    pm = new AdvancedToggleProgrammingModel();
                    break;
                // The simple conditional (multiple-states) type is backed by SimpleConditionalProgrammingModel.
                case ObjectType.SimpleConditionalProgrammingModel:
                    pm = new SimpleConditionalProgrammingModel();
                    break;
                case ObjectType.AdvancedConditionalProgrammingModel:
                    pm = new AdvancedConditionalProgrammingModel();
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.OBJECT_WITH_IDENTIFIER_CAN_NOT_BE_CREATED);
            }
            pm.InitializeFromDatabase(reader);
            return pm;
        }
        #endregion

        #region Create ProgrammingModel methods
        internal static ProgrammingModel CreateNewProgrammingModel(ObjectType objectType, ProjectDomainObjectBase parent)
        {
            // Convenience overload that creates the model with an empty name.
            return CreateNewProgrammingModel("", objectType, parent);
        }

        internal static ProgrammingModel CreateNewProgrammingModel(string name, ObjectType objectType, ProjectDomainObjectBase parent)
        {
            // Each case delegates to the subclass's own Create. The simple conditional case ignores
            // name and passes null plus the single-action type as its further arguments.
            switch (objectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    return SingleActionProgrammingModel.Create(name, parent);
                case ObjectType.ToggleProgrammingModel:
                    return ToggleProgrammingModel.Create(name, parent);
                case ObjectType.MasterRaiseLowerProgrammingModel:
                    return MasterRaiseLowerProgrammingModel.Create(name, parent);
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    return SingleSceneRaiseLowerProgrammingModel.Create(name, parent);
                case ObjectType.AdvancedToggleProgrammingModel:
                    return AdvancedToggleProgrammingModel.Create(name, parent);
                case ObjectType.DualActionProgrammingModel:
                    return DualActionProgrammingModel.Create(name, parent);
                case ObjectType.SimpleDualActionProgrammingModel:
                    return SimpleDualActionProgrammingModel.Create(name, parent);
                case ObjectType.SimpleConditionalProgrammingModel:
                    return SimpleConditionalProgrammingModel.Create(parent, null, ObjectType.SingleActionProgrammingModel);
                case ObjectType.AdvancedConditionalProgrammingModel:
                    return AdvancedConditionalProgrammingModel.Create(name, parent);
            }

            // Reached only for object types the switch does not handle.
            throw new BelridorInvalidArgumentException(I18NStringKey.OBJECT_WITH_IDENTIFIER_CAN_NOT_BE_CREATED);
        }

        internal static ProgrammingModel CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the same row and passes the reader on, so a cache miss builds from
            // this row without a second query. On a cache hit, the row's data is ignored.
            var id = GetProgrammingModelIdFromReader(reader);
            var result = FetchInternal(id, reader);
            return result;
        }

        public static ProgrammingModel Fetch(uint id)
        {
            // Can return null when the id is pending deletion.
            var programmingModel = FetchInternal(id, null);
            return programmingModel;
        }

        public static uint GetProgrammingModelIdFromReader(IBelridorDataReader reader)
        {
            // Reading .Value on the nullable result throws InvalidOperationException when the
            // column holds no id.
            return reader.GetUInt32("ProgrammingModelID").Value;
        }
        #endregion

        #region Protected Methods

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule prevalidation runs before any case for every property name, including
            // those handed on to the base implementation.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "LedLogic":
                {
                    // Each handled case returns the value as it was before the call, even when
                    // nothing changed.
                    object origValue = LedLogic;
                    if (ledLogic != (LedLogicType)propertyValue)
                    {
                        ledLogic = (LedLogicType)propertyValue;
                        // The parent button's LED states are updated before the LedLogic
                        // notification is raised.
                        UpdateLedState();
                        RaisePropertyChangeAndMarkDirty("LedLogic");
                    }
                    return origValue;
                }
                case "UseReverseLedLogic":
                    {
                        object origValue = UseReverseLedLogic;
                        if (useReverseLedLogic != (bool)propertyValue)
                        {
                            useReverseLedLogic = (bool)propertyValue;
                            RaisePropertyChangeAndMarkDirty("UseReverseLedLogic");
                        }
                        return origValue;
                    }
                case "LightingControlType":
                    {
                        object origValue = this.LightingControlType;
                        if (lightingControlType != (LightingControlType)propertyValue)
                        {
                            lightingControlType = (LightingControlType)propertyValue;
                            RaisePropertyChangeAndMarkDirty("LightingControlType");
                            // IsStopShadeIfMovingSupported is computed from the lighting control
                            // type, so its notification is raised alongside.
                            RaisePropertyChangeAndMarkDirty("IsStopShadeIfMovingSupported");

                            //Block Stop Shade if moving -> TimeClock / ShadeButton
                            if (lightingControlType == LightingControlType.TimeClock || this.LightingControlType == LightingControlType.ShadeButton)
                            {
                                // Goes through the StopQedShadesIfMoving setter, so this change is
                                // prevalidated, notified and marked dirty on its own.
                                StopQedShadesIfMoving = false;
                            }
                        }

                        // Runs even when the type did not change, re-deriving the hold time and
                        // held action from the subclass's rules.
                        RecalculateHeldButtonAction();

                        return origValue;
                    }
                case "Notes":
                    {
                        object origValue = Notes;
                        // The internal setter does its own comparison, so an unchanged value
                        // raises nothing.
                        Notes = (string)propertyValue;

                        return origValue;
                    }
                case "HeldButtonAction":
                    {
                        object origValue = HeldButtonAction;

                        if (HeldButtonAction != (HeldButtonActionType)propertyValue)
                        {
                            heldButtonAction = (HeldButtonActionType)propertyValue;

                            PreferenceDomainObjectBase heldButtonActionPref = GetProjectPreference(PreferenceInfoType.AutoPressForHeldKeypadButtonsDesignPreference);
                            if (HeldButtonAction == HeldButtonActionType.AutomaticPress)
                            {
                                // Automatic press always forces a hold time of 0, through the
                                // HoldTime setter.
                                HoldTime = 0;
                            }
                            else if (heldButtonActionPref != null)
                            {
                                // Otherwise, when the project preference exists, its value becomes
                                // the hold time, and on HWI keypads it is then converted. Example:
                                // preference 1 on such a keypad looks up HWQS[1] = 2, so the hold
                                // time becomes 2. With neither case, HoldTime keeps its previous
                                // value.
                                HoldTime = Convert.ToByte(heldButtonActionPref.PreferenceValue);
                                SetHoldTimeForHWIKeypads(holdTime);
                            }

                            RaisePropertyChangeAndMarkDirty("HeldButtonAction");
                        }

                        return origValue;
                    }
                case "StopQedShadesIfMoving":
                    {
                        object origValue = StopQedShadesIfMoving;

                        // Compared against the raw field, not the getter, which may report the
                        // project-wide value instead.
                        if (stopQedShadesIfMoving != (bool)propertyValue)
                        {
                            stopQedShadesIfMoving = (bool)propertyValue;
                            RaisePropertyChangeAndMarkDirty("StopQedShadesIfMoving");
                        }

                        return origValue;
                    }
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
                    
            }
        }

        /// <summary>
        /// Applies only under a control station of the HWI keypad device type and looks
        /// holdTimeValue up in the HWQS table. Example: 0 gives 1, 1 gives 2, and any other value
        /// falls back to the local default of 3. Other stations leave HoldTime unchanged. On HWI
        /// keypads holdTimeValue must be non-null, because .Value is read.
        /// </summary>
        protected void SetHoldTimeForHWIKeypads(byte? holdTimeValue)
        {
            byte HOLD_TIME_DEFAULT_VALUE = 3;
            ControlStationDevice csd = this.GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
            if (csd != null && csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HomeworksKeypad)
            {

                if (HoldTimeMappings.GetManager().HoldTimeMappingHWQS.ContainsKey(holdTimeValue.Value))
                {
                    HOLD_TIME_DEFAULT_VALUE = Convert.ToByte(HoldTimeMappings.GetManager().HoldTimeMappingHWQS[holdTimeValue.Value], CultureInfo.CurrentUICulture);
                }

                // Assigned through the HoldTime setter, so the converted value is prevalidated and
                // notified.
                this.HoldTime = HOLD_TIME_DEFAULT_VALUE;
            }
        }

        /// <summary>
        /// Sets the Hold time to match hold time from existing programming for HWI keypad.
        /// </summary>
        protected void SetHoldTimeForHWIKeypadFromExistingProgrammingModel()
        {
            // Uses IsHWIKeypad on the model info here, a different test from the device-type
            // comparison in SetHoldTimeForHWIKeypads.
            ControlStationDevice csd = this.GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
            if (csd != null && Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsHWIKeypad(csd.ModelInfo))
            {
                byte? resultantHoldTime = GetHoldTimeFromExistingProgramming(csd);
                if (resultantHoldTime != null)
                {
                    // Adopts the hold time already used by programming on the same station,
                    // writing the field directly without notification. Only when no button has one
                    // is this model's own value converted.
                    holdTime = resultantHoldTime;
                }
                else
                {
                    SetHoldTimeForHWIKeypads(holdTime);
                }
            }
        }

        protected bool SetHoldTimeForVariableProgrammingFromExistingProgrammingModels()
        {
            // For variable programming under a keypad button, copies the hold time of the
            // first conditional state whose model has one. Returns whether a value was copied; the
            // field is left untouched otherwise.
            if (IsVariableProgramming)
            {
                KeypadButton button = this.GetAncestorObject(ObjectType.Button) as KeypadButton;
                if (button != null)
                {
                    SimpleConditionalProgrammingModel svc = button.ProgrammingModel as SimpleConditionalProgrammingModel;
                    if (svc != null)
                    {
                        ConditionalState conditionalState = svc.ObservableConditionalStates.FirstOrDefault(cs => cs.ProgrammingModel != null && cs.ProgrammingModel.HoldTime.HasValue);
                        if (conditionalState != null)
                        {
                            this.holdTime = conditionalState.ProgrammingModel.HoldTime;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private byte? GetHoldTimeFromExistingProgramming(ControlStationDevice csd)
        {
            // Walks the station's buttons in order and stops at the first hold time found.
            // Conditional models contribute the first state that has one; other models contribute
            // their own HoldTime. Returns null when no button yields a value.
            byte? resultantHoldTime = null;

            foreach (KeypadButton button in csd.ObservableButtons)
            {
                if (button.ProgrammingModel != null)
                {
                    SimpleConditionalProgrammingModel svc = button.ProgrammingModel as SimpleConditionalProgrammingModel; //must read the value, even if it's a multi-state
                    //if a button has multiple states programming, the hold time will be determined based off any/all of its button states
                    if (svc != null)
                    {
                        ConditionalState conditionalState = svc.ObservableConditionalStates.FirstOrDefault(cs => cs.ProgrammingModel != null && cs.ProgrammingModel.HoldTime.HasValue);
                        if (conditionalState != null)
                        {
                            resultantHoldTime = conditionalState.ProgrammingModel.HoldTime;
                            break;
                        }
                    }
                    else
                    {
                        if (button.ProgrammingModel.HoldTime != null)
                        {
                            resultantHoldTime = button.ProgrammingModel.HoldTime;
                            break;
                        }
                    }
                }
            }
            return resultantHoldTime;
        }

        #region Static Methods
        public static bool IsJogRaiseLower(ProgrammingModelType progModelType)
        {
            // Matches exactly the four jog raise and lower types.
            return progModelType == ProgrammingModelType.JogLowerProgrammingModel ||
                    progModelType == ProgrammingModelType.JogRaiseProgrammingModel ||
                    progModelType == ProgrammingModelType.JogToLatchLowerProgrammingModel ||
                    progModelType == ProgrammingModelType.JogToLatchRaiseProgrammingModel;
        }

        public static bool IsSingleSceneRaiseLower(ProgrammingModelType progModelType)
        {
            // Also includes all four jog types, so every model that IsJogRaiseLower accepts passes
            // this test too.
            return progModelType == ProgrammingModelType.SingleSceneRaiseProgrammingModel ||
                    progModelType == ProgrammingModelType.SingleSceneLowerProgrammingModel ||
                    progModelType == ProgrammingModelType.JogLowerProgrammingModel ||
                    progModelType == ProgrammingModelType.JogRaiseProgrammingModel ||
                    progModelType == ProgrammingModelType.JogToLatchLowerProgrammingModel ||
                    progModelType == ProgrammingModelType.JogToLatchRaiseProgrammingModel;
        }
        #endregion

        public override void CompileProcessorsToTransferTo()
        {
            // A manually programmed control station or enclosure maps the model by its id alone,
            // checked in that order. Otherwise the parent's processor list and master processor id
            // are inherited. If the parent has no processors or no master id, the model falls back
            // to an id-only mapping.
            ControlStationDevice controlDevice = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;

            if (controlDevice != null && controlDevice.IsManuallyProgrammed)
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                EnclosureDevice enclosureDevice = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                if (enclosureDevice != null && enclosureDevice.IsManuallyProgrammed)
                {
                    ObjectToProcessorMap.Add(Id);
                }
                else
                {
                    // Requires the parent to be a ProjectDomainObjectBase, because of the cast.
                    ReadOnlyCollection<uint> processorsFromBelridorParent = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
                    uint? secondaryProcessorsFromBelridorParent = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;

                    if (processorsFromBelridorParent.Count > 0 && secondaryProcessorsFromBelridorParent != null)
                        ObjectToProcessorMap.Add(this, processorsFromBelridorParent, secondaryProcessorsFromBelridorParent);
                    else
                        ObjectToProcessorMap.Add(Id);
                }
            }
        }

        protected override void OnNeedsTransferChanged()
        {
            // The base runs first, so NeedsTransfer already holds this object's new value before
            // it is copied to a time clock event parent.
            base.OnNeedsTransferChanged();

            if (BelridorParent is TimeClockEvent)
            {
                //1. Need to propagate this to Time Clock. This is needed because we want to transfer Time Clock Object when this object is dirty.
                //2. There is an issue with reset needs transfer when we transfer the file to the processor. Reset needs transfer does not happen for all the objects.
                BelridorParent.NeedsTransfer = NeedsTransfer;
            }
        }

        protected override void DeleteInternal()
        {
            // Detaches handlers before the debug log and base deletion run. The log uses
            // null-conditional access because the parent may be absent.
            RemoveEventHandlers();
            ProgrammingCorruptionsHelper.Log.LogDebug("Tracking programming changes - Programming model deleted\r\nProgrammingModel ID : {ProgrammingModelId}, Object Type : {ObjectType}\r\nParentID : {ParentId}, Parent Type : {ParentType}", Id, ObjectType, BelridorParent?.Id, BelridorParent?.ObjectType);
            base.DeleteInternal();
        }
        #endregion

        #region Clone

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            if (target is ProgrammingModel)
            {
                ProgrammingModel targetPM = target as ProgrammingModel;

                // Copies go through the target's setters, so the target gets prevalidation,
                // notifications and dirty marking, and LED logic also refreshes its LED states.
                targetPM.LedLogic = LedLogic;
                targetPM.UseReverseLedLogic = UseReverseLedLogic;
                targetPM.Notes = Notes;

                // The optional settings are copied only when the source has a value, because their
                // setters throw on null. Double tap and hold can also be vetoed per target by the
                // virtual CanClone methods.
                if (AllowDoubleTap.HasValue && CanCloneDoubleTap(targetPM))
                {
                    targetPM.AllowDoubleTap = AllowDoubleTap;
                }
                if (AllowHold.HasValue && CanCloneHoldPreset(targetPM))
                {
                    targetPM.AllowHold = AllowHold;
                }

                if (StopQedShadesIfMoving != null)
                {
                    targetPM.StopQedShadesIfMoving = StopQedShadesIfMoving;
                }

                targetPM.LightingControlType = LightingControlType;

                //checking for program with cloned pm
                if (HoldTime != null)
                {
                    // The hold time is converted for the target's keypad kind, and doing so can
                    // also reset every button on the target station.
                    targetPM.HoldTime = GetHoldTimeValueToCopy(target);
                }
            }
        }

        private byte? GetHoldTimeValueToCopy(DomainObjectBase target)
        {
            // Starts from the unchanged hold time and changes it only when exactly one of source
            // and target sits under an HWI keypad station.
            byte? holdTimeToBeSet = HoldTime;
            object holdTimeValue = HoldTimeDefaultValue;
            bool isControlStationSourceHWIKeypad = false;
            bool isControlStationTargetHWIKeypad = false;

            //Esnuring copied programming is transferred to the target ControlStation

            ControlStationDevice csdSource = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStation);

            if (csdSource != null && csdSource.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HomeworksKeypad)
            {
                isControlStationSourceHWIKeypad = true;
            }

            ControlStationDevice csdTarget = (ControlStationDevice)target.GetAncestorObject(ObjectType.ControlStation);

            if (csdTarget != null && csdTarget.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HomeworksKeypad)
            {
                isControlStationTargetHWIKeypad = true;
            }

            if (isControlStationSourceHWIKeypad != isControlStationTargetHWIKeypad)
            {
                // Copying to an HWI keypad uses the HWQS table, for example 1 gives 2, and a
                // missing key keeps the default of 3. Copying from an HWI keypad uses the HWI
                // table, for example 3 gives 2, 2 gives 1, and 0 or 1 give 0.
                if (isControlStationTargetHWIKeypad)
                {
                    if (HoldTimeMappings.GetManager().HoldTimeMappingHWQS.ContainsKey(HoldTime.Value))
                    {
                        holdTimeValue = HoldTimeMappings.GetManager().HoldTimeMappingHWQS[HoldTime.Value];
                    }

                }
                if (isControlStationSourceHWIKeypad)
                {
                    holdTimeValue = HoldTimeMappings.GetManager().HoldTimeMappingHWI[HoldTime.Value];
                }

                // The mapped object value is converted with the current UI culture.
                holdTimeToBeSet = Convert.ToByte(holdTimeValue, CultureInfo.CurrentUICulture);
            }

            if (isControlStationTargetHWIKeypad == true)
            {
                // When the target is an HWI keypad, every button on that station is set to the
                // same hold time, whether or not a conversion happened.
                csdTarget.SetHoldTimeForAllButtons(holdTimeToBeSet);
            }
            return holdTimeToBeSet;
        }

 

        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            if (target is ProgrammingModel)
            {
                ProgrammingModel programmingModel = target as ProgrammingModel;

                // Compares the same settings that the copy step writes, except hold time. Double
                // tap and hold are skipped for targets a subclass refuses to clone to. Unlike the
                // copy step, values are compared even when null.
                if (programmingModel.LedLogic == LedLogic &&
                    programmingModel.UseReverseLedLogic == UseReverseLedLogic &&
                    programmingModel.Notes == Notes &&
                    (!CanCloneDoubleTap(programmingModel) || programmingModel.AllowDoubleTap == AllowDoubleTap) &&
                    (!CanCloneHoldPreset(programmingModel) || programmingModel.AllowHold == AllowHold) &&
                    (programmingModel.StopQedShadesIfMoving == StopQedShadesIfMoving) &&
                    (programmingModel.LightingControlType == this.LightingControlType))                    
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Paste


        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The base returns no copy; subclasses that can be pasted override this.
            return null;
        }

        #endregion

        #region Paste Associations

        //PasteProcess-Parameters
        internal override void CloneAssociations()
        {
            // Each child preset clones its associations first, then event handlers are restored on
            // the pasted copy. In the base class ChildPresets is empty, so only the restore runs.
            foreach (Preset childPreset in ChildPresets)
            {
                childPreset.CloneAssociations();
            }

            RestoreEventHandlersForClonedProgrammingModel();
        }

        internal void RestoreEventHandlersForClonedProgrammingModel()
        {
            // The clipboard cache is keyed by the original object. If this model was not part of
            // the copy, nothing is restored.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                ((ProgrammingModel)ClipboardContext.Instance.Cache[this]).RestoreEventHandlers();
            }
        }
        #endregion

        #region CanClone/Clone / Paste

        protected virtual bool CanCloneDoubleTap(ProgrammingModel copiedProgrammingModel)
        {
            // Default allows double tap to be cloned to any target; subclasses narrow this.
            return true;
        }

        protected virtual bool CanCloneHoldPreset(ProgrammingModel copiedProgrammingModel)
        {
            return true;
        }

        #endregion

        #region Public Methods
        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template id is set before this model's own, so this object's derivation
            // sees the parent already updated.
            BelridorParent.SetTemplateIDBasedOnParent();

            base.SetTemplateIDBasedOnParent();
        }

        protected override void MarkTemplateObjectDirty()
        {
            // Uses GetAncestorArea, which resolves occupancy, alert and integration parents
            // differently from a plain ancestor lookup.
            this.MarkTemplateObjectDirty(this.GetAncestorArea());
        }

        public void MakeGlobal()
        {
            // Already global means the parent is the Domain, so nothing needs to move.
            if (IsGlobal)
            {
                return;
            }

            DomainObjectBase rootAncestor = BelridorParent;

            // Walks up the parent chain until it reaches the Domain. The model must sit under a
            // Domain, otherwise the walk reaches a null parent and throws.
            while (rootAncestor.ObjectType != ObjectType.Domain)
            {
                rootAncestor = rootAncestor.BelridorParent;
            }

            Domain DesignFile = (Domain)rootAncestor;
            // The Domain performs the actual move, which makes the model a direct child and so
            // IsGlobal true.
            DesignFile.MoveProgrammingModel(this);

        }
        public virtual bool IsControlTypeCompatibleWithProgrammingModel(ControlType controlType)
        {
            // Default accepts every control type; subclasses restrict it.
            return true;
        }

        internal virtual void OnInitialized()
        {
        }

        internal virtual bool CanNotBeRaiseLowered()
        {
            // Default lets every model be raised and lowered.
            return false;
        }
        #endregion

        #region Helper Methods
        protected Preset GetPresetProperty(ReferenceLazyLoad<uint, ObjectType, Preset> preset, BelridorListChangedEventHandler presetListchangeHandler)
        {
            // A null wrapper means no preset.
            if (preset == null)
                return null;
            // The handler is attached only before the first load attempt. Reading Value triggers
            // the load, so later reads never attach it again.
            if (!preset.LoadAttempted)
            {
                if (presetListchangeHandler != null)
                    preset.Value.BelridorListChanged += presetListchangeHandler;
            }
            return preset.Value;
        }

        protected bool SetPresetProperty(ref ReferenceLazyLoad<uint, ObjectType, Preset> preset, BelridorListChangedEventHandler presetListchangeHandler, Preset newValue)
        {
            // Four outcomes are possible. No wrapper and a null value returns false. No wrapper
            // and a preset creates a wrapper and hooks the handler. A different preset unhooks the
            // old one, deletes it when owned, then replaces or clears the wrapper. The same preset
            // returns false. Example: replacing owned preset A with B deletes A and returns true.
            bool propertyUpdated = false;
            if (preset == null)
            {
                if (newValue == null)
                    return propertyUpdated;
                else
                {
                    preset = new ReferenceLazyLoad<uint, ObjectType, Preset>(newValue);
                    if (presetListchangeHandler != null)
                        preset.Value.BelridorListChanged += presetListchangeHandler;

                    propertyUpdated = true;
                }
            }
            else if (preset.Value != newValue)
            {
                if (preset.Value != null)
                {
                    if (presetListchangeHandler != null)
                        preset.Value.BelridorListChanged -= presetListchangeHandler;
                    // Bug 84010 fix. If preset is global, it supposed to be deleted separately. 
                    // It will be deleted again from here because it was not deleted separately and not in deleted cache in global area. 
                    if (!preset.Value.IsGlobal && preset.Value.BelridorParent == this)
                    {
                        preset.Value.Delete();
                    }
                }
                if (newValue == null)
                {
                    // Clearing drops the wrapper entirely, so GetPresetProperty then returns null.
                    preset = null;
                }
                else
                {
                    preset = new ReferenceLazyLoad<uint, ObjectType, Preset>(newValue);
                    if (presetListchangeHandler != null)
                        preset.Value.BelridorListChanged += presetListchangeHandler;
                }
                propertyUpdated = true;
            }
            return propertyUpdated;
        }

        /// <summary>
        /// This method determines if the preset has any programming assigned to it, i.e. dimming presets, physical button,
        /// device and media objects. This method is not to be confused with IsProgrammed that determines if there is either
        /// a preset or third party programming assigned to the model.
        /// </summary>
        /// <param name="preset"></param>
        /// <returns></returns>
        protected bool DoesProgrammingExist(Preset preset)
        {
            // Outside the product families tested here, the result is always true. Inside them, a
            // null preset or one without child preset assignments gives false.
            bool doesProgrammingExist = true;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
            {
                if (preset == null || preset.GetChildPresetAssignments().Count == 0)
                {
                    doesProgrammingExist = false;
                }
            }

            return doesProgrammingExist;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Hook for subclasses to detach preset event handlers; DeleteInternal calls it before
        /// deletion.
        /// </summary>
        protected virtual void RemoveEventHandlers()
        {
        }

        /// <summary>
        /// Hook for subclasses to reattach handlers; pasted copies call it through
        /// RestoreEventHandlersForClonedProgrammingModel.
        /// </summary>
        protected virtual void RestoreEventHandlers()
        {
        }

        protected void ClonePreset(Preset copiedPreset, ProgrammingModel programmingModel, PresetContainer presetContainer)
        {
            // The target container is registered in the clipboard options only for this paste. The
            // finally block removes it even when PasteIn throws, so it never carries over to a
            // later paste.
            ClipboardContext.Instance.Options.Add(copiedPreset, presetContainer);
            try
            {
                copiedPreset.PasteIn(programmingModel);
            }
            finally
            {
                ClipboardContext.Instance.Options.Remove(copiedPreset);
            }
        }

        internal bool IsProgrammedToRFPICO()
        {
            bool isRFPICO = false;
            ControlStationDevice csd = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
            if (csd != null)
            {
                // True only when the station's device type passes IsPicoOrShade4Button and its
                // system type equals the one compared here. False when there is no control station
                // ancestor.
                isRFPICO = ControlStationDeviceTypeExtensionMethods.IsPicoOrShade4Button(csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType) && csd.ModelInfo.SystemTypes == SystemTypes.Radiora2;
            }
            return isRFPICO;
        }

        //Pre Paste Validation

        public bool IsDeviceGrafikT
        {
            get
            {
                // Only keypad button ancestors are considered; anything else gives false.
                KeypadButton button = this.GetAncestorObject(ObjectType.Button) as KeypadButton;
                return (button != null && button.IsDeviceGrafikT);
            }
        }

        public bool IsParentVoiceCommandKeypad
        {
            get
            {
                // The is-test also gives false when no keypad button ancestor exists.
                return this.GetAncestorObject(ObjectType.Button) is VoiceCommandButton;
            }
        }
        
        internal bool IsKeySwitch()
        {
            bool isKeySwitch = false;
            ControlStationDevice csd = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
            if (csd != null)
            {
                ControlStationDeviceInfo csdInfo = csd.ModelInfo.ControlStationDeviceInfo;
                // A missing device info, or any other device type, leaves the result false.
                if (csdInfo != null && csdInfo.ControlStationDeviceType == ControlStationDeviceType.RadioRa3KeySwitchWired)
                {
                    isKeySwitch = true;
                }
            }

        return isKeySwitch;
        }

        protected bool CanCloneHeldButtonAction()
        {
            bool result = true;

            // The initial true is replaced at once: RF PICO programming cannot clone the held
            // action.
            result = !IsProgrammedToRFPICO();

            if (result)
            {
                ControlStationDevice controlStation = GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;

                if (controlStation != null)
                {
                    // Dynamic keypads, identified by model info id, are also excluded. Without a
                    // control station ancestor the result stays true.
                    result = !ControlStationDevice.IsDynamicKeypad(controlStation.ModelInfo.Id);
                }
            }

            return result;
        }

        internal bool IsDoubleTapApplicable()
        {
            bool isAllowDoubleTapApplicable = false;

            // Shade-button models never qualify, whatever their ancestors.
            if (this.LightingControlType != LightingControlType.ShadeButton)
            {
                KeypadButton button = this.GetAncestorObject(ObjectType.Button) as KeypadButton;
                if (button != null)
                {
                    // Every condition must hold: a multi-preset button, not RF PICO, no shade
                    // scene link ancestor, not a slider device, and not a voice command button.
                    isAllowDoubleTapApplicable = !button.IsSinglePresetKeypadButton && !IsProgrammedToRFPICO() && this.GetAncestorObject(ObjectType.ShadeSceneLink) == null && !IsDeviceGrafikT && button.ButtonType != ButtonType.VoiceCommandButton;
                }
            }
            return isAllowDoubleTapApplicable;
        }
        #endregion

        #region Private Methods

        internal void UpdateLedState()
        {
            KeypadButton keypadButton = BelridorParent as KeypadButton;
            // Only a direct keypad-button parent with an LED is updated; models under other
            // parents leave LEDs alone.
            if (keypadButton != null && keypadButton.HasLed == true)
            {
                if (keypadButton.HasLed.Value == true)
                {
                    Led led = keypadButton.GetCorrespondingLed();

                    //BUG#172651
                    if (ShadeToggleLedLogicTypeExtensionMethods.GetLedLogicTypeOfShadeToggleProgrammingModel(ledLogic) == LedLogicType.OnAsLilAndMoving)
                    {
                        led.ActiveLedState = LedState.StaticDim;
                        led.InactiveLedState = LedState.StaticDim;
                    }
                    else
                    {
                        led.ActiveLedState = LedState.On;
                        led.InactiveLedState = LedState.Off;
                    }
                }
            }
        }

        private static void PopulateHoldTimeMapping()
        {
            // The tables are static and keyed by float. Byte hold times widen to float in the
            // lookups, so hold time 2 finds key 2f.
            if (HoldTimeMappings.GetManager().HoldTimeMappingHWI.Count == 0)
            {
                // HWI table: 0 and 1 give 0, 2 gives 1, 3 gives 2.
                HoldTimeMappings.GetManager().HoldTimeMappingHWI.Add(0f, 0);
                HoldTimeMappings.GetManager().HoldTimeMappingHWI.Add(1f, 0);
                HoldTimeMappings.GetManager().HoldTimeMappingHWI.Add(2f, 1);
                HoldTimeMappings.GetManager().HoldTimeMappingHWI.Add(3f, 2);
            }
            if (HoldTimeMappings.GetManager().HoldTimeMappingHWQS.Count == 0)
            {
                // HWQS table: 0 gives 1 and 1 gives 2. Any other key falls back to a default in
                // the callers.
                HoldTimeMappings.GetManager().HoldTimeMappingHWQS.Add(0f, 1);
                HoldTimeMappings.GetManager().HoldTimeMappingHWQS.Add(1f, 2);
            }
        }
        #endregion
        #region Common Methods 
        internal virtual int GetPresetReferenceCount(Preset preset)
        {
            // Default reports no references; subclasses that share presets count them.
            return 0;
        }

        public virtual void PresetAssignmentCommandParameterUpdated(AssignmentCommandParameter parameter, PresetAssignment presetAssignment)
        { }

        internal virtual HeldButtonActionType GetResultantHeldButtonAction()
        {
            // Default result applied by RecalculateHeldButtonAction, both from the constructor and
            // after every lighting control type change.
            return HeldButtonActionType.NoRepeatingAction;
        }

        internal virtual byte? GetResultantHoldTime()
        {
            // Default keeps the current hold time, so recalculation changes nothing here unless a
            // subclass overrides it.
            return HoldTime;
        }

        internal virtual void UpdateDependentPresetsOnPressPresetProgrammingChange(PresetAssignment presetAssignment, int itemIndex, BelridorListChangedType changeType)
        {
        }

        protected void WriteCommonProperties(IWriter writer)
        {
            // Always writes the ThreeWayToggle entry with an explicit null value.
            writer.Write("ThreeWayToggle", (bool?)null);
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any result set is read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.SHOULD_NOT_BE_NULL, "reader");
            }

            // Reads every row of every result set. Each row goes through the cache-or-create path,
            // so models already cached are kept and their rows are skipped.
            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (!reader.NextResult())
                { break; }
            }
        }

        public bool IsProgrammedToAButton()
        {
            // Loads all keypad buttons into the cache first, which may query the database,
            // so the scan below sees every button.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Button);

            foreach (var item in Cache.GetCache().GetAll(ObjectType.Button))
            {
                var button = item as KeypadButton;
                // Deleted buttons are skipped, and matching is by reference to this instance.
                if (button != null && !button.IsDeleted && button.ProgrammingModel == this)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual IEnumerable<PresetAssignment> GetPresetAssignments(Func<PresetAssignment, bool> predicate)
        {
    
            // The query is deferred, so the predicate runs only when the result is enumerated and
            // sees the presets as they are then. In the base class it yields nothing, because
            // ChildPresets is empty.
            var observablePresets = this.ObservablePresets;

            if (observablePresets == null)
            {
                return null;
            }

            return from preset in observablePresets
                   from presetAssignment in preset.GetChildPresetAssignments()
                   where predicate(presetAssignment)
                   select presetAssignment;            

        }
    
        public Area GetAncestorArea()
        {
            // Occupancy groups use their associated area. Alert processes recurse through the
            // grandparent, which must be a programming model. Integration arguments use the area
            // of their third-party device. Everything else uses the nearest Area ancestor. The
            // casts require those shapes.
            switch (BelridorParent.ObjectType)
            {
                case ObjectType.OccupancyGroup:
                    return ((OccupancyGroup)BelridorParent).GetAssociatedArea();
                case ObjectType.AlertProcess:
                    return ((ProgrammingModel)BelridorParent.BelridorParent).GetAncestorArea();
                case ObjectType.IntegrationCommandArgument:
                    return (Area)((IntegrationCommandArgument)GetAncestorObject(ObjectType.IntegrationCommandArgument)).AssociatedThirdPartyDevice.GetAncestorObject(ObjectType.Area);
                default:
                    return (Area)GetAncestorObject(ObjectType.Area);
            }
        }
        

        public void RecalculateHeldButtonAction()
        {
            // The hold time is computed first and written to the field without notification. The
            // HeldButtonAction change path in SetPropertyInternal can then overwrite it, for
            // example with 0 for automatic press.
            holdTime = GetResultantHoldTime();
            HeldButtonAction = GetResultantHeldButtonAction();
        }

        public virtual void RemovePresetAssignmentHandler(string presetProperty)
        {
            // nothing to do at programming models
        }
        internal virtual bool ShouldPresetUsePreferenceValueForPresetAssignment(Preset childPreset)
        {
            // Default never lets a child preset take preference values for its assignments.
            return false;
        }

        #region Ledlogic Description
        public string GetLedLogicDescription()
        {
            // Localized text for display; GetInvariantLedLogicDescription below gives fixed
            // English text.
            return FormatLedLogicDescription(this.LedLogic, this.UseReverseLedLogic, this.ShouldSuppressFakeFeedback());
        }

        public string GetInvariantLedLogicDescription()
        {
            return FormatInvariantLedLogicDescription(this.LedLogic, this.UseReverseLedLogic, this.ShouldSuppressFakeFeedback());
        }

        private bool ShouldSuppressFakeFeedback()
        {
            // Suppression applies only when the ancestor control station's keypad-family flag
            // tested here is true and the button's LED has a nightlight intensity above zero. Any
            // missing link gives false.
            bool shouldSuppressFakeFeedback = false;
            ControlStationDevice controlStationDevice = this.GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;

            if (controlStationDevice != null && controlStationDevice.IsPalladiomKeypad == true)
            {
                KeypadButton keypadButton = this.GetAncestorObject(ObjectType.Button) as KeypadButton;

                if (keypadButton != null)
                {
                    Led led = keypadButton.GetCorrespondingLed();

                    if (led != null)
                    {
                        shouldSuppressFakeFeedback = led.NightlightIntensity > 0;
                    }
                }
            }

            return shouldSuppressFakeFeedback;
        }

        public static string FormatLedLogicDescription(LedLogicType ledLogicType, bool revereseLogic, bool suppressFakeFeedback)
        {
            string reverseString = string.Empty;

            // Only None, OnWhenSceneActive and OnWhenPressed show reverse logic. Reverse alone,
            // suppress alone, or both joined with the localized "and" each produce one
            // parenthesized suffix. Every other LED logic type shows only the suppress suffix.
            switch (ledLogicType)
            {
                case LedLogicType.None:
                case LedLogicType.OnWhenSceneActive:
                case LedLogicType.OnWhenPressed:
                    if (revereseLogic && !suppressFakeFeedback)
                    {
                        reverseString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESETASSIGNMENT_USEREVERSELEDLOGIC_INPARENTHESIS,
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.USE_REVERSE_LED_LOGIC, (CultureInfo)null));
                    }
                    else if (!revereseLogic && suppressFakeFeedback)
                    {
                        reverseString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESETASSIGNMENT_USEREVERSELEDLOGIC_INPARENTHESIS,
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUPPRESS_FAKE_FEEDBACK_ON_DEVICE, (CultureInfo)null));
                    }
                    else if (revereseLogic && suppressFakeFeedback)
                    {
                        reverseString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESETASSIGNMENT_USEREVERSELEDLOGIC_INPARENTHESIS,
                            string.Format("{0} {1} {2}",
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.USE_REVERSE_LED_LOGIC, (CultureInfo)null),
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AND, (CultureInfo)null),
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUPPRESS_FAKE_FEEDBACK_ON_DEVICE, (CultureInfo)null)));
                    }
                    break;

                default:
                    if (suppressFakeFeedback)
                    {
                        reverseString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESETASSIGNMENT_USEREVERSELEDLOGIC_INPARENTHESIS,
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUPPRESS_FAKE_FEEDBACK_ON_DEVICE, (CultureInfo)null));
                    }
                    break;
            }

            // Joined with a space, so an empty suffix leaves a trailing space after the localized
            // type name.
            return string.Format("{0} {1}", BelridorEnum.GetValueString(ledLogicType, (CultureInfo)null), reverseString);
        }

        public static string FormatInvariantLedLogicDescription(LedLogicType ledLogicType, bool reverseLogic, bool suppressFakeFeedback)
        {
            string reverseString = string.Empty;

            switch (ledLogicType)
            {
                case LedLogicType.None:
                case LedLogicType.OnWhenSceneActive:
                case LedLogicType.OnWhenPressed:
                    // Example: OnWhenPressed with reverse logic only yields "OnWhenPressed
                    // (Reverse Logic)". Other logic types ignore reverse and can only gain the
                    // suppress suffix.
                    if (reverseLogic && suppressFakeFeedback)
                    {
                        reverseString = " (Reverse Logic And Suppress Fake Feedback)";
                    }
                    else if (reverseLogic)
                    {
                        reverseString = " (Reverse Logic)";
                    }
                    else if (suppressFakeFeedback)
                    {
                        reverseString = " (Suppress Fake Feedback)";
                    }
                    break;

                default:
                    if (suppressFakeFeedback)
                    {
                        reverseString = " (Suppress Fake Feedback)";
                    }
                    break;
            }

            // The suffix carries its own leading space, so no suffix yields just the enum name.
            return ledLogicType.ToString() + reverseString;
        }
        #endregion

        /// <summary>
        /// Only called by ConditionalState and ConditionalStateAPI
        /// </summary>
        /// <param name="raiseLowerData"></param>
        /// <returns></returns>
        internal RaiseLowerDirection GetDirectionFromRaiseLowerData(byte raiseLowerData)
        {
            // Project preferences take priority, but only when both exist. Otherwise single-scene
            // and master raise/lower types decode the data themselves, and every other type gets
            // all.
            RaiseLowerDirection res = RaiseLowerDirection.all;
            PreferenceDomainObjectBase preferenceForLowerSetting = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ProgrammingLowerSetting, PreferenceTypes.ManualPresetPreference);
            PreferenceDomainObjectBase preferenceForRaiseSetting = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ProgrammingRaiseSetting, PreferenceTypes.ManualPresetPreference);
            if (preferenceForLowerSetting != null && preferenceForRaiseSetting != null)
            {
                res = GetDirectionFromPreference(raiseLowerData, preferenceForLowerSetting, preferenceForRaiseSetting);
            }
            else if (ObjectType == ObjectType.SingleSceneRaiseLowerProgrammingModel)
            {
                res = RaiseLowerDirectionForSingleSceneRaiseLower(raiseLowerData);
            }
            else if (ObjectType == ObjectType.MasterRaiseLowerProgrammingModel)
            {
                res = RaiseLowerDirectionForMasterRaiseLower(raiseLowerData);
            }
            return res;
        }

        protected HeldButtonActionType? GetResultantButtonActionTypeForKeypadButton()
        {
            // Applies only to a direct keypad-button parent whose physical type passes the toggle
            // test, and only when allowHold is explicitly false. GreatHToggle gets
            // OnForHeldAndOffForDoubleTap, the other matching types get AutomaticPress. Null tells
            // the caller to use its own rule.
            KeypadButton button = BelridorParent as KeypadButton;

            if (button != null && button.PhysicalButtonType.IsGreatHOrnedOwlToggleButtonType())
            {
                if (allowHold == false)
                {
                    return button.PhysicalButtonType == PhysicalButtonType.GreatHToggle ? HeldButtonActionType.OnForHeldAndOffForDoubleTap : HeldButtonActionType.AutomaticPress;
                }
            }

            return null;
        }

        private static RaiseLowerDirection GetDirectionFromPreference(byte raiseLowerData, PreferenceDomainObjectBase lowerSettingProjectPreference, PreferenceDomainObjectBase raiseSettingProjectPreference)
        {
            RaiseLowerDirection res;
            // The preference values are read as RaiseLowerDirection flags; their combined bits
            // decide which input bits are cleared.
            var lowerDir = (RaiseLowerDirection)lowerSettingProjectPreference.PreferenceValue;
            var raiseDir = (RaiseLowerDirection)raiseSettingProjectPreference.PreferenceValue;

            #region Algorithm

            /*            raise lower   level of this PM     input   used
                         left  right     both                 11      11   
                         left  right     raise               (11)  01->01  ==> 
                         left  right     lower               (11)  10->10  ==> 
                         left  right     none                (11)  00->00  ==> 
                         left  NONE      right                01   11->01 
                         left  NONE      left                 01   11->01 
                         left  NONE      none                 01   00->00 
                         right NONE      right                10   11->10 
                         right NONE      left                 10   11->10 
                         right NONE      none                 10   00->00 

                         (raise lower)     level of PM=11      input     itemToBeUsed
                         left  right       both                 11           11   
                         left  right       raise               (11)        01&11=01  
                         left  right       lower               (11)        10&11=10  
                         left  right       none                (11)        00&11=00  ****                   
                         left  none        right                01         01&01=01  
                         left  none        left                 01         10&01=00
                         left  none        none                 01         00&01=00 
                         right none        right                10         01&10=00
                         right none        left                 10         10&10=10 
                         right none        none                 10         00&10=00 
            */
            #endregion

            var mask = (byte)~(lowerDir | raiseDir);
            // Keeps only the input bits not claimed by either preference. Example: if the two
            // preferences OR to 2, the mask is 0xFD, so input 3 becomes 1 and input 2 becomes 0.
            res = (RaiseLowerDirection)(raiseLowerData & mask);
            return res;
        }

        private RaiseLowerDirection RaiseLowerDirectionForMasterRaiseLower(byte raiseLowerData)
        {
            RaiseLowerDirection res = RaiseLowerDirection.Raise;
            // Data 2, 4 or 6 gives lower; any other value, including 0, gives raise.
            if (raiseLowerData == 2 || raiseLowerData == 4 || raiseLowerData == 6)
            {
                res = RaiseLowerDirection.Lower;
            }
            return res;
        }

        private RaiseLowerDirection RaiseLowerDirectionForSingleSceneRaiseLower(byte raiseLowerData)
        {
            RaiseLowerDirection res = RaiseLowerDirection.Raise;
            // Compares against the encoded form of four named directions for the single-scene
            // type; the first match wins, and no match keeps raise.
            if (RaiseLowerDirection.includeLowDimmingAndHighEndTrimScene.RaiseLowerData(ObjectType.SingleSceneRaiseLowerProgrammingModel) == raiseLowerData)
            {
                res = RaiseLowerDirection.includeLowDimmingAndHighEndTrimScene;
            }
            else if (RaiseLowerDirection.includeLowDimmingScene.RaiseLowerData(ObjectType.SingleSceneRaiseLowerProgrammingModel) == raiseLowerData)
            {
                res = RaiseLowerDirection.includeLowDimmingScene;
            }
            else if (RaiseLowerDirection.includeFullOnAndHighEndTrimScene.RaiseLowerData(ObjectType.SingleSceneRaiseLowerProgrammingModel) == raiseLowerData)
            {
                res = RaiseLowerDirection.includeFullOnAndHighEndTrimScene;
            }
            else if (RaiseLowerDirection.includeFullOnScene.RaiseLowerData(ObjectType.SingleSceneRaiseLowerProgrammingModel) == raiseLowerData)
            {
                res = RaiseLowerDirection.includeFullOnScene;
            }

            // Applied last, so data 2 or 6 always gives lower, even after a match above.
            if (raiseLowerData == 2 || raiseLowerData == 6)
            {
                res = RaiseLowerDirection.Lower;
            }
            return res;
        }

        /// <summary>
        /// Only called by ConditionalState and ConditionalStateAPI
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal RaiseLowerDirection GetRaiseLowerData(RaiseLowerDirection direction)
        {
            // Encodes the direction for this model's ObjectType. When both preferences exist, it
            // is encoded again using them. The raw byte is returned cast to the enum type.
            byte res = (byte)direction.RaiseLowerData(ObjectType);
            PreferenceDomainObjectBase preferenceForLowerSetting = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ProgrammingLowerSetting, PreferenceTypes.ManualPresetPreference);
            PreferenceDomainObjectBase preferenceForRaiseSetting = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ProgrammingRaiseSetting, PreferenceTypes.ManualPresetPreference);
            if (preferenceForLowerSetting != null && preferenceForRaiseSetting != null)
            {
                var lower = (RaiseLowerDirection)preferenceForLowerSetting.PreferenceValue;
                var raise = (RaiseLowerDirection)preferenceForRaiseSetting.PreferenceValue;
                res = (byte)direction.RaiseLowerData(ObjectType, lower, raise);
            }
            return (RaiseLowerDirection)res;
        }

        Preset GetAssignedPreset()
        {
            // Association getter; it may trigger the lazy load of the preset.
            return LazyReferencePresetForLed;
        }

        void SetAssignedPreset(Preset newPreset)
        {
            Preset oldPreset = LazyReferencePresetForLed;
            // Marks the object dirty and notifies only on a real change; the same preset is
            // ignored.
            if (oldPreset != newPreset)
            {
                LazyReferencePresetForLed = newPreset;
                RaisePropertyChangeAndMarkDirty(REFRENCE_PRESET_FOR_LED);
            }
        }

        void LoadAssociatedPreset(Preset newPreset)
        {
            // Association load path. It sets the preset without notification or dirty marking,
            // unlike SetAssignedPreset.
            LazyReferencePresetForLed = newPreset;
        }

        /// <summary>
        /// Starts null, so the LED preset reads as null until the association assigns or loads one.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Preset> referencePresetForLed = null;

        public void SetAssociationCallback(AssociationCallbackMethods<ProgrammingModel, Preset> callbackMethods)
        {
            // Registers the get, set and load callbacks. The unassign delegate comes from whatever
            // preset is assigned at call time, or the callback set's null delegate when there is
            // none.
            callbackMethods.SetCallbackMethods(GetAssignedPreset,
                                                      SetAssignedPreset,
                                                      LazyReferencePresetForLed != null ? LazyReferencePresetForLed.UnassignProgrammingModel : callbackMethods.NullUnassignDelegate,
                                                      LoadAssociatedPreset);
        }
        #endregion

    }
}

/*
 * Represents an action that runs a scene (a Preset) when its Trigger fires. It stores an execution
 * type and a lazily resolved reference to the preset. The preset link is driven from the preset
 * side: constructors and clone code call into the Preset, which reaches back through the callbacks
 * registered in SetAssociationCallback to get, set or load the reference. Loading from the
 * database fills fields directly with events suppressed and adds the object to the cache, and
 * saving writes the type and the preset Id. Copy and paste runs CloneInternal before
 * CloneAssociations, passing clones through the clipboard cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines an object for Execution action.
    /// </summary>
    public class ExecutionAction: ActionBase, IAssociationObject<ExecutionAction, Preset>
    {
        #region Private Member Variables

        private ExecutionType executionType;
        private const string EXECUTION_ACTION_NAME = "ExecutionAction";
        /// <summary>
        /// Either holds a preset directly or holds a PresetId resolved through Preset.Fetch. It is
        /// null until a preset is loaded or set.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Preset> presetAssignedTo;

        #endregion Private Member Variables

        #region Constructors

        /// <summary>
        /// Registers the ProgrammingModelSpannedAcrossSystem rule for this type once, with its
        /// validation message key, before any instance is used.
        /// </summary>
        static ExecutionAction()
        {
            BusinessRules.ProgrammingModelSpannedAcrossSystem.Create(typeof(ExecutionAction), I18NStringKey.Message_DomainObjectsActions_ExecutionActionsSpannedValidationMessage);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ExecutionAction"/>.
        /// </summary>
        internal ExecutionAction()
            : base()
        {
            // Only the object type is set here. The remaining fields are filled by
            // InitializeFromDatabase.
            ObjectType = ObjectType.ExecutionAction;
        }

        /// <summary>
        /// Creates an object of type <see cref="ExecutionAction"/>.
        /// </summary>
        /// <param name="belridorParent">Executive that will get affected.</param>
        private ExecutionAction(Trigger belridorParent)
            : base(EXECUTION_ACTION_NAME, belridorParent, ObjectType.ExecutionAction)
        {
        }

        /// <summary>
        /// Creates an object of type <see cref="ExecutionAction"/>.
        /// </summary>
        /// <param name="belridorParent">Executive that will get affected.</param>
        /// <param name="executionType">Type of execution for this object.</param>
        private ExecutionAction(Trigger belridorParent, ExecutionType executionType)
            : this(belridorParent)
        {
            this.executionType = executionType;
        }

        /// <summary>
        /// Creates an object of type <see cref="ExecutionAction"/>.
        /// </summary>
        /// <param name="belridorParent">Executive that will get affected.</param>
        /// <param name="executionType">Type of execution for this object.</param>
        /// <param name="assignedPreset">Scene that is assigned to this object.</param>
        private ExecutionAction(Trigger belridorParent, ExecutionType executionType, Preset assignedPreset)
            : this(belridorParent, executionType)
        {
            // The preset is fetched again by its Id and asked to load this action, so the link is
            // recorded through the preset's side of the association rather than by setting the
            // field here. A null assignedPreset throws NullReferenceException at the Id access.
            Preset assignedPresetOldValue = Preset.Fetch(assignedPreset.Id);
            assignedPresetOldValue.LoadItemInternal(this);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the type of execution. If this is set to scene execution then <see cref="AssociatedPreset"/> property should be set to the shared or local scene the action should execute.
        /// </summary>
        public ExecutionType ExecutionType
        {
            get
            {
                return executionType;
            }

            set
            {
                // The value is passed through SetProperty under the name handled by the
                // "ExecutionType" case of SetPropertyInternal.
                SetProperty("ExecutionType", value);
            }
        }

        /// <summary>
        /// The scene assigned to this execution action. 
        /// </summary>
        private Preset LazyLoadedPresetAssignedTo
        {
            get
            {
                // Returns null when no reference exists; otherwise returns the reference's Value.
                return this.presetAssignedTo != null ? this.presetAssignedTo.Value : null;
            }

            set
            {
                // An existing reference is reused. Only when there is none is a new one built
                // around the given preset.
                if(this.presetAssignedTo != null)
                {
                    this.presetAssignedTo.Value = value;
                }
                else
                {
                    this.presetAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Preset>(value);
                }
            }
        }

        /// <summary>
        /// The scene that is associated to this execution action
        /// </summary>
        public Preset AssociatedPreset
        {
            get
            {
                // May return null, which every caller below either checks or assumes away.
                return GetAssignedPreset();
            }
        }

        #endregion Public Properties

        #region Public Methods

        public override void CompileProcessorsToTransferTo()
        {
            // If the new Scene Or if it's a non-shared scene, add the current set of processors
            if(AssociatedPreset != null && !AssociatedPreset.CanTransferToProcessor())
            {
                // In this case only the action's Id is registered, with no processor list.
                ObjectToProcessorMap.Add(Id);
                return;
            }

            // Get Processors from GPM
            IEnumerable<uint> processorsToTransferToIds = (GetAncestorObject(ObjectType.AdvancedConditionalProgrammingModel) as AdvancedConditionalProgrammingModel).ProcessorsToTransferToIds;

            // Processor ids come from the nearest AdvancedConditionalProgrammingModel ancestor. If
            // that list is empty, or the configured product type reports IsRadioRaProduct, only
            // the Id is registered, as in the early return.
            if(processorsToTransferToIds.Count() > 0 && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                // The preset's processors are merged in only when it has at least one and a
                // MasterProcessorId is set. For example, model ids {4, 7} and preset ids {7, 9}
                // give {4, 7, 9}.
                if(AssociatedPreset != null && AssociatedPreset.ProcessorsToTransferToIds.Count > 0
                  && AssociatedPreset.MasterProcessorId.HasValue)
                {
                    processorsToTransferToIds = processorsToTransferToIds.Union(AssociatedPreset.ProcessorsToTransferToIds);
                }

                // First() is the model's first id, because Union yields the left sequence's
                // elements before any new ones from the right. The list is known to be non-empty
                // here.
                ObjectToProcessorMap.Add(this, processorsToTransferToIds.ToList(), processorsToTransferToIds.First());
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        #endregion Public Methods

        #region internal Methods

        #region Fetch

        /// <summary>
        /// Creates an object of <see cref="ExecutionAction"/>.
        /// </summary>
        /// <param name="belridorParent">Executive that will get affected.</param>
        /// <param name="executionType">Type of execution for this object.</param>
        /// <param name="assignedPreset">Scene that is assigned to this.</param>
        /// <returns>Returns an object of type <see cref="ExecutionAction"/>.</returns>
        internal static ExecutionAction Create(Trigger belridorParent, ExecutionType executionType, Preset assignedPreset)
        {
            // Unlike the two-argument overload, this one also links the given preset through the
            // constructor.
            return new ExecutionAction(belridorParent, executionType, assignedPreset);
        }

        /// <summary>
        /// Creates an object of <see cref="ExecutionAction"/>.
        /// </summary>
        /// <param name="belridorParent">Executive that will get affected.</param>
        /// <param name="executionType">Type of execution for this object.</param>
        /// <returns>Returns an object of type <see cref="ExecutionAction"/>.</returns>
        internal static ExecutionAction Create(Trigger belridorParent, ExecutionType executionType)
        {
            // No preset is linked, so AssociatedPreset stays null until one is assigned.
            return new ExecutionAction(belridorParent, executionType);
        }

        /// <summary>
        /// Fields are written directly, bypassing SetProperty, and SuppressEvent is held on
        /// throughout so loading raises no change notifications.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Don't raise the event
            SuppressEvent = true;

            // Initializes against Base object

            id = reader.GetUInt32("ActionID").Value;

            // The where-used id is read as non-null and applied through SetWhereUsed once the
            // template fields are read.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            sortOrder = reader.GetNotNullInt32("SortOrder");

            // Sub Class

            // 1. "ExecutionType" tinyint NOT NULL,
            executionType = (ExecutionType)reader.GetNullableByte("ExecutionType").Value;

            // The parent trigger is not loaded now. It is kept as ParentID and resolved through
            // Trigger.Fetch when needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Trigger.Fetch));

            // The name is always the fixed constant, never read from the row.
            name = EXECUTION_ACTION_NAME;

            this.MarkOld();

            // To persist the cache and allow Undo redo
            Cache.GetCache().Add(this);

            // the association assign happens in the reverse direction preset using this ExecutionAction. In the older logic, static method to assign Preset
            // to this ExecutionAction would set it here. But due to circular dependency, we don;t want that.
            presetAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Preset>(reader.GetNotNullUInt32("PresetId"), Preset.Fetch);

            MarkOld();

            //enable the event
            SuppressEvent = false;
        }

        #endregion Fetch

        #region Save

        /// <summary>
        /// Sets object properties internally so that events can be raised.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="propertyValue">Value of the property to set.</param>
        /// <returns>Old property value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate runs for every property name, including those handed on to the base
            // class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch(propertyName)
            {
                case "ExecutionType":
                    oldValue = executionType;

                    // Values are compared as integers via Convert.ToInt32, so a boxed enum, an int
                    // or a numeric string all compare by value. With executionType 1, setting "1"
                    // changes nothing, raises no event and leaves the object clean. The old value
                    // is returned either way.
                    if((int)executionType != Convert.ToInt32(propertyValue))
                    {
                        executionType = (ExecutionType)(Convert.ToInt32(propertyValue));
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }

                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        #endregion Save

        #region Copy/Paste

        /// <summary>
        /// Clones single object.
        /// </summary>
        /// <param name="parent">Parent for the cloned object.</param>
        /// <returns>Returns cloned object.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only a Trigger can receive the clone; any other parent throws
            // NotImplementedException.
            if(parent.ObjectType != ObjectType.Trigger)
            {
                throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // The trigger creates the clone with the same execution type. The preset link is made
            // later in CloneAssociations.
            ActionBase cloneAction = ((Trigger)parent).AddNewExecutionAction(this.ExecutionType);

            // The preset is cloned into a shared scene only when NeedToClonePreset asks for it and
            // it is not yet in the clipboard cache. Several pasted actions sharing one preset
            // therefore map to a single clone.
            if(GPDCloningUtility.NeedToClonePreset(AssociatedPreset, ClipboardContext.Instance)
              && !ClipboardContext.Instance.Cache.ContainsKey(AssociatedPreset))
            {
                Preset cloneShareScene = GPDCloningUtility.CreateSharedScene(cloneAction, AssociatedPreset);
                ClipboardContext.Instance.Cache.Add(this.AssociatedPreset, cloneShareScene);
            }

            // This original-to-clone entry is what CloneAssociations reads, so CloneInternal must
            // run first for every action being pasted.
            ClipboardContext.Instance.Cache.Add(this, cloneAction);

            return cloneAction;
        }

        /// <summary>
        /// clone association for the executive action.
        /// Executive action should always have an associated preset, in case of localscene when assigned to executive preset, it will clone the local scene to a shared scene
        /// </summary>
        internal override void CloneAssociations()
        {
            // Reads the clone recorded by CloneInternal. AssociatedPreset is dereferenced below,
            // so it must be non-null here.
            var clonedAction = (ExecutionAction)ClipboardContext.Instance.Cache[this];

            Preset setPresetToExecutiveAction;
            // if the associated preset is shared and not found in clipboard context cahce, then hook the original itself, else find the clone object from clipboard context cache
            if(this.AssociatedPreset.IsShared && !ClipboardContext.Instance.Cache.ContainsKey(this.AssociatedPreset))
            {
                setPresetToExecutiveAction = this.AssociatedPreset;
            }
            else
            {
                setPresetToExecutiveAction = (Preset)ClipboardContext.Instance.Cache[this.AssociatedPreset];
            }

            // The link is made from the preset side, as in the constructor that takes a preset.
            setPresetToExecutiveAction.AssignExecutionAction(clonedAction);
        }

        #endregion Copy/Paste

        #region Associations

        #region Get Methods

        /// <summary>
        /// Calls the Presets to get the assigned action
        /// </summary>
        /// <returns></returns>
        private Preset GetAssignedPreset()
        {
            return this.LazyLoadedPresetAssignedTo;
        }

        #endregion Get Methods

        #region Set Methods

        /// <summary>
        /// Sets the assigned Presets
        /// </summary>
        /// <param name="newPreset"></param>
        private void SetAssignedPreset(Preset newPreset)
        {
            // Reference comparison: assigning the preset already held does nothing and raises no
            // event.
            if(this.LazyLoadedPresetAssignedTo != newPreset)
            {
                Preset oldPreset = this.LazyLoadedPresetAssignedTo;

                // Assign the new Scene
                this.LazyLoadedPresetAssignedTo = newPreset;

                // Notify and mark dirty
                RaisePropertyChangeAndMarkDirty("PresetAssignedTo");
            }
        }

        /// <summary>
        /// Used for load purpose during deserialization
        /// </summary>
        /// <param name="newPreset"></param>
        private void LoadAssociatedPreset(Preset newPreset)
        {
            // Sets the reference without raising a property change or marking the object dirty,
            // unlike SetAssignedPreset.
            this.LazyLoadedPresetAssignedTo = newPreset;
        }

        #endregion Set Methods

        /// <summary>
        /// Registers call back methods for <see cref="ExecutionAction"/>.
        /// </summary>
        /// <param name="callbackMethods"><see cref="AssociationCallbackMethods<T1, T2>"/> object.</param>
        public void SetAssociationCallback(AssociationCallbackMethods<ExecutionAction, Preset> callbackMethods)
        {
            // The unassign delegate is bound to the preset held at registration time. With no
            // preset, the NullUnassignDelegate supplied by callbackMethods is used instead.
            callbackMethods.SetCallbackMethods(
              GetAssignedPreset,
              SetAssignedPreset,
              this.LazyLoadedPresetAssignedTo != null ? new AssociationBase<ExecutionAction, Preset>.UnassignObjectMethod(((Preset)this.LazyLoadedPresetAssignedTo).UnassignExecutionAction) : callbackMethods.NullUnassignDelegate,
              LoadAssociatedPreset);
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            // DelayAction.WriteNullProperties is called before this class's own columns are
            // written.
            DelayAction.WriteNullProperties(writer);

            writer.Write("ExecutionType", (byte)executionType);

            // With no preset, 0 is written as the PresetId.
            if(AssociatedPreset != null)
            {
                writer.Write("PresetId", AssociatedPreset.Id);
            }
            else
            {
                writer.Write("PresetId", 0u);
            }
        }

        /// <summary>
        /// Static, so it can be called without an instance; it writes zero for both columns this
        /// class owns, ExecutionType and PresetId.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("ExecutionType", (byte)0);
            writer.Write("PresetId", 0u);
        }

        #endregion Associations
        #endregion internal Methods
    }
}

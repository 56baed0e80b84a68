/*
 * Keeps one conditional state per state of a project variable, each holding its own child
 * programming model, and keeps that list in step with the variable. Binding a variable, through
 * the private constructor or the Variable property, registers this model with the variable,
 * subscribes to its list-changed event and rebuilds the states in PopulateChildConditionalStates.
 * Later additions and upward moves of variable states arrive through Variable_BelridorListChanged.
 * Most queries, such as IsProgrammed, ButtonActionsNeeded and GetPresetAssignments, combine the
 * answers of the child models. The child list is fetched lazily on first use, and cloning, loading
 * and writing all depend on the parent and the variable being resolvable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Programming model whose behaviour is split across conditional states, one per variable
    /// state. It also takes part in a one-to-one association with a Variable through the callbacks
    /// registered in SetAssociationCallback.
    /// </summary>
    public class SimpleConditionalProgrammingModel : ProgrammingModel, IAssociationObject<SimpleConditionalProgrammingModel, Variable>
    {
        #region Fields

        /// <summary>
        /// Lazy reference to the bound variable, keyed by a uint id and an ObjectType; it stays
        /// null until a variable is first set or loaded.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Variable> variable;
        /// <summary>
        /// Backing list of conditional states; it stays null until the ChildConditionalStates
        /// property is first read, which creates and fetches it.
        /// </summary>
        private ConditionalStateList childConditionalStates;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Only tags the object type; no variable is bound and no states are created, so the caller
        /// must fill the object afterwards, as InitializeFromDatabase does.
        /// </summary>
        internal SimpleConditionalProgrammingModel() :
            base()
        {
            this.ObjectType = ObjectType.SimpleConditionalProgrammingModel;
        }

        /// <summary>
        /// The base receives this model's own object type, while programmingModelObjectType is the
        /// type given to the child models built by PopulateChildConditionalStates.
        /// </summary>
        private SimpleConditionalProgrammingModel(ProjectDomainObjectBase belridorParent, Variable variable, Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
            : base("SCPM", belridorParent, ObjectType.SimpleConditionalProgrammingModel)
        {
            // With a null variable the object is left without an association and without
            // conditional states.
            if (variable == null) { return; }
            // PopulateChildConditionalStates reads the variable through the Variable property, and
            // nothing else in this constructor stores it, so the assignment must come first.
            variable.AssignSimpleConditionalProgrammingModel(this);
            PopulateChildConditionalStates(programmingModelObjectType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Writes go through SetProperty under the name "Variable", which SetPropertyInternal
        /// handles with validation and repopulation rather than a plain field write.
        /// </summary>
        public Variable Variable
        {
            get
            {
                return this.LazyLoadedVariable;
            }
            set
            {

                this.SetProperty("Variable", value);
            }
        }

        /// <summary>
        /// Reads return null when no reference exists. Writes reuse the existing reference or wrap
        /// the value in a new one, so setting null on a fresh object still creates a reference that
        /// holds null.
        /// </summary>
        private Variable LazyLoadedVariable
        {
            get
            {
                if (this.variable != null)
                {
                    return this.variable.Value;
                }
                return null;
            }
            set
            {
                if (this.variable != null)
                {
                    this.variable.Value = value;
                }
                else
                {
                    this.variable = new ReferenceLazyLoad<uint, ObjectType, Variable>(value);
                }
            }
        }

        /// <summary>
        /// The first access creates the list under the name "ChildConditionalStates" and fetches
        /// its contents. Every later access returns that same list, so all members below share it.
        /// </summary>
        private ConditionalStateList ChildConditionalStates
        {
            get
            {
                if (this.childConditionalStates == null)
                {
                    this.childConditionalStates = new ConditionalStateList(this, "ChildConditionalStates");
                    // Fetch runs once, right after creation, so the list is loaded before any
                    // caller sees it.
                    this.childConditionalStates.Fetch();
                }

                return this.childConditionalStates;
            }
        }

        /// <summary>
        /// True only when the direct parent is a KeypadButton that reports itself as a dimmer or
        /// GrafikT slider button; any other parent gives false.
        /// </summary>
        private bool IsParentDimmerOrGrafikTSliderButton
        {
            get
            {
                if (this.BelridorParent is KeypadButton && (this.BelridorParent as KeypadButton).IsDimmerOrGrafikTSliderButton)
                    return true;

                return false;
            }
        }
        
        /// <summary>
        /// Returns if more than one Preset Assignments exist in the current Programming model
        /// <para>ControlAction assigned to SingleSceneKeypadButton not considered as a presetAssignment</para>
        /// </summary>
        public override bool MoreThanOnePresetAssignmentsExist
        {
            // Each child programming model is asked in turn, and the loop stops at the first that
            // reports true. The result is true only if some single child reports true, and it is
            // false when there are no conditional states.
            get
            {
                bool moreThanOnePresetAssignmentsExist = false;
                foreach (ConditionalState conditionalState in GetChildConditionalStates())
                {
                    moreThanOnePresetAssignmentsExist = conditionalState.ProgrammingModel.MoreThanOnePresetAssignmentsExist;
                    if (moreThanOnePresetAssignmentsExist)
                        break;
                }
                return moreThanOnePresetAssignmentsExist;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hides the base factory with new. Callers get a model that is already bound to the
        /// variable and populated, unless the variable is null.
        /// </summary>
        internal static new SimpleConditionalProgrammingModel Create(ProjectDomainObjectBase belridorParent, Variable variable, Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
        {
            return new SimpleConditionalProgrammingModel(belridorParent, variable, programmingModelObjectType);
        }

        /// <summary>
        /// Always throws a localized not-supported exception; presets are never orphaned through
        /// this model.
        /// </summary>
        internal override void OrphanAllPresets()
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.MethodNotSupported, "SimpleConditionalProgrammingModel", "OrphanAllPresets"));
        }

        #region DomainObjectBase Overrides

        /// <summary>
        /// Each supported parent type builds a fresh model for the variable, then the existing
        /// conditional states are pasted into it. A parent type outside this list throws
        /// NotImplementedException.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            SimpleConditionalProgrammingModel clone = null;

            switch (parent.ObjectType)
            {
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Button:
                    clone = (SimpleConditionalProgrammingModel)((KeypadButton)parent).CreateSimpleConditionalProgrammingModelInternal(this.Variable);
                    break;
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.TimeClockEvent:
                    clone = (SimpleConditionalProgrammingModel)((TimeClockEvent)parent).CreateSimpleConditionalProgrammingModelInternal(this.Variable);
                    break;
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ContactClosureInputSensorConnection:
                    clone = (SimpleConditionalProgrammingModel)((ContactClosureInputSensorConnection)parent).CreateSimpleConditionalProgrammingModelInternal(this.Variable);
                    break;
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.OccupancyGroup:
                    clone = (SimpleConditionalProgrammingModel)((OccupancyGroup)parent).CreateSimpleConditionalProgrammingModelInternal(this.Variable);
                    break;
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.IntegrationCommandArgument:
                    clone = (SimpleConditionalProgrammingModel)((IntegrationCommandArgument)parent).CreateSimpleConditionalProgrammingModelInternal(this.Variable);
                    break;
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SensorModeManager:
                    // A sensor mode manager binds the clone to its own associated variable rather
                    // than to this model's variable.
                    SensorModeManager sensorMode = (SensorModeManager)parent;
                    clone = (SimpleConditionalProgrammingModel)sensorMode.CreateSimpleConditionalProgrammingModel(sensorMode.AssociatedVariable);
                    break;
                case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Door:
                    clone = (SimpleConditionalProgrammingModel)((Door)parent).CreateSimpleConditionalProgrammingModelInternal(this.Variable);
                    break;
                default:
                    throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // Placed after the switch so that every parent branch shares the same step of copying
            // this model's states into the new clone.
            this.ChildConditionalStates.PasteAllIn(clone);


            return clone;
        }

        /// <summary>
        /// Forwards association cloning to the conditional state list; reading the property also
        /// fetches the list if it was not yet loaded.
        /// </summary>
        internal override void CloneAssociations()
        {
            if (this.ChildConditionalStates != null)
            {
                this.ChildConditionalStates.CloneAssociations();
            }
        }

        /// <summary>
        /// Two models match only when they hold the same Variable reference and their state lists
        /// compare as clones. The target is cast without a type check, so it must be a
        /// SimpleConditionalProgrammingModel.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            SimpleConditionalProgrammingModel clone = (SimpleConditionalProgrammingModel)target;

            //If variable are not same then return false. That means SCPM with different variable are not same
            if (this.Variable != clone.Variable)
                return false;

            if (!this.ChildConditionalStates.IsCloneOf(clone.ChildConditionalStates))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Children are deleted first, then the handler is removed. After that, changes to the
        /// variable's states no longer add or move conditional states here.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildConditionalStates.DeleteAll();
            RemoveEventHandler();
        }

        /// <summary>
        /// Business-rule prevalidation runs first. Variable and HoldTime are handled here and every
        /// other property goes to the base, and the old value is returned in every case.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "Variable":
                    {
                        oldValue = this.Variable;
                        // Setting the same variable again changes nothing beyond the
                        // prevalidation.
                        if (this.LazyLoadedVariable != (Variable)propertyValue)
                        {
                            // Example: the old variable's default state has a conditional state
                            // whose model is of type T, so T is reused for the new states. With no
                            // old variable, or no matching state, the single-action type is used.
                            ObjectType programmingModelObjectType = ObjectType.SingleActionProgrammingModel;

                            if (this.LazyLoadedVariable != null)
                            {
                                programmingModelObjectType = this.GetProgrammingModelFromConditionalStatesForDefaultVariableState();
                                // Detaching from the old variable before attaching the new one
                                // stops the old variable's list changes from reaching this model.
                                RemoveEventHandler();
                                this.LazyLoadedVariable.UnAssignSimpleConditionalProgrammingModel(this);
                            }

                            if (propertyValue == null)
                            {
                                throw new BelridorException("Variable cannot be null");
                            }
                            ((Variable)propertyValue).AssignSimpleConditionalProgrammingModel(this);
                            // AddEventHandler unsubscribes before subscribing, so this call cannot
                            // leave two subscriptions on the new variable.
                            AddEventHandler();

                            // Under an occupancy group ancestor, the dual-action type
                            // takes the place of the type taken from the old variable.
                            if (GetAncestorObject(ObjectType.OccupancyGroup) != null)
                            {
                                PopulateChildConditionalStates(ObjectType.DualActionProgrammingModel);
                            }
                            else
                            {
                                PopulateChildConditionalStates(programmingModelObjectType);
                            }
                        }
                        break;
                    }
                // The hold time is not stored on this model here; it is pushed to the children,
                // and the value returned as old is this model's own HoldTime.
                case "HoldTime":
                    {
                        //To handle temperature button programming case 
                        oldValue = this.HoldTime;
                        SetHoldTimeForAllConditionalState((byte)propertyValue);
                        break;
                    }
                default:
                    {
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return oldValue;
        }

        /// <summary>
        /// Events stay suppressed while the fields are filled from the reader and are switched back
        /// on only after the variable lookup.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            // Id, WhereUsedId, Name, DatabaseRevision and SortOrder use not-null reads, while the
            // template columns use reads whose results may be null.
            this.id = reader.GetNotNullUInt32("ProgrammingModelID");
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent is not fetched here; SetParent only installs a lazy reference for the
            // stored type and id.
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentType");
            SetParent(parentObjectType, reader.GetUInt32("ParentID"));

            // The object is marked old and added to the cache before the variable is fetched, and
            // it is marked old again once events are back on.
            MarkOld();
            Cache.GetCache().Add(this);
            // The variable is fetched only when VariableId holds a value, and the return value of
            // the association call is not used.
            if (reader.GetUInt32("VariableId") != null)
            {
                Variable.Fetch((uint)reader.GetUInt32("VariableId")).GetAssignedSimpleConditionalProgrammingModel();
            }
            this.SuppressEvent = false;

            MarkOld();
            this.xid = reader.GetString("Xid");
            // A row without an Xid gets a newly generated one.
            if (this.xid == null)
            {
                generateXID(true);
            }
        }
        #endregion

        /// <summary>
        /// Compiles processors to transfer to. A check is made to see if Control Station Device exists in the parent hierarchy.
        /// If not the processor that will be subscribing for temperature data will be the one to which the object is being transferred.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //if this is manually programmed, add ManualHoldDownProgrammingEvent to manual holddown processor
            ControlStationDevice manuallyProgrammedDevice = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            // When an ancestor control station device is manually programmed, the model is mapped
            // by its id alone.
            if (manuallyProgrammedDevice != null && manuallyProgrammedDevice.IsManuallyProgrammed)
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                // Otherwise the parent's processor list and master processor are used. The parent
                // must be a ProjectDomainObjectBase, or the as-cast gives null and these reads
                // throw.
                ReadOnlyCollection<uint> processorIds = (this.BelridorParent as ProjectDomainObjectBase).ProcessorsToTransferToIds;
                uint? masterProcessorId = (this.BelridorParent as ProjectDomainObjectBase).MasterProcessorId;

                //Control Station Device may not exist in the parent hierarchy. So Conditional Programming Model was not aware of the processors it has to transfer to.
                //This is the first time we are checking and comparing with processors it has to transfer to, and hence we can compile the processors now.
                if (processorIds.Count > 0 && masterProcessorId.HasValue)
                {
                    // The full mapping needs both a non-empty processor list and a master id; if
                    // either is missing, the id-only entry below is used.
                    ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
        }


        /// <summary>
        /// Copies the raise/lower direction of a single-scene or master raise/lower model into the
        /// matching child models; any other source type leaves the states unchanged.
        /// </summary>
        internal override void LoadState(ProgrammingModel programmingModel)
        {
            SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerProgrammingModel = null;
            MasterRaiseLowerProgrammingModel masterRaiseLowerProgrammingModel = null;
            switch (programmingModel.ObjectType)
            {
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    singleSceneRaiseLowerProgrammingModel = programmingModel as SingleSceneRaiseLowerProgrammingModel;
                    this.CopyRaiseLowerDirectionToConditionalStates(singleSceneRaiseLowerProgrammingModel.Direction);
                    break;
                case ObjectType.MasterRaiseLowerProgrammingModel:
                    masterRaiseLowerProgrammingModel = programmingModel as MasterRaiseLowerProgrammingModel;
                    this.CopyRaiseLowerDirectionToConditionalStates(masterRaiseLowerProgrammingModel.Direction);
                    break;
            }
        }

        /// <summary>
        /// Always returns a new empty collection; this model itself reports nothing here, even when
        /// its child models hold assignments.
        /// </summary>
        public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
        {
            return new List<IAssignableObject>().AsReadOnly();
        }

        internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            //Since Preset Assignments won't be available in SimpleConditionalProgrammingModel.
            //Implementing this method has no impact.
        }

        internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            //Since Preset Assignments won't be available in SimpleConditionalProgrammingModel.
            //Implementing this method has no impact.
        }

        /// <summary>
        /// Removal is delegated to every child programming model in turn.
        /// </summary>
        internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
        {
            foreach (ConditionalState conditionalState in ObservableConditionalStates)
            {
                conditionalState.ProgrammingModel.RemoveAllPresetAssignmentsForAssignableObject(assignableObject);
            }
        }

        /// <summary>
        /// Builds the union of the action types that the children need, keeping the order in which
        /// they were first seen. Example: children needing [A, B] and [B, C] give [A, B, C].
        /// </summary>
        internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
        {
            List<ButtonActionTypes> buttonActionsNeeded = new List<ButtonActionTypes>();
            foreach (ConditionalState conditionalState in this.ObservableConditionalStates)
            {
                foreach (ButtonActionTypes buttonActionType in conditionalState.ProgrammingModel.ButtonActionsNeeded())
                {
                    //Check for repititions
                    if (!buttonActionsNeeded.Contains(buttonActionType))
                    {
                        buttonActionsNeeded.Add(buttonActionType);
                    }
                }
            }
            return buttonActionsNeeded.AsReadOnly();
        }
        /// <summary>
        /// The method shall return true if any of the conditional have been progammed
        /// </summary>
        /// <returns></returns>
        public override bool IsProgrammed()
        {
            /*Note: Utilizes Short-circuit evaluation.The method will return as soon as it finds a programmed conditional 
            inside the ObservableConditionalStates*/
            foreach (ConditionalState conditionalState in this.ObservableConditionalStates)
            {
                if (conditionalState.ProgrammingModel.IsProgrammed())
                {
                    return true;
                }
            }
            // Also reached when there are no conditional states.
            return false;
        }

        
        /// <summary>
        /// Retrieves all the PresetAssignments of all the ConditionalStates
        /// </summary>
        /// <param name="predicate">Filter Expression</param>
        /// <returns>Filtered PresetAssignment Collection</returns>
        public override IEnumerable<PresetAssignment> GetPresetAssignments(Func<PresetAssignment, bool> predicate)
        {
            // Flattens the children's preset assignments and passes the predicate to each child.
            // The state collection is obtained when the method is called, while each child's own
            // query runs only as the result is enumerated.
            return from conditionalState in GetChildConditionalStates()
                   from presetAssignment in conditionalState.ProgrammingModel.GetPresetAssignments(predicate)
                   select presetAssignment;
        }

        /// <summary>
        /// The parent is brought up to date first, and then the base logic runs for this object.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// A deleted model writes only Id, the delete-descendants flag, NeedsTransfer and Xid; a
        /// live model writes the full record.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (this.IsDeleted)
            {
                writer.Write("DeleteDescendants", this.deletePresets);
            }
            else
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are recomputed just before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // The design revision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                writer.Write("LedLogic", (byte)this.LedLogic);
                writer.Write("UseReverseLedLogic", this.UseReverseLedLogic);
                writer.Write("Notes", this.Notes);
                //Set LightingControlType_Processor to previously saved value before setting it to null in AdvancedConditionalProgrammingModel because this value is used for display purpose in processor
                writer.Write("LightingControlType_Processor", (byte)lightingControlType);
                AdvancedConditionalProgrammingModel.WriteNullProperties(writer); //Adanced conditional model properties
                // Hold, double-tap, direction and preset fields are written as typed nulls.
                // Settings such as hold time live on the child models, as
                // SetHoldTimeForAllConditionalState shows.
                writer.Write("AllowDoubleTap", default(bool?));
                writer.Write("HeldButtonAction", default(byte?));
                writer.Write("HoldTime", default(byte?));
                writer.Write("StopQedShadesIfMoving", default(bool?));
                writer.Write("Direction", default(byte?));
                writer.Write("PresetId", default(int?));
                writer.Write("PressPresetId", default(int?));
                writer.Write("ReleasePresetId", default(int?));
                writer.Write("OnPresetID", default(int?));
                writer.Write("OffPresetID", default(int?));
                writer.Write("DoubleTapPresetId", default(int?));
                writer.Write("HoldPresetId", default(int?));
                // The same lightingControlType value is written under both the processor key and
                // the plain LightingControlType key.
                writer.Write("LightingControlType", (byte)lightingControlType);

                // With no variable a null VariableId is written; otherwise the uint id is cast to
                // int and written as a nullable int.
                if (this.Variable != null)
                {
                    writer.Write("VariableId", (int?)(int)this.Variable.Id);
                }
                else
                {
                    writer.Write("VariableId", default(int?));
                }
                WriteCommonProperties(writer);
                writer.Write("CanNotBeRaiseLowered", CanNotBeRaiseLowered());
            }
            writer.Write("NeedsTransfer", this.NeedsTransfer);
            writer.Write("Xid", this.Xid);
        }

        /// <summary>
        /// Only children that have a programming model with a non-null AllowHold get the new hold
        /// time; all others keep their value.
        /// </summary>
        private void SetHoldTimeForAllConditionalState(byte newHoldTime)
        {
            foreach (ConditionalState conditionalState in this.ObservableConditionalStates)
            {
                if (conditionalState.ProgrammingModel != null)
                {
                    if (conditionalState.ProgrammingModel.AllowHold != null)
                    {
                        conditionalState.ProgrammingModel.HoldTime = newHoldTime;
                    }
                }
            }
        }
        #endregion

        #region Associations

        /// <summary>
        /// Reading through ChildConditionalStates means the first call fetches the list.
        /// </summary>
        public ReadOnlyCollection<ConditionalState> GetChildConditionalStates()
        {
            return this.ChildConditionalStates.GetContents();
        }

        /// <summary>
        /// Observable view over the same shared list; the methods that act on child models iterate
        /// over it.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ConditionalState> ObservableConditionalStates
        {
            get
            {
                return this.ChildConditionalStates.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds the state straight to the list, without going through a command.
        /// </summary>
        internal ConditionalState AddNewConditionalStateInternal(VariableState variableState, Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
        {
            return this.ChildConditionalStates.AddNew(variableState, programmingModelObjectType);
        }

        /// <summary>
        /// Goes through AddNewChildConditionalStateCommand.
        /// </summary>
        private ConditionalState AddNewConditionalState(VariableState variableState, Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
        {
            SimpleConditionalProgrammingModel conditionalState = (SimpleConditionalProgrammingModel)new AddNewChildConditionalStateCommand(this,
                                    variableState, programmingModelObjectType).Execute();
            // The new state is taken as the last item of the returned model's list, so the command
            // must return this model with the new state appended at the end.
            return conditionalState.ChildConditionalStates[conditionalState.ChildConditionalStates.Count - 1];
        }

        /// <summary>
        /// Both overloads run a MoveChildCommand; the overload with an index places the state at
        /// that position.
        /// </summary>
        private void MoveConditionalState(ConditionalState child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        private void MoveConditionalState(int index, ConditionalState child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Removing first keeps a single subscription even when this is called repeatedly. The
        /// variable must not be null here.
        /// </summary>
        private void AddEventHandler()
        {
            RemoveEventHandler();
            this.LazyLoadedVariable.BelridorListChanged += new BelridorListChangedEventHandler(this.Variable_BelridorListChanged);
        }

        /// <summary>
        /// A new delegate for the same instance and method compares equal, so it removes the
        /// earlier subscription.
        /// </summary>
        private void RemoveEventHandler()
        {
            if (this.LazyLoadedVariable != null)
            {
                this.LazyLoadedVariable.BelridorListChanged -= new BelridorListChangedEventHandler(this.Variable_BelridorListChanged);
            }
        }

        /// <summary>
        /// Clears all states, then adds one state per variable state in the variable's order. At
        /// least one variable state must exist, because index 0 is read without a check.
        /// </summary>
        private void PopulateChildConditionalStates(Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
        {
            ConditionalState conditionalState = null;
            ChildConditionalStates.DeleteAll();
            conditionalState = AddNewConditionalState(Variable.GetChildVariableStates()[0], programmingModelObjectType);

            // The first state always uses programmingModelObjectType. Dimmer or GrafikT slider
            // parents then get any-colour LED logic, with double tap except on GrafikT devices,
            // and slider master buttons get no LED and no double tap.
            if (IsParentDimmerOrGrafikTSliderButton)
            {
                conditionalState.ProgrammingModel.LedLogic = LedLogicType.AnyColorProcessOutput; //Fix for bug 25994. VC team changed the Led Logic to AnyColorProcessOutput for AC programmed Dimmer Device.
                if (conditionalState.ProgrammingModel.IsDeviceGrafikT == false)
                {
                    conditionalState.ProgrammingModel.AllowDoubleTap = true; // Fix for bug 26998
                }
            }
            else if (this.BelridorParent.BelridorParent is SliderControlStationDevice) //If Slider masterbutton
            {
                conditionalState.ProgrammingModel.LedLogic = LedLogicType.NoLedProcessOutput;
                conditionalState.ProgrammingModel.AllowDoubleTap = false; // Fix for bug 26998
            }

            // Example: for a plain keypad button with three variable states and type T, the first
            // state gets T and the other two get SingleActionProgrammingModel. Occupancy
            // group, contact closure, door and voice command parents use T for every state.
            for (int count = 1; count < (Variable.GetChildVariableStates()).Count; count++)
            {
                if ((this.BelridorParent is OccupancyGroup) || this.BelridorParent is ContactClosureInputSensorConnection || (this.BelridorParent is Door) || IsParentVoiceCommandKeypad)
                {
                    conditionalState = AddNewConditionalState(Variable.GetChildVariableStates()[count], programmingModelObjectType);
                }
                else if (this.BelridorParent.BelridorParent is SliderControlStationDevice) //If Slider masterbutton
                {
                    conditionalState = AddNewConditionalState(Variable.GetChildVariableStates()[count], programmingModelObjectType);
                    conditionalState.ProgrammingModel.LedLogic = LedLogicType.NoLedProcessOutput;
                    conditionalState.ProgrammingModel.AllowDoubleTap = false; // Fix for bug 26998
                }
                else if (IsParentDimmerOrGrafikTSliderButton)
                {
                    conditionalState = AddNewConditionalState(Variable.GetChildVariableStates()[count], programmingModelObjectType);
                    conditionalState.ProgrammingModel.LedLogic = LedLogicType.AnyColorProcessOutput;//Fix for bug 25994. VC team changed the Led Logic to AnyColorProcessOutput for AC programmed Dimmer Device.
                    if (conditionalState.ProgrammingModel.IsDeviceGrafikT == false)
                    {
                        conditionalState.ProgrammingModel.AllowDoubleTap = true; // Fix for bug 26998
                    }
                }
                else
                {
                    conditionalState = AddNewConditionalState(Variable.GetChildVariableStates()[count], ObjectType.SingleActionProgrammingModel);
                }
            }
        }

        /// <summary>
        /// Finds the state tied to the current variable's default state and returns its model type,
        /// or SingleActionProgrammingModel when none matches. It must run before the variable
        /// is replaced, as SetPropertyInternal does.
        /// </summary>
        private Gulliver.Infrastructure.DomainObjectFramework.ObjectType GetProgrammingModelFromConditionalStatesForDefaultVariableState()
        {
            //Initialze it set to SingleActionProgrammingModel
            Gulliver.Infrastructure.DomainObjectFramework.ObjectType progrmmingModelObjectTpe = ObjectType.SingleActionProgrammingModel;
            //Check the child conditional states for programming model associated with default variable state
            foreach (ConditionalState conditionalState in ChildConditionalStates)
            {
                if (Variable.DefaultVariableState.Equals(conditionalState.VariableState))
                {
                    progrmmingModelObjectTpe = conditionalState.ProgrammingModel.ObjectType;
                    break;
                }
            }
            return progrmmingModelObjectTpe;
        }

        /// <summary>
        /// Returns the first state whose VariableState equals the argument, or null when none
        /// matches.
        /// </summary>
        private ConditionalState GetAssociatedConditionalState(VariableState variableState)
        {
            ConditionalState conditionalState = null;
            foreach (ConditionalState conditionalStateInPositionInQuestion in this.GetChildConditionalStates())
            {
                if (conditionalStateInPositionInQuestion.VariableState.Equals(variableState))
                {
                    conditionalState = conditionalStateInPositionInQuestion;
                    break;
                }
            }
            return conditionalState;
        }

        /// <summary>
        /// Only changes to the variable's ChildVariableStates list are handled. An addition appends
        /// a state, MoveUp moves the matching state, and all other change types are ignored here.
        /// </summary>
        private void Variable_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            if (e.ListName == "ChildVariableStates")
            {
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.Add:
                        {
                            object variableState = null;
                            variableState = e.ObjectAffected;

                            // The new state's model type depends on the parent, checked in this
                            // order: occupancy group, sensor mode ancestor, dimmer or slider
                            // button, advanced-conditional sensor mode manager, voice command
                            // keypad, and otherwise the single-action type.
                            if (this.BelridorParent is OccupancyGroup)
                            {
                                AddNewConditionalState((VariableState)variableState, ObjectType.DualActionProgrammingModel);
                            }
                            else if (GetAncestorObject(ObjectType.SensorMode) != null)
                            {
                                // Under a sensor mode the new state gets no LED output and no
                                // double tap.
                                ConditionalState cs = AddNewConditionalState((VariableState)variableState, ObjectType.DualActionProgrammingModel);
                                cs.ProgrammingModel.LedLogic = LedLogicType.NoLedProcessOutput;
                                cs.ProgrammingModel.AllowDoubleTap = false;
                            }
                            else if (IsParentDimmerOrGrafikTSliderButton)
                            {
                                ConditionalState cs = AddNewConditionalState((VariableState)variableState, ObjectType.AdvancedToggleProgrammingModel);
                                cs.ProgrammingModel.LedLogic = LedLogicType.AnyColorProcessOutput; //Fix for bug 25994. VC team changed the Led Logic to AnyColorProcessOutput for AC programmed Dimmer Device.
                                cs.ProgrammingModel.AllowDoubleTap = true; // Fix for bug 26998
                            }
                            else if (this.BelridorParent is SensorModeManager && (this.BelridorParent as SensorModeManager).IsProgrammingAdvancedConditional)
                            {
                                AddNewConditionalState(variableState as VariableState, ObjectType.AdvancedConditionalProgrammingModel);
                            }
                            else if (IsParentVoiceCommandKeypad)
                            {
                                AddNewConditionalState((VariableState)variableState, ObjectType.DualActionProgrammingModel);
                            }
                            else
                            {
                                AddNewConditionalState((VariableState)variableState, ObjectType.SingleActionProgrammingModel);
                            }
                            break;
                        }
                    case BelridorListChangedType.MoveUp:
                        {
                            // The state is moved to the event's ItemIndex, so the conditional
                            // states keep the same order as the variable's states.
                            VariableState variableState = e.ObjectAffected as VariableState;
                            ConditionalState cs = GetAssociatedConditionalState(variableState);
                            MoveConditionalState(e.ItemIndex, cs);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Installs a lazy parent reference that uses the fetch method for the stored type. A
        /// contact closure connection is fetched through SensorConnection.Fetch, and an unlisted
        /// type leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.Button:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
                    break;
                case ObjectType.ContactClosureInputSensorConnection:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
                    break;
                case ObjectType.TimeClockEvent:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClockEvent.Fetch));
                    break;
                case ObjectType.PartitionWall:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PartitionWall.Fetch));
                    break;
                case ObjectType.OccupancyGroup:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, OccupancyGroup.Fetch));
                    break;
                case ObjectType.IntegrationCommandArgument:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, IntegrationCommandArgument.Fetch));
                    break;
                case ObjectType.SensorModeManager:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorModeManager.Fetch));
                    break;
                case ObjectType.Door:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Door.Fetch));
                    break;
            }
        }
        
        /// <summary>
        /// Without an index the state is appended, and the overload below inserts it at the given
        /// index. A child that is not a ConditionalState throws.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ConditionalState)
            {
                this.ChildConditionalStates.Add((ConditionalState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildType, typeof(SimpleConditionalProgrammingModel).ToString());
            }
        }
        
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.ConditionalState)
            {
                this.ChildConditionalStates.Insert(index, (ConditionalState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildType, typeof(SimpleConditionalProgrammingModel).ToString());
            }
        }

        /// <summary>
        /// Sets the direction on every child model that is a single-scene or master raise/lower
        /// model; other child types are skipped.
        /// </summary>
        internal void CopyRaiseLowerDirectionToConditionalStates(RaiseLowerDirection direction)
        {
            SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerProgrammingModel = null;
            MasterRaiseLowerProgrammingModel masterRaiseLowerProgrammingModel = null;

            foreach (ConditionalState conditionalState in this.GetChildConditionalStates())
            {
                switch (conditionalState.ProgrammingModel.ObjectType)
                {
                    case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                        singleSceneRaiseLowerProgrammingModel = conditionalState.ProgrammingModel as SingleSceneRaiseLowerProgrammingModel;
                        singleSceneRaiseLowerProgrammingModel.Direction = direction;
                        break;
                    case ObjectType.MasterRaiseLowerProgrammingModel:
                        masterRaiseLowerProgrammingModel = conditionalState.ProgrammingModel as MasterRaiseLowerProgrammingModel;
                        masterRaiseLowerProgrammingModel.Direction = direction;
                        break;
                }
            }
        }

        #endregion

        #region Association Methods

        /// <summary>
        /// Registers the get, set, unassign and load callbacks. The unassign delegate is bound to
        /// the variable present when this runs, or to the framework's null delegate when there is
        /// none.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<SimpleConditionalProgrammingModel, Variable> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(new AssociationBase<SimpleConditionalProgrammingModel, Variable>.GetAssignedObjectMethod(this.GetAssociatedVariable),
                new AssociationBase<SimpleConditionalProgrammingModel, Variable>.SetAssignedObjectMethod(this.SetAssociatedVariable),
                null != this.LazyLoadedVariable ? new AssociationBase<SimpleConditionalProgrammingModel, Variable>.UnassignObjectMethod(this.LazyLoadedVariable.UnAssignSimpleConditionalProgrammingModel) : callbackMethods.NullUnassignDelegate,
                new AssociationBase<SimpleConditionalProgrammingModel, Variable>.LoadAssignedObjectMethod(this.LoadAssociatedVariable));
        }

        /// <summary>
        /// Loading path: stores the variable and subscribes, without raising a property change or
        /// marking the object dirty.
        /// </summary>
        private void LoadAssociatedVariable(Variable associatedVariable)
        {
            if (this.LazyLoadedVariable != associatedVariable)
            {
                this.LazyLoadedVariable = associatedVariable;
                AddEventHandler();
            }
        }

        private Variable GetAssociatedVariable()
        {
            return this.LazyLoadedVariable;
        }

        /// <summary>
        /// Unlike loading, a non-null assignment also raises the Variable change and marks the
        /// object dirty, while a null assignment only clears the reference.
        /// </summary>
        private void SetAssociatedVariable(Variable newVariableAssignedTo)
        {
            if (this.LazyLoadedVariable != newVariableAssignedTo)
            {
                if (null == newVariableAssignedTo)
                {
                    this.LazyLoadedVariable = null;
                }
                else
                {
                    this.LazyLoadedVariable = newVariableAssignedTo;
                    AddEventHandler();
                    RaisePropertyChangeAndMarkDirty("Variable");
                }
            }
        }

        /// <summary>
        /// Loaded states are added with LoadItem; any other child type throws.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ConditionalState)
            {
                this.ChildConditionalStates.LoadItem((ConditionalState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildType, typeof(SimpleConditionalProgrammingModel).ToString());
            }
        }

        #endregion  
    }
}

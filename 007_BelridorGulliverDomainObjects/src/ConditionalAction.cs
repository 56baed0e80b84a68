/*
 * Models a conditional action inside a trigger's action list. It owns one condition tree, a True
 * trigger made at construction, and an optional False trigger added on demand. Both children load
 * lazily from the database on first access, through a TriggerList and an
 * EvaluationBaseSingleChild. The public add methods run commands, while the internal methods
 * change the children and raise change notices. Deleting moves the actions inside the triggers up
 * to the parent list, and cloning rebuilds the condition and triggers under a new parent trigger.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;

    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

    public class ConditionalAction : ActionBase
    {
        /// <summary>
        ///  [070856] [Implementing page 14 and page 15 business rules] :
        /// 1)AND is not allowed on the same object.
        /// </summary>
        static ConditionalAction()
        {
            // Registers, once per type, a business rule tied to AddNewEvaluationCommand on
            // ConditionalAction, using the given message key for its error.
            CannotApplyAndOperatorOnSameObjectWithinSameCondition.Create(typeof(AddNewEvaluationCommand),
                                                                         typeof(ConditionalAction), (I18NStringKey)ERROR_MESSAGE_STRING_ID);
        }

        #region CONSTANTS
        private const string CONDITIONAL_ACTION_NAME = "ConditionalAction";
        private const string CHILD_TRIGGERS_NAME = "ChildTriggers";
        private const string FALSE_TRIGGER_NAME = "FalseTrigger";
        private const string EVALUATION_BASE_NAME = "Condition";
        private const int ERROR_MESSAGE_STRING_ID = 20618;
        #endregion

        #region FIELDS

        /// <summary>
        /// Backing field for ChildTriggers. It stays null until first read, when the list is built
        /// and fetched.
        /// </summary>
        private TriggerList childTriggers;

        /// <summary>
        /// Backing field for ConditionSingleChild, filled on first read in the same way.
        /// </summary>
        private EvaluationBaseSingleChild conditionSingleChild;

        #endregion

        #region CONSTRUCTORS
        // This is for sub classing
        internal ConditionalAction()
        {
            // Sets only the object type and adds no triggers, so an action loaded from a row gets
            // its triggers from the database fetch alone.
            this.ObjectType = ObjectType.ConditionalAction;
        }

        private ConditionalAction(Trigger belridorParent)
            : base(CONDITIONAL_ACTION_NAME, belridorParent, ObjectType.ConditionalAction)
        {
            // A newly created conditional action always starts with a True trigger. The False
            // trigger is added later through AddNewChildInternal.
            ChildTriggers.AddNew(TriggerType.True);
        }
        #endregion

        #region DONAMIN OBJECT PROPERTIES

        private TriggerList ChildTriggers
        {
            get
            {
                if (this.childTriggers == null)
                {
                    // Capacity 2 matches the True and False triggers. Fetch loads any stored
                    // triggers before the list is returned, so every accessor sees the persisted
                    // children.
                    this.childTriggers = new TriggerList(this, CHILD_TRIGGERS_NAME, 2);
                    this.childTriggers.Fetch();
                }

                return this.childTriggers;
            }
        }

        public BelridorObservableReadOnlyCollection<Trigger> ObservableTriggers
        {
            get
            {
                return this.ChildTriggers.GetObservableContents();
            }
        }

        public Trigger TrueTrigger
        {
            get
            {
                // Searches by trigger type rather than by position, so it returns null when no
                // trigger of that type exists. FalseTrigger is null until one is added.
                return this.ChildTriggers.FirstOrDefault(p => p.TriggerType == TriggerType.True);
            }
        }

        public Trigger FalseTrigger
        {
            get
            {
                return this.ChildTriggers.FirstOrDefault(p => p.TriggerType == TriggerType.False);
            }
        }

        private EvaluationBaseSingleChild ConditionSingleChild
        {
            get
            {
                if (this.conditionSingleChild == null)
                {
                    // Fetch loads the stored condition if there is one. Value can still be null
                    // when the action has no condition.
                    this.conditionSingleChild = new EvaluationBaseSingleChild(this, EVALUATION_BASE_NAME);
                    this.conditionSingleChild.Fetch();
                }

                return this.conditionSingleChild;
            }
        }

        public EvaluationBase Condition
        {
            get
            {
                return ConditionSingleChild.Value;
            }
        }
        #endregion

        public Trigger AddFalseTrigger()
        {
            // The command's result is cast back to a ConditionalAction, and that action's last
            // child trigger is returned. AddNewChildInternal ignores the requested child type and
            // only ever adds a False trigger.
            ConditionalAction conditionalAction = (ConditionalAction)new AddNewChildCommand(this, ObjectType.UserDefinedTrigger).Execute();
            return conditionalAction.ChildTriggers[conditionalAction.ChildTriggers.Count - 1];
        }

        #region METHODS

        internal static ConditionalAction Create(Trigger belridorParent)
        {
            return new ConditionalAction(belridorParent);
        }

        protected override void
            InitializeFromDatabase(
             IBelridorDataReader reader
            )
        {
            // Events are suppressed while the fields are filled from the row, so loading raises no
            // property change notices. They are switched back on before the object is cached.
            this.SuppressEvent = true;
            this.id = (uint)reader.GetUInt32("ActionID");
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(whereUsedId);
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.notes = reader.GetString("Notes");
            // The parent is stored as a lazy reference resolved through Trigger.Fetch, so the
            // parent trigger is loaded only when first used.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Trigger.Fetch));
            // The name is not read from the row. Every conditional action carries the same fixed
            // name.
            this.name = CONDITIONAL_ACTION_NAME;
            this.MarkOld();

            SuppressEvent = false;
            // Caching the loaded instance lets later fetches of the same ActionID reuse it instead
            // of reading the row again.
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            // Delete all trigger.
            ChildTriggers.DeleteAll();
            // Both triggers and the condition are cleared, so nothing beneath the action is left
            // behind.
            ConditionSingleChild.Clear();
        }

        protected override void DeleteInternal()
        {
            // When the whole action list is being deleted there is nothing left to re-sequence, so
            // the child actions are not moved.
            if (!((ActionList)ParentList).IsDeletingAll)
            {
                int sortorder = this.SortOrder;
                IList<ActionBase> childActionList = this.ChildTriggers.SelectMany(p => p.GetChildActions()).ToList();
                // For each action present inside this True/False Trigger move it's sortorder 
                // equal to the deleted conditional action so that it automatically gets re-sequenced
                // along with other remaining actions in the list 
                for (int i = childActionList.Count - 1; i >= 0; i--)
                {
                    // The actions are moved from last to first, each to the deleted action's sort
                    // order. If each move lands ahead of whatever held that slot, this keeps their
                    // relative order: with A then B, B moves first and A then lands before it.
                    BelridorParent.MoveChildInternal(childActionList[i], sortorder);
                }
            }
            // Base deletion runs only after every child action has been handed to the parent list.
            base.DeleteInternal();
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            // The action row has no columns specific to a conditional action, so the delay and
            // execution columns are written as their null values.
            DelayAction.WriteNullProperties(writer);
            ExecutionAction.WriteNullProperties(writer);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only a user-defined trigger can own the clone. Any other parent type throws.
            if (parent.ObjectType != ObjectType.UserDefinedTrigger)
            {
                throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // Creating the clone through the parent trigger places it in that trigger's action
            // list before the children are copied into it.
            ConditionalAction clone = (ConditionalAction)((Trigger)parent).AddNewConditionalAction();

            // copy single children
            this.CopySingleChildProperty(clone);

            // The condition is optional. When present, it is pasted under the clone.
            if (this.Condition != null)
                this.Condition.PasteIn(clone);

            this.ChildTriggers.PasteAllIn(clone);

            // Raised after the paste so that listeners see the clone's new condition.
            clone.OnPropertyChanged(EVALUATION_BASE_NAME);

            return clone;
        }

        internal override void CloneAssociations()
        {
            // Associations are cloned for the condition first and then for the triggers, following
            // the same tree that CloneInternal copies.
            if (this.Condition != null) this.Condition.CloneAssociations();

            this.ChildTriggers.CloneAssociations();
        }

        /// <summary>
        /// Notes is the only scalar property carried over to the target.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ((ConditionalAction)target).Notes = this.Notes;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Starts from the processor ids of the enclosing advanced conditional programming
            // model.
            IEnumerable<uint> processorsToTransferToIds = (GetAncestorObject(ObjectType.AdvancedConditionalProgrammingModel) as AdvancedConditionalProgrammingModel).ProcessorsToTransferToIds;
            
            // When the model lists processors and the product is not a RadioRa product, the action
            // is mapped to the union of the model's, condition's and triggers' ids. Otherwise only
            // its id is registered. For example, model {1,2}, condition {2,3} and one trigger {4}
            // give {1,2,3,4}, with 1 passed as the first id.
            if (processorsToTransferToIds.Count() > 0 && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                if (this.Condition != null)
                {
                    processorsToTransferToIds = processorsToTransferToIds.Union(this.Condition.ProcessorsToTransferToIds);
                }

                foreach (var trigger in this.ObservableTriggers)
                {
                    processorsToTransferToIds = processorsToTransferToIds.Union(trigger.ProcessorsToTransferToIds);
                }

                ObjectToProcessorMap.Add(this, processorsToTransferToIds.ToList(), processorsToTransferToIds.First());
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }
        
        public EvaluationBase AddNewCondition(ConditionObjectWrapper conditionObjectWrapper)
        {
            // After the command runs, Condition is read again, so the caller gets whatever root
            // condition the add left in place.
            new AddNewEvaluationCommand(this, conditionObjectWrapper).Execute();
            return Condition;
        }

        public EvaluationBase AddNewCondition(EvaluationOperator evaluationOperator, ConditionObjectWrapper conditionObjectWrapper)
        {
            new AddNewEvaluationCommand(this, evaluationOperator, conditionObjectWrapper).Execute();
            return Condition;
        }

        internal EvaluationBase AddNewConditionInternal(EvaluationBase conditionObject)
        {
            // Replaces the single child outright with the given condition object, then returns it
            // through Condition.
            this.ConditionSingleChild.Set(conditionObject);

            return Condition;
        }

        internal EvaluationBase AddNewConditionInternal(EvaluationOperator evaluationOperator, ConditionObjectWrapper conditionObjectWrapper)
        {
            // Hands both the operator and the wrapper to the single child and returns its result.
            return ConditionSingleChild.AddNewCondition(evaluationOperator, conditionObjectWrapper);
        }

        internal void ReplaceCondition(ConditionObjectWrapper newConditionObjectWrapper)
        {
            ConditionSingleChild.ReplaceCondition(newConditionObjectWrapper);
            // Raising the change and marking the action dirty after the replacement ensures the
            // new condition is saved and shown.
            this.RaisePropertyChangeAndMarkDirty(EVALUATION_BASE_NAME);
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // A False trigger is added only when none exists, so repeated calls never create a
            // second one.
            if (this.FalseTrigger == null)
            {
                ChildTriggers.AddNew(TriggerType.False);
                RaisePropertyChangeAndMarkDirty(FALSE_TRIGGER_NAME);
            }

            // Returns the False trigger, whether it was just added or was already there.
            return ChildTriggers.FirstOrDefault(p => p.TriggerType == TriggerType.False);
        }
        #endregion
    }
}

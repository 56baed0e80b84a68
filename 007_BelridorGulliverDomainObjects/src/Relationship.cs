/*
 * Groups child evaluations, which are conditions or further Relationship objects, under one AND/OR
 * operator to form the condition tree of a conditional action. Children are fetched lazily into an
 * EvaluationList, and every addition, insertion and replacement goes through that list. A change
 * of operator on any node is applied to every Relationship under the conditional action's root
 * condition, so the whole tree shares one operator. A clone is attached to its parent before its
 * operator and children are copied in. Compiling for transfer merges the processors of the
 * programming model with those of the children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    public class Relationship : EvaluationBase
    {
        #region Private Fields

        /// <summary>
        /// Stays null until first read through ChildEvaluations, which creates and fetches it once.
        /// </summary>
        EvaluationList childEvaluations;
        const string RELATIONSHIP_NAME = "Relationship";
        const string CHILD_EVALUATIONS_NAME = "ChildEvaluations";
        const int CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR = 369;

        #endregion

        #region Constructor

        /// <summary>
        /// Applies the same AND rule when a new evaluation is added to a Relationship by command
        /// and when the operator property changes.
        /// </summary>
        static Relationship()
        {
            #region Business Rule Configurations

            CannotApplyAndOperatorOnSameObjectWithinSameCondition.Create(typeof(AddNewEvaluationCommand), typeof(Relationship), (I18NStringKey)ERROR_MESSAGE_STRING_ID);
            CannotApplyAndOperatorOnSameObjectWithinSameCondition.Create(typeof(Relationship), EVALUATION_OPERATOR_NAME, (I18NStringKey)ERROR_MESSAGE_STRING_ID);

            #endregion
        }

        // Constructor used by DomainObjectFramework while fetching Relationship list from database.
        internal Relationship()
            : base()
        {
            this.ObjectType = ObjectType.Relationship;
        }

        // Constructor used by DomainObjectFramework while fetching Conditions of Relationship list from database.
        private Relationship(ProjectDomainObjectBase belridorParent)
            : this(belridorParent, EvaluationOperator.And)
        {
        }

        // Constructor used while fetching Conditions of Relationship list from database.
        private Relationship(ProjectDomainObjectBase belridorParent, EvaluationOperator evaluationOperator)
            : base(RELATIONSHIP_NAME, belridorParent, ObjectType.Relationship)
        {
            // Assigns the field directly, so construction raises no change event and does not push
            // the operator to other relationships. The single-argument constructor defaults it to
            // And.
            this.evaluationOperator = evaluationOperator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Builds the list with this relationship as owner and fetches it on first access. Later
        /// reads return the same instance without fetching again.
        /// </summary>
        EvaluationList ChildEvaluations
        {
            get
            {
                if (this.childEvaluations == null)
                {
                    this.childEvaluations = new EvaluationList(this, CHILD_EVALUATIONS_NAME, 2);
                    this.childEvaluations.Fetch();
                }
                return this.childEvaluations;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called from Programming Model Editor tool. Do not remove if unused.
        /// This method looks at the Condition list at the time of this method call and returns the current list.
        /// Any changes made in the evaluation list will not be reflected in the returned list.
        /// </summary>
        /// <returns>A readonly list of EvaluationBase objects.</returns>
        public ReadOnlyCollection<EvaluationBase> GetConditions()
        {
            return this.ChildEvaluations.GetContents();
        }
        /// <summary>
        /// Called from Programming Model Editor tool. Do not remove if unused.
        /// This method returns set of evaluation objects which are part of this relationship.
        /// Changes made to this collection like ObservableEvaluations.add(new xxCondition()) will be visible in the GUI.
        /// </summary>
        /// <returns>A readonly list of EvaluationBase objects.</returns>
        public BelridorObservableReadOnlyCollection<EvaluationBase> ObservableEvaluations
        {
            get
            {
                return ChildEvaluations.GetObservableContents();
            }
        }
        #endregion

        #region Internal Methods

        internal static Relationship Create(ProjectDomainObjectBase belridorParent)
        {
            return new Relationship(belridorParent);
        }

        internal static Relationship Create(ProjectDomainObjectBase belridorParent, EvaluationOperator evaluationOperator)
        {
            return new Relationship(belridorParent, evaluationOperator);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Events stay suppressed while the fields are filled, so loading raises no changes.
        /// MarkOld records the object as stored before events are re-enabled and the object is
        /// cached. EvaluationID must be present, because .Value on a null UInt32 throws, and the
        /// name is always Relationship whatever is stored.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = reader.GetUInt32("EvaluationID").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.evaluationOperator = (EvaluationOperator)reader.GetByte(EVALUATION_OPERATOR_NAME);
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            this.name = RELATIONSHIP_NAME;
            MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// The command returns the relationship it added to. The new evaluation is taken to be the
        /// last child in that relationship's list.
        /// </summary>
        public override EvaluationBase AddNewCondition(EvaluationOperator EvaluationOperator, ConditionObjectWrapper conditionObjectWrapper)
        {
            Relationship relationship = (Relationship)((ICommand)new AddNewEvaluationCommand(this, EvaluationOperator, conditionObjectWrapper)).Execute();
            return relationship.ChildEvaluations[relationship.ChildEvaluations.Count - 1];
        }

        /// <summary>
        /// Deletes every child, which first fetches the children if they are not yet loaded.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildEvaluations.DeleteAll();
        }

        /// <summary>
        /// Fills the condition and range-condition columns with their null values, because a
        /// relationship has no operands of its own.
        /// </summary>
        public override void WriteSpecificProperties( Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer )
        {
            Condition.WriteNullProperties(writer);
            RangeBasedCondition.WriteNullProperties(writer);
        }

        /// <summary>
        /// Only ConditionalAction and Relationship parents are supported, and any other parent type
        /// throws NotImplementedException. The clone is added to its parent's list before the
        /// operator is copied and the children are pasted into it.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Relationship relationship = null;
            switch (parent.ObjectType)
            {
                case ObjectType.ConditionalAction:
                    ConditionalAction conditionalAction = (ConditionalAction)parent;
                    relationship = Relationship.Create(conditionalAction);
                    conditionalAction.AddNewConditionInternal(relationship);
                    break;
                case ObjectType.Relationship:
                    Relationship parentRelationship = (Relationship)parent;
                    relationship = Relationship.Create(parentRelationship);
                    parentRelationship.AddNewConditionInternal(relationship);
                    break;
                default:
                    throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            this.CopySingleChildProperty(relationship);
            // For every child evaluation call respective PasteAllIn as Clone is not a generic method.
            this.ChildEvaluations.PasteAllIn(relationship);

            return relationship;
        }

        /// <summary>
        /// Copies only the operator. Children are handled by PasteAllIn in CloneInternal.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ((Relationship)target).EvaluationOperator = this.EvaluationOperator;
        }

        internal override void CloneAssociations()
        {
            this.ChildEvaluations.CloneAssociations();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks the tree depth-first, setting the operator here and recursing into every child
        /// Relationship while skipping plain conditions. Example: a root AND relationship holding a
        /// nested relationship that holds another one; setting OR on the root turns all three to
        /// OR.
        /// </summary>
        void UpdateOperatorForAllRelationshipsInternal(EvaluationOperator evaluationOperator)
        {
            this.EvaluationOperator = evaluationOperator;
            for (int i = 0; i < this.ChildEvaluations.Count; i++)           
            {
                Relationship relationship = this.ChildEvaluations[i] as Relationship;
                if (relationship != null)
                {
                    relationship.UpdateOperatorForAllRelationshipsInternal(evaluationOperator);
                }
            }
        }

        /// <summary>
        /// Always starts from the root condition of the enclosing ConditionalAction, not from this
        /// node, so changing the operator on any nested relationship updates the entire tree. That
        /// root condition must be a Relationship or the cast throws.
        /// </summary>
        void UpdateOperatorForAllRelationships(EvaluationOperator evaluationOperator)
        {
            Relationship relationship = (Relationship)((ConditionalAction)this.GetAncestorObject(ObjectType.ConditionalAction)).Condition;
            relationship.UpdateOperatorForAllRelationshipsInternal(evaluationOperator);
        }

        #endregion


        #region Internal Methods

        /// <summary>
        /// Each of these overloads delegates to the child list, fetching it first if needed.
        /// </summary>
        internal EvaluationBase AddNewConditionInternal(ConditionObjectWrapper conditionObjectWrapper)
        {
            return this.ChildEvaluations.AddNewCondition(conditionObjectWrapper);
        }

        internal EvaluationBase AddNewConditionInternal(EvaluationBase conditionObject)
        {
            return this.ChildEvaluations.AddNewCondition(conditionObject);
        }

        internal EvaluationBase AddNewConditionInternal(EvaluationOperator evaluationOperator, ConditionObjectWrapper conditionObjectWrapper)
        {
            return this.ChildEvaluations.AddNewCondition(evaluationOperator, conditionObjectWrapper);
        }

        internal void InsertNewConditionInternal(int index, EvaluationBase conditionObject)
        {
            this.ChildEvaluations.Insert(index, conditionObject);
        }

        internal void InsertNewConditionInternal(int index, ConditionObjectWrapper newConditionObjectWrapper)
        {
            this.ChildEvaluations.InsertNewCondition(index, newConditionObjectWrapper);
        }

        /// <summary>
        /// Detaches the old evaluation without deleting it and inserts the replacement at the old
        /// SortOrder, so it keeps the same position. Only after that is the old evaluation unlinked
        /// from its list and deleted.
        /// </summary>
        internal void ReplaceCondition(EvaluationBase oldConditionObject, ConditionObjectWrapper newConditionObjectWrapper)
        {
            oldConditionObject.RemoveFromParentListWithoutDelete<EvaluationBase, EvaluationBase>(false);
            this.InsertNewConditionInternal(oldConditionObject.SortOrder, newConditionObjectWrapper);
            oldConditionObject.ParentList = null;
            oldConditionObject.Delete(false);
        }

        #endregion
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldPropertyValue;

            // The field is assigned before propagation, so this node already holds the new
            // operator when the tree walk reaches it. The event is raised only after the whole
            // tree is updated. An unchanged operator does nothing, but the old value is still
            // returned.
            if (propertyName == EVALUATION_OPERATOR_NAME)
            {
                oldPropertyValue = this.evaluationOperator;
                if (this.evaluationOperator != (EvaluationOperator)propertyValue)
                {
                   this.evaluationOperator = (EvaluationOperator)propertyValue;
                    this.UpdateOperatorForAllRelationships((EvaluationOperator)propertyValue);
                   this.RaisePropertyChangeAndMarkDirty(EVALUATION_OPERATOR_NAME);
                }
            }
            else
            {
                oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldPropertyValue;
        }

        /// <summary>
        /// We need to take the union of the objects transferred to by all child conditions
        /// so they can all transfer safely to same controlstation.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // First compile the processors top transfer to in same way as ConditionalAction
            IEnumerable<uint> procs = (GetAncestorObject(ObjectType.AdvancedConditionalProgrammingModel) as AdvancedConditionalProgrammingModel).ProcessorsToTransferToIds;
            // Processors are merged only when the model has some and the product is not RadioRa;
            // otherwise only this relationship's Id is registered. Union drops duplicates and
            // keeps the model's order first. Example: model {3} with children {3,5} and {7} gives
            // {3,5,7}, and 3 is passed as the first id.
            if (procs.Count() > 0 && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {


                // Now add in the ids from any children causing them all merge together
                foreach (EvaluationBase child in this.ObservableEvaluations)
                {
                    procs = procs.Union(child.ProcessorsToTransferToIds);
                }

                ObjectToProcessorMap.Add(this, procs.ToList(), procs.First());
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }
    }
}

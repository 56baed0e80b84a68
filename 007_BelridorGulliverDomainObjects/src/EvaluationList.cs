/*
 * Keeps the bounded list of evaluations under an action or a parent evaluation and fills it from
 * the cache or the project database. Fetch first re-fetches the owner by its Id through the
 * ActionBase or EvaluationBase fetch method, then loads the list for that owner. Conditions are
 * added as existing objects or built from a ConditionObjectWrapper. InsertItem folds the first two
 * items into a new Relationship placed at index 0 before inserting a third.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class EvaluationList: DomainObjectLimitedListBase<EvaluationBase, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Message key passed to the exception thrown when the owner has an unsupported type.
        /// </summary>
        private const Int32 INVALID_PARENT_TYPE = 927;

        public EvaluationList(ProjectDomainObjectBase parent, string listName, Int32 maxNumberOfParameters)
            : base(parent, listName, maxNumberOfParameters)
        {
        }

        /// <summary>
        /// Fetch method.
        /// </summary>
        public override void Fetch()
        {
            // Only conditional actions and relationships can own this list (the parent types an
            // evaluation's SetParent takes). Before loading, the owner reference is replaced with
            // whatever the ActionBase or EvaluationBase Fetch returns for the same Id. Any other
            // type throws BelridorInvalidArgumentException with the owner's type and the default
            // item name.
            switch(OwnerOfTheList.ObjectType)
            {
                case ObjectType.ConditionalAction:
                    this.OwnerOfTheList = (ProjectDomainObjectBase)ActionBase.Fetch(OwnerOfTheList.Id);
                    break;

                case ObjectType.Relationship:
                    this.OwnerOfTheList = (ProjectDomainObjectBase)EvaluationBase.Fetch(OwnerOfTheList.Id);
                    break;

                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException((I18NStringKey)INVALID_PARENT_TYPE, OwnerOfTheList.ObjectType, DefaultItemBaseName);
            }

            FetchAEvaluationList(OwnerOfTheList.Id);
        }

        /// <summary>
        /// Fetch the evaluations from DB or cache into the list
        /// </summary>
        private void FetchAEvaluationList(uint parentActionID)
        {
            // A new owner has nothing stored, so the list is left unchanged.
            if(!OwnerOfTheList.IsNew)
            {
                CacheGetAllChildrenResult cacheResult = Cache.GetCache().GetAllChildren(parentActionID, EvaluationBase.AvailableEvaluationTypes);

                // Any status other than AllObjectsNotLoaded means the cache already holds this
                // parent's children, so the list is built from memory. AllObjectsNotLoaded means the
                // rows must be read from the database.
                if(cacheResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
                {
                    // The list is built from the cached child ids, looked up across every
                    // available evaluation type.
                    CreateListFromMemory(cacheResult, EvaluationBase.AvailableEvaluationTypes.ToArray(), true);
                }
                else
                {
                    IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EvaluationsInParent");

                    using(dbProvider)
                    {
                        dbProvider.Add("@InpParentId", parentActionID);

                        IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                        OwnerOfTheList.SuppressListChangedEvent = true; //Don't raise when a type of action is created during construction

                        while(dataReader.Read())
                        {
                            // The cached object for a row is reused when present, so the same
                            // evaluation is not loaded twice.
                            EvaluationBase evaluationObject = EvaluationBase.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                            Add(evaluationObject);
                        }

                        OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
        }

        internal EvaluationBase AddNewCondition(ConditionObjectWrapper conditionObjectWrapper)
        {
            // The new evaluation is parented to this list's owner, not to the list.
            EvaluationBase conditionObject = EvaluationBase.CreateEvaluation(OwnerOfTheList, conditionObjectWrapper);
            Add(conditionObject);
            return conditionObject;
        }

        internal EvaluationBase AddNewCondition(EvaluationBase conditionObject)
        {
            Add(conditionObject);
            return conditionObject;
        }

        internal EvaluationBase AddNewCondition(EvaluationOperator evaluationOperator, ConditionObjectWrapper newCondition)
        {
            // Adds the condition under the owner, then sets the operator on the owner itself. The
            // owner must be an EvaluationBase at run time, or the cast throws
            // InvalidCastException.
            var condition = AddNewCondition(newCondition);

            ((EvaluationBase)(object)OwnerOfTheList).EvaluationOperator = evaluationOperator;

            return condition;
        }

        internal void InsertNewCondition(int index, ConditionObjectWrapper newConditionObjectWrapper)
        {
            // Insert passes through the InsertItem override below, so the restructuring there
            // applies to inserted conditions too.
            EvaluationBase conditionObject = EvaluationBase.CreateEvaluation(OwnerOfTheList, newConditionObjectWrapper);
            Insert(index, conditionObject);
        }

        protected override void InsertItem(int index, EvaluationBase item)
        {
            // With two or more items present, the first two are moved under a new Relationship
            // that copies the owner's operator, so the owner must be a Relationship. That
            // relationship is inserted at index 0 and the new item lands at index 1, whatever
            // index the caller passed.
            if(this.Count > 1)
            {
                Relationship owner = (Relationship)(object)this.OwnerOfTheList;
                Relationship newRelationshipParent = Relationship.Create(owner, owner.EvaluationOperator);
                EvaluationBase firstChildEval = this.Items[0];
                EvaluationBase secondChildEval = this.Items[1];

                newRelationshipParent.AddNewConditionInternal(firstChildEval);
                newRelationshipParent.AddNewConditionInternal(secondChildEval);

                this.InsertItem(0, newRelationshipParent);
                index = 1;
            }

            // With fewer than two items, the item goes in at the caller's index unchanged.
            base.InsertItem(index, item);
        }
    }
}

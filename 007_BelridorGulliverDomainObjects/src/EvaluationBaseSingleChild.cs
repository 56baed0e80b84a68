/*
 * Holds the single top-level condition of a ConditionalAction and loads it from the cache or, when
 * the cache has not yet loaded that parent's evaluations, from the project database. Set never
 * keeps two conditions side by side. When the slot is already filled, the old and new conditions
 * both move under a new Relationship, so repeated Set calls build a nested tree. Fetch and
 * AddNewCondition both go through Set, so loading several stored children gives the same wrapping.
 * ReplaceCondition swaps the slot's value while autosave is held off.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Dervied class to work with dbreader
    /// </summary>
    internal class EvaluationBaseSingleChild: DomainObjectSingleChildBase<EvaluationBase, ConditionalAction>
    {
        internal EvaluationBaseSingleChild(ConditionalAction parent, string defaultName): base(parent, defaultName)
        {
        }

        /// <summary>
        /// Fetch the conditions from DB or cache into the List
        /// </summary>
        public override void Fetch()
        {
            // A new owner has nothing stored yet, so nothing is loaded and the slot is left as it
            // is.
            if(!Owner.IsNew)
            {
                CacheGetAllChildrenResult cacheResult = Cache.GetCache().GetAllChildren(Owner.Id, EvaluationBase.AvailableEvaluationTypes);

                // Any status other than AllObjectsNotLoaded means the cache already knows this parent's
                // children, so they are taken from memory. AllObjectsNotLoaded means they must be
                // read from the database.
                if(cacheResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
                {
                    System.Collections.Generic.List<EvaluationBase> newActionList = new System.Collections.Generic.List<EvaluationBase>();

                    if(cacheResult.ChildIdCollection != null)
                    {
                        foreach(uint id in cacheResult.ChildIdCollection)
                        {
                            IDomainObject cachedDomainObject = Cache.GetCache().Get(EvaluationBase.AvailableEvaluationTypes.ToArray(), id);

                            // Deleted objects can still be held by the cache, so they are left out
                            // here.
                            if(!cachedDomainObject.IsDeleted)
                            {
                                newActionList.Add((EvaluationBase)cachedDomainObject);
                            }
                        }

                        // Children are set in ascending SortOrder, and every Set after the first
                        // wraps the current value in a Relationship. The order therefore decides
                        // the tree's shape: A (order 0) then B (order 1) gives a relationship
                        // holding A then B.
                        foreach(EvaluationBase condition in newActionList.OrderBy(obj => obj.SortOrder))
                        {
                            Set(condition);
                        }
                    }
                }
                else
                {
                    IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EvaluationsInParent");

                    using(dbProvider)
                    {
                        dbProvider.Add("@InpParentId", Owner.Id);

                        IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                        // List-changed events stay off while rows become objects. Unlike the cache
                        // path, rows are taken in reader order, without filtering or sorting.
                        Owner.SuppressListChangedEvent = true;
                        while(dataReader.Read())
                        {
                            // The cached object for a row is reused when present, so a stored
                            // condition is not duplicated in memory.
                            EvaluationBase evaluationObject = EvaluationBase.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                            Set(evaluationObject);
                        }

                        Owner.SuppressListChangedEvent = false;
                    }
                }
            }
        }

        internal EvaluationBase AddNewCondition(EvaluationOperator evaluationOperator, ConditionObjectWrapper newCondition)
        {
            EvaluationBase conditionObject = EvaluationBase.CreateEvaluation(Owner, newCondition);
            Set(conditionObject);

            // Value is a Relationship here only if a condition was already present before this
            // call, so the operator goes to the combining relationship. For the first condition
            // the operator is ignored, and the returned Value is the new condition itself.
            if(Value is Relationship)
            {
                Value.EvaluationOperator = evaluationOperator;
            }

            return Value;
        }

        public override void Set(EvaluationBase childConditionToAdd)
        {
            if(Value == null)
            {
                base.Set(childConditionToAdd);
                return;
            }

            // When a condition is already present, it is detached without being deleted and a new
            // Relationship of the same owner is set in its place. The old and new conditions then
            // become that relationship's two children, in that order.
            EvaluationBase childCondition = Value;
            childCondition.RemoveFromParentListWithoutDelete<EvaluationBase, EvaluationBase>(true);

            Relationship relationship = Relationship.Create(Owner);

            Set(relationship);

            relationship.AddNewConditionInternal(childCondition);
            relationship.AddNewConditionInternal(childConditionToAdd);
        }

        #region Public Methods

        /// <summary>
        /// Replaces the current Evaluation with New Base Evaluation
        /// Its not supported by Undo Redo
        /// </summary>
        /// <param name="conditionObjectWrapper"></param>
        public void ReplaceCondition(ConditionObjectWrapper conditionObjectWrapper)
        {
            // Autosave is disabled only while the new evaluation is created and swapped in. The
            // block ends when the using scope disposes it.
            using(AutoSaveManager.Instance.DisableBlock())
            {
                EvaluationBase relationEvalution = EvaluationBase.CreateEvaluation(Owner, conditionObjectWrapper);
                Replace(relationEvalution);
            }
        }

        #endregion Public Methods
    }
}

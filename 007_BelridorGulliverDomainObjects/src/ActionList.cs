/*
 * Holds a Trigger's ordered actions and loads them either from cached children or from the
 * sel_ActionsInParent procedure. Fetch re-fetches the owning trigger by id before loading. New
 * triggers skip loading because they have nothing stored. The Add and Insert helpers create an
 * action for the owning trigger through the subclass factory and put it at the end or at a given
 * index, then return it.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ActionList : DomainObjectListBase<ActionBase, ProjectDomainObjectBase>
    {
        #region Constants

        private const string ActionListName = "ActionList";

        #endregion Constants

        #region Creation

        /// <summary>
        /// The owner must be a Trigger, because the business methods cast OwnerOfTheList back to
        /// Trigger.
        /// </summary>
        public ActionList(Trigger parent)
            : base(parent, ActionListName)
        {
        }

        public override void Fetch()
        {
            // The id is read first so that the same trigger is re-fetched and replaces the current
            // owner.
            uint parentId = OwnerOfTheList.Id;

            OwnerOfTheList = Trigger.Fetch(parentId);
            FetchActionList(parentId);           
        }

        private void FetchActionList(uint parentId)
        {
            if (!OwnerOfTheList.IsNew)
            {
                CacheGetAllChildrenResult cacheGetAllChildrenResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ActionBase.AvailableActionTypes);
                // Any load status other than AllObjectsNotLoaded means the cache already holds this
                // trigger's actions, so the list is built from memory with no database call.
                if (cacheGetAllChildrenResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
                {
                    CreateListFromMemory(cacheGetAllChildrenResult, ActionBase.AvailableActionTypes.ToArray(), true);
                }
                else
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ActionsInParent"))
                    {
                        provider.Add("@InpParentId", parentId);

                        IBelridorDataReader reader = provider.ExecuteReader();
                        // List-changed events are suppressed while rows are added, so listeners
                        // are not notified once per action.
                        OwnerOfTheList.SuppressListChangedEvent = true;
                        while (reader.Read())
                        {
                            // Rows whose id is already cached reuse the existing instance instead
                            // of creating a duplicate.
                            Add(ActionBase.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                        }
                        OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
        }

        #endregion Creation

        #region Business Methods

        public ActionBase AddNewDelayAction(uint delayTime)
        {
            // Add methods append after the existing actions; the Insert variants below place the
            // action at index and shift later actions down.
            ActionBase action = DelayAction.Create((Trigger)OwnerOfTheList, delayTime);
            Add(action);
            return action;
        }

        public ActionBase AddNewExecutionAction(ExecutionType executionType, Preset assignedPreset)
        {
            ActionBase action = ExecutionAction.Create((Trigger)OwnerOfTheList, executionType, assignedPreset);
            Add(action);
            return action;
        }

        internal ActionBase AddNewExecutionAction(ExecutionType executionType)
        {
            // Internal overload that creates the execution action without a preset.
            ActionBase action = ExecutionAction.Create((Trigger)OwnerOfTheList, executionType);
            Add(action);
            return action;
        }

        public ActionBase AddNewConditionalAction()
        {
            ActionBase action = ConditionalAction.Create((Trigger)OwnerOfTheList);
            Add(action);
            return action;
        }

        public ActionBase InsertNewDelayAction(int index, uint delayTime)
        {
            ActionBase action = DelayAction.Create((Trigger)OwnerOfTheList, delayTime);
            Insert(index, action);
            return action;
        }

        public ActionBase InsertNewExecutionAction(int index, ExecutionType executionType, Preset assignedPreset)
        {
            ActionBase action = ExecutionAction.Create((Trigger)OwnerOfTheList, executionType, assignedPreset);
            Insert(index, action);
            return action;
        }

        public ActionBase InsertNewConditionalAction(int index)
        {
            ActionBase action = ConditionalAction.Create((Trigger)OwnerOfTheList);
            Insert(index, action);
            return action;
        }

        #endregion Business Methods
    }
}

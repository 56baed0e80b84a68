/*
 * Holds the triggers of one owner, either an advanced programming model or a conditional action,
 * in a list capped at the maximum count given to the constructor. Fetch refreshes the owner from
 * its cache-backed fetch, then fills the list from cached children or from one database query per
 * owner. Its CloneAssociations pass visits only the triggers that Trigger.CloneInternal recorded
 * in the clipboard cache.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is a generic implementation of the Default list for CPM and AP
    /// </summary>
    internal class TriggerList : DomainObjectLimitedListBase<Trigger, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Cast to I18NStringKey as the message key for an unsupported owner type, with the owner's
        /// type and the list's base name as arguments.
        /// </summary>
        private const int INVALID_PARENT_TYPE = 927;

        #region Initializors

        /// <summary>
        /// The constructor for the class
        /// </summary>
        /// <param name="parent">The parent object for which this list must be created under</param>
        /// <param name="listName">The name of the list</param>
        public TriggerList(ProjectDomainObjectBase parent, string listName, int maxNumberOfParameters)
            : base(parent, listName, maxNumberOfParameters)
        {
        }

        #endregion Initializors

        #region Fetch Methods

        /// <summary>
        /// The owner is swapped for the instance returned by its Fetch, so the list is tied to the
        /// cached object for that id. Only the two owner types that Trigger.SetParent accepts are
        /// allowed here.
        /// </summary>
        public override void Fetch()
        {
            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.AdvancedConditionalProgrammingModel:
                    {
                        this.OwnerOfTheList = ProgrammingModel.Fetch(this.OwnerOfTheList.Id);
                        break;
                    }

                case ObjectType.ConditionalAction:
                    {
                        this.OwnerOfTheList = ActionBase.Fetch(this.OwnerOfTheList.Id);
                        break;
                    }

                default:
                    {
                        throw new BelridorInvalidArgumentException((I18NStringKey)INVALID_PARENT_TYPE, new object[]
                        {
                            this.OwnerOfTheList.ObjectType,
                            this.DefaultItemBaseName,
                        });
                    }
            }

            this.FetchTriggerList(this.OwnerOfTheList.Id);
        }

        private void FetchTriggerList(uint parentID)
        {
            // A new owner has nothing stored yet, so the list is left as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                CacheGetAllChildrenResult cacheResult = Cache.GetCache().GetAllChildren(parentID, ObjectType.Trigger);

                // Any cache status other than AllObjectsNotLoaded means that triggers for this parent
                // are already known to the cache, so the list is built from memory without a query.
                if (cacheResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
                {
                    CreateListFromMemory(cacheResult, new ObjectType[] { ObjectType.Trigger }, true);
                }
                else
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TriggersInParent"))
                    {
                        provider.Add("@InpParentId", parentID);

                        IBelridorDataReader reader = provider.ExecuteReader();

                        // Change events are turned off on the owner while rows are added one by
                        // one, and turned back on only after the last row. If a row throws, they
                        // are not turned back on.
                        this.OwnerOfTheList.SuppressListChangedEvent = true;
                        while (reader.Read())
                        {
                            var trigger = Trigger.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            Add(trigger);
                        }

                        this.OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
        }

        #endregion Fetch Methods

        #region Methods

        /// <summary>
        /// Method to create and add a new trigger to the collection.
        /// </summary>
        /// <returns>Returns the newly creatd object</returns>
        public Trigger AddNew(TriggerType triggerType)
        {
            var trigger = Trigger.Create(this.OwnerOfTheList, triggerType);

            Add(trigger);

            return trigger;
        }

        /// <summary>
        /// Method to create and insert a new trigger to the collection.
        /// </summary>
        /// <returns>Returns the newly creatd object</returns>
        public Trigger InsertNew(TriggerType triggerType)
        {
            // This overload takes no index and appends, exactly as AddNew does.
            var trigger = Trigger.Create(this.OwnerOfTheList, triggerType);

            Add(trigger);

            return trigger;
        }

        /// <summary>
        /// Method to create and insert a new trigger to the collection.
        /// </summary>
        /// <returns>Returns the newly created object</returns>
        public Trigger InsertNew(TriggerType triggerType, int index)
        {
            var trigger = Trigger.Create(this.OwnerOfTheList, triggerType);

            Insert(index, trigger);

            return trigger;
        }

        /// <summary>
        /// Walk tree to clone associations.  Only cloned objects are worked on
        /// </summary>
        public override void CloneAssociations()
        {
            // The count is taken once before the loop. A trigger is processed only if it is a key
            // in the clipboard cache, which Trigger.CloneInternal adds for each copied source
            // trigger.
            int count = this.Count;

            for (int i = 0; i < count; i++)
            {
                if (ClipboardContext.Instance.Cache.ContainsKey(this[i]))
                {
                    this[i].CloneAssociations();
                }
            }
        }

        #endregion Methods
    }
}

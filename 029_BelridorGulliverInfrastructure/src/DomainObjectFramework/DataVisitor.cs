/*
 * Writes the cache's changed and deleted domain objects through an IWriter, one object type at a
 * time. Visit clears the per-run lists, runs the base traversal, then visits a fixed set of
 * additional types, and finally writes the deleted objects collected along the way.
 * Visit(ObjectType) sets the writer up for the type, sorts self-recursive items by hierarchy
 * level, writes dirty items at once and only queues deleted ones, so every deletion comes after
 * all updates. On two applications it also records which types had changes; these can be read
 * through DirtyObjectTypes after a run.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using CachingFramework;
    using Configuration;
   
    /// <summary>
    /// DataVisitor is a visitor that traverses through datatype objects that are dirty and writes them to a repository
    /// </summary>
    public class DataVisitor : Visitor
    {
        /// <summary>
        /// List that holds the data type objects that needs to be deleted.
        /// </summary>
        protected List<IDomainObject> objectsToBeDeleted;
        
        /// <summary>
        /// List of object types that will be visited by the visitor, this list is built before iteration starts.
        /// </summary>
        private List<ObjectType> dirtyObjectTypes;

        /// <summary>
        /// List of additional object types that will be visited by the visitor in any scenario, such as templates and specific object types that
        /// inherit Gulliver_BO and Manufacture and therefore overriden objects might be dirty but their parent are not, and we need to visit
        /// all objects of this type no matter if they are dirty or not
        /// </summary>
        private static List<ObjectType> additionalObjectTypesToVisit = null;

        /// <summary>
        /// Gets the list of object types that will be visited by this visitor
        /// </summary>
        public List<ObjectType> DirtyObjectTypes
        {
            get
            {
                // Returns the live list, which is refilled on each Visit; it stays empty unless
                // the current application is ControlAndMonitoring or QGateway.
                return this.dirtyObjectTypes;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataVisitor"/> class. 
        /// </summary>
        /// <param name="writer">The writer that is to be used by the instance of the data visitor</param> 
        public DataVisitor(IWriter writer) : base(writer)
        {
            // Both lists are created once per instance and cleared at the start of each Visit
            // rather than replaced.
            this.objectsToBeDeleted = new List<IDomainObject>();
            this.dirtyObjectTypes = new List<ObjectType>();
        }

        /// <summary>
        /// Gets the list of object types that will be visited by this visitor in every scenario unless specified differently
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AdditionalObjectTypesToVisit
        {
            get
            {
                // Built lazily on first read and then shared by every instance; callers get a
                // read-only wrapper and cannot change the list.
                if (additionalObjectTypesToVisit == null)
                {
                    additionalObjectTypesToVisit = new List<ObjectType>();
                    PopulateListOfAdditionalObjectTypesToVisit();
                }
                return additionalObjectTypesToVisit.AsReadOnly();
            }
        }

        /// <summary>
        /// Since we will visit objects of every dirty object type, there's some additional object types though that are important to be visited under every circumstances
        /// since they inherit from certain objects that might be dirty but that doesnt means that this objects of these types are dirty ones, so we need to visit all objects of them
        /// </summary>
        private static void PopulateListOfAdditionalObjectTypesToVisit()
        {
            // These types are visited on every run, whatever the base traversal covered; visiting
            // a type reaches only the items GetItemList returns for it.
            additionalObjectTypesToVisit.Add(ObjectType.TimeClockEventTemplate);
            additionalObjectTypesToVisit.Add(ObjectType.OccupancyTemplateSettings);
            additionalObjectTypesToVisit.Add(ObjectType.AfterHourTemplateSettings);
            additionalObjectTypesToVisit.Add(ObjectType.DaylightingTemplateSettings);
            additionalObjectTypesToVisit.Add(ObjectType.HyperionTemplateSettings);
            additionalObjectTypesToVisit.Add(ObjectType.NaturalLightOptimizerTemplateSettings);
            additionalObjectTypesToVisit.Add(ObjectType.GuestPresenceDetectionTemplate);
            additionalObjectTypesToVisit.Add(ObjectType.ManualControlTemplateSetting);
            additionalObjectTypesToVisit.Add(ObjectType.SecuredAccessTemplateSetting);
            additionalObjectTypesToVisit.Add(ObjectType.CloudContainer);
        }
        
        /// <summary>
        /// Overrides the Visit method in Visitor class to solve the issue specific to data objects,
        /// *Create Self Recursive object sort
        /// *To remove the deleted objects from the project from cache
        /// </summary>
        public override void Visit()
        {
            // Cleared first so the lists reflect only this run; otherwise a second Visit would
            // write the same deletions again.
            this.objectsToBeDeleted.Clear();
            this.dirtyObjectTypes.Clear();
            base.Visit();
            foreach (ObjectType objectType in AdditionalObjectTypesToVisit)
            {
                this.Visit(objectType);
            }
            // visit each deleted object in the list of objects to be deleted in the reverse order
            // this needs to be done since we keep an ordered list
            this.objectsToBeDeleted.Reverse();
            // Reversed so objects are deleted in the opposite order to their collection. Within a
            // self-recursive type, higher hierarchy levels go before lower ones, and types visited
            // later go before earlier ones.
            foreach (IDomainObject item in this.objectsToBeDeleted)
            {
                // Initialize is called for each item because the deleted list mixes object types,
                // and the writer was last set up for whichever type was visited last.
                this.Writer.Initialize(item.ObjectType);
                this.Writer.PerformWrites(item);
            }
        }

        /// <summary>
        /// Overrides the Visit method in Visitor class to solve the issue specific to data objects,
        /// *Create Self Recursive object sort
        /// *To remove the deleted objects from the project from cache
        /// </summary>
        /// <param name="objectType">Object Type</param>
        protected override void Visit(ObjectType objectType)
        {
            // Initialize the writer with the current object type
            this.Writer.Initialize(objectType);
            // Get the item list of the project for the current object type
            List<IDomainObject> itemList = this.GetItemList(objectType);
            // If is a self recursive object type, sort the list with the comparer class
            if (itemList.Count > 0 && typeof(ISelfRecursive).IsAssignableFrom(itemList[0].GetType()))
            {
                // Only the first item's type is tested, so the list is taken to hold one type
                // throughout. List.Sort is not stable, so items with equal HierarchyLevel may come
                // in any order.
                itemList.Sort(new selfRecursiveComparer());
            }
            bool isDirty = false;
            for (int index = 0; index < itemList.Count; ++index)
            {
                IDomainObject currentItem = itemList[index];
                // Null entries are skipped.
                if (currentItem != null)
                {
                    if (currentItem.IsDeleted)
                    {
                        // Deleted items are only queued here, whether or not they are dirty, and
                        // are written at the end of Visit.
                        this.objectsToBeDeleted.Add(currentItem);
                        isDirty = true;
                    }
                    else
                    {
                        if (currentItem.IsDirty)
                        {
                            this.Writer.PerformWrites(itemList[index]);
                            isDirty = true;
                        }
                    }
                }
            }
            // only on Operations Client and Q-Gateway we keep track of dirty object types
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.ControlAndMonitoring ||
                GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.QGateway)
            {
                // A type counts as dirty if any of its items was written or queued for deletion.
                if (isDirty)
                {
                    this.dirtyObjectTypes.Add(objectType);
                }
            }
        }

        /// <summary>
        /// Gets the Item List from the project corresponding to the current object type
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <returns>List of Domain objects</returns>
        protected virtual List<IDomainObject> GetItemList(ObjectType objectType)
        {
            // Copies the values into a new list so that sorting does not touch the cache's
            // dictionary; the method is virtual so a subclass can supply a different set of items.
            Dictionary<uint, IDomainObject> dictionary = Cache.GetCache().GetAllDirtyItems(objectType);
            List<IDomainObject> itemList = new List<IDomainObject>();
            itemList.AddRange(dictionary.Values);
            return itemList;
        }

        #region Nested Types

        /// <summary>
        /// Iterator object to order the the list of <see cref="ISelfRecursive"/> objects
        /// </summary>
        private class selfRecursiveComparer : IComparer<IDomainObject>
        {
            /// <summary>
            /// Nulls sort after all objects, and other items sort by ascending HierarchyLevel. Both
            /// items must implement ISelfRecursive, or the cast throws InvalidCastException.
            /// </summary>
            public int Compare(IDomainObject x, IDomainObject y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return 1;
                }
                if (y == null)
                {
                    return -1;
                }
                return ((ISelfRecursive)x).HierarchyLevel.CompareTo(((ISelfRecursive)y).HierarchyLevel);
            }
        }

        #endregion
    }
}

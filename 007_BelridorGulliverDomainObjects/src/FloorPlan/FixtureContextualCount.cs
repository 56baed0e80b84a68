/*
 * Keeps fixture counts per domain object and per floor in a two-key dictionary. It returns the
 * total for one floor through the indexer and the total for the whole project through
 * GetCountInProject. The dictionary is built on first use; for objects that are not new, the
 * initial-count method from the base class runs at that moment to fill it. Counts change only
 * through UpdateContextualCount and ClearContextualCount, and each of these raises the owning
 * object's property change. The increment, decrement, move and set operations throw
 * NotSupportedException.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;


namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// Class to hold in the count of domain objects in the project.
    /// This helps in seamless manipulation of the count. 
    /// </summary>
    public class FixtureContextualCount : ContextualCount
    {
        #region Private Data Members
        /// <summary>
        /// The first key is the domain object id, the second is the floor id, and the value is the
        /// count.
        /// </summary>
        MultiKeyDictionary<uint, uint, uint> contextualDictionary;
        #endregion Private Data Members

        #region Private Properties
        private MultiKeyDictionary<uint, uint, uint> ContextualDictionary
        {
            get
            {
                if (contextualDictionary == null)
                {
                    // The field is assigned before the initializer runs. An initializer that calls
                    // UpdateContextualCount therefore finds the dictionary already present and
                    // does not re-enter this branch.
                    contextualDictionary = new MultiKeyDictionary<uint, uint, uint>();

                    // A new owning object starts with an empty dictionary and no initial load.
                    if (!this.notifiableDependencyObject.IsNew && methodToInitializeCount != null)
                    {
                        methodToInitializeCount();
                    }
                }

                return contextualDictionary;
            }
        }
        #endregion Private Properties

        #region Accessors
        /// <summary>
        /// Example: object 7 has 3 on floor 2 and object 9 has 4 on floor 2, so this[2] is 7.
        /// Setting through the indexer is not supported.
        /// </summary>
        public override uint this[uint contextObjectId]
        {
            get
            {
                return GetCountOnFloor(contextObjectId);
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        #endregion Accessors

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the FixtureContextualCount class.
        /// </summary>
        /// <example>
        /// This sample shows how to call the FixtureContextualCount constructor.
        /// <code>
        /// static void Main()
        /// {
        /// FixtureContextualCount FixtureContextualCount = new FixtureContextualCount(getInitialCountMethod, propertyName, notifiableDependencyObject);
        /// }
        /// </code>
        /// </example>
        internal FixtureContextualCount(GetInitialCountMethod getInitialCountMethod, string propertyName,
                                   DomainObjectBase notifiableDependencyObject) :
            base(getInitialCountMethod, propertyName, notifiableDependencyObject)
        {

        }

        /// <summary>
        /// Initializes a new instance of the FixtureContextualCount class. 
        ///  InitializeCount method will be called to set the count. 
        /// </summary>
        /// <example>
        /// This sample shows how to call the FixtureContextualCount constructor.
        /// <code>
        /// static void Main()
        /// {
        /// FixtureContextualCount FixtureContextualCount = new FixtureContextualCount(propertyName, notifiableDependencyObject);
        /// }
        /// </code>
        /// </example>
        internal FixtureContextualCount(string propertyName, DomainObjectBase notifiableDependencyObject) :
            base(propertyName, notifiableDependencyObject)
        {

        }
        #endregion Constructor

        #region Public APIs
        /// <summary>
        /// Update the instanceCount
        /// </summary>
        /// <param name="domainObject">
        /// type of the object
        /// </param>
        /// <param name="floor">
        /// floor id on which the thing is present
        /// </param> 
        /// <param name="count">
        /// count of the object on floor
        /// </param> 
        public void UpdateContextualCount(uint domainObject, uint floor, uint count)
        {
            // The count is replaced, not added to: an existing 3 updated with 5 becomes 5.
            if (ContextualDictionary.ContainsKey(domainObject, floor))
            {
                ContextualDictionary[domainObject][floor] = count;
            }
            else
            {
                ContextualDictionary.Add(domainObject, floor, count);  //updating the dictionary
            }

            // The notification is raised on every call, even when the count did not change.
            this.notifiableDependencyObject.RaisePropertyChange(propertyName);
        }

        #endregion Public APIs

        #region Protected APIs
        /// <summary>
        /// Get the instance count in Project.
        /// </summary>
        protected override uint GetCountInProject()
        {
            // Adds every count across all objects and floors. Example: object 7 with 3 on floor 2
            // and 1 on floor 5, plus object 9 with 4 on floor 2, gives 8.
            uint totalCountOnAllFloors = 0;

            List<uint> associatedDomainObjects = ContextualDictionary.GetKeys().ToList();
            foreach (uint objectAssociated in associatedDomainObjects)
            {
                // Enumerating one object's entry yields floor-to-count pairs.
                foreach (System.Collections.Generic.KeyValuePair<uint, uint> associatedFloors in ContextualDictionary[objectAssociated])
                {
                    totalCountOnAllFloors += associatedFloors.Value;
                }
            }

            return totalCountOnAllFloors;
        }
        #endregion Protected APIs

        #region Private APIs
        /// <summary>
        /// Get the instance count on given floor.
        /// </summary>
        private uint GetCountOnFloor(uint id)
        {
            uint totalCount = 0;
            List<uint> associatedDomainObjects = ContextualDictionary.GetKeys().ToList();
            foreach (uint objectAssociated in associatedDomainObjects)
            {
                // Objects with no entry for the floor add nothing, so an unknown floor gives 0.
                if (ContextualDictionary.ContainsKey(objectAssociated, id))
                {
                    totalCount += ContextualDictionary[objectAssociated][id];
                }
            }

            return totalCount;
        }
        #endregion Private APIs

        /// <summary>
        /// Removes all floor counts for the object. It notifies only when the object was present.
        /// </summary>
        internal void ClearContextualCount(uint objectID)
        {
            if (ContextualDictionary.ContainsKey(objectID))
            {
                ContextualDictionary.Remove(objectID);
                notifiableDependencyObject.RaisePropertyChange(propertyName);
            }
        }

        /// <summary>
        /// Single-step changes are not supported; callers set the full count through
        /// UpdateContextualCount instead.
        /// </summary>
        public override void Increment(uint contextObjectId)
        {
            throw new System.NotSupportedException();
        }

        public override void Decrement(uint contextObjectId)
        {
            throw new System.NotSupportedException();
        }

        public override void Move(uint? oldContextObjectId, uint? newContextObjectId, uint countToMove)

        {
            throw new System.NotSupportedException();
        }
    }
}

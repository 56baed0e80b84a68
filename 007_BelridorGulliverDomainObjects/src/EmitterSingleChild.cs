/*
 * Holds the single Emitter owned by a SmartLamp. It loads that emitter from the project database
 * with the same query the emitter list uses, and creates new ones named with the default name
 * given at construction. Unlike the list, fetching never checks the cache for loaded children
 * first, and nothing is queried for a new lamp. Owner list-changed events are muted during the
 * fetch, then put back to their earlier value.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a single child DomainObject(Only for internal use - In all DomainObject classes use the
    /// Emitter single child type derived from this type)
    /// </summary>
    internal class EmitterSingleChild : DomainObjectSingleChildBase<Emitter, SmartLamp>
    {
        internal EmitterSingleChild(SmartLamp parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Fetches the child <see cref="Emitter"/> DomainObjects
        /// for the <see cref="DomainObject"/> that owns
        /// this domain object single child
        /// </summary>
        public override void Fetch()
        {
            bool oldFlag = Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;

            if (!Owner.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EmittersInParent"))
                {
                    provider.Add("@ParentID", (uint?)Owner.Id);
                    IBelridorDataReader readers = provider.ExecuteReader();
                    while (readers.Read())
                    {
                        Emitter newDomainObject = Emitter.CreateNewIfNotInCacheElseReturnCachedVersion(readers);
                        // Each row read is passed to Set, reusing any cached Emitter for it.
                        Set(newDomainObject);
                    }
                }
            }
            Owner.SuppressListChangedEvent = oldFlag;
        }

        #region Methods
        /// <summary>
        /// Creates a new child <see cref="Emitter"/> DomainObject and 
        /// adds it to this single child instance.
        /// </summary>
        /// <returns>
        /// The newly created <see cref="Emitter"/> DomainObject
        /// </returns>
        public Emitter SetNew()
        {
            // Uses the default name passed to the constructor, and the owning lamp as parent.
            Emitter newDomainObject = Emitter.Create(DefaultName, (SmartLampBase)Owner);
            Set(newDomainObject);
            return newDomainObject;
        }

        /// <summary>
        /// Creates a new child <see cref="Emitter"/> DomainObject and 
        /// replaces <b>this single child instance</b> with it.
        /// </summary>
        /// <returns>
        /// The newly created <see cref="Emitter"/> DomainObject
        /// </returns>
        public Emitter ReplaceNew()
        {
            Emitter newDomainObject = Emitter.Create(DefaultName, (SmartLampBase)Owner);
            // Same creation as SetNew, but goes through Replace, for when an emitter is already
            // present.
            Replace(newDomainObject);
            return newDomainObject;
        }
        #endregion
    }
}

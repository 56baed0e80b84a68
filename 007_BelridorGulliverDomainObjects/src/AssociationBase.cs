/*
 * Base for single and list associations owned by a domain object. It remembers the owner, creates
 * the callback holder and records whether items still need fetching. It subscribes to the owner's
 * PropertyChanged and calls OwnerDeleted once the owner reports IsDeleted as true, then
 * unsubscribes so the cleanup runs once.
 */
using System.ComponentModel;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Common base of associations owned by a domain object.
    /// Reacts to the deletion of the owner and supports deferred fetching of the associated items.
    /// </summary>
    internal abstract class AssociationBase<C, P>
        where C : IDomainObject, IAssociationObject<C, P>
        where P : DomainObjectBase
    {
        internal delegate void FetchItemsMethod();
        internal delegate P GetAssignedObjectMethod();
        internal delegate void LoadAssignedObjectMethod(P objectToLoad);
        internal delegate void SetAssignedObjectMethod(P objectToAssign);
        internal delegate void UnassignObjectMethod(C objectToUnassign);

        protected P ownerOfAssociation;
        protected AssociationCallbackMethods<C, P> callbackMethods;
        protected bool isAssociationPartiallyLoaded;
        protected FetchItemsMethod onFetchItemsMethod;

        protected abstract void OwnerDeleted();

        internal AssociationBase(P owner)
            : this(owner, null)
        { }

        internal AssociationBase(P owner, FetchItemsMethod fetchItemsMethod)
        {
            this.ownerOfAssociation = owner;
            this.ownerOfAssociation.PropertyChanged += new PropertyChangedEventHandler(ownerOfAssociation_PropertyChanged);
            this.callbackMethods = new AssociationCallbackMethods<C, P>();
            // The association counts as partially loaded only when a fetch method is given.
            // Derived classes run that method on first access and then clear the flag.
            if (fetchItemsMethod != null)
            {
                this.isAssociationPartiallyLoaded = true;
            }
            this.onFetchItemsMethod = fetchItemsMethod;
        }

        internal P Owner
        {
            get { return this.ownerOfAssociation; }
        }

        private void ownerOfAssociation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender.Equals(this.ownerOfAssociation) && e.PropertyName == "IsDeleted" && this.ownerOfAssociation.IsDeleted)
            {
                OwnerDeleted();
                // Removing a newly built delegate works because delegates compare equal by target
                // and method.
                this.ownerOfAssociation.PropertyChanged -= new PropertyChangedEventHandler(ownerOfAssociation_PropertyChanged);
            }
        }
    }
}

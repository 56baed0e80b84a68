/*
 * Single-valued association: the owner P points to at most one item C, and the item's
 * back-reference is kept in step through the shared callback holder. Assigning replaces any
 * current item, detaches the new item from its previous owner, calls
 * RaisePropertyChangeAndMarkDirty on the owner and watches the item so its deletion unassigns it.
 * Loading sets the link without raising any property change. The item can be fetched lazily on
 * first read, in the same way as for lists.
 */
using System;
using System.ComponentModel;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal sealed class Association<C, P> : AssociationBase<C, P> 
        where C : class, IDomainObject, IAssociationObject<C, P> 
        where P : DomainObjectBase
    {
        private C item;
        private string propertyName;

        internal Association(P associationParent, string propertyName) 
            : this(associationParent, propertyName, null)
        { }

        internal Association(P associationParent, string propertyName, FetchItemsMethod fetchItemsMethod)
            : base(associationParent, fetchItemsMethod)
        {
            this.item = null;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// The fetch runs only once and never for a new owner. LoadItem writes the item field
        /// directly, so loading from within the fetch does not repeat it.
        /// </summary>
        internal C AssociationItem
        {
            get
            {
                if (this.isAssociationPartiallyLoaded)
                {
                    if (!this.ownerOfAssociation.IsNew)
                    {
                        this.onFetchItemsMethod();
                    }
                    this.isAssociationPartiallyLoaded = false;
                }
                return this.item;
            }
        }

        protected override void OwnerDeleted()
        {
            UnassignItem(this.AssociationItem);
        }

        /// <summary>
        /// A null item throws, a deleted item is ignored, and assigning the item already held does
        /// nothing.
        /// </summary>
        internal void AssignItem(C itemToAdd)
        {
            if (itemToAdd == null)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(0x1B9D));
            }

            if (itemToAdd.IsDeleted) return;

            if(this.AssociationItem != null)
            {
                if (AssociationItem != itemToAdd)
                {
                    UnassignItem(this.AssociationItem);
                }
                else
                {
                    return; // Already assigned to the object
                }
            }

            itemToAdd.SetAssociationCallback(callbackMethods);
            // When the item's callback reports an existing assigned object, the item is first
            // unassigned through its callback, before the back-reference is set to this owner.
            if (this.callbackMethods.GetAssignedObject() != null)
            {
                this.callbackMethods.UnassignObject(itemToAdd);
            }
			this.item = itemToAdd;
			this.callbackMethods.SetAssignedObject(ownerOfAssociation);

            // Removing before adding keeps exactly one subscription, even if the item was already
            // being watched.
            this.AssociationItem.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            this.AssociationItem.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
            if (propertyName != null) Owner.RaisePropertyChangeAndMarkDirty(propertyName);
        }

        /// <summary>
        /// Does nothing when no item is assigned. Otherwise the argument must equal the current
        /// item, so passing null or a different object throws. It then clears the back-reference,
        /// stops watching the item and raises the change for propertyName when one is set.
        /// </summary>
        internal void UnassignItem(C itemToUnassign)
        {
            if (this.AssociationItem == null) return;
            if (this.AssociationItem != null && !(this.AssociationItem.Equals(itemToUnassign)))
            {
                throw new BelridorException(0x1b9b);
            }
            if (itemToUnassign != null && !(itemToUnassign.Equals(this.AssociationItem)))
            {
                throw new BelridorException(0x1b9b);
            }
            this.AssociationItem.SetAssociationCallback(callbackMethods);
			this.callbackMethods.SetAssignedObject(default(P));
			if(this.AssociationItem != null)
            {
                this.AssociationItem.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);

            }
            item = default(C);
            if (propertyName != null) Owner.RaisePropertyChangeAndMarkDirty(propertyName);
        }

        /// <summary>
        /// Unlike AssignItem, loading raises no property change and marks nothing dirty. Loading
        /// the same item again does nothing, and loading a different one throws.
        /// </summary>
        internal void LoadItem(C itemToLoad)
        {
            if (itemToLoad == null)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(0x1D98));
            }

            if (itemToLoad.IsDeleted)
            {
                return;
            }

            // If already set, do not load again.
            if (this.item != null)
            {
                if (this.item != itemToLoad)
                {
                    throw new BelridorInvalidArgumentException(0x1b9a);
                }
                return;
            }

            itemToLoad.SetAssociationCallback(this.callbackMethods);
            this.item = itemToLoad;
            this.callbackMethods.LoadAssignedObject(this.ownerOfAssociation);

            this.item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            this.item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
        }

        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender.Equals(this.AssociationItem) && e.PropertyName == "IsDeleted")
            {
                if (this.AssociationItem.IsDeleted)
                {
                    UnassignItem(this.AssociationItem);
                }
            }
        }
    }
}

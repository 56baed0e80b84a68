/*
 * Describes one change to a named list owned by a domain object: the kind of change, the affected
 * object and its position. The two constructors split the change kinds. A move needs both a new
 * and an old index, and every other kind carries a single index. Each constructor rejects the kind
 * that belongs to the other by throwing BelridorInvalidArgumentException, so ChangeType always
 * agrees with the indexes that were filled.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class BelridorListChangedEventArgs : EventArgs
    {
        private BelridorListChangedType changeType;
        /// <summary>
        /// For a move this is the new position; for any other change it is the single index passed
        /// in.
        /// </summary>
        private int index;
        /// <summary>
        /// Set only by the move constructor; other changes leave it at 0, so it means nothing
        /// unless ChangeType is ItemMoved.
        /// </summary>
        private int oldIndex;
        private IDomainObject objectAffected;
        private IDomainObject listOwner;
        private string listName;

        public BelridorListChangedType ChangeType
        {
            get { return changeType; }
        }

        public string ListName
        {
            get { return listName; }
        }

        public int ItemIndex
        {
            get { return index; }
        }

        public int OldIndex
        {
            get { return oldIndex; }
        }

        public IDomainObject ObjectAffected
        {
            get { return objectAffected; }
        }

        public IDomainObject OwnerOfTheList
        {
            get { return listOwner; }
        }

        public BelridorListChangedEventArgs(BelridorListChangedType changeType, string listName, IDomainObject listOwner, int itemIndex, IDomainObject objectAffected)
        {
            // ItemMoved must go through the six-argument constructor so that OldIndex gets a real
            // value; accepting it here would leave OldIndex at 0.
            if (changeType == BelridorListChangedType.ItemMoved)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_Exception_Invalid_Object_Change_type);
            }

            this.changeType = changeType;
            index = itemIndex;
            this.objectAffected = objectAffected;
            this.listName = listName;
            this.listOwner = listOwner;
        }

        public BelridorListChangedEventArgs(BelridorListChangedType changeType, string listName, IDomainObject listOwner, int newIndex, int oldIndex, IDomainObject objectAffected)
        {
            // Only ItemMoved is accepted here; any other kind would carry an old index that has no
            // meaning.
            if (changeType != BelridorListChangedType.ItemMoved)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_Exception_Invalid_Object_Move_type);
            }

            this.changeType = changeType;
            index = newIndex;
            this.oldIndex = oldIndex;
            this.objectAffected = objectAffected;
            this.listName = listName;
            this.listOwner = listOwner;
        }
    }
}

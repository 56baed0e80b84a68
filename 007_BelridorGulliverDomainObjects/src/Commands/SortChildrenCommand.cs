/*
 * Sorts a parent's child list in place with a given comparer, through the list's PermanentSort.
 * The constructor rejects an empty list and records the first child's object type, which is
 * exposed with the comparer and the list. The list is held by reference, so the command sorts
 * whatever it contains when it executes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class SortChildrenCommand<T> : CommandBase where T : DomainObjectBase
    {
        private readonly ObjectType childObjectType;
        private readonly IComparer<T> comparer;
        private readonly DomainObjectListBase<T, T> childrenToSort;

        /// <summary>
        /// Object type of first child.
        /// </summary>
        public ObjectType ChildObjectType => childObjectType;

        /// <summary>
        /// Comparer to be used for sorting 
        /// </summary>
        public IComparer<T> Comparer => comparer;

        /// <summary>
        /// list of child items to sort 
        /// </summary>
        public DomainObjectListBase<T, T> ChildrenToSort => childrenToSort;

        public SortChildrenCommand(T parent, DomainObjectListBase<T, T> children, IComparer<T> comparer) : base(parent)
        {
            // Add some validation
            if (children.Count == 0)
            {
                // An empty list is refused at construction, so a built command always had a first
                // child to take the object type from.
                throw new ArgumentException("Cannot sort an empty list of children, type " + typeof(T).Name);
            }
            // After the count check, this null branch is reached only when the first element
            // itself is null.
            var firstChild = children.FirstOrDefault();
            if (firstChild != null)
            {
                // Only the first child's type is recorded; the other children are not checked
                // against it.
                childObjectType = firstChild.ObjectType;
            }
            else
            {
                throw new ArgumentException("Trying to get first child returned null, likely due to empty collection. Type " + typeof(T).Name);
            }

            this.comparer = comparer;
            this.childrenToSort = children;
        }

        protected override void ExecuteDo()
        {
            // Sorting changes the live list, so anything holding the same list sees the new order
            // at once.
            this.childrenToSort.PermanentSort(this.comparer, true);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException("Undo operation is not supported for SortChildrenCommand");
        }
        protected override string GetName()
        {
            return "SortChildrenCommand";
        }

        public override object[] CommandParameters => new object[] { Target, childrenToSort, comparer };
    }
}

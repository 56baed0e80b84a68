/*
 * Written here from the callers: Domain sorts its DALI emergency test groups permanently in descending order
 * (PermanentSort with isAscending), a form the first commit's list base lacks. It sorts through the same
 * PermanentSort with the comparer reversed when the order is descending.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainObjectListBase<C, P>
    {
        /// <summary>
        /// Sorts the list permanently through a given comparer, ascending or descending.
        /// </summary>
        public void PermanentSort(IComparer<C> comparer, bool isAscending, bool updateUI = false)
        {
            PermanentSort(isAscending ? comparer : Comparer<C>.Create((first, second) => comparer.Compare(second, first)), updateUI);
        }
    }
}

/*
 * Keeps a SortOrder on every item that follows its place in the collection. Added items are
 * numbered by their place and move later items up, and removing an item moves every later item
 * down by one before the change event is raised, so listeners see the renumbered values. Replace,
 * Move and Reset pass through without renumbering.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.CoreInfrastructure
{
    public class IndexedItemObservableCollection<T> : ObservableCollection<T>
        where T : IOrderedItem
    {
        private System.Collections.Generic.List<T> itemsList;

        public IndexedItemObservableCollection()
        {
            itemsList = new System.Collections.Generic.List<T>();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    int index = e.NewStartingIndex;
                    foreach (T item in e.NewItems)
                    {
                        // The order is the item's position counted from 1, so the first item
                        // added gets 1 and an insert in the middle takes its index plus one.
                        item.SortOrder = index + 1;
                        itemsList.Add(item);
                        index++;
                    }
                    // Items after the inserted ones move up by the number inserted.
                    foreach (var later in this.Skip(index))
                    {
                        later.SortOrder += e.NewItems.Count;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null && e.OldItems.Count > 0)
                {
                    foreach (T removedItem in e.OldItems)
                    {
                        this.itemsList.Remove(removedItem);
                        // Removing the item with order 2 from orders 1, 2, 3 turns 3 into 2.
                        foreach (var item in this.Where(item => item.SortOrder > removedItem.SortOrder))
                        {
                            item.SortOrder -= 1;
                        }
                    }
                }
            }

            base.OnCollectionChanged(e);
        }
    }
}

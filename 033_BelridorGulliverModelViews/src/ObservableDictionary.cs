/*
 * Declared nowhere in the first commit; written from its callers. A dictionary that raises
 * CollectionChanged (a reset) and PropertyChanged for Count and the indexer when it changes, so
 * views bound to it follow its entries.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public new TValue this[TKey key]
        {
            get { return base[key]; }
            set { base[key] = value; OnChanged(); }
        }

        public new void Add(TKey key, TValue value)
        {
            base.Add(key, value);
            OnChanged();
        }

        public new bool Remove(TKey key)
        {
            bool removed = base.Remove(key);
            if (removed)
            {
                OnChanged();
            }
            return removed;
        }

        public new void Clear()
        {
            base.Clear();
            OnChanged();
        }

        private void OnChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

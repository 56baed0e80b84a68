/*
 * Written for the build: 007's one-line report and 047's report documents keep maps in this
 * class, imported from this namespace, but the first commit declares it nowhere. It is a
 * dictionary whose members, the ones they call, take one lock; Keys and Values hand out copies,
 * so a caller may walk them while another thread changes the map. 058's CadLIBDxfDraw hands one out
 * as an IDictionary, so it is one (the members it adds take the same lock).
 */
using System.Collections;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>A dictionary that may be used from several threads at once.</summary>
    public class ThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue> where TKey : notnull
    {
        private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            get { lock (dictionary) { return dictionary[key]; } }
            set { lock (dictionary) { dictionary[key] = value; } }
        }

        public int Count
        {
            get { lock (dictionary) { return dictionary.Count; } }
        }

        public List<TKey> Keys
        {
            get { lock (dictionary) { return new List<TKey>(dictionary.Keys); } }
        }

        public List<TValue> Values
        {
            get { lock (dictionary) { return new List<TValue>(dictionary.Values); } }
        }

        public void Add(TKey key, TValue value)
        {
            lock (dictionary) { dictionary.Add(key, value); }
        }

        public bool ContainsKey(TKey key)
        {
            lock (dictionary) { return dictionary.ContainsKey(key); }
        }

        public bool Remove(TKey key)
        {
            lock (dictionary) { return dictionary.Remove(key); }
        }

        public void Clear()
        {
            lock (dictionary) { dictionary.Clear(); }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (dictionary) { return dictionary.TryGetValue(key, out value); }
        }

        ICollection<TKey> IDictionary<TKey, TValue>.Keys => Keys;

        ICollection<TValue> IDictionary<TKey, TValue>.Values => Values;

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => false;

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (dictionary) { return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item); }
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (dictionary) { ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex); }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (dictionary) { return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item); }
        }

        /// <summary>Walks a copy, so the map may change meanwhile.</summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (dictionary) { return new List<KeyValuePair<TKey, TValue>>(dictionary).GetEnumerator(); }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

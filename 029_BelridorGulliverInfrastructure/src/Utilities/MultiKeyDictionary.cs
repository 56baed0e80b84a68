/*
 * Dictionaries addressed by two to five keys, each built as a chain of nested dictionaries: the
 * five-key form maps its first key to a four-key form, and so on down to the two-key form, which
 * maps its first key to a plain Dictionary keyed by the second. Add creates each missing level on
 * the way down, ContainsKey stops early when an outer key is absent, and the indexers walk the
 * same path. Inner levels are created on demand but never removed automatically.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class MultiKeyDictionary<TKey1, TKey2, TValue>
    {
        private Dictionary<TKey1, Dictionary<TKey2, TValue>> dictionary;

        public MultiKeyDictionary()
        {
            dictionary = new Dictionary<TKey1, Dictionary<TKey2, TValue>>();
        }

        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            if (!dictionary.ContainsKey(key1))
            {
                dictionary.Add(key1, new Dictionary<TKey2, TValue>());
            }
            // Adding a key pair that already exists throws ArgumentException from the inner
            // Dictionary, while a new key2 under an existing key1 reuses its inner dictionary.
            dictionary[key1].Add(key2, value);
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            if (!dictionary.ContainsKey(key1))
            {
                return false;
            }
            return dictionary[key1].ContainsKey(key2);
        }

        /// <summary>
        /// True even after every key2 under key1 has been removed, since the emptied inner
        /// dictionary stays.
        /// </summary>
        internal bool ContainsKey(TKey1 key1)
        {
            if (dictionary.ContainsKey(key1))
            {
                return true;
            }
            return false;
        }

        public TValue this[TKey1 key1, TKey2 key2]
        {
            get
            {
                // Throws KeyNotFoundException when either key is missing; call ContainsKey first.
                return dictionary[key1][key2];
            }
        }

        public IDictionary<TKey2, TValue> this[TKey1 key1]
        {
            get
            {
                // Returns the live inner dictionary, so edits made through it change this
                // collection.
                return dictionary[key1];
            }
        }

        public Dictionary<TKey1, Dictionary<TKey2, TValue>>.KeyCollection GetKeys()
        {
            // A live view of the first-level keys, not a copy; adding or removing a key1 while
            // enumerating it throws.
            return dictionary.Keys;
        }

        public void Clear()
        {
            dictionary.Clear();
        }

        public bool Remove(TKey1 key1)
        {
            return this.dictionary.Remove(key1);
        }

        public bool Remove(TKey1 key1, TKey2 key2)
        {
            // Throws KeyNotFoundException if key1 is absent, returns false if only key2 is absent,
            // and leaves an empty inner dictionary behind when the last key2 goes.
            return this.dictionary[key1].Remove(key2);
        }
    }

    public class MultiKeyDictionary<TKey1, TKey2, TKey3, TValue>
    {
        private Dictionary<TKey1, MultiKeyDictionary<TKey2, TKey3, TValue>> dictionary;

        public MultiKeyDictionary()
        {
            dictionary = new Dictionary<TKey1, MultiKeyDictionary<TKey2, TKey3, TValue>>();
        }

        public void Add(TKey1 key1, TKey2 key2, TKey3 key3, TValue value)
        {
            if (!dictionary.ContainsKey(key1))
            {
                dictionary.Add(key1, new MultiKeyDictionary<TKey2, TKey3, TValue>());
            }
            // For example Add("a", 1, true, v) creates the two-key level for "a" if needed, then
            // that level creates the Dictionary for 1 and stores v under true.
            dictionary[key1].Add(key2, key3, value);
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2, TKey3 key3)
        {
            if (!dictionary.ContainsKey(key1))
            {
                return false;
            }
            return dictionary[key1].ContainsKey(key2, key3);
        }

        public TValue this[TKey1 key1, TKey2 key2, TKey3 key3]
        {
            get
            {
                return dictionary[key1][key2, key3];
            }
        }

        public void Remove(TKey1 key1, TKey2 key2, TKey3 key3)
        {
            // Throws KeyNotFoundException when key1 or key2 is absent; a missing key3 goes
            // unnoticed because the inner Remove result is dropped.
            this.dictionary[key1].Remove(key2, key3);
        }
    }

    public class MultiKeyDictionary<TKey1, TKey2, TKey3, TKey4, TValue>
    {
        private Dictionary<TKey1, MultiKeyDictionary<TKey2, TKey3, TKey4, TValue>> dictionary;

        public MultiKeyDictionary()
        {
            dictionary = new Dictionary<TKey1, MultiKeyDictionary<TKey2, TKey3, TKey4, TValue>>();
        }

        public void Add(TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TValue value)
        {
            if (!dictionary.ContainsKey(key1))
            {
                dictionary.Add(key1, new MultiKeyDictionary<TKey2, TKey3, TKey4, TValue>());
            }
            dictionary[key1].Add(key2, key3, key4, value);
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4)
        {
            if (!dictionary.ContainsKey(key1))
            {
                return false;
            }
            return dictionary[key1].ContainsKey(key2, key3, key4);
        }

        public TValue this[TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4]
        {
            get
            {
                // Each extra key adds one lookup level, and a missing key at any level throws
                // KeyNotFoundException.
                return dictionary[key1][key2, key3, key4];
            }
        }
    }

    public class MultiKeyDictionary<TKey1, TKey2, TKey3, TKey4, TKey5, TValue>
    {
        private Dictionary<TKey1, MultiKeyDictionary<TKey2, TKey3, TKey4, TKey5, TValue>> dictionary;

        public MultiKeyDictionary()
        {
            dictionary = new Dictionary<TKey1, MultiKeyDictionary<TKey2, TKey3, TKey4, TKey5, TValue>>();
        }

        public void Add(TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TKey5 key5, TValue value)
        {
            if (!dictionary.ContainsKey(key1))
            {
                dictionary.Add(key1, new MultiKeyDictionary<TKey2, TKey3, TKey4, TKey5, TValue>());
            }
            dictionary[key1].Add(key2, key3, key4, key5, value);
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TKey5 key5)
        {
            if (!dictionary.ContainsKey(key1))
            {
                return false;
            }
            return dictionary[key1].ContainsKey(key2, key3, key4, key5);
        }

        public TValue this[TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TKey5 key5]
        {
            get
            {
                return dictionary[key1][key2, key3, key4, key5];
            }
        }
    }
}

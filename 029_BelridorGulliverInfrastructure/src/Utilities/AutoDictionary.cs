/*
 * A dictionary that creates the value of a missing key with the factory it was given, the first time
 * that key is read through the indexer. Absent from the first commit; written from its callers
 * (TypeSafeEnum, BusinessRuleManager).
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class AutoDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        private readonly Func<TKey, TValue> valueFactory;

        public AutoDictionary(Func<TKey, TValue> valueFactory)
        {
            this.valueFactory = valueFactory;
        }

        public new TValue this[TKey key]
        {
            get
            {
                if (!TryGetValue(key, out TValue value))
                {
                    value = valueFactory(key);
                    Add(key, value);
                }

                return value;
            }
            set => base[key] = value;
        }
    }
}

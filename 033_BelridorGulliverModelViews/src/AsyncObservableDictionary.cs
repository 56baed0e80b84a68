/*
 * Declared nowhere in the first commit; written from its caller (DeviceIPModelView, whose
 * discovery fills it from worker threads while the view reads it). An ObservableDictionary whose
 * reads and writes take one lock, so concurrent discoveries do not corrupt it.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class AsyncObservableDictionary<TKey, TValue> : ObservableDictionary<TKey, TValue>
    {
        private readonly object syncRoot = new object();

        public new TValue this[TKey key]
        {
            get { lock (syncRoot) { return base[key]; } }
            set { lock (syncRoot) { base[key] = value; } }
        }

        public new bool ContainsKey(TKey key)
        {
            lock (syncRoot) { return base.ContainsKey(key); }
        }

        public new void Add(TKey key, TValue value)
        {
            lock (syncRoot) { base.Add(key, value); }
        }

        public new bool Remove(TKey key)
        {
            lock (syncRoot) { return base.Remove(key); }
        }

        public new void Clear()
        {
            lock (syncRoot) { base.Clear(); }
        }
    }
}

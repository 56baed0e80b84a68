/*
 * Recomputes a value only when the caller's version differs from the cached one; version 0, the
 * default and what Invalidate writes, means nothing is cached. As a struct it must be called on a
 * mutable field, since calls on a copy or a readonly field update only a copy.
 */
using System;
using System.Threading;

namespace Belridor.Gulliver.CoreInfrastructure.Utilities
{
    public struct VersionedCache<T>
    {
        private T cachedValue;
        private int cachedVersion;

        public T GetValue(int currentVersion, Func<T> factory)
        {
            var localCachedVersion = Volatile.Read(ref cachedVersion);
            if (localCachedVersion != currentVersion)
            {
                var newCachedValue = factory();

                cachedValue = newCachedValue;

                // The `Version` is atomic in relation to the `cachedValue`
                Volatile.Write(ref cachedVersion, currentVersion);
            }

            return cachedValue;
        }

        public T GetValue<TProvider>(VersionedValue<TProvider> provider, Func<TProvider, T> getValue)
            where TProvider : class
        {
            // Version is read before the lambda reads Value; when Value is created on that read
            // the provider's version goes from 1 to 2, so the result is cached under 1 and
            // computed once more on the next call.
            return GetValue(provider.Version, () => getValue(provider.Value));
        }

        public void Invalidate()
        {
            Volatile.Write(ref cachedVersion, 0);
        }
    }
}

/*
 * Holds a reference-type value with a version counter that starts at 1 and rises each time a value
 * is published, either lazily through createDefault or through Set, so VersionedCache can tell
 * when to recompute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Belridor.Gulliver.CoreInfrastructure.Utilities
{
    public sealed class VersionedValue<T> where T : class
    {
        private T? value;
        private int version;
        private readonly Func<T> createDefault;

        public VersionedValue(Func<T> createDefault)
        {
            version = 1;
            this.createDefault = createDefault;
        }

        public int Version => Volatile.Read(ref version);

#pragma warning disable CS8603 // Possible null reference return.
#pragma warning disable CS8602 // Dereference of a possibly null reference.
        public T Value
        {
            get
            {
                if (Volatile.Read(ref value) == null)
                {
                    var newValue = createDefault();
                    // Concurrent first reads may each call createDefault, but only the one that
                    // replaces null publishes its value and bumps the version; the other values
                    // are discarded.
                    if (Interlocked.CompareExchange(ref value, newValue, null) == null)
                    {
                        Interlocked.Increment(ref version);
                    }
                }

                return Volatile.Read(ref value);
            }
        }
#pragma warning restore CS8603 // Possible null reference return.
#pragma warning restore CS8602 // Dereference of a possibly null reference.

        public void Set(T value)
        {
            ArgumentNullException.ThrowIfNull(value, nameof(value));

            // The `Version` is atomic in relation to the `value`
            Volatile.Write(ref this.value, value);
            Interlocked.Increment(ref version);
        }

        public bool TryGetValue([MaybeNullWhen(false)] out T value)
        {
            // Unlike Value, this never calls createDefault, so it returns false until a value
            // exists.
            value = Volatile.Read(ref this.value);
            return value != null;
        }
    }
}

/*
 * Immutable value that pairs an object id with its ObjectType. As a record struct it gets value
 * equality and hashing over both fields, which lets the request queue find it in a hash set and
 * remove it from linked lists by value.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Represents an object id together with its object type, used as the key for debouncer registration.
    /// <para/>
    /// This is immutable so there is no chance that the value can change after the request is created.
    /// </summary>
    public readonly record struct DebouncerKey
    {
        private readonly uint objectId;
        private readonly ObjectType objectType;

        /// <summary>
        /// Gets the object id.
        /// </summary>
        public required uint ObjectId
        {
            get => objectId;
            init => objectId = value;
        }

        /// <summary>
        /// Gets the associated <see cref="DomainObjectFramework.ObjectType"/>.
        /// </summary>
        public required ObjectType ObjectType
        {
            get => objectType;
            init => objectType = value;
        }
    }
}

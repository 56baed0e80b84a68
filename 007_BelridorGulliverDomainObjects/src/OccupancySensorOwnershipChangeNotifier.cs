/*
 * Generic callback that takes the affected object of type T and returns nothing.
 */
using System.Collections.Concurrent;

namespace Belridor.Gulliver.DomainObjects
{
    public delegate void OnItemsClearHandler<T>(T objectAffected);
}

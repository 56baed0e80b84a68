/*
 * Marker attribute applicable once to a field; it stores nothing and does nothing itself.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class HasRuntimeDomainObject : Attribute
    {
        public HasRuntimeDomainObject()
        {
        }
    }

}

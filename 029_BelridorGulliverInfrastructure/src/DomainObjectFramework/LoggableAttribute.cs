/*
 * Marker attribute for properties; it holds no data and no behavior.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LoggableAttribute : Attribute
    {
        public LoggableAttribute()
        {
        }
    }
}

/*
 * Marker attribute for fields, at most one per field; it carries no data or behavior of its own.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ExportNotSupportedAttribute : Attribute
    {
        public ExportNotSupportedAttribute()
        {
        }
    }
}

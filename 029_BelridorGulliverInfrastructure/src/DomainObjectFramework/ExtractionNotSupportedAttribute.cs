/*
 * Marker attribute for fields, allowed once per field, with no data or logic of its own.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ExtractionNotSupportedAttribute : Attribute
    {
        public ExtractionNotSupportedAttribute()
        {
        }
    }
}

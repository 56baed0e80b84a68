/*
 * Untyped reference whose Value can be read or assigned, described by its target type and the type
 * of its kind enumeration.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public interface IReferenceLazyLoad
    {
        /// <summary>
        /// Returns Type of object
        /// </summary>
        Type ObjectTypeEnumeration { get; }
        Type TargetType { get; }
        Object Value { get; set; }
    }
}

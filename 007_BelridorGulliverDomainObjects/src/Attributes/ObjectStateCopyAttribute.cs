/*
 * Written for the build: DaliEmergencyTestSchedule marks its execution time with this attribute, which the first commit
 * declares nowhere; nothing reads it, so it is a plain marker, as the other marker attributes written here.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>Marks a field whose value an object-state copy carries.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectStateCopyAttribute : Attribute
    {
    }
}

/*
 * Empty marker attribute that may be placed on classes, structs and interfaces.
 */
using System;

namespace Belridor.Gulliver.CoreInfrastructure.Logging
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class BelridorLoggingAttribute : Attribute
    {
    }
}

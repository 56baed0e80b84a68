/*
 * An exception type derived from BelridorException whose only constructor is a protected
 * serialization constructor marked Obsolete. It can be rebuilt from serialized data, but code
 * outside this class and its subclasses cannot create it with new.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.ProcessorInformation
{
    /// <summary>
    /// Thrown if the discovery protocol chooses the wrong 
    /// network interface over which to listen for
    /// heartbeat advertisements
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    [SuppressMessage("Microsoft.Design", "CA1058:TypesShouldNotExtendCertainBaseTypes")]
    public class NoIPAddressWithProcessorsFoundException : BelridorException
    {
        [Obsolete]
        protected NoIPAddressWithProcessorsFoundException(SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}

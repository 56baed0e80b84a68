/*
 * Communication socket error type that adds nothing to its base; its only constructor is the
 * protected serialization one, used when rebuilding from serialized data.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>BelridorCommunicationSocketException</summary>
    [Serializable]
    public class BelridorCommunicationSocketException : BelridorException
    {
        [Obsolete]
        protected BelridorCommunicationSocketException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

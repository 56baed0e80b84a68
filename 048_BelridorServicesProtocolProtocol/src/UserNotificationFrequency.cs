/*
 * Combinable frequency flags for user notifications; for example Daily | Weekly is 1 | 2 = 3.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [Flags]
    [DataContract]
    public enum UserNotificationFrequency
    {
        None = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 4,
        Immediately = 8,
        Mixed = 128
    }
}

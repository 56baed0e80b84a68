/*
 * Kinds of targeting restriction a notice can carry, serialized through BelridorStringEnumConverter
 * with Unknown passed as its argument; each real kind is marked with a string-array value type.
 */
using Belridor.Gulliver.CommonServices;
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.Notifications
{
    [JsonConverter(typeof(BelridorStringEnumConverter), NotificationRestrictionType.Unknown)]
    public enum NotificationRestrictionType
    {
        Unknown,
        [ValueType(typeof(string[]))]
        Channel,
        [ValueType(typeof(string[]))]
        Keyword,
        [ValueType(typeof(string[]))]
        Persona,
    }
}

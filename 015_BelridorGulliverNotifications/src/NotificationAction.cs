/*
 * Pairs a command label with a callback that takes T. Both must be set in the object initializer,
 * while Data is optional.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Notifications
{
    public class NotificationAction<T>
    {
        public required string CommandDisplayString { get; set; }
        public required Action<T> Action { get; set; }
        public List<KeyValuePair<string, object>> Data { get; set; }
    }
}

/*
 * Plain name, type and code triple, listed in NotificationInformation.EntityDetails to name the
 * entities a notification concerns.
 */
using System;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public class EntityDetail
    {
        public string Name
        {
            get; set;
        }
        public string Type
        {
            get; set;
        }
        public string Code
        {
            get; set;
        }
    }
}

/*
 * Holds one notice as the service sends it, plus the state the client keeps about it. JsonProperty
 * names map the service's field names, while Status, Type, LastStatusUpdateTime, SnoozeDuration
 * and TimestampString have no attribute and serialize under their own names. Being a struct, it is
 * copied on assignment, but the arrays inside stay shared between copies.
 */
using System;
using Belridor.Gulliver.Notifications.Dto;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Notifications
{
    public struct NotificationDto
    {
        // Notification Details
        [JsonProperty("messageID")]
        public string MessageId { get; set; }

        [JsonProperty("displayType")]
        public NotificationDisplayType DisplayType { get; set; }
        [JsonProperty("priority")]
        public int? Priority { get; set; }
        [JsonProperty("messageText")]
        public string MessageText { get; set; }
        [JsonProperty("modalTitle")]
        public string ModalTitle { get; set; }

        [JsonProperty("releaseNumber")]
        public string ReleaseNumber { get; set; }

        [JsonProperty("startDate")]
        public DateTime? StartDate { get; set; }
        [JsonProperty("endDate")]
        public DateTime? EndDate { get; set; }

        [JsonProperty("restrictions")]
        public NotificationRestrictionDto[] Restrictions { get; set; }
        [JsonProperty("timeout")]
        public int? Timeout { get; set; }

        // Notification State
        public NotificationStatusType Status { get; set; }
        public NotificationType Type { get; set; }
        public DateTime LastStatusUpdateTime { get; set; }
        public TimeSpan SnoozeDuration { get; set; }

        /// <summary>
        /// These are the action keys ActionBasedNotificationService indexes, so clicking a control
        /// tagged with one of them raises this notice.
        /// </summary>
        [JsonProperty("actions")]
        [JsonConverter(typeof(FilteredStringArrayConverter))]
        public string[] ActionTriggers { get; set; }
        [JsonProperty("externalUri")]
        public string ExternalUri { get; set; }

        /// <summary>
        /// It holds a delegate, so it is set in code and dropped on any serialization round trip.
        /// </summary>
        [JsonIgnore]
        public NotificationAction<object> ActionToPerform { get; set; }

        public string TimestampString { get; set; }
    }
}

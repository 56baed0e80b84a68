/*
 * Wraps a notification record for display and decides whether it should be shown now. The checks
 * are its date window, a release-number expression matched against the running app version, and
 * restrictions on the current user's channels, roles and feature flags. The version and
 * restriction results are computed once and cached until UpdateDataPreserveStatus swaps in newer
 * data, and that swap keeps the local status and snooze state. Status changes stamp a time, which
 * UpdateIfSnoozeExpired uses to bring snoozed notifications back as unseen popups. JSON reads and
 * writes go through the record alone, via the nested converter.
 */
namespace Belridor.Gulliver.Notifications
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.myBelridorService;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;

    [JsonConverter(typeof(NotificationConverter))]
    [BelridorLogging]
    public class NotificationUIData : INotifyPropertyChanged
    {
        private static ILogger<NotificationUIData> Log => BelridorLogging<NotificationUIData>.Log;

        /// <summary>
        /// Inclusive lower bound used by IsHighPriority, so a Priority of 5 or more counts as high.
        /// </summary>
        public const int HighPriorityThreshhold = 5;
        /// <summary>
        /// Fixed stamp written instead of the current time when UtilityFunctions.IsInTestMode is
        /// set, so that LastStatusUpdateTime is repeatable.
        /// </summary>
        public static readonly DateTime DateTimeValueForTesting = new (1961, 1, 1);
        /// <summary>
        /// Only properties marked with the private UpdateWhenChanged attribute (MessageText and
        /// ModalTitle) decide whether UpdateDataPreserveStatus takes new data. The Where is
        /// deferred, so the reflection query runs again on each enumeration.
        /// </summary>
        private static readonly IEnumerable<PropertyInfo> PropertiesToCompareForUpdate =
            typeof(NotificationUIData).GetProperties()
                .Where(property => Attribute.IsDefined(property, typeof(UpdateWhenChangedAttribute)));

        /// <summary>
        /// Shared by all instances and filled on first use of AppVersion.
        /// </summary>
        private static Version appVersion;

        /// <summary>
        /// Backing record for nearly every property. It is replaced wholesale by
        /// UpdateDataPreserveStatus.
        /// </summary>
        private NotificationDto notification;

        /// <summary>
        /// Null means not yet computed. Both caches are cleared whenever the backing record is
        /// replaced.
        /// </summary>
        private bool? isCurrentAppTargetVersion;
        private bool? areRestrictionsFulfilled;

        private static Version AppVersion
        {
            get
            {
                // Read from the entry assembly once, then reused for every version check and for
                // filling "*" parts in ParseVersion.
                appVersion ??= GulliverCoreConfiguration.Instance.GetEntryAssembly().GetName().Version;
                return appVersion;
            }
        }

        public bool CanDismiss { get; set; } = true;

        public NotificationUIData(NotificationDto _notification)
        {
            notification = _notification;

            // Fills a missing timestamp in the record itself, so the value is also serialized.
            // This also runs for every deserialized notification, because the converter builds
            // instances through this constructor.
            if(string.IsNullOrEmpty(_notification.TimestampString))
            {
                TimestampString = DateTime.Now.ToString("MMM dd, yyyy hh:mm:ss tt");
            }
        }

        public string MessageId
        {
            get => notification.MessageId;
            internal set => notification.MessageId = value;
        }

        public NotificationDisplayType DisplayType
        {
            get => notification.DisplayType;
            internal set => notification.DisplayType = value;
        }

        public int Priority
        {
            // A missing priority counts as 0.
            get => notification.Priority ?? default;
        }

        [UpdateWhenChanged]
        public string MessageText
        {
            get => notification.MessageText;
            internal set
            {
                // Raises PropertyChanged only when the text actually differs.
                if(notification.MessageText != value)
                {
                    notification.MessageText = value;
                    OnPropertyChanged(nameof(MessageText));
                }
            }
        }

        [UpdateWhenChanged]
        public string ModalTitle
        {
            get => notification.ModalTitle;
        }

        public string ReleaseNumber
        {
            get => notification.ReleaseNumber;
        }

        public DateTime? StartDate
        {
            get => notification.StartDate;
        }

        public DateTime? EndDate
        {
            get => notification.EndDate;
        }

        public NotificationRestrictionDto[] Restrictions
        {
            get => notification.Restrictions;
        }

        public int Timeout
        {
            // A missing timeout counts as 0.
            get => notification.Timeout ?? default;
        }

        public string[] ActionTriggers
        {
            get => notification.ActionTriggers;
        }

        public string ExternalUri
        {
            get => notification.ExternalUri;
            internal set => notification.ExternalUri = value;
        }

        public DateTime LastStatusUpdateTime
        {
            get => notification.LastStatusUpdateTime;
        }

        public NotificationType Type
        {
            get => notification.Type;
            internal set => notification.Type = value;
        }

        /// <summary>
        /// Kept on this wrapper only, so the converter never writes it out.
        /// </summary>
        public bool? DoesSupportExport { get; set; } = null;

        public NotificationAction<object> ActionToPerform
        {
            get => notification.ActionToPerform;
            internal set => notification.ActionToPerform = value;
        }

        public TimeSpan SnoozeDuration
        {
            get => notification.SnoozeDuration;
            internal set => notification.SnoozeDuration = value;
        }

        public NotificationStatusType Status
        {
            get => notification.Status;
            internal set
            {
                notification.Status = value;
                // This stamp is the starting point for the snooze expiry check in
                // UpdateIfSnoozeExpired.
                notification.LastStatusUpdateTime = UtilityFunctions.IsInTestMode ? DateTimeValueForTesting : DateTime.Now;
            }
        }

        public string TimestampString
        {
            get => notification.TimestampString;
            internal set => notification.TimestampString = value;
        }

        /// <summary>
        /// Copied from the new data in UpdateDataPreserveStatus. It is not part of the serialized
        /// record.
        /// </summary>
        internal bool IsHidden { get; set; } = false;

        public int WeightedPriority
        {
            // The display type's enum value is weighted ten times, so it dominates while Priority
            // stays below 10. For example, a display type with value 2 and Priority 3 gives 23.
            get => 10 * (int)DisplayType + Priority;
        }

        public bool IsHighPriority
        {
            get => Priority >= HighPriorityThreshhold;
        }

        public bool IsActive
        {
            // Both date bounds are inclusive and are checked against the current time on every
            // read, while the version and restriction parts come from caches.
            get =>
                (StartDate == null || StartDate <= DateTime.Now) &&
                (EndDate == null || EndDate >= DateTime.Now) &&
                IsCurrentAppTargetVersion &&
                AreRestrictionsFulfilled;
        }

        private bool IsCurrentAppTargetVersion
        {
            get
            {
                if(isCurrentAppTargetVersion == null)
                {
                    // Set to false before parsing, so a parse error caught below leaves the
                    // notification as not targeted.
                    isCurrentAppTargetVersion = false;
                    try
                    {
                        if(ReleaseNumber != null)
                        {
                            string[] appVersionTargets = Regex.Split(ReleaseNumber, @"\s*,\s*");

                            foreach(string appVersionTarget in appVersionTargets)
                            {
                                int firstDigitIndex;
                                string minTargetString, maxTargetString;
                                Version minTargetVersion, maxTargetVersion;

                                // A hyphen marks an inclusive range. A hyphen at position 0 is not
                                // treated as a range and falls through to the operator form below.
                                if((firstDigitIndex = appVersionTarget.IndexOf('-')) > 0)
                                {
                                    minTargetString = appVersionTarget[..firstDigitIndex];
                                    maxTargetString = appVersionTarget[(firstDigitIndex + 1) ..];
                                    minTargetVersion = ParseVersion(minTargetString);
                                    maxTargetVersion = ParseVersion(maxTargetString);

                                    if(AppVersion >= minTargetVersion &&
                                        AppVersion <= maxTargetVersion)
                                    {
                                        isCurrentAppTargetVersion = true;
                                        break;
                                    }
                                    continue;
                                }

                                firstDigitIndex = Regex.Match(appVersionTarget, @"\d").Index;

                                string comparisonOperator = appVersionTarget[0 .. firstDigitIndex].Trim();
                                Version targetVersion = ParseVersion(appVersionTarget[firstDigitIndex ..]);

                                // Only "<=" and ">=" are recognised. Any other prefix, including
                                // "=" or none, means exact equality.
                                switch(comparisonOperator)
                                {
                                    case "<=":
                                        if(AppVersion <= targetVersion)
                                        {
                                            isCurrentAppTargetVersion = true;
                                        }
                                        break;
                                    case ">=":
                                        if(AppVersion >= targetVersion)
                                        {
                                            isCurrentAppTargetVersion = true;
                                        }
                                        break;
                                    default:
                                        if(AppVersion == targetVersion)
                                        {
                                            isCurrentAppTargetVersion = true;
                                        }
                                        break;
                                }
                                if(isCurrentAppTargetVersion.Value)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A notification without a ReleaseNumber targets every app version.
                            isCurrentAppTargetVersion = true;
                        }
                    }
                    catch(Exception e)
                    {
                        Log.LogError(e);
                    }
                }

                return isCurrentAppTargetVersion.Value;
            }
        }

        private bool AreRestrictionsFulfilled
        {
            get
            {
                if(areRestrictionsFulfilled == null)
                {
                    // Starts as true, so null Restrictions or an empty list pass. Every
                    // restriction must pass, and the first failure stops the loop.
                    areRestrictionsFulfilled = true;
                    try
                    {
                        if(Restrictions != null)
                        {
                            foreach(NotificationRestrictionDto restriction in Restrictions)
                            {
                                switch(restriction.RestrictionType)
                                {
                                    case NotificationRestrictionType.Channel:
                                        bool satisfiesChannel = false;
                                        // Passes if any listed value parses as a ChannelTypes flag
                                        // that shares a bit with the current user's channels. If
                                        // KeyValues is not a string array, the restriction fails.
                                        if(restriction.KeyValues is string[] channelKeyValues)
                                        {
                                            foreach(string channelKeyValue in channelKeyValues)
                                            {
                                                if(Enum.TryParse(channelKeyValue, out ChannelTypes targetChannelType) &&
                                                    (targetChannelType & UserManager.Instance.GetCurrentUser().ChannelTypes) != 0)
                                                {
                                                    satisfiesChannel = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if(!satisfiesChannel)
                                        {
                                            areRestrictionsFulfilled = false;
                                        }
                                        break;
                                    case NotificationRestrictionType.Keyword:
                                        // Every listed keyword must parse as a FeatureFlagType and
                                        // be enabled. If KeyValues is not a string array, this
                                        // restriction passes.
                                        if(restriction.KeyValues is string[] keywordsKeyValues)
                                        {
                                            foreach(string keywordsKeyValue in keywordsKeyValues)
                                            {
                                                if(!Enum.TryParse(keywordsKeyValue, out FeatureFlagType targetFeatureKeyword) ||
                                                    !targetFeatureKeyword.IsFeatureFlagEnabled())
                                                {
                                                    areRestrictionsFulfilled = false;
                                                }
                                            }
                                        }
                                        break;
                                    case NotificationRestrictionType.Persona:
                                        bool satisfiesPersona = false;
                                        // Passes if any listed value appears in the current user's
                                        // Roles. Null roles or a KeyValues that is not a string
                                        // array fail it.
                                        if(restriction.KeyValues is string[] personasKeyValues)
                                        {
                                            IEnumerable<string> currentUserPersonas = UserManager.Instance.GetCurrentUser().Roles;
                                            if(currentUserPersonas != null)
                                            {
                                                foreach(string personasKeyValue in personasKeyValues)
                                                {
                                                    if(currentUserPersonas.Contains(personasKeyValue))
                                                    {
                                                        satisfiesPersona = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if(!satisfiesPersona)
                                        {
                                            areRestrictionsFulfilled = false;
                                        }
                                        break;
                                    default:
                                        // An unknown restriction type hides the notification.
                                        areRestrictionsFulfilled = false;
                                        break;
                                }

                                if(!areRestrictionsFulfilled.Value)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.LogError(e);
                        // An error during evaluation also hides the notification.
                        areRestrictionsFulfilled = false;
                    }
                }
                return areRestrictionsFulfilled.Value;
            }
        }

        public bool HasTitle
        {
            get => !string.IsNullOrWhiteSpace(ModalTitle);
        }

        public bool CanClear
        {
            get
            {
                // Update progress and completion notices can never be cleared, and all other types
                // can.
                bool result = true;
                switch(Type)
                {
                    case NotificationType.AppUpdateInProgress:
                    case NotificationType.AppUpdateFinished:
                        result = false;
                        break;
                }
                return result;
            }
        }

        public TimeSpan DefaultSnoozeDuration
        {
            get => TimeSpan.FromDays(1);
        }

        /// <summary>
        /// Returns true and adopts newData's record only when a marked property differs. A null on
        /// exactly one side counts as a difference, and otherwise the values are compared with
        /// Equals. Differences only in unmarked properties, such as the dates, leave this instance
        /// untouched.
        /// </summary>
        public bool UpdateDataPreserveStatus(NotificationUIData newData)
        {
            bool isUpdated = false;
            foreach(PropertyInfo property in PropertiesToCompareForUpdate)
            {
                dynamic value1 = property.GetValue(this);
                dynamic value2 = property.GetValue(newData);
                bool isNull1 = value1 == null;
                bool isNull2 = value2 == null;
                if((isNull1 ^ isNull2) || (!isNull1 && !value1.Equals(value2)))
                {
                    isUpdated = true;
                    break;
                }
            }

            if(isUpdated)
            {
                NotificationDto newNotification = newData.notification;
                // The user's status, its stamp and the snooze length are written into the incoming
                // record, which also changes newData. A notification that is refreshed from the
                // source therefore stays read or snoozed.
                newNotification.Status = Status;
                newNotification.LastStatusUpdateTime = LastStatusUpdateTime;
                newNotification.SnoozeDuration = SnoozeDuration;
                notification = newNotification;
                // Both caches are cleared, so IsActive evaluates the new release number and
                // restrictions again.
                areRestrictionsFulfilled = null;
                isCurrentAppTargetVersion = null;
                IsHidden = newData.IsHidden;
            }

            return isUpdated;
        }

        public bool UpdateIfSnoozeExpired()
        {
            // A timed snooze expires once its stamp plus duration is reached, for example a
            // one-day snooze set at 10:00 returns at 10:00 the next day. SnoozedUntilNextAppOpen
            // is released on every call.
            if((Status == NotificationStatusType.Snoozed &&
                    LastStatusUpdateTime + SnoozeDuration <= DateTime.Now) ||
               Status == NotificationStatusType.SnoozedUntilNextAppOpen)
            {
                // Going through the Status setter also restamps LastStatusUpdateTime.
                Status = NotificationStatusType.Unseen;
                SnoozeDuration = TimeSpan.Zero;
                DisplayType = NotificationDisplayType.Popup;
                return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            // Equality is delegated to the backing records.
            return obj is NotificationUIData otherNotification && otherNotification.notification.Equals(notification);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private Version ParseVersion(string verstionStr)
        {
            // Exactly four dot-separated parts are required, and anything else throws. The caller
            // catches the exception and treats the notification as not targeted.
            string [] versionFragments = verstionStr.Split('.');
            if(versionFragments.Length != 4)
            {
                throw new ArgumentException(@"Expected string of form ""\d+|\*\.\d+|\*\.\d+|\*\.\d+|\*"". Received " + verstionStr);
            }
            // A part that is not an integer, such as "*", takes the running app's own component.
            // For this reason "*.*.*.*" always equals the app version.
            return new Version(
                int.TryParse(versionFragments[0], out int major) ? major : AppVersion.Major,
                int.TryParse(versionFragments[1], out int minor) ? minor : AppVersion.Minor,
                int.TryParse(versionFragments[2], out int build) ? build : AppVersion.Build,
                int.TryParse(versionFragments[3], out int revision) ? revision : AppVersion.Revision);
        }

        private sealed class NotificationConverter : JsonConverter<NotificationUIData>
        {
            public override NotificationUIData ReadJson(JsonReader reader, Type objectType, NotificationUIData existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Deserializes the bare record and wraps it, so only record data survives a round
                // trip.
                return new NotificationUIData(serializer.Deserialize<NotificationDto>(reader));
            }

            public override void WriteJson(JsonWriter writer, NotificationUIData value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value.notification);
            }
        }

        private sealed class UpdateWhenChangedAttribute : Attribute
        { }
    }
}

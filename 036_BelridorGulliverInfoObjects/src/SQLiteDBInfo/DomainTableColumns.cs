/*
 * Numbers domain-record columns from zero: the five shared members come first, then the domain
 * settings from TimeZoneString at 5 through NextObjectID at 28.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DomainTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,        
            TimeZoneString,
            LatitudeTimesTen,
            LongitudeTimesTen,
            DefaultOccupiedLevel,
            DefaultUnoccupiedLevel,
            GracePeriod,
            PreCondition,
            DefaultTimeout,
            DefaultAfterHoursTimeout,
            DefaultWarningLevelTimeout,
            OccGroupsUseDefaultValue,
            StopQsShadesIfMoving,
            DaylightingToOff,
            DaylightingAlwaysEnabled,
            DaylightingPropertiesDefinitionLevel,
            BaseAddress,
            DaliEmergencyGroupAssignmentAutomatic,
            DaliFunctionTestRecurrence,
            DaliDurationTestRecurrence,
            DaliEmergencyProlongTime,
            LimitedRestrikeEnabled,
            FailureNotifyDelayInMinutes,
            SeenzaCompatibilityMode,
            /// <summary>
            /// NextObjectID is the last member; a member appended after it would get 29 and leave
            /// every earlier value alone, whereas one inserted above it shifts all that follow.
            /// </summary>
            NextObjectID
    };
}

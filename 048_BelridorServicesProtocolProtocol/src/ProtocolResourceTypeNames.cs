/*
 * Names of resource types and members as they are written in XML and JSON messages, shared by the
 * XmlType, DataContract, XmlElement and DataMember attributes of the resource representations.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public static class ProtocolResourceTypeNames
    {
        public const string Action = "Action";
        public const string ColorTuningStatus = "ColorTuningStatus";
        public const string Command = "Command";
        public const string DelayTime = "DelayTime";
        public const string FadeTime = "FadeTime";
        public const string Level = "Level";
        public const string MultipleZones = "MultipleZones";
        public const string MultipleZoneStatuses = "MultipleZoneStatuses";
        public const string MultipleZoneTypeGroups = "MultipleZoneTypeGroups";
        public const string OneZone = "OneZone";
        public const string OneZoneTypeGroup = "OneZoneTypeGroup";
        public const string ReceptacleLevel = "ReceptacleLevel";
        public const string SwitchedLevel = "SwitchedLevel";
        public const string Vibrancy = "Vibrancy";
        public const string ZoneStatus = "ZoneStatus";
        public const string ZoneTypeGroupStatus = "ZoneTypeGroupStatus";
    }
}

/*
 * Written for the build: HVACZone names its power properties, their database columns and the keys its
 * SetPropertyInternal switches on through this table, which the first commit declares nowhere. Each
 * member is the property's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.InfoObjects
{
    public static class SoftwareConstants
    {
        public const string Cool1Power = "Cool1Power";
        public const string Cool2Power = "Cool2Power";
        public const string EmergencyHeatPower = "EmergencyHeatPower";
        public const string FanHighPower = "FanHighPower";
        public const string FanLowPower = "FanLowPower";
        public const string FanMediumPower = "FanMediumPower";
        public const string Heat1Power = "Heat1Power";
        public const string Heat2Power = "Heat2Power";
        public const string Heat3Power = "Heat3Power";
    }
}

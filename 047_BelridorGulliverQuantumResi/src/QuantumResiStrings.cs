/*
 * String key table QuantumResiStrings, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/FanSpeedAssignableObjectHandler.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiStrings
    {
        public const string PresetAssignment_DimmerLocal = "PresetAssignment_DimmerLocal";
        public const string ControlType_NotSpecified = "ControlType_NotSpecified";
    }
}

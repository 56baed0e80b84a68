/*
 * String key table QuantumResiI18NStringKeys, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/PegasusDeviceProcessorFirmwareUpgradeViewModel.cs, Design/AssignmentViewModel.Unassign.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiI18NStringKeys
    {
        public const string UnassignSensor = "UnassignSensor";
        public const string UpgradeAvailableForXDevices = "UpgradeAvailableForXDevices";
        public const string ProcessorFirmwareUpgradeRequired = "ProcessorFirmwareUpgradeRequired";
        public const string DuringprocessorFirmwareUpgradeForPegasusDevice = "DuringprocessorFirmwareUpgradeForPegasusDevice";
        public const string DuringProcessorFirmwareUpgrade = "DuringProcessorFirmwareUpgrade";
        public const string ProcessorFirmwareUpgradeIsComplete = "ProcessorFirmwareUpgradeIsComplete";
    }
}

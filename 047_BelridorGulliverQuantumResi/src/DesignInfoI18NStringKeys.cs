/*
 * String table DesignInfoI18NStringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the design information string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class DesignInfoI18NStringKeys
    {
        public const string DeletePartitionWallConfirmationMessage = "DeletePartitionWallConfirmationMessage";
        public const string DeviceAreaComparison = "DeviceAreaComparison";
        public const string DeviceVoltageTypeComparison = "DeviceVoltageTypeComparison";
        public const string NoOutputCurrentLeftWithinDevice = "NoOutputCurrentLeftWithinDevice";
    }
}

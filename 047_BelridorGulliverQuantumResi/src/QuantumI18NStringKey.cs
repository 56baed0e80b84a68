/*
 * String table QuantumI18NStringKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumI18NStringKey
    {
        public const string QSMInstructionsToUpdateRFChannel = "QSMInstructionsToUpdateRFChannel";
        public const string QSMSensorActivatedErrorMessage = "QSMSensorActivatedErrorMessage";
        public const string QSMSensorActivatedMessage = "QSMSensorActivatedMessage";
        public const string QSMSensorHeardMessage = "QSMSensorHeardMessage";
        public const string QSMSensorWithDifferentListOfDevicesHeardErrorMessage = "QSMSensorWithDifferentListOfDevicesHeardErrorMessage";
        public const string QSMSensorWithDifferentListOfDevicesHeardMessage = "QSMSensorWithDifferentListOfDevicesHeardMessage";
        public const string RA3ResiSetChannelFormat = "RA3ResiSetChannelFormat";
    }
}

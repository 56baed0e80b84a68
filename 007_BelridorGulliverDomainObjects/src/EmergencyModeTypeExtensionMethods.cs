/*
 * Classifies an EmergencyModeType value: only the emergency and normal-emergency fixture
 * modes count as emergency modes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///  This class is used to provide an extension method for testing the "type" of the emergency mode.
    /// </summary>
    /// <seealso cref="EmergencyModeType"/>
    /// <seealso cref="ModeLogicType"/>
    /// <seealso cref="Mode"/>
    public static class EmergencyModeTypeExtensionMethods
    {
        /// <summary>
        ///  This method is used to test if the emergency mode is an emergency mode type.
        /// </summary>
        /// <param name="emergencyModeType"> the enum that specifies the emergency mode we are testing. </param>
        /// <returns> a boolean specifying if the mode is an emergency mode type. </returns>
        /// <seealso cref="EmergencyModeType"/>
        /// <seealso cref="ModeLogicType"/>
        /// <seealso cref="Mode"/>
        public static bool IsEmergencyModeType(this EmergencyModeType emergencyModeType)
        {
            switch(emergencyModeType)
            {
                case EmergencyModeType.Emergency:
                case EmergencyModeType.NormalEmergency:
                    return true;
                // Every other member lands here and returns false, so a new emergency kind is
                // recognised only once it is listed above.
                default:
                    return false;
            }
        }   
    }
}

using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    #region Enumeration - LedType.
    /// <summary>
    /// Defines all the leds types 
    /// </summary>
    public enum LedType
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,
		
        /// <summary>
        /// Leds On the Physical Keypad
        /// </summary>
        PhysicalLed = 0x01,

        /// <summary>
        /// Leds Which provides Status Feedback to the use
        /// </summary>
        PhantomLed = 0x02,
        
		/// <summary>
        /// Leds which are part of Programmed Dynamic Keypads.
        /// </summary>
        DynamicKeypadLed = 0x03,
        
		/// <summary>
        /// Leds of the Voice Command buttons. (In the interactive button configuration table.)
        /// </summary>
        VoiceCommandLed = 0x04
    }
    #endregion
}

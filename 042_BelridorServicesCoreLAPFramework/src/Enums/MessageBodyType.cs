/*
 * Body type strings that name the payload of a message, such as OneDeviceStatus or
 * MultipleOperationStatus. Each value equals its constant's name, so renaming a constant without
 * its value splits the two.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    /// <summary>
    /// Const strings can serve as switch labels when matching a parsed body type. Link is the only
    /// value without a One or Multiple prefix.
    /// </summary>
    public static class MessageBodyType
    {
        /// <summary>
        /// These two firmware update session bodies differ only by the word Begin.
        /// </summary>
        public const string OneFirmwareUpdateSessionDefinition = "OneFirmwareUpdateSessionDefinition";
        public const string OneBeginFirmwareUpdateSessionDefinition = "OneBeginFirmwareUpdateSessionDefinition";
        /// <summary>
		/// Represents the MultipleServerDefinition type
		/// </summary>
		public const string MultipleServerDefinition = "MultipleServerDefinition";
		/// <summary>
		/// Represents the OneBeginTransferSessionDefinition type
		/// </summary>
		public const string OneBeginTransferSessionDefinition = "OneBeginTransferSessionDefinition";
        /// <summary>
        /// Represents the OneDeviceStatus type
        /// </summary>
        public const string OneDeviceStatus = "OneDeviceStatus";
        /// <summary>
        /// Represents the Link type
        /// </summary>
        public const string Link = "Link";
        /// <summary>
		/// Represents the OneFirmwareImageDefinition type
		/// </summary>
		public const string OneFirmwareImageDefinition = "OneFirmwareImageDefinition";
        /// <summary>
        /// Represents the MultipleOperationStatus type
        /// </summary>
        public const string MultipleOperationStatus = "MultipleOperationStatus";
        /// <summary>
        /// Represents the OneFilePackageDefinition type
        /// </summary>
        public const string OneFilePackageDefinition = "OneFilePackageDefinition";
        /// <summary>
        /// Represents the OneLinkStatus type
        /// </summary>
        public const string OneLinkStatus = "OneLinkStatus";

    }
}

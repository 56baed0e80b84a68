/*
 * Defines the exception for configuration-file problems. The empty, message, and
 * message-plus-inner-exception constructors pass their arguments straight to the base Exception.
 */
using System;

namespace Belridor.DeviceIP.Exceptions {
	[System.Serializable]
	public class ConfigurationFileException : Exception {
		public ConfigurationFileException() { }
		public ConfigurationFileException(string message) : base(message) { }
		public ConfigurationFileException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Rebuilds the exception from serialized data.
		/// </summary>
		protected ConfigurationFileException(
		  System.Runtime.Serialization.SerializationInfo info,
		  System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}

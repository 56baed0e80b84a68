/*
 * Defines the exception raised when no local port is available to bind to. Its constructors take
 * nothing, a message, or a message with an inner exception, and pass these straight to Exception.
 */
using System;

namespace Belridor.DeviceIP.Exceptions {
	[System.Serializable]
	public class NoLocalPortsToBindToException : Exception {
		public NoLocalPortsToBindToException() { }
		public NoLocalPortsToBindToException(string message) : base (message) { }
		public NoLocalPortsToBindToException(string message, Exception innerException) : base (message, innerException) { }
		/// <summary>
		/// Restores an instance from serialized data.
		/// </summary>
		protected NoLocalPortsToBindToException(
		  System.Runtime.Serialization.SerializationInfo info,
		  System.Runtime.Serialization.StreamingContext context) : base (info, context) { }
	}
}

/*
 * String values for a device's availability or requirement status, including Mixed and Unknown.
 */
namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// Each value equals its constant's name except NotAvailable, whose value is Unavailable.
    /// Compare against the constant, not its name.
    /// </summary>
    public static class DeviceStatusResult
    {
		/// <summary>
		/// Enabled
		/// </summary>
		public const string Available = "Available";
		/// <summary>
		/// Disabled
		/// </summary>
		public const string NotAvailable = "Unavailable";
		/// <summary>
		/// Unknown
		/// </summary>
		public const string Unknown = "Unknown";
		/// <summary>
		/// Mixed
		/// </summary>
		public const string Mixed = "Mixed";
		/// <summary>
		/// Required
		/// </summary>
		public const string Required = "Required";
		/// <summary>
		/// NotRequired
		/// </summary>
		public const string NotRequired = "NotRequired";
	}
}

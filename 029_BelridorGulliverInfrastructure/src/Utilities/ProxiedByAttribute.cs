namespace Belridor.Gulliver.Infrastructure.Utilities
{
	/// <summary>
	/// This attribute identifies the class to the restoration framework which would need to be proxied 
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
	public class ProxiedByAttribute : System.Attribute
	{

		/// <summary>
		/// The type of the proxy class to be used to write or read this table during DB Backup and Restore
		/// </summary>
		public System.Type ProxyType { get; set; }
	}
}

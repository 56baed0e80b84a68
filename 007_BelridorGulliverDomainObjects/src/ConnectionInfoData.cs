/*
 * Carries one flag marking whether a shape represents a connection; it defaults to false.
 */
namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Contians connection related information
	/// </summary>
	public class ConnectionInfoData
	{
		public ConnectionInfoData(bool isConnectionRepresentative = false)
		{
			IsConnectionRepresentative = isConnectionRepresentative;
		}
		public bool IsConnectionRepresentative { get; set; }
	}
}

using System.Net;
using System.Net.NetworkInformation;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class LocalNicIPAddress
{
	/// <summary>
	/// Local NIC IP address
	/// </summary>
	public IPAddress IPAddress { get; private set; }

	/// <summary>
	/// GUI display description
	/// </summary>
	public string Description { get; private set; }

	public LocalNicIPAddress(NetworkInterface networkInterface)
	{
		// With a null interface, both properties stay null.
		if (networkInterface != null)
		{
			IPAddress = LocalIPAddressInformation.GetIPV4Address(networkInterface);
			Description = $"{networkInterface.Name} ({IPAddress})";
		}
	}
}

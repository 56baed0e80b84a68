/*
 * Holds the settings used to open a connection to a device: the endpoint (Url, Context, Port,
 * TargetHost, ServerName), SSL choices, and client certificate details. The certificate can be
 * given as a file path with a password or as an X509Certificate object. It is a plain mutable bag
 * with no logic, so unset members keep language defaults: Port null, SSLEnabled false, SslProtocol
 * SslProtocols.None.
 */
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;

/// <summary>
/// Unlike the contracts around it, this class carries no serializer attributes and does not use the
/// property store.
/// </summary>
public class ConnectionProperties
{
	/// <summary>
	/// DNS name or IP address of the device to connect to.
	/// </summary>
	public string Url { get; set; }

	/// <summary>
	/// Integration ID of the device to connect to.
	/// </summary>
	public string Context { get; set; }

	/// <summary>
	/// Port on the remote host.
	/// </summary>
	public int? Port { get; set; }

	/// <summary>
	/// Target host name.
	/// </summary>
	public string TargetHost { get; set; }

	/// <summary>
	/// Specifies which SSL protocol to use.
	/// </summary>
	public SslProtocols SslProtocol { get; set; }

	/// <summary>
	/// Specifies if SSL is enabled.
	/// </summary>
	public bool SSLEnabled { get; set; }

	/// <summary>
	/// Specifies client certificate's file path
	/// </summary>
	public string CertificatePath { get; set; }

	/// <summary>
	/// Specifies client certificate's password
	/// </summary>
	public string CertificatePassword { get; set; }

	/// <summary>
	/// Specifies the name of the server that shares this SSL stream.
	/// </summary>
	public string ServerName { get; set; }

	/// <summary>
	/// Represents the client certificate retrieved from the SSL stream.
	/// </summary>
	public X509Certificate Certificate { get; set; }
}

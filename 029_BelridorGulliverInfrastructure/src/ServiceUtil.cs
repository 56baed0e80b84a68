/*
 * Maps an exception raised while contacting a remote service to a connection status, so callers
 * can tell an invalid address from a firewall block, a network block or a timeout. The exception
 * type picks the branch. Only a SerializationException leads to a live check: a POST to the
 * service's Ping endpoint through HttpClientProvider, whose response content type decides the
 * result. Any exception thrown during classification is logged and swallowed, and the status is
 * logged before it is returned.
 */
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.Infrastructure
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Sockets;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Threading;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    #pragma warning disable SA1649
	
	/// <summary>
	/// The<c>ServiceUtil</c>Service utility class provides methods to verify service connectivity 
	/// </summary>
	[BelridorLogging]
	public static class ServiceUtil
#pragma warning restore SA1649
	{
	    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
	    private class LogT { }

		#region Constants
        
		/// <summary>
		/// Service running test ping message
		/// </summary>
		public const string TestString = "Testing";

		/// <summary>
		/// Process name of the connect sync service
		/// </summary>
		public const string ConnectSyncServiceProcessName = "ConnectSyncService.exe";
		#endregion

        #region Public Methods
		#pragma warning restore 1591

		/// <summary>
		/// To verify services are up and running in the service url provided 
		/// </summary>
		/// <param name="serviceURL">Service URL</param>
		/// <param name="ex">exceptions</param>
		/// <returns><c>BelridorServiceConnectionStatus.Valid</c>if service URL is valid and services are up and and running in the URL provided
		/// <c>BelridorServiceConnectionStatus.InvalidURL</c>if invalid service URL is provided
		/// <c>BelridorServiceConnectionStatus.FirewallBlockingBelridorService</c>if firewall is blocking the service 
		/// <c>BelridorServiceConnectionStatus.NetworkBlockingBelridorService</c>if any other network is block the service
		/// <c>BelridorServiceConnectionStatus.TimeOut</c>if service request timed out</returns>
		public static Services.BelridorServiceConnectionStatus TroubleShootServiceURL(string serviceURL, Exception ex)
		{
			// The status stays Unknown for a null exception, for types none of the branches test,
			// and whenever the classification itself throws.
			Services.BelridorServiceConnectionStatus serviceStatus = Services.BelridorServiceConnectionStatus.Unknown;

			try
			{
                if (ex is System.ServiceModel.EndpointNotFoundException)
                {
                    // The inner exception is read as a web exception. An inner exception of another
                    // type, or a null one, gives null.
                    System.Net.WebException webException = ((System.ServiceModel.EndpointNotFoundException)ex).InnerException as System.Net.WebException;
                    SocketException socketException = webException?.InnerException as SocketException;
                    // Only an AccessDenied socket error counts as a firewall block. Every other
                    // endpoint-not-found case, including one with no socket exception, is treated
                    // as an invalid URL.
                    if (socketException != null && socketException.SocketErrorCode == SocketError.AccessDenied)
                    {
                        serviceStatus = Services.BelridorServiceConnectionStatus.FirewallBlockingBelridorService;
                    }
                    else
                    {
                        serviceStatus = Services.BelridorServiceConnectionStatus.InvalidURL;
                    }
                }
                else if (ex is SerializationException)
                {
                    string ping = "\"Test 1\"";
                    byte[] postData = UTF8Encoding.UTF8.GetBytes(ping);

                    var content = new ByteArrayContent(postData);
                    // Built with the default constructor, so it uses the configured proxy if there
                    // is one, no base address and HttpClient's default timeout.
                    HttpClientProvider httpClient = new HttpClientProvider();
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    content.Headers.ContentLength = postData.Length;
                    var response = httpClient.PostAsync<ByteArrayContent, HttpResponseMessage>(serviceURL + "Ping", content, CancellationToken.None).GetAwaiter().GetResult();
                    var test = response.Content.Headers.ContentType.MediaType;
                    // Only the media type is compared, so only a JSON reply leaves the status
                    // Unknown. Any other content type is reported as a network block.
                    if (test != "application/json")
                    {
                        serviceStatus = Services.BelridorServiceConnectionStatus.NetworkBlockingBelridorService;
                    }
                }
                else if (ex is UriFormatException)
                {
                    serviceStatus = Services.BelridorServiceConnectionStatus.InvalidURL;
                }
                else if (ex is TimeoutException)
                {
                    // A TimeoutException maps straight to TimeOut with no further check.
                    serviceStatus = Services.BelridorServiceConnectionStatus.TimeOut;
                }
                else if (ex is System.ServiceModel.Security.MessageSecurityException)
                {
                    // A message security failure is reported the same way as a ping reply that
                    // isn't JSON.
                    serviceStatus = Services.BelridorServiceConnectionStatus.NetworkBlockingBelridorService;
                }
            }
            catch (Exception exc)
			{
				// Errors raised while classifying, such as a failed ping request or a missing
				// content type header, are logged and swallowed, so the caller always gets a
				// status.
				Log.LogError(exc);
			}

			Log.LogInformation("BelridorServiceConnectionStatus for service URL: {ServiceUrl} is: {ExceptionStatus}", serviceURL, serviceStatus);
			return serviceStatus;
		}
		#pragma warning disable 1591

		#endregion
    }
}

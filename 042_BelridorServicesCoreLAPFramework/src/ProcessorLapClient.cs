/*
 * Drives a lighting-control processor over the TLS connection inherited from TlsClient. Each
 * operation builds a JSON request from an anonymous object with a common header (request type,
 * fixed client tag, URL) and hands it to one lazily created LAPStreamReader, which sends it and
 * parses the reply. Success is decided only by comparing the reply's status-code string, such as
 * "204 No Content". Claiming first tries a trust-replacement session that signs the processor's
 * CSR with the subsystem key, and falls back to posting the subsystem certificate alone when the
 * start request answers "400 Bad Request". All requests share the cached reader and its stream,
 * and CloseConnection closes the reader with the connection.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Services.Core.LAPFramework.Common.Helper;
using Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework;
using CertificateHelpers = Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Services.Core.LAPFramework.Common;
using Belridor.Services.Core.LAPFramework.Enums;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.UpdateClaiming;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	[BelridorLogging]
	public class ProcessorLapClient : TlsClient
	{
		/// <summary>
		/// Sent unchanged as ClientTag in every request header, including the typed header built by
		/// GetCompleteTrustRequestHeader.
		/// </summary>
		public const string ClientTagString = "123";
		/// <summary>
		/// Passed verbatim as the Timeout parameter of the StartIdentify command; it is a string,
		/// not a TimeSpan, so this exact text is what the processor receives.
		/// </summary>
		private const string StartIdentifyTimeout = "00:10:00.0000";
        /// <summary>
        /// Created on first use by GetLAPStreamReader and reused for every later request on this
        /// connection; CloseConnection closes it.
        /// </summary>
        private LAPStreamReader lapStreamReader;

        /// <summary>
        /// Passes null for the base constructor's fifth argument; IsConnected, inherited from
        /// TlsClient, gates most operations below.
        /// </summary>
        public ProcessorLapClient(IPAddress ipAddress, int portNumber, X509Certificate2 certificate, TlsCertificateValidationCallback verifyLAPCertificateCallback, CancellationToken cancellationToken)
			: base(ipAddress, portNumber, certificate, verifyLAPCertificateCallback, null, cancellationToken)
		{
		}
		/// <summary>
		/// Returns a pair whose first item reports success and whose second item holds the newly
		/// signed certificate only when the trust-replacement path completed; the fallback path and
		/// every failure leave it null. A disconnected client gets (false, null) without any
		/// request being sent.
		/// </summary>
		public Tuple<bool, X509Certificate2> ClaimProcessor(X509Certificate2 subsystemCertificate, byte[] subSystemPrivateKey, CancellationToken cancellationToken)
		{
			bool isSucess = false;
			X509Certificate2 signedCertificate = null;
			if (IsConnected)
			{
				try
				{
					StartTrustReplacementCommandResponse startTrustReplacementCommandResponse = this.SendStartTrustReplacementCommand();
                    Log.LogInformation("ClaimProcessor Cancellation Token = {CancellationToken}", cancellationToken);
                    // Cancellation is checked only between steps; none of the sends take the
                    // token, so a request already on the wire is not interrupted.
                    cancellationToken.ThrowIfCancellationRequested();
                    if (startTrustReplacementCommandResponse.Header.StatusCode == "200 OK")
					{
						Log.LogDebug("Trust replacement session started successfully with  Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);
						// Signs the CSR found in the session's LOOBK, passing the subsystem
						// certificate's issuer name and the caller's private key; the session Href
						// from the same reply then addresses the completion request.
						X509Certificate2 newSignedCertificate = CertificateHelpers.X509CertificateBuilder.SignCertificate(subsystemCertificate.IssuerName, startTrustReplacementCommandResponse.Body.TrustReplacementSession.LOOBK.CSR, subSystemPrivateKey, CertificateHelpers.CertificateType.SubLoobK);
						cancellationToken.ThrowIfCancellationRequested();
						SubsystemCertificateSendCommandResponse subsystemCertificateSendResponse = this.SendCompleteTrustReplacementCommand(subsystemCertificate, newSignedCertificate, startTrustReplacementCommandResponse.Body.TrustReplacementSession.Href);
						// Only "204 No Content" counts as completion; any other status, including
						// another 2xx code, fails the claim.
						if (subsystemCertificateSendResponse.Header.StatusCode == "204 No Content")
						{
							Log.LogDebug("Trust replacement session completed successfully with  Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);
							signedCertificate = newSignedCertificate;
							isSucess = true;
						}
						else
						{
							Log.LogDebug("Error in completing Trust Replacement session with  Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} ", this.RemoteIpAddress, subsystemCertificateSendResponse.Header.StatusCode);
						}
					}
					else if (startTrustReplacementCommandResponse.Header.StatusCode == "400 Bad Request")
					{
						// "400 Bad Request" is the only start status that triggers the older
						// claim; any other non-200 status fails without trying it.
						Log.LogDebug("Error in starting Trust replacement session with  Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);
						Log.LogDebug("Continuing with older way of claiming for Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);
						cancellationToken.ThrowIfCancellationRequested();
						// The older method only posts the subsystem certificate, so nothing is
						// signed and the returned tuple carries null even on success.
						SubsystemCertificateSendCommandResponse subsystemCertificateSendResponse = this.ClaimProcessorWithoutLOOBKey(subsystemCertificate);
						// Success here is "201 Created", not the 204 expected by the completion
						// request.
						if (subsystemCertificateSendResponse.Header.StatusCode == "201 Created")
						{
							isSucess = true;
						}
						else
						{
							Log.LogDebug("Error in claiming Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} ", this.RemoteIpAddress, subsystemCertificateSendResponse.Header.StatusCode);
						}
					}
					else
					{
						Log.LogDebug("Error in starting Trust Replacement session with  Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} ", this.RemoteIpAddress, startTrustReplacementCommandResponse.Header.StatusCode);
					}
				}
				catch (OperationCanceledException)
				{
					// Rethrown before the general catch below can absorb it, so cancellation
					// reaches the caller instead of becoming a false result.
					throw;
				}
                catch (BelridorNoResponseException ex)
                {
					isSucess = true;
                    Log.LogError(ex.Message, ex.InnerException);
                }
				catch (Exception exception)
				{
					// Any other exception is logged together with the connection status and leaves
					// the result at (false, null).
					Log.LogError(exception, "Error in claiming Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", this.RemoteIpAddress, SSLConnectionStatus.ToString());
				}
			}

			return new Tuple<bool, X509Certificate2>(isSucess, signedCertificate);
		}

        /// <summary>
        /// Every request in this class goes through this overload, so each one reads with a timeout
        /// of 25000.
        /// </summary>
        private LAPStreamReader GetLAPStreamReader()
        {
			return GetLAPStreamReader(25000);
        }

        /// <summary>
        /// Builds the reader over clientSocketStream only on the first call, but sets the base
        /// stream's read timeout on every call, so the timeout passed last applies to the next read
        /// even when the reader is reused.
        /// </summary>
        private LAPStreamReader GetLAPStreamReader(int timeout)
        {
            if (lapStreamReader == null)
            {
                lapStreamReader = new LAPStreamReader(clientSocketStream, this.RemoteIpAddress);
            }

            lapStreamReader.BaseStream.ReadTimeout = timeout;

            return lapStreamReader;
        }

        /// <summary>
        /// Posts the subsystem certificate as PEM to /certpool/subsystem/certificate in a Create
        /// request; no CSR is exchanged and nothing is signed.
        /// </summary>
        private SubsystemCertificateSendCommandResponse ClaimProcessorWithoutLOOBKey(X509Certificate2 subsystemCertificate)
		{
			var postMessage = new
			{
				Header = new
				{
					RequestType = ProcessorRequestType.Create.ToString(),
					ClientTag = ClientTagString,
					Url = "/certpool/subsystem/certificate"
				},
				Body = new
				{
					Certificate = new
					{
						Certificate = CertificateHelpers.X509CertificateBuilder.GetPemFormattedCert(subsystemCertificate)
					}
				}
			};

			// The shared serializer settings control property naming and formatting for every
			// request built in this class.
			var postMessageString = string.Format("{0}", JsonConvert.SerializeObject(postMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));
			Log.LogDebug("Sending Subsystem Certificate to Processor: {ProcessorIPAddress}", this.RemoteIpAddress);

            return GetLAPStreamReader().SendRequestAndGetBackResponse<SubsystemCertificateSendCommandResponse>(postMessageString);
        }

		/// <summary>
		/// Nests the original subsystem certificate and the newly signed LOOBK certificate, both
		/// PEM, under a single subsystem entry, and sends the request to the session Href from the
		/// start reply instead of a fixed URL.
		/// </summary>
		private SubsystemCertificateSendCommandResponse SendCompleteTrustReplacementCommand(X509Certificate2 certificate, X509Certificate2 signedCertificate, string replaceSessionHref)
		{
			var postMessage = new
			{
				Header = GetCompleteTrustRequestHeader(replaceSessionHref),
				Body = new
				{
					CommandType = ProcessorRequestType.CompleteTrustReplacement.ToString(),
					Parameters = new
					{
						Subsystems = new[]
						{
							new
							{
								Certificates = new[]
								{
									new
									{
										Certificate = CertificateHelpers.X509CertificateBuilder.GetPemFormattedCert(certificate),
										SignedLOOBK = new
										{
											Certificate = CertificateHelpers.X509CertificateBuilder.GetPemFormattedCert(signedCertificate)
										}
									}
								}
							}
						}
					}
				}
			};

			var postMessageString = string.Format("{0}", JsonConvert.SerializeObject(postMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));
			Log.LogDebug("Sending Subsystem Certificate to Processor: {ProcessorIPAddress}", this.RemoteIpAddress);

            return GetLAPStreamReader().SendRequestAndGetBackResponse<SubsystemCertificateSendCommandResponse>(postMessageString);
        }

		/// <summary>
		/// Unlike the anonymous headers elsewhere, this is a typed header with RequestType.Unknown,
		/// the fixed client tag and the session Href as its URL, plus activation metadata from
		/// ActivationMetadataHelper.
		/// </summary>
		public static HeaderWithMetaData GetCompleteTrustRequestHeader(string replaceSessionHref)
			=> new HeaderWithMetaData(new Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework.Header(null, RequestType.Unknown, ClientTagString, replaceSessionHref, null), ActivationMetadataHelper.GetActivationMetaDataForProcessorLogging());
		/// <summary>
		/// Execute request on /certpool/subsystem with no parameters; ClaimProcessor reads the
		/// session Href and the LOOBK CSR from its reply.
		/// </summary>
		private StartTrustReplacementCommandResponse SendStartTrustReplacementCommand()
		{
			var postMessage = new
			{
				Header = new
				{
					RequestType = ProcessorRequestType.Execute.ToString(),
					ClientTag = ClientTagString,
					Url = "/certpool/subsystem"
				},
				Body = new
				{
					CommandType = ProcessorRequestType.StartTrustReplacement.ToString()
				}
			};
			var postMessageString = string.Format("{0}", JsonConvert.SerializeObject(postMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));
			Log.LogDebug("Sending StartTrustReplacement request to Processor: {ProcessorIPAddress}", this.RemoteIpAddress);

            return GetLAPStreamReader().SendRequestAndGetBackResponse<StartTrustReplacementCommandResponse>(postMessageString);
        }

		/// <summary>
		/// Sends a Delete for the subsystem certificate; returns true only for "204 No Content",
		/// and false when disconnected or after any exception, which is logged rather than thrown.
		/// </summary>
		public bool UnclaimProcessor()
		{
			bool isSuccess = false;
			if (IsConnected)
			{
				try
				{
					var postMessage = new
					{
						Header = new
						{
							RequestType = ProcessorRequestType.Delete.ToString(),
							ClientTag = ClientTagString,
							Url = "/certpool/subsystem/certificate"
						}
					};

					var postMessageString = string.Format("{0}", JsonConvert.SerializeObject(postMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));
                    // The untyped overload is enough here because only the reply's status code is
                    // read.
                    var response = GetLAPStreamReader().SendRequestAndGetBackResponse(postMessageString);

					if (response.Header.StatusCode == "204 No Content")
					{
						isSuccess = true;
					}
					else
					{
						Log.LogDebug("Error in factory resetting Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", this.RemoteIpAddress, response.Header.StatusCode);
					}
				}
				catch (Exception exception)
				{
					Log.LogError(exception, "Error in factory resetting Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", this.RemoteIpAddress, SSLConnectionStatus.ToString());
				}
			}

			return isSuccess;
		}

		/// <summary>
		/// Returns null both when the status is not "200 OK" and when the processor lists no
		/// certificate; unlike claiming and unclaiming, it logs any exception and rethrows it.
		/// </summary>
		public X509Certificate2 ReadSubsystemCertificate()
		{
			X509Certificate2 subsystemCertificate = null;
			try
			{
                SubsystemCertificateReadCommandResponse subsystemCertificateReadRequestResponse = this.SendReadSubsystemCertificatesCommand();

                if (subsystemCertificateReadRequestResponse.Header.StatusCode == "200 OK")
				{
					if (subsystemCertificateReadRequestResponse.Body.Certificates != null && subsystemCertificateReadRequestResponse.Body.Certificates.Count > 0)
					{
						// Only the first listed certificate is converted; any further entries are
						// ignored.
						subsystemCertificate = CertificateHelpers.X509CertificateBuilder.GetX509Certificate2(subsystemCertificateReadRequestResponse.Body.Certificates.First().Certificate);
					}
					else
					{
						Log.LogDebug("Processor ({ProcessorIPAddress}) is not claimed, it doesn't have any subsystem certificate.", this.RemoteIpAddress);
					}
				}
				else
				{
					Log.LogDebug("Error in reading subsystem certificate from Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", this.RemoteIpAddress, subsystemCertificateReadRequestResponse.Header.StatusCode);
				}
			}
			catch (Exception exception)
			{
				Log.LogError(exception, "Error in reading subsystem certificate from Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", this.RemoteIpAddress, SSLConnectionStatus.ToString());
				throw;
			}

			return subsystemCertificate;
		}

		/// <summary>
		/// Read request whose reply lists the subsystem certificates with their Href values, used
		/// by both ReadSubsystemCertificate and GetLoobKeyHref.
		/// </summary>
		private SubsystemCertificateReadCommandResponse SendReadSubsystemCertificatesCommand()
		{
			var requestMessage = new
			{
				Header = new
				{
					RequestType = ProcessorRequestType.Read.ToString(),
					ClientTag = ClientTagString,
					Url = "/certpool/subsystem/certificate"
				}
			};

			var requestMessageString = string.Format("{0}\r\n", JsonConvert.SerializeObject(requestMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));

            return GetLAPStreamReader().SendRequestAndGetBackResponse<SubsystemCertificateReadCommandResponse>(requestMessageString);
        }

		/// <summary>
		/// Returns the Href of the first listed certificate, which can serve as the URL SendLOOBKey
		/// expects; the list is indexed directly, so an empty or missing list ends in an exception,
		/// not null.
		/// </summary>
		public string GetLoobKeyHref()
		{
            return this.SendReadSubsystemCertificatesCommand().Body.Certificates[0].Href;
		}

		/// <summary>
		/// Renews the LOOBK in two requests: it reads a CSR from /loobk/csr, signs it with the
		/// subsystem private key under the subsystem certificate's issuer name, then sends an
		/// Update to loobKeyHref carrying both PEM certificates. The signed certificate is returned
		/// only when the update answers "204 No Content"; a non-200 CSR reply returns null, and
		/// exceptions are logged and rethrown.
		/// </summary>
		public X509Certificate2 SendLOOBKey(X509Certificate2 subsystemCertificate, byte[] subsystemCertificatePrivateKey, string loobKeyHref)
		{
			X509Certificate2 loobCertificate = null;
			try
			{
				var requestCSR = new
				{
					Header = new
					{
						RequestType = ProcessorRequestType.Read.ToString(),
						ClientTag = ClientTagString,
						Url = "/loobk/csr"
					}
				};

				var requestCSRString = string.Format("{0}\r\n", JsonConvert.SerializeObject(requestCSR, LocalAssociationProtocolHelper.JsonSerializerSettings));
				Log.LogDebug("Sending certificate signing request to Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);

                var requestCSRResponse = this.GetLAPStreamReader().SendRequestAndGetBackResponse<RequestLOOBkeyCsrCommandResponse>(requestCSRString);

                if (requestCSRResponse.Header.StatusCode == "200 OK")
				{
					Log.LogDebug("Certificate signing request completed successfully for Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);

					loobCertificate = CertificateHelpers.X509CertificateBuilder.SignCertificate(subsystemCertificate.IssuerName, requestCSRResponse.Body.SigningRequest.CSR, subsystemCertificatePrivateKey, CertificateHelpers.CertificateType.SubLoobK);

					//Update loob key

					var updateLOOBKeyCommand = new
					{
						Header = new
						{
							RequestType = ProcessorRequestType.Update.ToString(),
							ClientTag = ClientTagString,
							Url = loobKeyHref
						},
						Body = new
						{
							Certificate = new
							{
								SignedLOOBK = new
								{
									Certificate = CertificateHelpers.X509CertificateBuilder.GetPemFormattedCert(loobCertificate)
								},
								Certificate = CertificateHelpers.X509CertificateBuilder.GetPemFormattedCert(subsystemCertificate)
							}
						}
					};

					var updateLOOBKeyMessageString = string.Format("{0}\r\n", JsonConvert.SerializeObject(updateLOOBKeyCommand, LocalAssociationProtocolHelper.JsonSerializerSettings));
					Log.LogDebug("Sending update claiming request to Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);

					var updateLOOBKeyResponse = this.GetLAPStreamReader().SendRequestAndGetBackResponse<UpdateClaimingCommandResponse>(updateLOOBKeyMessageString);

                    // Drops the signed certificate when the update is not acknowledged, so the
                    // caller never receives a certificate the processor did not accept.
                    if (updateLOOBKeyResponse.Header.StatusCode != "204 No Content")
					{
						Log.LogDebug("Error in sending update claiming request to Processor: {ProcessorIPAddress} ", this.RemoteIpAddress);
						loobCertificate = null;
					}
				}
				else
				{
					Log.LogDebug("Error in sending certificate signing request to from Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", this.RemoteIpAddress, requestCSRResponse.Header.StatusCode);
				}
			}
			catch (Exception exception)
			{
				loobCertificate = null;
				Log.LogError(exception, "Error in updating trust for Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", this.RemoteIpAddress, SSLConnectionStatus.ToString());
				throw;
			}

			return loobCertificate;
		}

		/// <summary>
		/// Sends the StartIdentify command to /processor with the fixed timeout; returns true only
		/// for "204 No Content", and false when disconnected or after any logged exception.
		/// </summary>
		public bool StartProcessorIdentification()
		{
			bool isSuccess = false;
			if (IsConnected)
			{
				try
				{
					var postMessage = new
					{
						Header = new
						{
							RequestType = ProcessorRequestType.Execute.ToString(),
							ClientTag = ClientTagString,
							Url = "/processor"
						},
						Body = new
						{
							CommandType = "StartIdentify".ToString(),
							Parameters = new
							{
								Timeout = StartIdentifyTimeout
							}
						}
					};

					var postMessageString = string.Format("{0}", JsonConvert.SerializeObject(postMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));
                    var response = GetLAPStreamReader().SendRequestAndGetBackResponse(postMessageString);
                   
					if (response.Header.StatusCode == "204 No Content")
					{
						isSuccess = true;
					}
					else
					{
						Log.LogDebug("Error in Starting Identification of Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", this.RemoteIpAddress, response.Header.StatusCode);
					}
				}
				catch (Exception exception)
				{
					Log.LogError(exception, "Error in Starting Identification of Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", this.RemoteIpAddress, SSLConnectionStatus.ToString());
				}
			}

			return isSuccess;
		}

		/// <summary>
		/// Same as StartProcessorIdentification, but sends StopIdentify with no parameters; the
		/// status check and failure handling are the same.
		/// </summary>
		public bool StopProcessorIdentification()
		{
			bool isSuccess = false;
			if (IsConnected)
			{
				try
				{
					var postMessage = new
					{
						Header = new
						{
							RequestType = ProcessorRequestType.Execute.ToString(),
							ClientTag = ClientTagString,
							Url = "/processor"
						},
						Body = new
						{
							CommandType = "StopIdentify".ToString()
						}
					};

					var postMessageString = string.Format("{0}", JsonConvert.SerializeObject(postMessage, LocalAssociationProtocolHelper.JsonSerializerSettings));
                    var response = GetLAPStreamReader().SendRequestAndGetBackResponse(postMessageString);

					if (response.Header.StatusCode == "204 No Content")
					{
						isSuccess = true;
					}
					else
					{
						Log.LogDebug("Error in Stopping Identification of Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", this.RemoteIpAddress, response.Header.StatusCode);
					}
				}
				catch (Exception exception)
				{
					Log.LogError(exception, "Error in Stopping Identification of Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", this.RemoteIpAddress, SSLConnectionStatus.ToString());
				}
			}

			return isSuccess;
		}

		/// <summary>
		/// Closes the cached reader first, then lets the base class close the connection.
		/// </summary>
		protected override void CloseConnection()
		{
            this.lapStreamReader?.Close();
			base.CloseConnection();
		}

        /// <summary>
        /// Hides the base class's Log with a logger typed to this class; every log call in this
        /// class goes through it.
        /// </summary>
        private static new ILogger<ProcessorLapClient> Log => BelridorLogging<ProcessorLapClient>.Log;
    }
}

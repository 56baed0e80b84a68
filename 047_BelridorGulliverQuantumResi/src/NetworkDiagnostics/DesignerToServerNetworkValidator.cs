/*
 * Runs the network checks a designer workstation makes against its on-site server, one step per
 * public method: resolve the host, open a TCP connection, read the server's TLS certificate, and
 * probe the access key through the on-premises place service. The resolve, connect and certificate
 * steps each go through WithTimeoutAsync, which gives every step its own ten-second token and
 * turns a cancellation into a TimeoutException. The key probe has no such limit. The certificate
 * step captures what the validation callback sees, logs every chain element, and gathers
 * revocation addresses from chain elements whose revocation state the helper reports as unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.OnPremSupport;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics
{
    [BelridorLogging]
    public sealed class DesignerToServerNetworkValidator : IDesignerToServerNetworkValidator
    {
        /// <summary>
        /// A new token source is built from this on every WithTimeoutAsync call, so each step gets
        /// a fresh ten seconds rather than sharing one budget.
        /// </summary>
        private static readonly TimeSpan StepTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Page size for the key probe; the returned places are discarded, so only whether the call
        /// is authorized matters.
        /// </summary>
        private const string ApiKeyCheckPageSize = "1";

        public Task<IPAddress[]> ResolveServerAddressesAsync(string host)
        {
            // A timed-out lookup surfaces as TimeoutException; any other lookup failure propagates
            // unchanged.
            return WithTimeoutAsync(cancellationToken => Dns.GetHostAddressesAsync(host, cancellationToken));
        }

        public Task OpenTcpConnectionAsync(IPAddress address, int port)
        {
            return WithTimeoutAsync(async cancellationToken =>
            {
                using TcpClient client = new TcpClient(address.AddressFamily);
                // The client is built for the address's own family so IPv6 as well as IPv4
                // addresses can be tried; a refused or unreachable connection propagates as an
                // exception.
                await client.ConnectAsync(address, port, cancellationToken).ConfigureAwait(false);
                // This value only satisfies the generic helper's Task<T>; callers see a plain
                // Task.
                return true;
            });
        }

        public Task<DesignerToServerCertificateInfo> ReadServerCertificateAsync(string host, int port)
        {
            return WithTimeoutAsync(async cancellationToken =>
            {
                // Filled in by the validation callback during the handshake; it stays null if the
                // callback never runs.
                DesignerToServerCertificateInfo certificateInfo = null;

                using TcpClient client = new TcpClient();
                await client.ConnectAsync(host, port, cancellationToken).ConfigureAwait(false);
                using SslStream sslStream = new SslStream(
                    client.GetStream(),
                    false,
                    (_, certificate, chain, policyErrors) =>
                    {
                        // Details are captured here because the callback is where the chain and
                        // policy errors for this connection are handed over.
                        certificateInfo = ReadCertificateInfo(certificate, chain, policyErrors);
                        // Accepting every certificate lets the handshake finish even when
                        // policyErrors are set, so those problems end up in the result instead of
                        // an authentication exception.
                        return true;
                    });

                SslClientAuthenticationOptions options = new SslClientAuthenticationOptions();
                options.TargetHost = host;
                // Online mode makes chain building fetch revocation data, so the chain statuses
                // show whether that data could be retrieved.
                options.CertificateRevocationCheckMode = X509RevocationMode.Online;

                await sslStream.AuthenticateAsClientAsync(options, cancellationToken).ConfigureAwait(false);
                // A handshake that completes without invoking the callback leaves no details, and
                // this step then fails.
                return certificateInfo
                    ?? throw new InvalidOperationException("The server did not present a certificate.");
            });
        }

        /// <summary>
        /// Not wrapped in WithTimeoutAsync: the probe passes CancellationToken.None and waits as
        /// long as the service call does.
        /// </summary>
        public async Task<HttpStatusCode> ValidateApiKeyAsync()
        {
            IOnPremPlaceApiService onPremPlaceApiService = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
            try
            {
                await onPremPlaceApiService.GetAllPlaces(
                    string.Empty,
                    CancellationToken.None,
                    ApiKeyCheckPageSize).ConfigureAwait(false);
                // Any call that completes counts as a valid key.
                return HttpStatusCode.OK;
            }
            catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.Unauthorized)
            {
                // Only Unauthorized failures become a status code for the caller; other failure
                // types and any other exception propagate.
                return ex.StatusCode;
            }
        }

        private static DesignerToServerCertificateInfo ReadCertificateInfo(
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors policyErrors)
        {
            // Combines every chain status with OR into one flags value; a null chain or an empty
            // list yields NoError. For example, UntrustedRoot on one element and
            // RevocationStatusUnknown on another give both flags set.
            X509ChainStatusFlags chainStatus = (chain?.ChainStatus ?? Array.Empty<X509ChainStatus>())
                .Aggregate(X509ChainStatusFlags.NoError, (flags, status) => flags | status.Status);

            // The chain is logged before the null-certificate check, so it is recorded even when
            // no certificate came with it.
            LogCertificateChain(chain);

            if (certificate == null)
            {
                // Placeholder values keep the result non-null, so ReadServerCertificateAsync
                // returns it instead of throwing.
                return new DesignerToServerCertificateInfo(
                    policyErrors,
                    chainStatus,
                    string.Empty,
                    DateTime.MinValue,
                    DateTime.MinValue,
                    Array.Empty<string>());
            }

            using X509Certificate2 serverCertificate = new X509Certificate2(certificate);
            // The wrapper is disposed when this method returns, so every value is read into the
            // result here. Passing true to GetNameInfo asks for the issuer's simple name, not the
            // subject's.
            return new DesignerToServerCertificateInfo(
                policyErrors,
                chainStatus,
                serverCertificate.GetNameInfo(X509NameType.SimpleName, true),
                serverCertificate.NotBefore,
                serverCertificate.NotAfter,
                GetRevocationUrls(serverCertificate, chain));
        }

        private static void LogCertificateChain(X509Chain chain)
        {
            if (chain == null)
            {
                return;
            }

            foreach (X509ChainElement element in chain.ChainElements)
            {
                X509ChainStatusFlags elementStatus = element.ChainElementStatus
                    .Aggregate(X509ChainStatusFlags.NoError, (flags, status) => flags | status.Status);

                // Writes one log line per chain element, leaf first. The :u format writes the
                // dates in universal sortable form.
                Log.LogInformation(
                    "NetworkDiagnostics | Server certificate chain: {Subject} issued by {Issuer}, valid {NotBefore:u} to {NotAfter:u}, thumbprint {Thumbprint}: {Status}",
                    element.Certificate.Subject,
                    element.Certificate.Issuer,
                    element.Certificate.NotBefore,
                    element.Certificate.NotAfter,
                    element.Certificate.Thumbprint,
                    elementStatus);
            }
        }

        private static IReadOnlyList<string> GetRevocationUrls(
            X509Certificate2 serverCertificate,
            X509Chain chain)
        {
            List<string> urls = new List<string>();
            if (chain != null)
            {
                foreach (X509ChainElement element in chain.ChainElements)
                {
                    // Only elements with an unknown revocation result contribute, so the list
                    // names the addresses behind those results.
                    if (!element.ChainElementStatus.Any(status =>
                            CertificateChainDiagnostics.IsRevocationStatusUnknown(status.Status)))
                    {
                        continue;
                    }

                    urls.AddRange(CertificateChainDiagnostics.GetCrlUrls(element.Certificate));
                    urls.AddRange(CertificateChainDiagnostics.GetOcspUrls(element.Certificate));
                }
            }

            // With a null chain, or when no element had an unknown result, the server
            // certificate's own CRL and OCSP addresses are used instead.
            if (urls.Count == 0)
            {
                urls.AddRange(CertificateChainDiagnostics.GetCrlUrls(serverCertificate));
                urls.AddRange(CertificateChainDiagnostics.GetOcspUrls(serverCertificate));
            }

            // Removes duplicates that differ only in case and keeps first-seen order; for example,
            // a CRL address listed by both leaf and intermediate appears once.
            return urls.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        private static async Task<T> WithTimeoutAsync<T>(Func<CancellationToken, Task<T>> operation)
        {
            using CancellationTokenSource timeout = new CancellationTokenSource(StepTimeout);
            try
            {
                // The time limit only takes effect if the operation honors the token.
                return await operation(timeout.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Every cancellation is treated as the timeout, because the only token handed out
                // comes from this source.
                throw new TimeoutException($"No answer within {StepTimeout.TotalSeconds} seconds.");
            }
        }

        /// <summary>
        /// Resolved on each access from the shared logging holder.
        /// </summary>
        private static ILogger<DesignerToServerNetworkValidator> Log => BelridorLogging<DesignerToServerNetworkValidator>.Log;
    }
}

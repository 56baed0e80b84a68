/*
 * Wraps calls to the quoting service behind a lazily created shared instance whose base address
 * comes from the QTTServiceBaseURL setting. GenerateBOMRevision posts a project's bill of
 * materials and returns its price, and HandShake sends a packet in the request path. PingMe and
 * TroubleShootService check whether the service answers. Each call runs on the thread pool and
 * blocks for its result. Every call goes through RefreshTokenHelperAsync, which on a 401 refreshes
 * the sign-in once and repeats the request, and authenticated calls rebuild the security-token
 * header for every attempt.
 */
namespace Belridor.Gulliver.Infrastructure
{
    using Belridor.Gulliver.Infrastructure.myBelridorService;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Services;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;

    #region Class QTTServiceManager

    /// <summary>
    /// This is a QTT Service wrapper class, no other classes should use Service Client class except through this class
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS, ProductType.Quantum })]
    [BelridorLogging]
    public class QTTServiceManager : IQTTServiceManager, IMonitorService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Private Variables

        /// <summary>
        /// Instance for QTT service manager
        /// </summary>
        private static volatile IQTTServiceManager instance = null;

        /// <summary>
        /// sync object for threading concurency 
        /// </summary>
        private static volatile object syncObject = new object();

        /// <summary>
        /// QTT Service Base URL Key for Reference the KeyUrl Value.
        /// </summary>
        private const string QTTServiceBaseURLKey = "QTTServiceBaseURL";
        // Relative paths resolved against the base address; HandShake's path takes the packet in
        // place of {0}.
        private const string GenerateBOMRevisionURI = "SaveProject";
        private const string HandShakeURI = "HandShake/{0}";
        private const string PingMeURI = "Ping";
        #endregion

        // Created once per instance, in the constructor.
        private readonly IRestClientProvider restClient;
        #region Public Singleton

        /// <summary>
        /// QTT service manager instance
        /// </summary>
        public static IQTTServiceManager Instance
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "The 'Instance' property don’t raise exceptions here. This is a new class.")]
            get
            {
                // Double-checked locking: the outer test skips the lock once an instance exists,
                // and the inner test stops two threads that both saw null from each building one.
                // Marking the field volatile makes the finished instance visible to other threads.
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        // ReSharper disable CSharpWarnings::CS0420
                        // Disabling this warning because we are effectively using the volatile variable with syncronization
                        if (instance == null)
                        {
                            // A missing setting gives an empty string, and new Uri("") throws
                            // UriFormatException here, on first access.
                            instance = new QTTServiceManager(new Uri(GetServiceUrl()));
                            // ReSharper restore CSharpWarnings::CS0420
                        }
                    }
                }
                return instance;
            }
            set
            {
                // Replaces the shared instance with any IQTTServiceManager. Later gets return it
                // without building one, and assigning null makes the next get build a fresh one.
                lock (syncObject)
                {
                    instance = value;
                }
            }
        }

        // Each instance builds its own client for the given base address; its requests time out
        // after two minutes.
        public QTTServiceManager(Uri baseAddress)
        {
            restClient = new HttpClientProvider(baseAddress, TimeSpan.FromMinutes(2));
        }

        #endregion
        /// <summary>
        /// Generate BOM Revision Data for the project
        /// </summary>
        /// <param name="projectBomDto"></param>
        /// <returns></returns>
        public ProjectPriceDto GenerateBOMRevision(ProjectBOMDto projectBomDto)
        {
            try
            {
                // Task.Run keeps the async work off the caller's synchronization context, so
                // .Result can block without waiting on itself. The lambda calls
                // CreateRequestHeaders each time it runs, so a retry after a token refresh carries
                // the new token.
                return Task.Run(() =>
                       RefreshTokenHelperAsync(() => restClient.PostAsync<ProjectBOMDto, ProjectPriceDto>
                              (uri: GenerateBOMRevisionURI, requestContent: projectBomDto, requestHeaders: CreateRequestHeaders()))
                       ).Result;
            }
            catch (Exception ex)
            {
                // .Result delivers failures wrapped in AggregateException; after reporting, that
                // same exception is rethrown to the caller.
                ExceptionFramework.ExceptionProcessor.ProcessException(ex, ExceptionFramework.ExceptionSeverity.Unexpected);
                //This error will be handled in the UI. We need throw the execption to UI.
                throw;
            }
        }

        /// <summary>
        /// HandShake before you quote
        /// </summary>
        /// <param name="handshakePacket"></param>
        /// <returns></returns>
        public string HandShake(string handshakePacket)
        {
            try
            {
                Log.LogInformation("Handshake request from to MM designer with packet value: {HandshakePacket}", handshakePacket);
                // The packet is inserted as is; for example, "abc" gives "HandShake/abc".
                string uri = string.Format(HandShakeURI, handshakePacket);
                // Same thread-pool, block and retry pattern as GenerateBOMRevision.
                string ret = Task.Run(() => RefreshTokenHelperAsync(() => restClient.GetAsync<string>(uri: uri, requestHeaders: CreateRequestHeaders()))).Result;

                Log.LogInformation("Handshake request response from MM: {HandshakePacket}", handshakePacket);
                return ret;
            }
            catch (Exception ex)
            {
                ExceptionFramework.ExceptionProcessor.ProcessException(ex, ExceptionFramework.ExceptionSeverity.Unexpected);
                //This error will be handled in the UI. We need throw the execption to UI.
                throw;
            }
        }

        /// <summary>
        /// Can be used to Ping service and determine connection status
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string PingMe(string data)
        {
            // Sends no security header and catches nothing, so failures reach TroubleShootService.
            return Task.Run(() => RefreshTokenHelperAsync(() => restClient.PostAsync<string, string>(PingMeURI, data))).Result;
        }

        /// <summary>
        /// Try to ascertain connection issues and failures by trying to send data to service. 
        /// </summary>
        /// <returns></returns>
        public BelridorServiceConnectionStatus TroubleShootService()
        {
            // Stays Unknown when the service answers without echoing the text back.
            BelridorServiceConnectionStatus status = BelridorServiceConnectionStatus.Unknown;
            try
            {
                // Available only when the reply equals the exact text sent.
                if (PingMe("Testing") == "Testing")
                    status = BelridorServiceConnectionStatus.Available;
            }
            catch (Exception ex)
            {
                // Any exception is handed, together with the configured URL, to ServiceUtil, which
                // chooses the status.
                status = ServiceUtil.TroubleShootServiceURL(GetServiceUrl(), ex);
            }

            return status;

        }



        /// <summary>
        /// Get the Service URL from the services configuration
        /// </summary>
        /// <returns></returns>
        private static string GetServiceUrl()
        {
            // Empty when the setting is missing.
            string serviceUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(QTTServiceBaseURLKey);
            
            Log.LogInformation("QTT service URL being used: {ServiceUrl}", serviceUrl);
            return serviceUrl;
        }

        private IDictionary<string, string> CreateRequestHeaders()
        {
            var headers = new Dictionary<string, string>();
            // The token is read at call time, so each attempt uses whatever UserManager holds at
            // that moment.
            headers.Add("x-security-token", UserManager.Instance.SecurityToken);
            return headers;
        }

        /// <summary>
        /// Executes a given operation using the restClient.
        /// If the operation fails with a 401 Unauthorized error, it attempts to refresh the user token and retry the operation.
        /// </summary>
        /// <param name="operation">The asynchronous operation to execute.</param>
        /// <returns>The result of the operation if it succeeds.</returns>
        /// <exception cref="ServiceRequestFailureException">Thrown if the operation fails and the token refresh also fails.</exception>
        private async Task<T> RefreshTokenHelperAsync<T>(Func<Task<T>> operation)
        {
            // Only a ServiceRequestFailureException with status 401 is caught. Other failures, and
            // any failure of the repeated call, go straight to the caller.
            try
            {
                return await operation();
            }
            catch (ServiceRequestFailureException e) when (e.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // If the operation fails with a 401 Unauthorized error, attempt to refresh the token
                Log.LogInformation("QTT Service | Refreshing user Token");

                // One refresh attempt; on success the operation runs once more and rebuilds its
                // headers.
                if (myBelridorService.AuthenticationService.myBelridorServiceManager.Instance.RefreshToken(false) == myBelridorService.AuthenticationService.AuthenticationResult.AuthenticationSuccess)
                {
                    return await operation();
                }
                else
                {
                    Log.LogInformation("QTT Service | Refresh Token Failed");
                    // Rethrows the original 401 exception, so the caller sees the first failure,
                    // not the refresh outcome.
                    throw;
                }
            }
        }

    }
    #endregion
}

/*
 * Signs the user in to the account service with the OAuth authorization-code flow with PKCE. It
 * uses a registered authorization dialog service when one is set, and otherwise opens the system
 * browser and catches the redirect on a local HttpListener. It then exchanges the code for
 * security and refresh tokens and stores the user in UserManager. A lazily built singleton wraps
 * one REST client whose timeout comes from configuration, and every request starts from a fresh
 * copy of the same headers, to which token headers are added per call. Each authorization request
 * records its state and code verifier in a shared bag so the callback's state can be matched back
 * to its verifier. The remaining calls refresh and validate tokens, request access with a survey,
 * ping the service, fetch tutorials and cache the country list, most of them turning failures into
 * a fixed fallback result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Schema.Generation;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService
{
    [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS, ProductType.Quantum })]
    [BelridorLogging]
    public class myBelridorServiceManager : ImyBelridorServiceManager, IMonitorService
    {
        #region Constants
        // Configuration key that GetServiceUrl passes to the connection URL provider; the
        // resulting URL becomes the base address of the singleton's REST client.
        internal const string myBelridorServiceBaseURLKey = "MyBelridorLoginServiceURL";
        // PKCE method sent with the authorization request: the server expects the challenge to be
        // the SHA-256 hash of the verifier, base64url-encoded without padding, which is how
        // GetAuthorizationRequestUrl builds it.
        private const string codeChallengeMethod = "S256";
        // Page written back to the browser by SetUserTokens once the redirect with the code
        // arrives; it refreshes straight away to another page and offers a link in case the
        // refresh does not happen.
        private const string responseString = "<html><head><meta http-equiv='refresh' content='0; URL=https://sso.example/login_success.html' /></head><body><p>If you are not redirected, <a href='https://sso.example/login_success.html'>click here</a>.</p></body></html>";
        #endregion
        #region Fields
        private readonly IRestClientProvider restClient;
        private static ImyBelridorServiceManager instance;
        // Per-instance cache; in the shown code it only ever holds the country list under
        // countryIdsWithGDPROnKey.
        private readonly System.Runtime.Caching.MemoryCache myBelridorServiceCache = new System.Runtime.Caching.MemoryCache("myBelridorServiceCache");
        // One (state, code verifier) pair is added per GetAuthorizationRequestUrl call and none
        // are removed here, so callback lookups search every pair created during this instance's
        // lifetime.
        private readonly ConcurrentBag<Tuple<string, string>> stateCodeVerifier = new ConcurrentBag<Tuple<string, string>>();
        // Null while no listener exists; StartHttpListener creates it, StopHttpListener closes it
        // and sets it back to null, and SetUserTokens reads it under httpListenerReaderLockObject.
        private HttpListener httpListener;
        // Guards listener creation, teardown and the read of the listener field; SetUserTokens
        // releases it before waiting for the browser, so StopHttpListener called from another
        // thread can close the listener and end that wait.
        private readonly object httpListenerReaderLockObject = new object();
        // Seconds after which the survey access request is cancelled through its own
        // CancellationTokenSource.
        private const int CustomTimeoutTwelve = 12;
        private const string AuthenticationTimeoutKey = "AuthenticationTimeout";
        // Fallback authentication timeout in seconds, used when the AuthenticationTimeout setting
        // is missing or not an integer.
        private const int AuthenticationTimeout = 25;
        // Name of the setting that holds the country-list cache lifetime in seconds;
        // CountryIdsWithGDPROn uses 1800 seconds (30 minutes) when it is absent or unparsable.
        private const string myBelridorServiceCacheTimeoutInSeconds = "myBelridorServiceCacheTimeoutInSeconds";
        private const string countryIdsWithGDPROnKey = "countryIdsWithGDPROnKey";
        // Static, so a registration is shared by every instance and survives replacing Instance;
        // while null, sign-in and sign-out use the system browser.
        private static IAuthorizationFlowService authorizationFlowService;
        #endregion
        #region Api
        //myBelridor Service Api
        private const string BelridorDesigner = "BelridorDesigner";
        // Relative URIs resolved against the base address given to the REST client.
        private const string AuthenticateCodeURI = "AuthenticateCode";
        private const string RequestClientURI = "RequestClient";
        private const string RequestAccessToApplicationWithSurveyURI = "RequestAccessSurvey";
        private const string RefreshTokenURI = "RefreshToken";
        private const string PingMeURI = "Ping";
        // Filled with the numeric enum values of tutorial type and media type; for example type
        // value 2 and media value 1 give "Tutorials/2/1".
        private const string TutorialsURI = "Tutorials/{0}/{1}";
        private const string CountryIdsWithGDPROnURI = "CountryIdsWithGDPROn";
        private const string ValidateTokenUri = "ValidateToken";
        #endregion

        #region Constructor
        // Protected, so instances come from Instance or a subclass; the timeout read once here
        // applies to every request this client makes.
        protected myBelridorServiceManager(Uri baseAddress)
        {
            restClient = new HttpClientProvider(baseAddress, TimeSpan.FromSeconds(GetAuthenticationTimeout()), true);
        }

        // Finalizer: stops any running listener and disposes the REST client when it implements
        // IDisposable.
        ~myBelridorServiceManager()
        {
            StopHttpListener();
            if (restClient is IDisposable disposableClient)
            {
                disposableClient.Dispose();
            }
        }
        #endregion

        #region Properties
        // Lock object for creating and replacing the singleton.
        private static volatile object syncObject = new object();
        // Double-checked creation: the first read builds a manager from the configured URL (which
        // GetServiceUrl logs), and later reads skip the lock. The setter replaces the instance
        // under the same lock, and setting null makes the next read build a fresh one.
        public static ImyBelridorServiceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new myBelridorServiceManager(new Uri(GetServiceUrl()));
                        }
                    }
                }

                return instance;
            }
            set
            {
                lock (syncObject)
                {
                    instance = value;
                }
            }
        }

        /// <summary>
        /// Registers the OAuth authorization flow service (e.g. WebView2-based implementation).
        /// </summary>
        public static void RegisterAuthorizationService(IAuthorizationFlowService service)
        {
            // A later registration overwrites the earlier one, and registering null switches
            // sign-in and sign-out back to the system browser.
            authorizationFlowService = service;
            Log.LogInformation("OAuth dialog service registered");
        }

        /// <summary>
        /// Gets the list of countries, which requires GDPR flag to be turned on.
        /// </summary>
        public IEnumerable<int> CountryIdsWithGDPROn
        {
            get
            {
                // The pattern match fails both when nothing is cached and when the cached value is
                // not an IEnumerable<int>, and either case triggers a server fetch.
                if (!(myBelridorServiceCache.Get(countryIdsWithGDPROnKey) is IEnumerable<int> countryIdsWithGDPROn))
                {
                    countryIdsWithGDPROn = null;
                    try
                    {
                        var headers = CreateRequestHeaders();
                        // The server call needs the current user's security token, so this list
                        // depends on a prior sign-in.
                        headers.Add("x-security-token", UserManager.Instance.SecurityToken);
                        // Task.Run with Result blocks the caller until the request finishes; any
                        // failure arrives wrapped in an AggregateException and is handled by the
                        // catch below.
                        countryIdsWithGDPROn = Task.Run(() =>
                                                            restClient.GetAsync<IEnumerable<int>>(CountryIdsWithGDPROnURI, headers, CancellationToken.None)).Result;
                    }
                    catch (Exception ex)
                    {
                        // On any failure a fixed list of country ids is used instead, and it is
                        // cached like a server answer, so the server is not asked again until the
                        // entry expires.
                        Log.LogError(ex, "=======Exception occurred while retrieving the CountryIdsWithGDPROn from mylutron server=========");

                        //Cannot rely on myBelridor to be up and running all the time, it is better to return a default list if GetCountryIdsWithGDPROn fails.
                        countryIdsWithGDPROn = new List<int> { 14, 21, 35, 108, 59, 75, 61, 70, 77, 84, 94, 98, 109, 68, 118, 122, 140, 141, 147, 163, 176, 191, 193, 200, 143, 212, 217, 221, 242 };
                    }
                    finally
                    {
                        // Runs after success and after the fallback alike, so whichever list was
                        // produced gets cached; a setting of "900", for example, keeps it for 15
                        // minutes.
                        if (!double.TryParse(GulliverConfiguration.Instance.GetAppSettingKeyValue(myBelridorServiceCacheTimeoutInSeconds), out double cachingTimeout))
                        {
                            cachingTimeout = 1800;
                        }

                        // MemoryCache.Add does not overwrite an existing key, so if another thread
                        // cached a list first, this call still returns its own list but leaves the
                        // stored one in place.
                        myBelridorServiceCache.Add(countryIdsWithGDPROnKey, countryIdsWithGDPROn, new CacheItemPolicy { AbsoluteExpiration = DateTime.Now.AddSeconds(cachingTimeout) });
                    }
                }

                return countryIdsWithGDPROn;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Authenticate the user
        /// </summary>
        /// <param name="user">Login user</param>
        /// <returns>Result of authentication</returns>
        public AuthenticationResultDto AuthenticateCode(User user)
        {
            OAuthResult successMessage = new OAuthResult();

            if (RemoteServiceUtilities.GetInternetStatus())
            {
                // GenerateCode runs the browser or dialog flow and, on success, fills user.Code
                // and user.CodeVerifier, which the exchange below sends to the server.
                successMessage = GenerateCode(user);
            }

            AuthenticationRequestDto authenticationRequest;

            try
            {
                // Cancellation is checked before success, so a cancelled flow reports
                // UserCancelled rather than InternalError.
                if (successMessage.IsCanceled)
                {
                    return new AuthenticationResultDto { Result = AuthenticationResult.UserCancelled };
                }

                if (!successMessage.IsSuccess)
                {
                    return new AuthenticationResultDto { Result = AuthenticationResult.InternalError };
                }

                authenticationRequest = new AuthenticationRequestDto
                {
                    Code = user.Code,
                    CodeVerifier = user.CodeVerifier
                };

                // Exchanges the code and verifier for tokens; the returned user then receives the
                // PKCE values and both tokens before it becomes the current user.
                var result = Task.Run(() =>
                    restClient.PostAsync<AuthenticationRequestDto, AuthenticationResultDto>(AuthenticateCodeURI, authenticationRequest, CreateRequestHeaders(), CancellationToken.None)).Result;

                var userDetails = result.User;
                userDetails.Code = user.Code;
                userDetails.CodeVerifier = user.CodeVerifier;
                userDetails.SecurityToken = result.SecurityToken;
                userDetails.RefreshToken = result.RefreshToken;
                UserManager.Instance.SetCurrentUser(userDetails);
                // Channels are taken from the same response user that was just stored.
                UserManager.Instance.SetCurrentUserChannels(result.User.Channels);
                Log.LogInformation("User {UserEmail} authenticated successfully", userDetails.Email);

                return result;
            }
            catch (Exception ex)
            {
                // Because Result wraps exceptions, the service failure is found as InnerException.
                // For 401 the message may carry a serialized AuthenticationResultDto; its Result
                // is used unless parsing failed or left the enum at its default, in which case
                // UnAuthorize is used. Every other status code maps to Timeout.
                if (ex.InnerException is ServiceRequestFailureException serviceRequestFailureException)
                {
                    Log.LogError(ex.InnerException, "Communication Exception occurred while authenticating: {Username}", user.Username);

                    if (serviceRequestFailureException.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        var parsedResult = TryParse<AuthenticationResultDto>(serviceRequestFailureException.Message);
                        var result = parsedResult.Result == default(AuthenticationResult) ? AuthenticationResult.UnAuthorize : parsedResult.Result;

                        return new AuthenticationResultDto { Result = result };
                    }

                    return new AuthenticationResultDto { Result = AuthenticationResult.Timeout };
                }

                // Matches only a TimeoutException thrown unwrapped; a wrapped one is not caught by
                // this test.
                if (ex is TimeoutException)
                {
                    Log.LogError(ex.InnerException, "Timeout ({TimeoutSeconds} seconds) Exception occurred while authenticating: {Username}", GetAuthenticationTimeout(), user.Username);

                    return new AuthenticationResultDto { Result = AuthenticationResult.Timeout };
                }

                // Any other error is logged, handed to ExceptionProcessor as critical, and then
                // falls through to the ServerError result below.
                Log.LogError("Exception occurred while authenticating: {Username}", user.Username);
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Critical);
            }

            return new AuthenticationResultDto { Result = AuthenticationResult.ServerError };
        }

        // async void: the caller cannot await or observe completion, and control returns to it at
        // the first await. Every error is logged here and not rethrown.
        public async void SingleSignOut()
        {
            try
            {
                var client = Task.Run(() => restClient.GetAsync<ClientRequestDto>(RequestClientURI, CreateRequestHeaders(), CancellationToken.None)).Result;

                // The client data supplies both parts; with AuthUri A and ClientId 7 the URL is
                // "A/account/logoff?clientId=7".
                string logoutUrl = $"{client.AuthUri}/account/logoff?clientId={client.ClientId}";

                // Use the OAuth dialog if a service is registered
                if (authorizationFlowService != null)
                {
                    Log.LogInformation("Showing OAuth dialog for user sign out");
                    await authorizationFlowService.StartSignOutFlowAsync(logoutUrl);
                }
                else
                {
                    // Fallback to system browser if no service is registered
                    Log.LogInformation("OAuth dialog service is not registered or WebView2 disabled, falling back to default browser");
                    LaunchBrowser(logoutUrl);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while attempting to sign user out");
            }
        }

        /// <summary>
        /// Requests access to the application with survey results
        /// </summary>
        /// <param name="user">Login user</param>
        /// <param name="survey">Survey information</param>
        /// <returns>Result of request</returns>
        public bool RequestAccessToApplicationWithSurvey(User user, SurveyInformation survey)
        {
            try
            {
                // The access request is always made for the fixed BelridorDesigner client type.
                var clientApplicationType = BelridorDesigner;

                // The survey is stored on the passed user object itself before that object is sent
                // inside the request.
                user.UserSurvey = survey;
                IDictionary<string, string> headers = CreateRequestHeaders();
                headers.Add("x-security-token", UserManager.Instance.SecurityToken);
                var requestDto = new RequestAccessToApplicationDto { ClientApplicationType = clientApplicationType, User = user };

                // The request is cancelled after 12 seconds, in addition to the client's own
                // timeout set at construction.
                var result = Task.Run(() => restClient.PostAsync<RequestAccessToApplicationDto, RequestAccessToApplicationWithSurveyResponseDto>(RequestAccessToApplicationWithSurveyURI, requestDto, headers, new CancellationTokenSource(TimeSpan.FromSeconds(CustomTimeoutTwelve)).Token)).Result;

                return result.RequestAccessToApplicationWithSurveyResult;
            }
            catch (Exception ex)
            {
                Log.LogError("Exception occurred while requesting access to application with survey for: {Username}", user.Username);
                Log.LogError(ex);

                // Unlike most calls here, this one rethrows after logging, so callers must handle
                // the failure themselves.
                throw;
            }
        }

        /// <summary>
        /// Refreshes a user's access token.
        /// </summary>
        /// <returns></returns>
        public AuthenticationResult RefreshToken(bool updateUserProfile = true)
        {
            try
            {
                var headers = CreateRequestHeaders();
                // Only the refresh token header is added; the security token is not sent.
                headers.Add("x-refresh-token", UserManager.Instance.RefreshToken);
                var result = Task.Run(() => restClient.GetAsync<AuthenticationResultDto>(RefreshTokenURI, headers, CancellationToken.None)).Result;

                // The stored user is touched only when the refresh succeeds, and any other Result
                // is returned unchanged.
                if (result.Result == AuthenticationResult.AuthenticationSuccess)
                {
                    var oldUserDetails = UserManager.Instance.GetCurrentUser();
                    // The new tokens are written onto the object returned by GetCurrentUser, and
                    // UpdateUserData later reads them from it.
                    oldUserDetails.SecurityToken = result.SecurityToken;
                    oldUserDetails.RefreshToken = result.RefreshToken;

                    if (updateUserProfile)
                    {
                        // The server's user becomes current first; UpdateUserData then copies the
                        // code, verifier, survey and the new tokens from the old details onto that
                        // same object.
                        UserManager.Instance.SetCurrentUser(result.User);
                        UserManager.Instance.SetCurrentUserChannels(result.User.Channels);
                        UpdateUserData(result.User, oldUserDetails);
                        Log.LogInformation("User {UserEmail} authenticated successfully", result.User.Email);
                    }
                }

                return result.Result;
            }
            catch (Exception ex)
            {
                // Error mapping: 401 gives the parsed result or UnAuthorize, 400 gives BadRequest,
                // other statuses give Timeout, an unwrapped TimeoutException gives Timeout, and
                // anything else returns ServerError without logging.
                if (ex.InnerException is ServiceRequestFailureException serviceRequestFailureException)
                {
                    Log.LogError(ex.InnerException, "Exception {StatusCode} occurred while trying to refresh user's token.", serviceRequestFailureException.StatusCode);

                    if (serviceRequestFailureException.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        var parsedResult = TryParse<AuthenticationResultDto>(serviceRequestFailureException.Message);
                        return parsedResult.Result == default(AuthenticationResult) ? AuthenticationResult.UnAuthorize : parsedResult.Result;
                    }
                    else if (serviceRequestFailureException.StatusCode == HttpStatusCode.BadRequest)
                    {
                        return AuthenticationResult.BadRequest;
                    }

                    return AuthenticationResult.Timeout;
                }

                if (ex is TimeoutException)
                {
                    Log.LogError(ex.InnerException, "Timeout Exception occurred while trying to refresh user's token.");

                    return AuthenticationResult.Timeout;
                }

                return AuthenticationResult.ServerError;
            }
        }

        public BelridorServiceConnectionStatus TroubleShootService()
        {
            BelridorServiceConnectionStatus serviceConnectionStatus = BelridorServiceConnectionStatus.Unknown;

            try
            {
                // The ping posts "Testing" and expects the same text back; any other reply leaves
                // the status Unknown.
                var statusResult = Task.Run(() => restClient.PostAsync<string, string>(PingMeURI, "Testing", CancellationToken.None)).Result;

                serviceConnectionStatus = statusResult == "Testing" ? BelridorServiceConnectionStatus.Available : serviceConnectionStatus;
            }
            catch (Exception ex)
            {
                // On failure, ServiceUtil works out the connection status from the configured base
                // URL and the exception.
                serviceConnectionStatus = ServiceUtil.TroubleShootServiceURL(GetServiceUrl(), ex);
            }

            return serviceConnectionStatus;
        }

        public async Task<IEnumerable<TutorialDto>> GetTutorials(TutorialType tutorialType, MediaType mediaType)
        {
            try
            {
                var headers = CreateRequestHeaders();
                // Tutorials need both the security and the refresh token headers.
                headers.Add("x-security-token", UserManager.Instance.SecurityToken);
                headers.Add("x-refresh-token", UserManager.Instance.RefreshToken);
                var uri = string.Format(TutorialsURI, ((int)tutorialType).ToString(), ((int)mediaType).ToString());
                // The body is fetched as a raw string and deserialized in SanitizeTutorialData, so
                // a malformed body yields an empty list instead of an exception here.
                string result = await Task.Run(() => restClient.GetAsync<string>(uri, headers, CancellationToken.None));
                return SanitizeTutorialData(result);
            }
            catch (Exception ex)
            {
                //Cannot rely on myBelridor to be up and running all the time, it is better to return empty tutorial list if retreiving tutorials fails.
                Log.LogError(ex, "=======Exception occurred while retrieving the tutorials from mylutron server=========");

                // Any failure, including a missing signed-in user, yields an empty list rather
                // than an exception.
                return new List<TutorialDto>();
            }
        }

        public async Task<ValidatedTokenIdentity> ValidateTokenAsync(string accessToken)
        {
            IDictionary<string, string> headers = CreateRequestHeaders();
            headers.Add("x-security-token", accessToken);

            try
            {
                // Awaited directly, so exceptions arrive unwrapped and the when filter below can
                // inspect them.
                return await restClient.GetAsync<ValidatedTokenIdentity>(ValidateTokenUri, headers, CancellationToken.None);
            }
            catch (ServiceRequestFailureException ex) when (ex.FailureType != ServiceRequestFailureType.ErrorResponse)
            {
                // Transport failure (unreachable / timeout): do not trigger a logout.
                Log.LogWarning(ex, "Token could not be validated because the myBelridor server is unreachable; treating it as not expired.");

                // A token that cannot be checked is reported as not expired, so the caller keeps
                // the session.
                return new ValidatedTokenIdentity { IsTokenExpired = false };
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Converts Json string to List of TutorialDto objects
        /// </summary>
        /// <param name="tutorialData">Json data</param>
        /// <returns>List of TutorialDto</returns>
        private IEnumerable<TutorialDto> SanitizeTutorialData(string tutorialData)
        {
            try
            {
                var tutorialList = new List<TutorialDto>();
                // A JSON null makes tutorials null, so the loop below throws and the catch returns
                // an empty list.
                var tutorials = JsonConvert.DeserializeObject<IEnumerable<TutorialDto>>(tutorialData);

                foreach (var tutorial in tutorials)
                {
                    // Keeps a tutorial only when both Url and ThumbnailUrl are well-formed
                    // absolute URIs; one with a relative thumbnail such as "img/a.png" is dropped.
                    if (Uri.IsWellFormedUriString(tutorial.Url, UriKind.Absolute)
                        && Uri.IsWellFormedUriString(tutorial.ThumbnailUrl, UriKind.Absolute))
                    {
                        tutorialList.Add(tutorial);
                    }
                }

                return tutorialList;
            }
            catch (Exception e)
            {
                // The raw server text is included in the log to show which data failed.
                Log.LogError(e, "Error while trying to deserialize tutorial data retreived from server: {TutorialData}", tutorialData);
                return new List<TutorialDto>();
            }
        }

        /// <summary>
        /// Try parse the injson string to class if possible 
        /// </summary>
        /// <typeparam name="T">Class type</typeparam>
        /// <param name="jsonData">json to parse</param>
        /// <returns>Parsed class</returns>
        private static T TryParse<T>(string jsonData) where T : new()
        {
            // Starts from a new T, so callers always get an object; when the JSON is invalid or
            // does not match, they see T's default values.
            var result = new T();
            try
            {
                // A schema generated from T's public members is rebuilt on every call, and the
                // JSON is deserialized only when it matches that schema.
                JSchema schema = new JSchemaGenerator().Generate(typeof(T));
                // Plain-text messages and non-object JSON such as arrays throw here, and the empty
                // catch swallows them.
                var jsonObject = JObject.Parse(jsonData);

                if (jsonObject.IsValid(schema))
                {
                    result = JsonConvert.DeserializeObject<T>(jsonData);
                }
            }
            catch (Exception)
            {
                // Skip if jsonData is not a serialized object
            }

            return result;
        }

        /// <summary>
        /// Gets my belridor service URL
        /// </summary>
        /// <returns></returns>
        private static string GetServiceUrl()
        {
            var myBelridorServiceBaseURL = BelridorServiceConnectionUrlProvider.GetConnectionString(myBelridorServiceBaseURLKey);
            Log.LogInformation("myBelridor service URL being used: {ServiceUrl}", myBelridorServiceBaseURL);
            return myBelridorServiceBaseURL;
        }

        private IDictionary<string, string> CreateRequestHeaders()
        {
            // A new dictionary is built on every call, so each caller can add its token headers
            // without affecting other requests; adding an existing key would throw.
            var headers = new Dictionary<string, string>
            {
                { "app-version", GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() },
                { "mode", "SSO" }
            };

            return headers;
        }

        /// <summary>
        /// Gets the authentication timeout value
        /// </summary>
        /// <returns></returns>
        private int GetAuthenticationTimeout()
        {
            // For example, "40" gives 40, while an empty, blank or non-numeric setting gives the
            // 25-second default.
            var authenticationTimeout = 0;
            var appSettingKeyValue = GulliverConfiguration.Instance.GetAppSettingKeyValue(AuthenticationTimeoutKey);

            if (string.IsNullOrWhiteSpace(appSettingKeyValue) ||
                !int.TryParse(appSettingKeyValue, out authenticationTimeout))
            {
                authenticationTimeout = AuthenticationTimeout;
            }

            return authenticationTimeout;
        }

        /// <summary>
        /// update user data with previous state values.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="oldUserDetails"></param>
        private void UpdateUserData(User user, User oldUserDetails)
        {
            // Copies the client-side sign-in state and the fresh tokens from the previous details
            // onto the user received from the refresh.
            user.Code = oldUserDetails.Code;
            user.CodeVerifier = oldUserDetails.CodeVerifier;
            user.UserSurvey = oldUserDetails.UserSurvey;
            user.SecurityToken = oldUserDetails.SecurityToken;
            user.RefreshToken = oldUserDetails.RefreshToken;
        }

        private string GetAuthorizationRequestUrl()
        {
            // build next URL
            var stateValue = GetRandomDataBase64url(32);
            // State and verifier are independent random values.
            var codeVerifier = GetRandomDataBase64url(32);
            // The PKCE challenge is the base64url form, without padding, of the SHA-256 hash of
            // the verifier; only the challenge goes into the URL, and the verifier is sent later
            // at code exchange.
            var code = StringUtilities.ConvertToBase64UrlEncodeNoPadding(EncodeWithSHA256(codeVerifier));
            // Stored before the browser is opened so that the returned state can be mapped back to
            // its verifier.
            stateCodeVerifier.Add(Tuple.Create(stateValue, codeVerifier));

            // Client settings (authorize endpoint, redirect URI, scopes, client id) are fetched
            // from the service on every call.
            var clientData = Task.Run(() => restClient.GetAsync<ClientRequestDto>(RequestClientURI, CreateRequestHeaders(), CancellationToken.None)).Result;
            var redirectURI = clientData.RedirectUri;
            var scopes = clientData.Scopes;

            // Placeholders: {0} authorize endpoint, {1} escaped redirect URI, {2} client id, {3}
            // state, {4} challenge, {5} method, {6} escaped scopes; the other values are inserted
            // unescaped.
            var requestBuilder =
                "{0}?response_type=code&scope={6}&redirect_uri={1}&client_id={2}&state={3}&code_challenge={4}&code_challenge_method={5}";
            var authorizationRequest = string.Format(
               requestBuilder,
               clientData.AuthUri + "/connect/authorize",
               Uri.EscapeDataString(redirectURI),
                clientData.ClientId,
               stateValue,
               code,
               codeChallengeMethod,
               Uri.EscapeDataString(scopes));

            return authorizationRequest;
        }

        private OAuthResult GenerateCode(User user)
        {
            // Any exception from either path, including the disposed-listener exception that the
            // listener path rethrows, becomes a failed OAuthResult carrying the message.
            try
            {
                // Use the OAuth dialog if a service is registered
                if (authorizationFlowService != null)
                {
                    return GenerateCodeUsingAuthFlowService(user);
                }

                // Fallback to HttpListener if no service is registered
                return GenerateCodeUsingHttpListener(user);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "=======Exception occurred while generating code for login=========");
                return new OAuthResult { IsSuccess = false, ErrorMessage = ex.Message };
            }
        }

        private OAuthResult GenerateCodeUsingAuthFlowService(User user)
        {
            Log.LogInformation("Showing OAuth dialog for user authentication");
            var authorizationRequest = GetAuthorizationRequestUrl();

            // Blocks the calling thread until the dialog flow completes.
            var result = authorizationFlowService.StartAuthorizationFlowAsync(authorizationRequest).ConfigureAwait(false).GetAwaiter().GetResult();

            // Only a successful result carrying both code and state is copied to the user;
            // otherwise the result is returned as it is.
            if (result.IsSuccess && !string.IsNullOrEmpty(result.Code) && !string.IsNullOrEmpty(result.State))
            {
                user.Code = result.Code;

                // Match State to CodeVerifier using the stateCodeVerifier bag
                user.CodeVerifier = stateCodeVerifier.FirstOrDefault(x => x.Item1.Equals(result.State))?.Item2;

                Log.LogInformation(user.CodeVerifier != null ? "OAuth code and code verifier successfully obtained" : "Unable to find matching OAuth state for code {Code}, OAuth is going to fail!", result.Code);
            }
            else
            {
                Log.LogInformation("OAuth dialog failed: Canceled={IsCanceled}, Error={ErrorMessage}", result.IsCanceled, result.ErrorMessage);
            }

            return result;
        }

        private OAuthResult GenerateCodeUsingHttpListener(User user)
        {
            try
            {
                // The URL is built first, which records the state pair and fetches client data,
                // before any listener exists.
                var authorizationRequest = GetAuthorizationRequestUrl();

                // The listener must already be listening before the browser opens so that the
                // redirect cannot arrive unheard.
                if (StartHttpListener())
                {
                    LaunchBrowser(authorizationRequest);
                    // Blocks until the browser sends its first request to the listener.
                    SetUserTokens(user);

                    if (!string.IsNullOrEmpty(user.Code) && !string.IsNullOrEmpty(user.CodeVerifier))
                    {
                        return new OAuthResult { IsSuccess = true, Code = user.Code };
                    }

                    return new OAuthResult { IsSuccess = false, ErrorMessage = "Failed to retrieve code from HttpListener callback." };
                }

                return new OAuthResult { IsSuccess = false, ErrorMessage = "Failed to start HttpListener" };
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "=======Exception occurred while generating code for login (HttpListener)=========");
                // Rethrown so GenerateCode reports it; every other error becomes a failed result
                // here.
                if (ex is HttpListenerDisposedException)
                {
                    throw;
                }

                return new OAuthResult { IsSuccess = false, ErrorMessage = ex.Message };
            }
            finally
            {
                // Runs after every attempt, so each sign-in starts a new listener.
                StopHttpListener();
            }
        }

        private static string GetRandomDataBase64url(uint length)
        {
            return StringUtilities.ConvertToBase64UrlEncodeNoPadding(PasswordHasher.GenerateSalt(length));
        }

        private static byte[] EncodeWithSHA256(string inputStirng)
        {
            // The verifier is hashed as ASCII bytes; the server hashes the same verifier text and
            // compares the result with the challenge.
            var bytes = Encoding.ASCII.GetBytes(inputStirng);

            using var sha256 = System.Security.Cryptography.SHA256.Create();
            var hash = sha256.ComputeHash(bytes);
            return hash;
        }

        private void SetUserTokens(User user)
        {
            HttpListener listener;
            lock (httpListenerReaderLockObject)
            {
                // Reached when the listener was never created or has already been stopped.
                if (httpListener == null)
                {
                    throw new HttpListenerDisposedException();
                }

                listener = httpListener;
            }

            {
                // Handles only the first request to reach the listener and blocks until it
                // arrives.
                var context = listener.GetContext();
                var generateCodeSucceeded = true;

                // An error parameter and a missing code or state are checked separately, and
                // either one leaves the user unchanged.
                if (context.Request.QueryString.Get("error") != null)
                {
                    generateCodeSucceeded = false;
                    Log.LogInformation("Error received from query string during code generation for login");
                }

                if (context.Request.QueryString.Get("code") == null ||
                    context.Request.QueryString.Get("state") == null)
                {
                    generateCodeSucceeded = false;
                    Log.LogInformation("Missing code or state in query string for code generation");
                }

                if (generateCodeSucceeded)
                {
                    // Get the data from the querystring
                    var code = context.Request.QueryString.Get("code");
                    var returnedState = context.Request.QueryString.Get("state");

                    // Save to the user object
                    user.Code = code;

                    // Scans all recorded pairs, so if a state appears twice the last match sets
                    // the verifier.
                    foreach (var stateCodeVerifierPair in stateCodeVerifier)
                    {
                        if (stateCodeVerifierPair.Item1.Equals(returnedState))
                        {
                            user.CodeVerifier = stateCodeVerifierPair.Item2;
                        }
                    }

                    // Return the silent authentications content to the browser
                    HttpListenerResponse response = context.Response;
                    // The confirmation page is written only on success; on failure nothing is
                    // written to the response here.
                    byte[] buffer = Encoding.UTF8.GetBytes(responseString);
                    response.ContentLength64 = buffer.Length;
                    var responseOutput = response.OutputStream;
                    // The write runs asynchronously, the continuation closes the stream, and Wait
                    // blocks until the stream is closed.
                    responseOutput.WriteAsync(buffer, 0, buffer.Length)
                        .ContinueWith(
                            task =>
                            {
                                responseOutput.Close();
                            })
                        .Wait();
                }
            }
        }

        // With UseShellExecute the URL opens in the default handler; virtual so subclasses can
        // replace how the URL is opened.
        protected virtual void LaunchBrowser(string authorizationRequest)
        {
            // Open the authorization dialog
            using (Process.Start(new ProcessStartInfo { FileName = authorizationRequest, UseShellExecute = true }))
            {
            }
        }

        protected virtual bool StartHttpListener()
        {
            // Double-checked creation: the prefix is the redirect URI's scheme and host:port
            // followed by a single slash, so a redirect with any path on that port reaches the
            // listener.
            if (httpListener == null)
            {
                lock (httpListenerReaderLockObject)
                {
                    if (httpListener == null)
                    {
                        try
                        {
                            httpListener = new HttpListener();
                            var client = Task.Run(() => restClient.GetAsync<ClientRequestDto>(RequestClientURI, CreateRequestHeaders(), CancellationToken.None)).Result;
                            var redirectUri = new Uri(client.RedirectUri);
                            var httpListenerPrefix = $"{redirectUri.Scheme}://{redirectUri.Authority}/";
                            httpListener.Prefixes.Add(httpListenerPrefix);
                            httpListener.Start();
                        }
                        catch (Exception ex)
                        {
                            // If setup fails after the listener object was created, it stays
                            // assigned but not listening, so the method returns false and the
                            // caller's finally stops it.
                            Log.LogError(ex, "Exception occurred while attempting to start http listener");
                        }
                    }
                }
            }

            return httpListener.IsListening;
        }

        protected virtual void StopHttpListener()
        {
            if (httpListener != null)
            {
                lock (httpListenerReaderLockObject)
                {
                    if (httpListener != null)
                    {
                        try
                        {
                            // Prefixes are cleared before stopping and closing; the finally sets
                            // the field to null even when close throws, so a later
                            // StartHttpListener creates a new listener.
                            httpListener.Prefixes.Clear();
                            httpListener.Stop();
                            httpListener.Close();
                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex, "Exception occurred while attempting to stop http listener");
                        }
                        finally
                        {
                            httpListener = null;
                        }
                    }
                }
            }
        }

        #endregion Private Methods

        // Logger for this type, used by both static and instance members.
        private static ILogger<myBelridorServiceManager> Log
        {
            get { return BelridorLogging<myBelridorServiceManager>.Log; }
        }
    }
}

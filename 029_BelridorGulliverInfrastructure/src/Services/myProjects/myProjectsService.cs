/*
 * Sends bill-of-materials data to a remote projects service over HTTP and turns its JSON replies
 * into quote objects. Callers go through myProjectsService, which hands every call to the single
 * shared myProjectsServiceManager. That manager builds a header carrying the user's security
 * token, serializes any body to JSON, sends the request through one HttpClient whose base address
 * comes from myProjectsServiceUriProvider, and deserializes the reply. Each public manager method
 * blocks on this async pipeline, so callers get a plain result. Failures are always logged: quote
 * generation rethrows, status checks return an empty response and usage posting carries on
 * silently.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    /// <summary>
    /// Feature set of a configured product, each feature held as a FeatureDetailsDto; any feature
    /// left unset stays null and is serialized as such.
    /// </summary>
    public class FeaturesDto
    {
        public FeatureDetailsDto LightGaps { get; set; }

        public FeatureDetailsDto Width { get; set; }

        public FeatureDetailsDto Height { get; set; }

        public FeatureDetailsDto Currency { get; set; }

        public FeatureDetailsDto Country { get; set; }

        public FeatureDetailsDto Control { get; set; }

        public FeatureDetailsDto Drive { get; set; }

        public FeatureDetailsDto Fabric { get; set; }

        public FeatureDetailsDto FabricFace { get; set; }

        public FeatureDetailsDto Voltage { get; set; }

        public FeatureDetailsDto DriveSide { get; set; }

        public FeatureDetailsDto Bracket { get; set; }

        public FeatureDetailsDto MountingType { get; set; }

        public FeatureDetailsDto TopTreatment { get; set; }

        public FeatureDetailsDto HasCustomSeams { get; set; }

        public FeatureDetailsDto SillAngle { get; set; }

        public FeatureDetailsDto HasSideChannel { get; set; }

        public FeatureDetailsDto WidthType { get; set; }

        public FeatureDetailsDto FabricDrop { get; set; }
    }

    public class LineItemDto
    {
        /// <summary>
        /// Sets identity, quantity and area only; Configuration and MyProjectMetaData stay null
        /// until assigned separately.
        /// </summary>
        public LineItemDto(int number, string name, int quantity, string modelNumber, AreaDto area)
        {
            Number = number;
            Name = name;
            ModelNumber = modelNumber;
            Quantity = quantity;
            Area = area;
        }

        /// <summary>
        /// The public parameterless constructor lets Newtonsoft.Json create the object and then
        /// fill its properties when deserializing.
        /// </summary>
        public LineItemDto()
        {
        }

        public int Number { get; set; }

        public string Name { get; set; }

        public int Quantity { get; set; }

        public string ModelNumber { get; set; }

        public ConfigurationDto Configuration { get; set; }

        public AreaDto Area { get; set; }

        /// <summary>
        /// Serialized under the JSON name "Tags" instead of the property name, with
        /// ListItemToStringListJsonConverter doing the conversion in both directions.
        /// </summary>
        [JsonProperty("Tags")]
        [JsonConverter(typeof(ListItemToStringListJsonConverter<MyProjectMetaData>))]
        public List<MyProjectMetaData> MyProjectMetaData { get; set; }
    }

    public class LinkDto
    {
        public string Action { get; set; }

        public string Method { get; set; }

        public string Href { get; set; }

        public string WebURL { get; set; }
    }

    public class LocationDto
    {
        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string AddressLine3 { get; set; }

        public string AddressLine4 { get; set; }

        public string City { get; set; }

        public string StateCode { get; set; }

        public string ZIP { get; set; }

        public string CountryCode { get; set; }
    }

    public class MyProjectMetaData
    {
        public MyProjectMetaData(
          Guid groupId, bool isDependentProduct, string faceplateSystem)
        {
            GroupId = groupId;
            // The database version string is read when the object is built, so metadata created
            // before that string changes keeps the value it was built with.
            Version = DatabaseVersionManager.CurrentVersionDBString;
            IsDependentProduct = isDependentProduct;
            FaceplateSystem = faceplateSystem;
        }

        public Guid GroupId { get; set; }

        public string Version { get; set; }

        public bool IsDependentProduct { get; set; }

        public string FaceplateSystem { get; set; }
    }

    internal class myProjectsErrorResponseDto
    {
        public string ErrorMessage { get; set; }

        public uint ExceptionErrorCode { get; set; }
    }

    public class ProjectDetailsDto
    {
        public string ProjectDisplayId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public LocationDto Location { get; set; }

        public string ProjectStatus { get; set; }

        public string ShipToNumber { get; set; }

        public string BelridorSellingCompany { get; set; }

        public string AssignedToUserMyBelridorId { get; set; }

        public string ProjectType { get; set; }
    }

    /// <summary>
    /// Reply to both quote submission and status check; an instance with null Data and null Stages
    /// is what CheckQuoteStatus returns after any failure.
    /// </summary>
    public class QuoteSubmissionResponseDto
    {
        public DataDto Data { get; set; }

        public List<StageDto> Stages { get; set; }
    }

    public class StageDto
    {
        public string Stage { get; set; }

        public string Id { get; set; }

        public LinkDto Link { get; set; }
    }

    /// <summary>
    /// Stateless facade for ImyProjectsServiceManager that forwards each call to whatever manager
    /// Instance holds at the time of the call.
    /// </summary>
    public class myProjectsService : ImyProjectsServiceManager
    {
        public QuoteSubmissionResponseDto GenerateQuote(BOMDto BomDto) => myProjectsServiceManager.Instance.GenerateQuote(BomDto);

        public QuoteSubmissionResponseDto CheckQuoteStatus(string submissionId) => myProjectsServiceManager.Instance.CheckQuoteStatus(submissionId);

        public void LogBomData(string bomData) => myProjectsServiceManager.Instance.LogBomData(bomData);
    }

    /// <summary>
    /// Owns the HttpClient and the request pipeline: the public methods build headers and call
    /// PostAsync or GetAsync, and both of those end in ProcessRequest, which sends, checks the
    /// status and deserializes.
    /// </summary>
    [BelridorLogging]
    public class myProjectsServiceManager
    {
        /// <summary>
        /// Resolved once, when the type's static fields are initialized; if the configured URL is
        /// missing or malformed, the first use of this type fails with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly string myProjectsServiceReleaseBaseURL = myProjectsServiceUriProvider.myProjectsServiceUrl.AbsoluteUri;
        private static volatile myProjectsServiceManager instance = null;
        private static readonly object syncLock = new object();
        /// <summary>
        /// Seconds; applied as the HttpClient timeout, so it bounds every request this manager
        /// sends.
        /// </summary>
        private static readonly int SendTimeout = 40;
        private static readonly string generateQuoteURI = "quote-submission";
        /// <summary>
        /// Format template: submission id "123" gives the relative path "quote-submission/123",
        /// which is resolved against the client's base address.
        /// </summary>
        private static readonly string getQuoteStatusURI = "quote-submission/{0}";
        private const string RequestMediaType = "application/json";
        /// <summary>
        /// One client per manager instance, reused for every request so connections are pooled
        /// across calls.
        /// </summary>
        private HttpClient restClient;
        private static readonly string ResiConnectedAnalyticURI = "ResiConnectedAnalytic";

        public myProjectsServiceManager(Uri baseAddress)
        {
            this.restClient = new HttpClient();
            this.restClient.BaseAddress = baseAddress;
            this.restClient.Timeout = TimeSpan.FromSeconds((double)myProjectsServiceManager.SendTimeout);
        }

        /// <summary>
        /// Created lazily with double-checked locking: the unlocked null test skips the lock once
        /// an instance exists, and volatile on the field keeps other threads from seeing a
        /// half-built object. The setter swaps the shared manager under the same lock, and every
        /// later call through myProjectsService then uses the new one.
        /// </summary>
        public static myProjectsServiceManager Instance
        {
            get
            {
                if (myProjectsServiceManager.instance == null)
                {
                    lock (myProjectsServiceManager.syncLock)
                    {
                        if (myProjectsServiceManager.instance == null)
                            myProjectsServiceManager.instance = new myProjectsServiceManager(new Uri(myProjectsServiceManager.myProjectsServiceReleaseBaseURL));
                    }
                }
                return myProjectsServiceManager.instance;
            }
            set
            {
                lock (myProjectsServiceManager.syncLock)
                    myProjectsServiceManager.instance = value;
            }
        }

        public QuoteSubmissionResponseDto CheckQuoteStatus(string submissionId)
        {
            try
            {
                IDictionary<string, string> requestHeaders = myProjectsServiceManager.CreateRequestHeaders();
                string uri = string.Format(myProjectsServiceManager.getQuoteStatusURI, (object)submissionId);
                // Task.Run starts the async call on the thread pool before blocking on Result, so
                // its continuations never need the caller's synchronization context; any failure
                // therefore arrives here wrapped in an AggregateException.
                return Task.Run<QuoteSubmissionResponseDto>((Func<Task<QuoteSubmissionResponseDto>>)(() => this.GetAsync<QuoteSubmissionResponseDto>(uri, requestHeaders))).Result;
            }
            catch (Exception ex)
            {
                // Every failure, including a non-success HTTP status or a timeout, is logged and
                // becomes an empty response, so callers must handle null Data and Stages.
                myProjectsServiceManager.Log.LogError(ex);
                return new QuoteSubmissionResponseDto();
            }
        }

        public QuoteSubmissionResponseDto GenerateQuote(BOMDto bomDto)
        {
            try
            {
                IDictionary<string, string> requestHeaders = myProjectsServiceManager.CreateRequestHeaders();
                return Task.Run<QuoteSubmissionResponseDto>((Func<Task<QuoteSubmissionResponseDto>>)(() => this.PostAsync<BOMDto, QuoteSubmissionResponseDto>(myProjectsServiceManager.generateQuoteURI, bomDto, requestHeaders))).Result;
            }
            catch (Exception ex)
            {
                myProjectsServiceManager.Log.LogError(ex);
                // Unlike the status check, a failed submission reaches the caller, as the
                // AggregateException thrown by Result around the original error.
                throw;
            }
        }

        public void LogBomData(string bomData)
        {
            try
            {
                IDictionary<string, string> requestHeaders = myProjectsServiceManager.CreateRequestHeaders();
                // The string body goes through JsonConvert like any object, so bomData is sent as
                // a quoted JSON string literal: abc becomes "abc", with any inner quotes escaped.
                string result = Task.Run<string>((Func<Task<string>>)(() => this.PostAsync<string, string>(ResiConnectedAnalyticURI, bomData, requestHeaders))).Result;
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller receives no signal that the data was not
                // posted.
                myProjectsServiceManager.Log.LogError(ex);
            }
        }

        private static IDictionary<string, string> CreateRequestHeaders()
        {
            // Headers are built fresh for every request, so a security token that UserManager has
            // replaced since the last call is picked up.
            string securityToken = UserManager.Instance.SecurityToken;
            Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
            requestHeaders.Add("x-security-token", securityToken);
            return (IDictionary<string, string>)requestHeaders;
        }

        /// <summary>
        /// Serializes requestContent into the body, copies every header onto the request and hands
        /// off to ProcessRequest; the request message is disposed only after the response has been
        /// fully processed.
        /// </summary>
        public async Task<TResponse> PostAsync<TRequest, TResponse>(
          string uri,
          TRequest requestContent,
          IDictionary<string, string> requestHeaders)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri))
            {
                HttpRequestMessage httpRequestMessage = request;
                StringContent stringContent = await myProjectsServiceManager.CreateStringContent<TRequest>(requestContent);
                httpRequestMessage.Content = (HttpContent)stringContent;
                foreach (KeyValuePair<string, string> requestHeader in (IEnumerable<KeyValuePair<string, string>>)requestHeaders)
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                return await this.ProcessRequest<TResponse>(request);
            }
        }

        /// <summary>
        /// Follows the same path as PostAsync, but without a body.
        /// </summary>
        public async Task<TResponse> GetAsync<TResponse>(
          string requestUri,
          IDictionary<string, string> requestHeaders)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, requestUri))
            {
                foreach (KeyValuePair<string, string> requestHeader in (IEnumerable<KeyValuePair<string, string>>)requestHeaders)
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                return await this.ProcessRequest<TResponse>(request);
            }
        }

        /// <summary>
        /// Either deserializes a success reply into TResponse or throws an Exception whose message
        /// is the raw response body.
        /// </summary>
        private async Task<TResponse> ProcessRequest<TResponse>(
          HttpRequestMessage request)
        {
            try
            {
                // A request that runs past SendTimeout surfaces as a TaskCanceledException, which
                // the catch below logs and rethrows like any other failure.
                using (HttpResponseMessage response = await this.restClient.SendAsync(request, CancellationToken.None))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // A non-success status is logged here at information level with the URI,
                        // status and reason, and the catch below then logs the thrown exception
                        // again as an error.
                        myProjectsServiceManager.Log.LogInformation("Http Request {Uri} failed.\nStatus code: {StatusCode}, ReasonPhrase: {Reason}", (object)request.RequestUri, (object)response.StatusCode, (object)response.ReasonPhrase);
                        throw new Exception(await response.Content.ReadAsStringAsync());
                    }
                    return await myProjectsServiceManager.DeserializeResponseContent<TResponse>(response);
                }
            }
            catch (Exception ex)
            {
                myProjectsServiceManager.Log.LogError(ex);
                throw;
            }
        }

        private static async Task<StringContent> CreateStringContent<TRequest>(
          TRequest requestContent)
        {
            // Serialization runs on a thread-pool task; the resulting text is UTF-8 encoded and
            // labelled application/json.
            return new StringContent(await Task.Factory.StartNew<string>((Func<string>)(() => JsonConvert.SerializeObject((object)requestContent))), Encoding.UTF8, RequestMediaType);
        }

        private static async Task<TResponse> DeserializeResponseContent<TResponse>(
          HttpResponseMessage response)
        {
            // The whole body is read into a string first, and only then deserialized on a
            // thread-pool task.
            string jsonString = await response.Content.ReadAsStringAsync();
            string jsonContent = jsonString;
            return await Task.Factory.StartNew<TResponse>((Func<TResponse>)(() => JsonConvert.DeserializeObject<TResponse>(jsonContent)));
        }


        private static ILogger<myProjectsServiceManager> Log => BelridorLogging<myProjectsServiceManager>.Log;
    }

    /// <summary>
    /// Reads the projects service address from configuration each time myProjectsServiceUrl is
    /// accessed, and logs the URL before parsing it.
    /// </summary>
    [BelridorLogging]
    public class myProjectsServiceUriProvider
    {
        internal const string myProjectsServiceBaseUriKey = "myProjectsServiceHostAddress";

        internal static Uri myProjectsServiceUrl
        {
            get
            {
                string connectionString = BelridorServiceConnectionUrlProvider.GetConnectionString("myProjectsServiceHostAddress");
                myProjectsServiceUriProvider.Log.LogInformation("myProjects service URL being used: {ServiceUrl}", (object)connectionString);
                // Throws if the configured string is null or is not an absolute URI.
                return new Uri(connectionString);
            }
        }

        private static ILogger<myProjectsServiceUriProvider> Log => BelridorLogging<myProjectsServiceUriProvider>.Log;
    }
}

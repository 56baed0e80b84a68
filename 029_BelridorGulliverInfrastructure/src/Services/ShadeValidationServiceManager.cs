/*
 * Runs shade configuration checks against a remote REST validation service through one shared
 * instance that holds the queue, the running tasks, the service status and the caches. Validate
 * replaces any pending or running check for the same shade id, queues the input and runs up to
 * five checks at once. Each finished check hands its result to the caller's callback on the
 * synchronization context captured when it started, then pulls the next queued shade. Every
 * request goes through RefreshTokenHelperAsync, which retries once after a token refresh on 401,
 * and ValidateInternal retries other failures before marking the service down and starting a
 * background poller that waits for it to come back. Default product models are fetched on demand
 * and cached for fifteen minutes. The fabric list taken from them feeds model number lookups and
 * the popular fabric collection, which falls back to a fixed pair of fabrics when nothing was
 * loaded.
 */
using Belridor.Common.DTO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Services
{
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.StandaloneQS, ProductType.Quantum })]
    [BelridorLogging]
    public class ShadeValidationServiceManager : IShadeValidationServiceManager, IMonitorService, System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Variables

        // Null when shade validation is unsupported or no service URL is configured, because the
        // constructor only builds it when a URL is found; every request method goes through this
        // client.
        private readonly IRestClientProvider restClient;

        private const string ShadeValidationServiceBaseURLKey = "ShadeValidationServiceHostAddress";
        // Upper bound on entries in runningValidations; StartQueuedValidations stops pulling from
        // the queue once it is reached, and each finished check frees one slot.
        private const int MaxParallelValidations = 5;
        private const string ValidateURI = "zoomer/zoom";
        private const string GetDefaultProductModelURI = "zoomer/defaultProductModel/{0}";
        private const string PingMeURI = "Ping";

        // Checks waiting for a free slot, keyed by shade id, so a shade has at most one pending
        // input and a newer Validate call replaces the older one.
        private ConcurrentDictionary<uint, ShadeInfo> queuedValidations = new ConcurrentDictionary<uint, ShadeInfo>();
        // Checks currently running, keyed by shade id, each with the token source used to cancel
        // it when the same shade is validated again or CleanUp runs.
        private ConcurrentDictionary<uint, TaskInfo> runningValidations = new ConcurrentDictionary<uint, TaskInfo>();
        private ServiceStatus status;

        // Milliseconds the background poller sleeps after each failed availability probe, so
        // 120000 gives one probe every two minutes while the service is down.
        private const int RecheckServiceWaitingTime = 120000;
        // ValidateInternal starts at attempt 1 and gives up when the count reaches this value, so
        // 5 allows four requests per check before the service is marked down.
        private const int AllowedRetryAttempts = 5;

        // Shared lock for building the singleton and for the status change that starts the
        // availability poller.
        private static volatile object syncObject = new object();

        private static IShadeValidationServiceManager instance = null;
        private Dictionary<string, Fabric> fabricModelNumbers;
        // Keyed by product type string; GetDefaultProductModel adds entries with a fifteen minute
        // absolute expiry, and CleanUp disposes the cache.
        private MemoryCache defaultProductModels = new MemoryCache("DefaultProductModels");

        // When true, Validate returns without queuing anything; the suspend and force blocks set
        // it and keep the earlier value for restoring.
        private bool isValidationSuspended;

        private ObservableCollection<Fabric> observablePopularFabrics;

        // Lets a LoadFabricModelNumbers task that starts while another is loading skip its fetch.
        private bool isLoadingFabricModelNumbers;
        #endregion

        #region Constructors

        // The instance starts Enabled only when validation is supported for the configured product
        // and a service URL is found; otherwise it starts Disabled with no REST client. The
        // supported check runs first, so unsupported products never look up a URL.
        private ShadeValidationServiceManager()
        {
            var connectionUrl = this.IsShadeValidationSupported ? GetServiceUrl() : null;
            var isInitialized = !string.IsNullOrEmpty(connectionUrl);
            var baseURI = isInitialized ? new Uri(connectionUrl) : null;
            this.status = isInitialized ? ServiceStatus.Enabled : ServiceStatus.Disabled;
            if (isInitialized)
            {
                this.restClient = new HttpClientProvider(baseURI, TimeSpan.FromSeconds(20), true);
            }
        }

        #endregion

        #region Public Methods/Delegates

        // Sets the suspend flag and hands the handle RestoreSuspendValidationsState with the
        // flag's earlier value. A suspend block nested inside a force block can therefore put back
        // false instead of a fixed value.
        public DisposableHandle SuspendValidationsBlock()
        {
            bool previousState = isValidationSuspended;
            this.isValidationSuspended = true;
            return DisposableHandle.Create(RestoreSuspendValidationsState, previousState);
        }

        // Mirror of SuspendValidationsBlock: it clears the flag so Validate runs even inside an
        // outer suspend block, and it keeps the earlier value for restoring.
        public DisposableHandle ForceValidationsBlock()
        {
            bool previousState = isValidationSuspended;
            this.isValidationSuspended = false;
            return DisposableHandle.Create(RestoreSuspendValidationsState, previousState);
        }

        private void RestoreSuspendValidationsState(bool suspendValidationsFlag)
        {
            this.isValidationSuspended = suspendValidationsFlag;
        }

        #endregion

        #region Public Properties

        public bool IsShadeValidationSupported
        {
            get { return GulliverConfiguration.Instance.ProductType.IsStandAloneProduct(); }
        }
        // Created empty on first access and replaced as a whole by LoadFabricModelNumbers; an
        // empty dictionary is what makes Validate start a load.
        public Dictionary<string, Fabric> FabricModelNumbers
        {
            get
            {
                if (this.fabricModelNumbers == null)
                {
                    this.fabricModelNumbers = new Dictionary<string, Fabric>();
                }
                return this.fabricModelNumbers;
            }
        }

        // A double-checked lock builds the instance on first use. The setter and CleanUp replace
        // or clear it without locking, and after CleanUp the next read builds a new manager.
        public static IShadeValidationServiceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeValidationServiceManager();
                        }
                    }
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public ServiceStatus Status
        {
            get
            {
                return this.status;
            }
            // Raises PropertyChanged only on a real change, so repeated failures that keep the
            // same status don't notify listeners again.
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.NotifyPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// This provides the observablecollection of fabrics which are popular
        /// </summary>
        public ObservableCollection<Fabric> ObservablePopularFabrics
        {
            // Filled from the loaded fabric list, or from the fixed fallback pair if nothing is
            // loaded yet; later loads refill this same collection instance.
            get
            {
                if (this.observablePopularFabrics == null)
                {
                    this.InitializePopularFabrics();
                }

                return this.observablePopularFabrics;
            }
        }

        public bool IsValidationSuspended
        {
            get
            {
                return this.isValidationSuspended;
            }
        }

        #endregion

        #region Public Methods

        // Returns silently when validation is unsupported or suspended, so no callback runs in
        // those cases. Otherwise the newest input for a shade wins: a running check for the same
        // id is cancelled and a pending one is dropped before the new input is queued. Must be
        // called on a thread with a synchronization context, such as the WPF UI thread, because
        // StartValidation schedules its continuation with
        // TaskScheduler.FromCurrentSynchronizationContext.
        public void Validate(uint shadeId, ShadeValidationInput shadeParameters, Action<ShadeValidationResultDetail>? validationCallback)
        {
            if (!IsShadeValidationSupported)
            {
                Log.LogInformation("Shade validation is not supported in this product");
                return;
            }

            if (this.isValidationSuspended)
            {
                return;
            }

            // Cancelling does not stop a request that was already sent. The task checks the token
            // after the request returns and then ends as cancelled, so the old callback is
            // skipped.
            if (this.runningValidations.ContainsKey(shadeId) && this.runningValidations.TryRemove(shadeId, out TaskInfo task))
            {
                try
                {
                    task.CancellationTokenSource.Cancel();

                }
                catch (ObjectDisposedException ex)
                {
                    Log.LogError(ex, "Cancellation token was already disposed - No harm in application health");
                }
                catch (AggregateException ex)
                {
                    Log.LogError(ex, "There were multiple exceptions while cancelling the token - No harm in application health");
                }
            }

            ShadeInfo shadeInfo;
            // The pending entry is dropped first because TryAdd does not overwrite an existing
            // key.
            if (this.queuedValidations.ContainsKey(shadeId))
            {
                this.queuedValidations.TryRemove(shadeId, out shadeInfo);
            }
            shadeInfo = new ShadeInfo { ValidationInput = shadeParameters, ValidationCallback = validationCallback };
            this.queuedValidations.TryAdd(shadeId, shadeInfo);

            // With fewer than five checks running, this starts the new one immediately; otherwise
            // it waits until a finished check's continuation pulls it.
            this.StartQueuedValidations();

            // The first validation also triggers the background fabric load, and so does any later
            // one while the list is still empty.
            if (this.FabricModelNumbers.Count == 0)
            {
                this.LoadFabricModelNumbers();
            }
        }

        // Looks up a fabric by model number ignoring case, using ToLower on both sides, so an
        // input of abc-1 matches a key ABC-1. Returns null for a null or empty number or when
        // nothing matches; before a load finishes the dictionary is empty, so every lookup returns
        // null.
        public Fabric ValidateFabricModelNumber(string modelNumber)
        {
            // Do a case-insensitive comparison
            string fabricKey = this.FabricModelNumbers.Keys.FirstOrDefault(key =>
            {
                return string.IsNullOrEmpty(modelNumber) ? false : key.ToLower() == modelNumber.ToLower();
            });
            Fabric fabric = null;
            if (!string.IsNullOrEmpty(fabricKey))
            {
                fabric = this.FabricModelNumbers[fabricKey];
            }
            return fabric;
        }

        /// <summary>
        /// This function gets the fabric model numbers from the default product model
        /// </summary>
        public ShadeValidationResult GetDefaultProductModel(string productType)
        {
            if (!IsShadeValidationSupported)
            {
                //log info message as product is not supported
                Log.LogInformation("Shade validation is not supported in this product");
                return new ShadeValidationResult();
            }

            ShadeValidationResult? shadeValidationResult = null;
            // A result is fetched only on a cache miss, or after the fifteen minute expiry has
            // dropped the entry.
            if (this.defaultProductModels.Contains(productType))
            {
                shadeValidationResult = this.defaultProductModels.Get(productType) as ShadeValidationResult;
            }

            if (shadeValidationResult == null)
            {
                shadeValidationResult = new ShadeValidationResult();
                try
                {
                    //get the required information from service
                    string uri = string.Format(GetDefaultProductModelURI, productType);

                    Log.LogInformation("Fetching default fabric model numbers for product type - {ProductType}", productType);
                    // Blocks the caller until the request finishes. Running the call on the thread
                    // pool keeps its awaits from resuming on the caller's synchronization context,
                    // which is blocked waiting on Result.
                    shadeValidationResult = Task.Run(() =>
                    {
                        return this.RefreshTokenHelperAsync(() =>
                        {
                            return restClient.GetAsync<ShadeValidationResult>(uri, this.CreateRequestHeaders());
                        });
                    }).Result;


                    // An invalid result is still cached below, so for fifteen minutes repeat calls
                    // return it without asking the service again while status shows Disabled.
                    if (!shadeValidationResult.IsResultValid())
                    {
                        Log.LogInformation("Fetching of fabrics aborted as service is not available as it returned invalid result");
                        this.Status = ServiceStatus.Disabled;
                    }

                    this.defaultProductModels.Add(productType, shadeValidationResult, new CacheItemPolicy { AbsoluteExpiration = DateTime.Now.AddMinutes(15) });
                }
                catch (Exception ex)
                {

                    // Nothing is cached on failure, so the next call tries again. The value
                    // returned is the empty result created above, and status becomes NoInternet
                    // only when the internet check fails.
                    this.Status = RemoteServiceUtilities.GetInternetStatus() ? ServiceStatus.Disabled : ServiceStatus.NoInternet;

                    Log.LogError(ex, "Fetching of fabrics aborted");

                    //Log the exception
                    ExceptionProcessor.ProcessException(ex);
                }
            }

            return shadeValidationResult;
        }

        /// <summary>
        /// This function gets the default fabric list
        /// </summary>
        public Dictionary<string, Fabric> GetDefaultFabricList(string productType)
        {
            // Returns an empty dictionary when the product model has no features at all.
            Dictionary<string, Fabric> fabricNumbers = new Dictionary<string, Fabric>();
            ShadeValidationResult? shadeValidationResult = this.GetDefaultProductModel(productType);


            if (shadeValidationResult.Features == null || !shadeValidationResult.Features.Any())
            {           // There is no fabric info at all.
                return fabricNumbers;
            }

            // Needs a feature whose key is FABRIC in any case and whose value is an
            // OptionFeature<Fabric>; First throws when there is none. Copying the options into a
            // new dictionary keeps the caller from sharing the dictionary held by the cached
            // result.
            fabricNumbers = new Dictionary<string, Fabric>((shadeValidationResult.Features.First(feature => feature.Key.ToUpper() == "FABRIC").Value as OptionFeature<Fabric>).Options);
            return fabricNumbers;
        }

        /// <summary>
        /// This function load fabric model numbers
        /// </summary>
        public void LoadFabricModelNumbers()
        {
            // Returns at once and fetches on a new task. The continuation, scheduled on the
            // caller's synchronization context, rebuilds the popular fabrics and raises
            // FabricModelNumbers even when the task skipped the fetch or failed.
            if (this.IsShadeValidationSupported)
            {
                Task task = new Task(() =>
                {
                    {
                        if (!this.isLoadingFabricModelNumbers)
                        {
                            try
                            {
                                this.isLoadingFabricModelNumbers = true;

                                // Roller2 is the product type whose default model supplies the
                                // fabric list. An empty result leaves the dictionary empty, so the
                                // next Validate starts another load; an exception keeps the
                                // previous dictionary.
                                this.fabricModelNumbers = this.GetDefaultFabricList("Roller2");
                            }
                            catch (Exception ex)
                            {
                                //Log the exception
                                ExceptionProcessor.ProcessException(ex);
                            }

                            // Cleared after both success and failure, so a later call can load
                            // again.
                            this.isLoadingFabricModelNumbers = false;
                        }
                    }
                });

                task.ContinueWith((task) =>
                {
                    this.InitializePopularFabrics();
                    this.NotifyPropertyChanged("FabricModelNumbers");
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
                task.Start();
            }
        }
        /// <summary>
        /// This function checks whether valdiate service is available by sending dummy request
        /// </summary>
        public bool IsServiceAvailable()
        {
            // Probes the service with a sample Roller2 request and sets Status from the outcome:
            // Enabled for a valid result, Disabled for an invalid one or an exception, and
            // NoInternet when the internet check fails. Returns true only in the Enabled case; the
            // initial true is overwritten on every path.
            if (!IsShadeValidationSupported)
            {
                Log.LogInformation("Service is not available for this product");
                return false;
            }

            var serviceStatus = true;
            if (RemoteServiceUtilities.GetInternetStatus())
            {
                try
                {
                    ShadeValidationInput dummyInput = new ShadeValidationInput { Product = "Roller2" };
                    dummyInput.Selections = new Dictionary<string, string> { { "Width", "[50,0,0,0,0,0]" }, { "Height", "110" }, { "Currency", "USD" } };

                    ShadeValidationResult shadeValidationResult = Task.Run(() =>
                    {
                        return this.RefreshTokenHelperAsync(() =>
                        {
                            return restClient.PostAsync<ShadeValidationInput, ShadeValidationResult>(ValidateURI, dummyInput, this.CreateRequestHeaders());
                        });
                    }).Result;

                    if (shadeValidationResult.IsResultValid())
                    {
                        this.Status = ServiceStatus.Enabled;
                        serviceStatus = true;
                    }
                    else
                    {
                        Log.LogInformation("Fetching of fabrics aborted as service is not available as it returned invalid result");
                        this.Status = ServiceStatus.Disabled;
                        serviceStatus = false;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Fetching of fabrics aborted as service is not available");
                    this.Status = ServiceStatus.Disabled;
                    serviceStatus = false;
                }
            }
            else
            {
                Log.LogInformation("Fetching of fabrics aborted as internet is not available");
                this.Status = ServiceStatus.NoInternet;
                serviceStatus = false;
            }

            return serviceStatus;
        }

        /// <summary>
        /// This function cleanups thread.
        /// </summary>
        public static void CleanUp()
        {
            // Cancels queued and running checks, disposes the product model cache, then clears the
            // shared instance so the next Instance read creates a new manager. Does nothing when
            // the instance is not this class, for example when another implementation was assigned
            // through the setter.
            ShadeValidationServiceManager shadeValidationServiceManager = instance as ShadeValidationServiceManager;
            if (shadeValidationServiceManager != null)
            {
                shadeValidationServiceManager.RemoveAllThreads();
                shadeValidationServiceManager.defaultProductModels.Dispose();
                instance = null;
            }
        }

        /// <summary>
        /// This method gets called when user clicks on troubleshoot service.
        /// Tests whether the service is online or offline
        /// </summary>
        public BelridorServiceConnectionStatus TroubleShootService()
        {
            // Posts the text Testing to the ping endpoint and reports Available only when the same
            // text comes back; any other reply leaves Unknown. An exception, including one from a
            // failed token refresh, goes to ServiceUtil.TroubleShootServiceURL together with the
            // service URL, and that call decides the status.
            if (!IsShadeValidationSupported)
            {
                Log.LogInformation("Service is not available for this product");
                return BelridorServiceConnectionStatus.Unknown;
            }

            BelridorServiceConnectionStatus serviceStatus = BelridorServiceConnectionStatus.Unknown;
            try
            {
                //Test Ping to Service.
                var result = Task.Run(() =>
                {
                    return this.RefreshTokenHelperAsync(() =>
                    {
                        return restClient.PostAsync<string, string>(PingMeURI, "Testing", this.CreateRequestHeaders());
                    });
                }).Result;
                serviceStatus = result == "Testing" ? BelridorServiceConnectionStatus.Available : serviceStatus;
            }
            catch (Exception ex)
            {
                serviceStatus = ServiceUtil.TroubleShootServiceURL(GetServiceUrl(), ex);
            }

            return serviceStatus;
        }

        #endregion

        #region Private Methods

        // Runs the operation once and, only on a ServiceRequestFailureException with status 401,
        // refreshes the user token and runs it a second time. Because operation is a factory that
        // builds its headers inside, the retry sends the refreshed token. A failed refresh
        // rethrows the original exception with its stack, a failure on the retry propagates
        // unchanged, and every other exception passes straight through.
        private async Task<T> RefreshTokenHelperAsync<T>(Func<Task<T>> operation)
        {
            try
            {
                return await operation();
            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                Log.LogInformation("Shade validation Service | Refreshing user Token");
                var refreshTokenStatus = myBelridorServiceManager.Instance.RefreshToken(false);
                if (refreshTokenStatus == AuthenticationResult.AuthenticationSuccess)
                {
                    // Retry the operation after refreshing the token
                    return await operation();
                }
                Log.LogInformation("Shade validation Service | Refresh Token Failed");
                throw;
            }
        }

        // Builds fresh headers for each request from the current security and refresh tokens plus
        // a new random RequestId, so a retried call gets its own id.
        private IDictionary<string, string> CreateRequestHeaders()
        {
            var correlationId = Guid.NewGuid().ToString();

            var requestHeaders = new Dictionary<string, string>
            {
                {"X-Security-Token", UserManager.Instance.SecurityToken},
                {"X-Refresh-Token", UserManager.Instance.RefreshToken},
                {"RequestId", correlationId}
            };

            return requestHeaders;
        }

        // Starts a background loop that calls IsServiceAvailable until Status is Enabled, sleeping
        // two minutes after each failed probe; a successful probe sets Enabled, which ends the
        // loop.
        private void CheckForServiceAvailability()
        {
            Task task = new Task(() =>
            {
                while (this.Status != ServiceStatus.Enabled)
                {
                    if (!this.IsServiceAvailable())
                    {
                        Thread.Sleep(RecheckServiceWaitingTime);
                    }
                }
            });
            task.Start();
        }

        // Moves entries from the queue to running until the queue is empty or five are running.
        // The entry taken is the first one the ConcurrentDictionary enumerates, which is not
        // necessarily the one queued first. For example, with four running and three queued, one
        // starts and two wait for later continuations.
        private void StartQueuedValidations()
        {
            while ((this.queuedValidations.Count > 0) && (this.runningValidations.Count < MaxParallelValidations))
            {
                var shadeId = this.queuedValidations.First().Key;
                ShadeInfo shadeInfo;
                this.queuedValidations.TryRemove(shadeId, out shadeInfo);
                this.StartValidation(shadeId, shadeInfo);
            }
        }

        /// <summary>
        /// This function initializes popular fabrics
        /// </summary>
        private void InitializePopularFabrics()
        {
            // Takes the fabrics flagged popular from the loaded list, or the fixed fallback list
            // when nothing is loaded. If a list is loaded but no fabric in it is flagged popular,
            // the collection ends up empty.
            List<Fabric>? fabrics = null;
            if (this.FabricModelNumbers.Any())
            {
                fabrics = this.FabricModelNumbers.Values.Where(fabric => fabric.PopularFabrics).ToList();
            }
            else
            {
                Log.LogInformation("Popular fabrics are not from service, they are hardcoded ones");
                fabrics = this.GetCustomFabricModelNumbersList();
            }

            this.NotifyPropertyChanged("PopularFabricCollection");

            // Refilling the existing instance keeps references already handed out by
            // ObservablePopularFabrics current, with a change event for each clear and add.
            if (this.observablePopularFabrics == null)
            {
                //create new
                this.observablePopularFabrics = new ObservableCollection<Fabric>(fabrics);
            }
            else
            {
                this.observablePopularFabrics.Clear();
                fabrics.ForEach(fabric => { this.observablePopularFabrics.Add(fabric); });
            }
        }

        /// <summary>
        /// This function prepare custom fabric numbers
        /// </summary>
        private List<Fabric> GetCustomFabricModelNumbersList()
        {
            // Fallback list of two fixed fabrics, all flagged popular, used only when no fabric
            // list has been loaded.
            Fabric customFabric1 = new Fabric();
            customFabric1.Id = "BA030030-0";
            customFabric1.OpennessFactor = "0%";
            customFabric1.FabricColor = "Charcoal";
            customFabric1.BelridorFamilyName = "Avila Solid";
            customFabric1.PopularFabrics = true;

            Fabric customFabric2 = new Fabric();
            customFabric2.Id = "S3001ET-A";
            customFabric2.OpennessFactor = "1.7%";
            customFabric2.FabricColor = "Charcoal/Grey";
            customFabric2.BelridorFamilyName = "E Screen";
            customFabric2.PopularFabrics = true;

            return new List<Fabric>() { customFabric1, customFabric2 };
        }

        /// <summary>
        /// This function start validation.
        /// </summary>
        private void StartValidation(uint shadeId, ShadeInfo shadeInfo)
        {
            // Creates the task unstarted and registers it in runningValidations before starting
            // it, so the entry exists before the task can finish. Passing the token to the task
            // lets a cancel that comes before start skip the work, and the check after the request
            // turns a later cancel into a cancelled task.
            var cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;
            var task = new Task<ShadeValidationResultDetail>(() =>
            {
                var result = this.ValidateInternal(shadeInfo.ValidationInput);
                if (cancellationToken.IsCancellationRequested)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
                return result;
            }, cancellationToken);

            // Runs on the synchronization context that was current when StartValidation was
            // called, so callbacks and the queue refill happen on that thread. It disposes the
            // token source, skips the callback for a cancelled check, frees the slot and starts
            // the next queued shade, then raises ShadeValidationQueueEmpty once nothing is queued
            // or running.
            task.ContinueWith((task) =>
            {
                cancellationTokenSource.Dispose();
                if (!task.IsCanceled)
                {
                    if (shadeInfo.ValidationCallback != null)
                    {
                        shadeInfo.ValidationCallback(task.Result);
                    }
                }

                TaskInfo taskInfoTemp;
                if (this.runningValidations.TryGetValue(shadeId, out taskInfoTemp) && taskInfoTemp.Task == task)
                {
                    this.runningValidations.TryRemove(shadeId, out taskInfoTemp);
                }
                this.StartQueuedValidations();

                if (!this.queuedValidations.Any() && !this.runningValidations.Any())
                {
                    this.NotifyPropertyChanged("ShadeValidationQueueEmpty");
                }
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());

            this.runningValidations.TryAdd(shadeId, new TaskInfo { Task = task, CancellationTokenSource = cancellationTokenSource });
            task.Start(TaskScheduler.Default);
        }

        /// <summary>
        /// This function actually do the validation.
        /// </summary>
        private ShadeValidationResultDetail ValidateInternal(ShadeValidationInput input, int retryCount = 1)
        {
            // At the attempt limit the check returns an empty result. If the service was still
            // marked Enabled, status is switched to Disabled or NoInternet under the shared lock
            // and the background poller is started. Failures that arrive while status is already
            // not Enabled return the empty result without starting another poller.
            if (retryCount == AllowedRetryAttempts)
            {
                if (this.Status == ServiceStatus.Enabled)
                {
                    lock (syncObject)
                    {
                        this.Status = RemoteServiceUtilities.GetInternetStatus() ? ServiceStatus.Disabled : ServiceStatus.NoInternet;

                        this.CheckForServiceAvailability();
                    }
                }

                return new ShadeValidationResultDetail(new ShadeValidationResult());
            }

            try
            {
                var result = Task.Run(() =>
                {
                    return this.RefreshTokenHelperAsync(() =>
                    {
                        return restClient.PostAsync<ShadeValidationInput, ShadeValidationResult>(ValidateURI, input, this.CreateRequestHeaders());
                    });
                }).Result;

                // A valid reply marks the service Enabled again; an invalid one marks it Disabled
                // and returns an empty result without retrying.
                if (result.IsResultValid())
                {
                    this.Status = ServiceStatus.Enabled;
                    return new ShadeValidationResultDetail(result);
                }
                else
                {
                    Log.LogInformation("Fetching of fabrics aborted as service is not available as it returned invalid result");
                    this.Status = ServiceStatus.Disabled;
                    return new ShadeValidationResultDetail(new ShadeValidationResult());
                }
            }
            catch (Exception ex)
            {
                // Every exception, including a 401 whose token refresh failed, waits one second
                // and retries with the next attempt number. Attempts 1 to 4 send requests and
                // attempt 5 gives up, so a failing check spends at least four seconds waiting plus
                // the time of each request.
                Log.LogError(ex);
                Thread.Sleep(1000);
                return ValidateInternal(input, ++retryCount);
            }
        }

        /// <summary>
        /// This function gets base URL.
        /// </summary>
        private static string GetServiceUrl()
        {
            // Reads the base address from connection settings under
            // ShadeValidationServiceHostAddress; a null or empty value makes the constructor start
            // Disabled.
            var connectionString = BelridorServiceConnectionUrlProvider.GetConnectionString(ShadeValidationServiceBaseURLKey);
            Log.LogInformation("ShadeValidation service URL being used: {ServiceUrl}", connectionString);
            return connectionString;
        }

        /// <summary>
        /// This function removes all thread.
        /// </summary>
        private void RemoveAllThreads()
        {
            // Empties the queue and cancels each running check without waiting for it. Their
            // continuations still run later and, with the queue cleared, start nothing new unless
            // more checks have been queued since.
            this.queuedValidations.Clear();
            foreach (KeyValuePair<uint, TaskInfo> taskInfo in runningValidations)
            {
                TaskInfo task;
                if (runningValidations.TryRemove(taskInfo.Key, out task))
                {
                    try
                    {
                        task.CancellationTokenSource.Cancel();
                    }
                    catch (ObjectDisposedException ex)
                    {
                        Log.LogError(ex, "Cancellation token was already disposed - No harm in application health");
                    }
                    catch (AggregateException ex)
                    {
                        Log.LogError(ex, "There were multiple exceptions while cancelling the token - No harm in application health");
                    }
                }
            }
        }

        // Also raised for names that are not properties of this class, ShadeValidationQueueEmpty
        // and PopularFabricCollection, as signals to listeners.
        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Events
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Private Nested Structs

        // Static logger shared by all members, including the static GetServiceUrl that the
        // constructor calls.
        private static ILogger<ShadeValidationServiceManager> Log => BelridorLogging<ShadeValidationServiceManager>.Log;

        // Copies of this struct share the same CancellationTokenSource reference, so cancelling
        // through a copy taken out of the dictionary reaches the running task.
        struct TaskInfo
        {
            public Task Task { get; set; }
            public CancellationTokenSource CancellationTokenSource { get; set; }
        }

        // Pairs the input with its optional callback; a null callback means the result is computed
        // and then discarded.
        struct ShadeInfo
        {
            public ShadeValidationInput ValidationInput { get; set; }
            public Action<ShadeValidationResultDetail>? ValidationCallback { get; set; }
        }
        #endregion
    }
}

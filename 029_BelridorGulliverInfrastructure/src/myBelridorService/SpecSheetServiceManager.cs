/*
 * Talks to the spec submittal web service through one lazily created singleton whose REST client
 * points at the address read from configuration. GetSpecSheets posts a request to the download
 * endpoint and remembers up to ten successful responses, keyed by the request's value equality, so
 * an identical request is answered without another call. GetInvalidModelNumbers posts model
 * numbers to the validation endpoint, keeps only the reported entries that match an input exactly,
 * and checks doubtful inputs again one at a time. TroubleShootService probes availability through
 * that validation call. Every service call blocks until the response arrives, and failures come
 * back as results with HasError set.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.Linq;
   using System.Threading.Tasks;
   using CoreInfrastructure.Logging;
   using ExceptionFramework;
   using Microsoft.Extensions.Logging;
   using Gulliver.Infrastructure.I18N;
   using Gulliver.Infrastructure.Services;
   using Gulliver.Infrastructure.Configuration;
   using Gulliver.Infrastructure.Utilities;

   /// <summary>
   /// Spec sheets are managed by a service. This class repesents the service manager
   /// It is responsible for
   /// 1) Getting the spec sheets
   /// 2) Also ensure that the new spec sheet service doesn't get hit multiple times 
   /// for the same datato get the same results
   /// </summary>
   [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS, ProductType.Quantum })]
   [BelridorLoggingAttribute]
   public class SpecSheetServiceManager : ISpecSheetServiceManager, IMonitorService
   {
      /// <summary>
      /// a readonly string for storing downloading spec sheet document
      /// </summary>
      private static readonly string downloadSpecSubmittalDocument = "download";

      /// <summary>
      /// Constant string for storing service
      /// </summary>
      private static readonly string findInvalidModelNumbers = "findInvalidModels";

      /// <summary>
      /// The byte format that will deliver the spec sheets
      /// PDF is one of the byte format
      /// </summary>
      public const string DefaultFileExtension = ".pdf";

      /// <summary>
      /// Get File extension filer string
      /// </summary>
      public static readonly string FileExtensionFilterString = VisualIdManager.GetManager().GetString(I18NStringKey.PDFFile_116001) + " (*.pdf)|*.pdf";

      /// <summary>
      /// Holds the spec sheet service manager instance
      /// </summary>
      private static ISpecSheetServiceManager instance;

      /// <summary>
      /// Maximum 10 Requests will be stored
      /// </summary>
      private const int requestToKeepInHistoryBeforeRolling = 10;

      /// <summary>
      /// Instance to object for locking operations
      /// </summary>
      private static volatile object syncObject = new object();

      /// <summary>
      /// List of requests to track the requests made before.
      /// </summary>
      private static OrderedDictionary lastRequestsRollingList = new OrderedDictionary();

      /// <summary>
      /// This has been used to access the base service side API initialized with the base url given.
      /// </summary>
      private readonly IRestClientProvider restClient;

      /// <summary>
      /// Gets a value indicating whether the request is cached
      /// </summary>
      /// <param name="specSheetRequest">request issued by the user</param>
      /// <param name="response">Gets the specified response</param>
      /// <returns>true if request is cached, false otherwise</returns>
      private bool IsRequestCached(SpecSheetServiceRequestDto specSheetRequest, out SpecSheetServiceResponseDto response)
      {
         // The lookup uses the request's Equals and GetHashCode, so a separately built request
         // with the same property values hits the cache; a stored null response counts as not
         // cached.
         response = null;
         lock (syncObject)
         {
            if (lastRequestsRollingList.Contains(specSheetRequest))
            {
               response = (SpecSheetServiceResponseDto)lastRequestsRollingList[specSheetRequest];
            }
         }

         return response != null;
      }

      /// <summary>
      /// Cache the request
      /// </summary>
      /// <param name="specSheetRequest">request issued by the user</param>
      /// <param name="specSheetresponse">Response given for the specified request</param>
      private void CacheRequest(SpecSheetServiceRequestDto specSheetRequest, SpecSheetServiceResponseDto specSheetresponse)
      {
         lock (syncObject)
         {
            // if the rolling queue reaches the maximum, remove the firt entry
            if (lastRequestsRollingList.Count == requestToKeepInHistoryBeforeRolling)
            {
               // OrderedDictionary keeps insertion order, so index 0 is the oldest entry, and
               // removing it keeps the cache at no more than ten entries.
               lastRequestsRollingList.RemoveAt(0);
            }

            // if the entry is modified, just modify the value accordingly instead of adding an extra entry
            if (lastRequestsRollingList.Contains(specSheetRequest))
            {
               // Updating an existing key keeps its position, so a refreshed response is not moved to
               // the newest end.
               lastRequestsRollingList[specSheetRequest] = specSheetresponse;
               return;
            }

            lastRequestsRollingList.Add(specSheetRequest, specSheetresponse);
         }
      }

      /// <summary>
      /// Private constructor, implements singleton
      /// </summary>
      /// <param name="baseAddress">The base address.</param>
      private SpecSheetServiceManager(Uri baseAddress)
      {
          restClient = new HttpClientProvider(baseAddress, TimeSpan.FromMinutes(30));
      }

      /// <summary>
      /// Gets the singular instance of the Specsheet service manager
      /// </summary>
      public static ISpecSheetServiceManager Instance
      {
         get
         {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both saw null from each creating a client.
            if (instance == null)
            {
               lock (syncObject)
               {
                  if (instance == null)
                  {
                     // The service URL is read and logged here only when the instance is first
                     // created.
                     instance = new SpecSheetServiceManager(new Uri(GetServiceUrl()));
                  }
               }
            }

            return instance;
         }

         set
         {
            lock (syncObject)
            {
               // Assigning replaces the instance every later caller gets; assigning null makes the
               // next read build a new one from configuration.
               instance = value;
            }
         }
      }

      /// <summary>
      /// Wraps the specsheet service method
      /// </summary>
      /// <param name="specSheetRequest">submit the spec about jobname etc</param>
      /// <returns>a response dto containing the URL for envelope and the metadata for the spec sheets</returns>
      public SpecSheetServiceResponseDto GetSpecSheets(SpecSheetServiceRequestDto specSheetRequest)
      {
         SpecSheetServiceResponseDto result = null;
         try
         {
            // A cache hit returns the stored response without contacting the service.
            if (!IsRequestCached(specSheetRequest, out result))
            {
                // Task.Run moves the async post onto the thread pool and .Result blocks until it
                // finishes; a failure surfaces as an AggregateException handled by the catch
                // below.
                result = Task.Run(() => restClient.PostAsync<SpecSheetServiceRequestDto, SpecSheetServiceResponseDto>(downloadSpecSubmittalDocument, specSheetRequest)).Result;
               // Error responses are logged and returned but never cached, so repeating the same
               // request calls the service again.
               if (result.HasError)
               {
                  Log.LogError("Error occurred while getting spec sheets. {ErrorMessage}", result.ErrorDetail.ErrorMessage);
               }
               else
               {
                  CacheRequest(specSheetRequest, result);
               }
            }
         }
         catch (Exception ex)
         {
            ExceptionProcessor.ProcessException(ex);
            // The caller always gets a non-null result; after an exception it carries only
            // HasError, with Data and ErrorDetail null.
            result = new SpecSheetServiceResponseDto { HasError = true };
            Log.LogError(ex, "Error occurred while getting spec sheets");
         }

         return result;
      }

      /// <summary>
      /// Gets the model numbers that the service reports as invalid.
      /// </summary>
      /// <param name="modelNumbersToValidate">Model Numbers that need to be Validated</param>
      /// <returns>List of invalid Model numbers</returns>
      public FindInvalidModelNumberByPostResult GetInvalidModelNumbers(System.Collections.Generic.IEnumerable<string> modelNumbersToValidate)
      {
         FindInvalidModelNumberByPostResult result;
         try
         {
             // The reply lists the entries the service considers invalid, and these can include
             // strings that are not exactly any of the inputs.
             result = Task.Run(() => restClient.PostAsync<System.Collections.Generic.IEnumerable<string>, FindInvalidModelNumberByPostResult>(findInvalidModelNumbers, modelNumbersToValidate)).Result;
             
             if (result.HasError)
            {
               Log.LogError("Error occurred while getting Invalid Model Numbers. {ErrorMessage}", result.ErrorDetail.ErrorMessage);
            }
            else if (result.Data != null && result.Data.Length > 0)
            {
               /// New Spec sheet service giving some wrong Model numbers also in output
               /// a) Remove those wrong model numbers.
               /// b) Retry seperately on these removed model numbers.
               /// Because of this, right now we will support only WS numbers, not complete model numbers though for counting purpose we check for complete model number.
               IList<string> validModelNumbersList = result.Data.Where(invalidModelNumber => modelNumbersToValidate.Any(modelNumberToValidate => modelNumberToValidate.Equals(invalidModelNumber))).ToList();
               // validModelNumbersList holds the reported entries that equal an input exactly
               // (case-sensitive), and Except leaves the inputs not yet confirmed. Except is
               // deferred, so each outer pass recomputes it against the list as it then stands,
               // and an input added in an earlier pass is not retried again.
               IEnumerable<string> failedValidationModelNumbers = modelNumbersToValidate.Except(validModelNumbersList);
               IList<string> reValidateModelsList = new System.Collections.Generic.List<string>();
               foreach (var failedModelNumber in result.Data)
               {
                  // An input is retried when it contains a reported entry, compared
                  // case-insensitively: with inputs ABC-12-WH and XYZ and a report of ABC-12, only
                  // ABC-12-WH is sent again, on its own.
                  foreach (var failedValiationModelNumber in failedValidationModelNumbers.Where(x => x.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Contains(failedModelNumber.ToUpper(System.Globalization.CultureInfo.InvariantCulture))))
                  {
                     reValidateModelsList.Clear();
                     // Cleared and refilled so each retry posts exactly one model number.
                     reValidateModelsList.Add(failedValiationModelNumber);
                     var result2 = Task.Run(() => restClient.PostAsync<System.Collections.Generic.IEnumerable<string>, FindInvalidModelNumberByPostResult>(findInvalidModelNumbers, reValidateModelsList)).Result;
                     if (result2.HasError)
                     {
                        Log.LogError("Error occurred while getting Invalid Model Numbers on retry. {ErrorMessage}", result2.ErrorDetail.ErrorMessage);
                     }
                     else
                     {
                        if (result2.Data != null && result2.Data.Length > 0)
                        {
                           // A non-empty reply to the single-number retry confirms that input as
                           // invalid, so the full input string, not the reported fragment, goes
                           // into the result.
                           validModelNumbersList.Add(failedValiationModelNumber);
                        }
                     }
                  }
               }

               // Reported fragments with no exact match are dropped; in the example above, Data
               // becomes ABC-12-WH if its retry reported anything, and empty otherwise.
               result.Data = validModelNumbersList.ToArray();
            }
         }
         catch (Exception ex)
         {
            ExceptionProcessor.ProcessException(ex);
            // Exceptions are not rethrown; the caller sees HasError with no data.
            result = new FindInvalidModelNumberByPostResult { HasError = true };
         }

         return result;
      }

	   /// <summary>
	   /// Troubleshoots service availibility.
	   /// </summary>
	   /// <returns>BelridorServiceConnectionStatus</returns>
	   public BelridorServiceConnectionStatus TroubleShootService()
	   {
		   var status = BelridorServiceConnectionStatus.Unknown;
		   try
		   {
			   // GetInvalidModelNumbers catches its own exceptions, so a failed call normally
			   // comes back with HasError and leaves the status Unknown rather than reaching the
			   // catch below.
			   var response = GetInvalidModelNumbers(new List<string> { "Testing" });
			   if (!response.HasError && response.Data != null)
			   {
				   // Available only when the service echoes the probe back as the first invalid
				   // number; an empty Data array throws here and is handled by the catch.
				   status = (response.Data[0] == "Testing") ? BelridorServiceConnectionStatus.Available : status;
			   }
		   }
		   catch (Exception ex)
		   {
			   // The URL is read from configuration again so ServiceUtil can diagnose it together
			   // with the exception.
			   status = ServiceUtil.TroubleShootServiceURL(GetServiceUrl(), ex);
		   }

		   return status;
	   }

      /// <summary>
      /// Gets the service URL from the configured connection string
      /// </summary>
      /// <returns>URL of the service</returns>
      private static string GetServiceUrl()
      {
         string connectionString = BelridorServiceConnectionUrlProvider.GetConnectionString("SpecSubmittalServiceHostAddress");
	      // Every call logs the address, including the call from TroubleShootService's error path.
	      Log.LogInformation("spec submittal service URL being used: {ServiceUrl}", connectionString);
	      return connectionString;
      }

      /// <summary>
      /// Gets logger.
      /// </summary>
      private static ILogger<SpecSheetServiceManager> Log => BelridorLogging<SpecSheetServiceManager>.Log;
   }
}

/*
 * Prepares, sends and interprets a quote upload for the open project, reading and writing the
 * shared ProjectModelView singleton throughout. The pair returned by GetProjectAndQuoteNumber has
 * the same shape as the parameters of GetProjectDetails, which builds the request with the cleaned
 * name from GetProjectName and an empty product list. CreateQuoteOnQTT performs the handshake and
 * upload and turns communication and timeout errors into synthetic Failure replies.
 * HandleOQTResponse can therefore map every outcome to a state and a message. On success it writes
 * the new project, quote and revision numbers back into the singleton and flags report items the
 * service marked ProductNotFound.
 */
namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    using Belridor.Gulliver.QuantumResi.Reports;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;

    using Microsoft.Extensions.Logging;

    /// <summary>
    /// This class contains utilities to create and upload the quote data to QTT
    /// </summary>
    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
    public static partial class QuoteDataUploadUtilities
    {
        #region Properties

        /// <summary>
        /// Resolved from the BelridorLogging&lt;LogT&gt; holder on each access rather than cached in
        /// a field.
        /// </summary>
        private static ILogger<LogT> Log { get => Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging<LogT>.Log; }
        private class LogT { }

        #endregion

        #region Public methods

        /// <summary>
        /// This method will take care of creating quote on QTT
        /// </summary>
        /// <param name="projectBOMDto">ProjectBOM Dto</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>Returns project price dto</returns>
        public static Task<ProjectPriceDto> CreateQuoteOnQTT(ProjectBOMDto projectBOMDto, CancellationToken cancellationToken)
        {
            // The blocking service calls run on a thread-pool thread; if the token is already
            // cancelled before the work starts, the returned task is cancelled instead of running.
            return Task.Run(() =>
            {
                try
                {
                    ProjectPriceDto projectPriceDto = null;

                    // Random.Next(1, 50) yields a value from 1 to 49, and the upload proceeds only
                    // if the service returns this exact string.
                    string strHandshake = new Random().Next(1, 50).ToString();
                    string events = QTTServiceManager.Instance.HandShake(strHandshake);
                    // Any other reply skips the upload, so the initial null is returned, which
                    // HandleOQTResponse treats as state None with no message.
                    if (string.Compare(strHandshake, events) == 0)
                    {
                        projectPriceDto = QTTServiceManager.Instance.GenerateBOMRevision(projectBOMDto);

                        // Cancellation is checked only after GenerateBOMRevision returns; the
                        // service result is then discarded and null is returned.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }
                    }

                    return projectPriceDto;
                }
                catch (Exception exception)
                {
                    // A CommunicationException becomes a synthetic Failure reply carrying one
                    // EndPointNotFound entry with no message set, so HandleOQTResponse takes its
                    // EndPointNotFound branch with an empty product list.
                    if (exception is CommunicationException)
                    {
                        Log.LogError(exception.InnerException, "End-point not found Exception occurred while sending QTT data: ");
                        return GenerateDummyFailureFProjectPriceDto(ServiceOperationResponseType.EndPointNotFound);
                    }

                    // A TimeoutException maps to ExceptionOccurred, which HandleOQTResponse ranks
                    // first among failure types and reports with the AttributesMissing text.
                    if (exception is TimeoutException)
                    {
                        Log.LogError(exception.InnerException, "Timeout Exception occurred while while sending QTT data: ");
                        return GenerateDummyFailureFProjectPriceDto(ServiceOperationResponseType.ExceptionOccurred);
                    }

                    // Every other exception is passed to ExceptionProcessor at Critical severity
                    // and yields null, which HandleOQTResponse maps to state None without a
                    // message of its own.
                    Log.LogInformation("Exception occurred while sending QTT data: ");
                    ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Critical);

                    return null;
                }
            }, cancellationToken);
        }

        /// <summary>
        /// This util method will find and return the required fields if/when opening a project.
        /// </summary>
        /// <param name="projectId">Project id</param>
        /// <param name="quoteNumber">Quote Number</param>
        /// <returns>An instance of ProjectBOMDto</returns>
        public static ProjectBOMDto GetProjectDetails(int projectId, int quoteNumber)
        {
            // City, state and country ISO names come from the view model's current selections, so
            // SelectedState and SelectedCountry and their nested info objects must be set before
            // this call.
            var projectBOMDto = new ProjectBOMDto
            {
                City = ProjectModelView.GetInstance.SelectedCityName,
                State = ProjectModelView.GetInstance.SelectedState.LocationStateInfo.ISOName,
                Country = ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName,
            };

            // ProjectId and QuoteNumber keep their defaults unless the matching view-model text is
            // non-empty, so the int arguments are ignored when that text is empty.
            if (!string.IsNullOrEmpty(ProjectModelView.GetInstance.Number))
            {
                projectBOMDto.ProjectId = projectId;
            }

            if (!string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber))
            {
                projectBOMDto.QuoteNumber = quoteNumber;
            }

            projectBOMDto.ProjectName = GetProjectName();

            // The list starts empty because this method adds no products.
            projectBOMDto.ProductList = new List<ProductDto>();

            return projectBOMDto;
        }

        /// <summary>
        /// This util method will return the project name to be sent to QTT
        /// If the project name contains comma, single quote or percentage, as prime database does not accept those values,
        /// we need to remove those values and need to use that as a project name to be sent to QTT
        /// </summary>
        /// <returns>Updated project name</returns>
        public static string GetProjectName()
        {
            // Removes every comma, apostrophe and percent sign, so "Bob's Hall, 10%" becomes "Bobs
            // Hall 10"; Name must not be null, because Regex.Replace throws on a null input.
            string projectName = Regex.Replace(ProjectModelView.GetInstance.Name, "[,'%]+", "", RegexOptions.CultureInvariant);

            // If the name contains only special chars which has a user-defined project name
            if (string.IsNullOrWhiteSpace(projectName))
            {
                // Used when nothing but those characters or whitespace remains, for example a name
                // of "%,%"; otherwise the cleaned name is returned untrimmed.
                projectName = GulliverConfiguration.Instance.ProductType.GetProjectMessage();
            }

            return projectName;
        }

        /// <summary>
        /// This method will check if the fields in the view model are proper to be send to QTT
        /// Validations are added to check if the project and quote numbers provided are integers
        /// </summary>
        /// <returns>Tuple containing project and quote number as integer value</returns>
        public static (int ProjectId, int QuoteNumber) GetProjectAndQuoteNumber()
        {
            // For new project we will send the quote number and project number as 0.
            bool isValidProjectNumber = (int.TryParse(ProjectModelView.GetInstance.Number, out int projectId) && projectId != 0)
                                        || (ProjectModelView.GetInstance.Number.Length == 0);

            // Each number is valid when it parses to a non-zero int or its text is empty, so "0",
            // "abc" and " " are rejected while "-5" passes; both texts must be non-null for the
            // Length checks.
            bool isValidQuotationNumber = (int.TryParse(ProjectModelView.GetInstance.QuotationNumber, out int quoteNumber) && quoteNumber != 0)
                                            || (ProjectModelView.GetInstance.QuotationNumber.Length == 0);

            // The checks run in order, so an invalid project number is reported even when the
            // quote number is also invalid.
            if (!isValidProjectNumber)
            {
                throw new ArgumentException(BelridorI18N.ProjectNumberInvalid);
            }
            else if (!isValidQuotationNumber)
            {
                throw new ArgumentException(BelridorI18N.QutoteNumberinvalid);
            }
            else if (projectId == 0 && quoteNumber > 0)
            {
                // A quote number cannot go with a new project: empty project text with quote "12"
                // gives (0, 12) and throws, while both texts empty give (0, 0), the new-project
                // case.
                throw new ArgumentException(BelridorI18N.QuoteNumberExistingProjectNumberNewerror);
            }

            return (projectId, quoteNumber);
        }

        /// <summary>
        /// Handles success/failure/error response of the Export to OQT service call and returns a tuple containing state and message to be shown on UI
        /// </summary>
        /// <param name="projectDTO">The quote project details</param>
        /// <param name="invalidateBOM">to invalidate the bom or not</param>
        /// <returns>Export to OQT state and Message</returns>
        public static (ExportToOQTState ExportToOQTState, string OQTResponseMessage) HandleOQTResponse(ProjectPriceDto projectDTO, bool invalidateBOM)
        {
            ExportToOQTState exportToOQTState = ExportToOQTState.None;
            string oqtResponseMessage = string.Empty;

            // Null arrives after a failed handshake, after cancellation, or after an exception
            // already passed to ExceptionProcessor; it yields None with an empty message.
            if (projectDTO == null)
            {
                exportToOQTState = ExportToOQTState.None;

                // exception displayed already
            }
            else if (projectDTO.ProjectId > 0 && projectDTO.QuoteNumber > 0 && projectDTO.ResponseCode != ServiceResponseCode.Failure && projectDTO.ResponseCode != ServiceResponseCode.Failure)
            {
                // Success needs positive project and quote numbers and a code other than Failure
                // or Error, so PartialSuccess also lands here; the returned numbers are written
                // into the view model before the message is built.
                SaveQuoteDetails(projectDTO);

                oqtResponseMessage = BelridorI18N.ExporttoOQTSuccessRevisionMessage(projectDTO.RevisionNumber);

                // Because of short-circuit evaluation, ValidateReportItems runs here only for
                // PartialSuccess, and the warning is appended when it finds at least one
                // ProductNotFound entry.
                if (projectDTO.ResponseCode == ServiceResponseCode.PartialSuccess && !ValidateReportItems(projectDTO, invalidateBOM))
                {
                    oqtResponseMessage = $"{oqtResponseMessage} {BelridorI18N.InvalidProductInOQT}";
                }

                exportToOQTState = ExportToOQTState.Completed;
                Log.LogInformation("Exported to OQT successfully with message: {Message}", oqtResponseMessage);
            }
            else
            {
                // Error is checked first and then Failure; only when the code is neither does a
                // non-positive ProjectId or QuoteNumber choose the message, and if nothing matches
                // the message stays empty while the state is still Failed.
                if (projectDTO.ResponseCode == ServiceResponseCode.Failure)
                {
                    oqtResponseMessage = BelridorI18N.ExportOQTError;
                }
                else if (projectDTO.ResponseCode == ServiceResponseCode.Failure)
                {
                    // Entries are ranked by type, not by list position: any ExceptionOccurred
                    // entry wins over EndPointNotFound, then WebsiteAccessFailure, then
                    // GPCNFailure; InnerResponse and its list must be non-null here.
                    if (projectDTO.InnerResponse.OperationResponse.Any(item => item.ServiceOperationResponseType == ServiceOperationResponseType.ExceptionOccurred))
                    {
                        oqtResponseMessage = VisualIdManager.GetManager().GetString(I18NStringKey.AttributesMissing);
                    }
                    else if (projectDTO.InnerResponse.OperationResponse.Any(item => item.ServiceOperationResponseType == ServiceOperationResponseType.EndPointNotFound))
                    {
                        // The messages of all EndPointNotFound entries are joined one per line
                        // into the localized text, so entries "A" and "B" appear on two separate
                        // lines.
                        var productList = projectDTO.InnerResponse.OperationResponse.Where(p => p.ServiceOperationResponseType == ServiceOperationResponseType.EndPointNotFound).Select(p => p.Message).ToArray();
                        var invalidProductList = string.Join(Environment.NewLine, productList);
                        oqtResponseMessage = VisualIdManager.GetManager().GetString(I18NStringKey.ExportOQTFailureWithInvalidProductList, invalidProductList);
                    }
                    else if (projectDTO.InnerResponse.OperationResponse.Any(item => item.ServiceOperationResponseType == ServiceOperationResponseType.WebsiteAccessFailure))
                    {
                        oqtResponseMessage = VisualIdManager.GetManager().GetString(I18NStringKey.Project_Quotes_ExportOQT_ShowInfobar_WebsiteFailureText);
                    }
                    else if (projectDTO.InnerResponse.OperationResponse.Any(item => item.ServiceOperationResponseType == ServiceOperationResponseType.GPCNFailure))
                    {
                        oqtResponseMessage = VisualIdManager.GetManager().GetString(I18NStringKey.Project_Quotes_ExportOQT_ShowInfobar_GPCNFailureText);
                    }
                    else
                    {
                        oqtResponseMessage = BelridorI18N.ExportOQTFailed;
                    }

                    // validate the report items
                    ValidateReportItems(projectDTO, invalidateBOM);
                }
                else if (projectDTO.ProjectId <= 0)
                {
                    oqtResponseMessage = BelridorI18N.ExportOQTProjectIDError;
                }
                else if (projectDTO.QuoteNumber <= 0)
                {
                    oqtResponseMessage = BelridorI18N.ExportOQTQuoteNumberError;
                }

                exportToOQTState = ExportToOQTState.Failed;
                Log.LogError("Export to OQT failed with message: {Message}", oqtResponseMessage);
            }

            return (exportToOQTState, oqtResponseMessage);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the project details with the information returned by Export to OQT
        /// </summary>
        /// <param name="projectPriceDto">The project price</param>
        private static void SaveQuoteDetails(ProjectPriceDto projectPriceDto)
        {
            // These values go into the shared view model, so later calls to
            // GetProjectAndQuoteNumber and GetProjectDetails send them as an existing project and
            // quote.
            ProjectModelView.GetInstance.Number = projectPriceDto.ProjectId.ToString();
            ProjectModelView.GetInstance.QuotationNumber = projectPriceDto.QuoteNumber.ToString();
            ProjectModelView.GetInstance.QuotationRevisionId = projectPriceDto.RevisionNumber.ToString();

            Log.LogInformation("Export to OQT completed with details, Number: {Number}, QuotationNumber: {QuotationNumber}, QuotationRevisionId: {QuotationRevisionId}", ProjectModelView.GetInstance.Number, ProjectModelView.GetInstance.QuotationNumber, ProjectModelView.GetInstance.QuotationRevisionId);
        }

        /// <summary>
        /// Validate the report items for active products that are ordered
        /// </summary>
        /// <param name="projectDTO">The project bom dto to validate</param>
        /// <param name="invalidateBOM">To invalidate bom</param>
        /// <returns>boolean value to represent whether all products are valid or not</returns>
        private static bool ValidateReportItems(ProjectPriceDto projectDTO, bool invalidateBOM)
        {
            bool isValidOQTResponse = true;

            // invalidate those that reports that are not found on OQT
            var invalidProducts = projectDTO.InnerResponse.OperationResponse.Where(item => item.ServiceOperationResponseType == ServiceOperationResponseType.ProductNotFound)
                .Select(item => item.Message);

            // invalidProducts is a deferred query that is evaluated again by Any, by string.Join
            // and by each Contains call below; names are matched exactly against the entry
            // messages.
            if (invalidProducts.Any())
            {
                Log.LogInformation("Exported to OQT: Following products are returned as invalid: {InvalidProducts}", string.Join(",", invalidProducts));

                // If there's a bom update, (eg New project creation or Quotation revision creation etc.)
                // We do not clear the invalidated product list stored in the BOMReportDataSyncManager,
                // rather use IsValidProductInOQT to check whether the part/model is valid and display it accordingly in the report
                if (invalidateBOM)
                {
                    // Sets IsValidProductInOQT on every BOMReportModelNumberItem in every
                    // category, true when its Name is not among the rejected messages; when no
                    // ProductNotFound entry exists this line is skipped and existing flags keep
                    // their values.
                    Singleton<BOMReportDataSyncManager>.Instance.AvailableControlCategories.SelectMany(item => item.ChildReportItems).OfType<BOMReportModelNumberItem>().ForEach(reportItem => reportItem.IsValidProductInOQT = !invalidProducts.Contains(reportItem.Name));
                }

                // False is returned whenever rejected products exist, even when invalidateBOM is
                // false and no flag was changed.
                isValidOQTResponse = false;
            }

            return isValidOQTResponse;
        }

        /// <summary>
        /// This method will create dummy ProjectPriceDto class with error response code and dummy response detail
        /// </summary>
        /// <param name="dummyServiceOperationResponseType">dummyServiceOperationResponse Type</param>
        /// <returns>ProjectPriceDto</returns>
        private static ProjectPriceDto GenerateDummyFailureFProjectPriceDto(ServiceOperationResponseType dummyServiceOperationResponseType)
        {
            // Only the response code and one operation entry are set; ProjectId, QuoteNumber and
            // RevisionNumber keep their defaults, which HandleOQTResponse never reads for this
            // reply because it checks Failure first.
            var dummyProjectPriceDto = new ProjectPriceDto
            {
                ResponseCode = ServiceResponseCode.Failure,
                InnerResponse = new ResponseDetailDto
                {
                    OperationResponse = new List<OperationResponseDto>(),
                },
            };

            dummyProjectPriceDto.InnerResponse.OperationResponse.Add(new OperationResponseDto { ServiceOperationResponseType = dummyServiceOperationResponseType });

            return dummyProjectPriceDto;
        }

        #endregion
    }
}

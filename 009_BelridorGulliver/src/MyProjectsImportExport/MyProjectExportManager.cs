/*
 * Submits the current project's scope of work to the project service and polls until the
 * submission is processed. It then fetches the Design stage's solution options and saves the
 * highest-numbered one, with its areas and line items, into the local project. ExportToMyProject
 * runs the steps in a fixed order: submit, store the request id, poll, read the revision URL,
 * fetch options, areas and line items, then write them locally. Error messages in the first
 * submission response are parsed, matched to local items by line-item number and stored in the
 * shared MyProjectExportErrorHandler singleton. Each stage is raised through UploadProgress, and
 * every remote step is skipped once cancellation is requested.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    [BelridorLogging]
    public class MyProjectExportManager
    {
        /// <summary>
        /// Raised synchronously on the exporting thread in the order Unknown, DataPrepared,
        /// RequestSent, DatabaseUpdated; when the export stops early, the later steps are never
        /// raised.
        /// </summary>
        public event System.Action<UploadToMyProjectProgressSteps> UploadProgress;

        private static ILogger<MyProjectExportManager> Log => BelridorLogging<MyProjectExportManager>.Log;

        /// <summary>
        /// Returns true only when a solution option was found and saved locally. Cancellation
        /// leaves it false, because each helper then returns null and the option list ends up null
        /// or empty.
        /// </summary>
        public bool ExportToMyProject(CancellationToken cancellationToken, string existingProjectNumber)
        {
            bool uploadSuccess = false;
            try
            {
                // Clears the errors left by any earlier export before AddErrorMessages records
                // this one's.
                Singleton<MyProjectExportErrorHandler>.Cleanup();
                // Automatic saving stays off until the using block is disposed, which covers the
                // whole rewrite of the project's details.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    Log.LogInformation("myProject-Export: Export Started with Project Number: {ProjectNumber}", existingProjectNumber);
                    RaiseUploadProgressEvent(UploadToMyProjectProgressSteps.Unknown);
                    QuoteSubmissionResponseDto quoteSubmissionResponse = SubmitProject(cancellationToken, existingProjectNumber);
                    // Set even when no solution option follows; it becomes an empty string when
                    // the final response has no Design stage.
                    Project.Fetch().MyProjectDetails.RevisionUrl = GetRevisionUrl(quoteSubmissionResponse);
                    List<SolutionOptionDto> solutionOptions = GetSolutionOptionDetails(quoteSubmissionResponse, cancellationToken);
                    if (solutionOptions != null && solutionOptions.Any())
                    {
                        // The highest Number wins, so options numbered 1, 2 and 3 give option 3.
                        SolutionOptionDto solutionOption = solutionOptions.OrderByDescending(solutionOption => solutionOption.Number).First();
                        Log.LogInformation("myProject-Export: Export Started with Solution Name {SolutionName} and Number {SolutionNumber}", solutionOption.Name, solutionOption.Number);
                        List<MyProjectExportResponseAreaDto> areas = GetAreas(solutionOption, cancellationToken);
                        List<UnitItemInstanceDto> lineItems = GetLineItems(solutionOption, cancellationToken);
                        UpdateMyProjectDetails(solutionOption, GetProjectDisplayId(quoteSubmissionResponse), areas, lineItems, cancellationToken);
                        RaiseUploadProgressEvent(UploadToMyProjectProgressSteps.DatabaseUpdated);
                        uploadSuccess = true;
                    }
                }
            }
            catch (TaskCanceledException errorMessage)
            {
                // Only task cancellation is caught here, and the method then returns false.
                Log.LogError(errorMessage, "Exception occurred while exporting GUI project to myProject with Project Number: {ProjectNumber}", existingProjectNumber);
            }
            catch (System.AggregateException errorMessage) when (errorMessage.Flatten().InnerExceptions.Any(inner => inner is TaskCanceledException))
            {
                Log.LogError(errorMessage, "Exception occurred while exporting GUI project to myProject with Project Number: {ProjectNumber}", existingProjectNumber);
            }
            finally
            {
                Log.LogInformation("myProject-Export: Export finished with Project Number: {ProjectNumber}", existingProjectNumber);
            }
            return uploadSuccess;
        }

        private void RaiseUploadProgressEvent(UploadToMyProjectProgressSteps value)
        {
            UploadProgress?.Invoke(value);
        }

        /// <summary>
        /// Returns null when cancelled before starting or when the first response or its Data is
        /// null. Otherwise it returns the response from polling, not the first one.
        /// </summary>
        private QuoteSubmissionResponseDto SubmitProject(CancellationToken cancellationToken, string existingProjectNumber)
        {
            QuoteSubmissionResponseDto quoteSubmissionResponse = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                ScopeOfWorkDto scopeOfWorkDto = GetScopeOfWorkDto(existingProjectNumber);
                RaiseUploadProgressEvent(UploadToMyProjectProgressSteps.DataPrepared);
                quoteSubmissionResponse = MyProjectExportServicesContainer.GetScopeOfWorkApiService().SubmitProjectAsync(scopeOfWorkDto, cancellationToken).Result;
                if (quoteSubmissionResponse != null && quoteSubmissionResponse.Data != null)
                {
                    DataDto data = quoteSubmissionResponse.Data;
                    // Only the first response's error messages are read; the polled response's
                    // messages are not.
                    if (data.ErrorMessage != null)
                    {
                        AddErrorMessages(quoteSubmissionResponse.Data.ErrorMessage);
                    }
                    // The request id is stored in the project before polling starts, so it is kept
                    // even if polling is cancelled.
                    SaveRequestDetails(data.RequestId);
                    quoteSubmissionResponse = PollForSubmissionCompletion(data.RequestId, cancellationToken);
                    RaiseUploadProgressEvent(UploadToMyProjectProgressSteps.RequestSent);
                }
            }
            return quoteSubmissionResponse;
        }

        private QuoteSubmissionResponseDto PollForSubmissionCompletion(string requestId, CancellationToken cancellationToken)
        {
            QuoteSubmissionResponseDto quoteSubmissionResponse = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                // The poller is built with 3000 and repeatedly calls GetSubmissionStatus, handing
                // each response to GetRequestStatus to decide whether the request has finished.
                // The caller blocks on Result until polling ends.
                quoteSubmissionResponse = new AsyncRequestPoller(3000).PollRequestAsync(() => GetSubmissionStatus(requestId, cancellationToken), response => GetRequestStatus(response), cancellationToken).Result;
            }
            return quoteSubmissionResponse;
        }

        private void SaveRequestDetails(string requestId)
        {
            MyProjectExportServicesContainer.GetProjectDetailsDataService().UpdateMyProjectRequestDetails(requestId);
        }

        private ScopeOfWorkDto GetScopeOfWorkDto(string existingProjectNumber)
        {
            return MyProjectExportServicesContainer.GetScopeOfWorkDataService().GetScopeOfWorkDto(existingProjectNumber);
        }

        private List<SolutionOptionDto> GetSolutionOptionDetails(QuoteSubmissionResponseDto submissionResponse, CancellationToken cancellationToken)
        {
            List<SolutionOptionDto> solutionOptions = null;
            // The first stage whose Stage text is exactly "Design" supplies the link to the
            // solution options. With no such stage the method returns null and no option is saved.
            StageDto? designStage = submissionResponse?.Stages?.FirstOrDefault(stage => stage.Stage == "Design");
            if (designStage != null && !cancellationToken.IsCancellationRequested)
            {
                solutionOptions = MyProjectExportServicesContainer.GetScopeOfWorkApiService().GetSolutionOptionDetailsAsync(designStage.Link.Href, cancellationToken).Result;
            }
            return solutionOptions;
        }

        /// <summary>
        /// Returns the Design stage's Id, or an empty string when the response or its stages are
        /// null or contain no Design stage.
        /// </summary>
        private string GetProjectDisplayId(QuoteSubmissionResponseDto submissionResponse)
        {
            string displayId = string.Empty;
            StageDto? designStage = submissionResponse?.Stages?.FirstOrDefault(stage => stage.Stage == "Design");
            if (designStage != null)
            {
                displayId = designStage.Id;
            }
            return displayId;
        }

        /// <summary>
        /// Follows the option's Areas link and returns null when cancelled or when no option is
        /// given. GetLineItems does the same with the UnitItemInstances link.
        /// </summary>
        private List<MyProjectExportResponseAreaDto> GetAreas(SolutionOptionDto solutionOptionDto, CancellationToken cancellationToken)
        {
            List<MyProjectExportResponseAreaDto> areas = null;
            if (solutionOptionDto != null && !cancellationToken.IsCancellationRequested)
            {
                areas = MyProjectExportServicesContainer.GetScopeOfWorkApiService().GetAreasAsync(solutionOptionDto.Areas.Href, cancellationToken).Result;
            }
            return areas;
        }

        private List<UnitItemInstanceDto> GetLineItems(SolutionOptionDto solutionOptionDto, CancellationToken cancellationToken)
        {
            List<UnitItemInstanceDto> lineItems = null;
            if (solutionOptionDto != null && !cancellationToken.IsCancellationRequested)
            {
                lineItems = MyProjectExportServicesContainer.GetScopeOfWorkApiService().GetLineItemsAsync(solutionOptionDto.UnitItemInstances.Href, cancellationToken).Result;
            }
            return lineItems;
        }

        /// <summary>
        /// Nothing is written if cancellation arrives here, so the local project keeps its earlier
        /// details. Otherwise the project details are written first, then the item-to-object map is
        /// emptied, then areas and line items are written from the new lists.
        /// </summary>
        private void UpdateMyProjectDetails(SolutionOptionDto solutionOptionDto, string projectDisplayId, List<MyProjectExportResponseAreaDto> areas, List<UnitItemInstanceDto> lineItems, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                MyProjectExportServicesContainer.GetProjectDetailsDataService().UpdateMyProjectDetails(solutionOptionDto, projectDisplayId);
                // Emptying the map before the new areas and line items are written keeps mappings
                // from an earlier export from outliving the items they pointed to.
                MyProjectItemsToDomainObjectMap.DeleteAll();
                MyProjectExportServicesContainer.GetAreaDataService().UpdateAreas(areas);
                MyProjectExportServicesContainer.GetLineItemsListDataService().UpdateLineItems(lineItems);
            }
        }

        private Task<QuoteSubmissionResponseDto> GetSubmissionStatus(string requestId, CancellationToken cancellationToken)
        {
            return MyProjectExportServicesContainer.GetScopeOfWorkApiService().GetSubmissionStatusAsync(requestId, cancellationToken);
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws when Data.Status names no member of the
        /// status enum.
        /// </summary>
        private BelridorCloudPushRequestStatus GetRequestStatus(QuoteSubmissionResponseDto responseDto)
        {
            return (BelridorCloudPushRequestStatus)System.Enum.Parse(typeof(BelridorCloudPushRequestStatus), responseDto.Data.Status);
        }

        private string GetRevisionUrl(QuoteSubmissionResponseDto submissionResponse)
        {
            StageDto? designStage = submissionResponse?.Stages?.FirstOrDefault(stage => stage.Stage == "Design");
            if (designStage != null)
            {
                return designStage.Link.WebURL;
            }
            return string.Empty;
        }

        /// <summary>
        /// For each syncable object in the project, every parsed error is looked up by comparing
        /// its LineItemNumber text with the object's mapped item numbers. Each match adds one error
        /// to the error handler, carrying the item's device type and metadata. An error that
        /// matches no item is dropped.
        /// </summary>
        private void AddErrorMessages(List<string> errorMessages)
        {
            List<dynamic> errorDatas = new List<dynamic>();
            errorMessages.ForEach(errorMessage => errorDatas.Add(ParseErrorMessage(errorMessage)));
            Project.Fetch().GetMyProjectSyncableObjects().ForEach(myProjectSyncable =>
            {
                // Set once per syncable object and overwritten only when an Area ancestor is
                // found, so an object with no Area ancestor reports an empty path.
                string areaPath = string.Empty;
                errorDatas.ForEach(errorData =>
                {
                    MyProjectItemDetail? myProjectItemDetail = myProjectSyncable.GetMyProjectItemsToDomainObjectMap().MyProjectItemDetails.FirstOrDefault(myProjectDetail => myProjectDetail.LineItemNumber.ToString() == errorData.LineItemNumber);
                    if (myProjectItemDetail != null)
                    {
                        if (((ProjectDomainObjectBase)myProjectSyncable).GetAncestorObject(ObjectType.Area) is Area area)
                        {
                            areaPath = area.Path.FullPathWithoutRootAreaWithAngleSeparator;
                        }
                        Singleton<MyProjectExportErrorHandler>.Instance.AddError(areaPath, myProjectItemDetail.DeviceType, errorData.Name, myProjectItemDetail.MetaData, errorData.ErrorDescription);
                    }
                });
            });
        }

        /// <summary>
        /// Expects text made of a number, a name and an optional error type separated by commas,
        /// followed by the description in square brackets. For example, "12,
        /// Lamp,ConfigurationError[Bad value]" gives LineItemNumber "12", Name "Lamp" and ErrorType
        /// "ConfigurationError", and the description is replaced by the localized not-found text.
        /// </summary>
        private dynamic ParseErrorMessage(string errorMessage)
        {
            string[] lineItemAndErrorDetails = errorMessage.Split('[');
            string[] lineItemDetails = lineItemAndErrorDetails[0].Split(',');
            // Drops the last character, the closing bracket, so "Bad value]" becomes "Bad value".
            string errorDescription = lineItemAndErrorDetails[1].Substring(0, lineItemAndErrorDetails[1].Length - 1);
            string errorType = string.Empty;
            // A third field that is missing or names no SOWErrorType leaves ErrorType empty and
            // keeps the bracketed description.
            if (lineItemDetails.Length > 2 && System.Enum.TryParse(lineItemDetails[2], out SOWErrorType sowErrorType))
            {
                errorType = sowErrorType.ToString();
                if (sowErrorType == SOWErrorType.ConfigurationError)
                {
                    errorDescription = VisualIdManager.GetManager().GetString(I18NStringKey.STRING_ID_ErrorDescriptionNotFound);
                }
            }
            // Returned as a dynamic anonymous object, so AddErrorMessages reads LineItemNumber,
            // Name and ErrorDescription by name at run time. Name drops the field's first
            // character, the space after the comma in " Lamp".
            return new
            {
                LineItemNumber = lineItemDetails[0],
                Name = lineItemDetails[1].Substring(1, lineItemDetails[1].Length - 1),
                ErrorType = errorType,
                ErrorDescription = errorDescription
            };
        }
    }
}

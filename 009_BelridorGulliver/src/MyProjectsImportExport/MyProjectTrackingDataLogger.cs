/*
 * Records export requests and responses into the shared tracking data. A scope-of-work request
 * supplies the line items and shows whether the project was exported before. A quote submission
 * response supplies the status, error messages and design-stage id. Devices that are filtered out
 * are appended by model number as they are reported.
 */
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectTrackingDataLogger : MyProjectTrackingDataLoggerBase
    {
        private const string Failed = "Failed";

        private const string InQueue = "InQueue";

        public override void LogRequest(object request)
        {
            if (request is ScopeOfWorkDto scopeOfWorkDto)
            {
                // A project without a number has not been exported before, so a null ProjectNumber
                // marks this as the first export.
                MyProjectTrackingDataHandler.MyProjectDataInstance.IsFirstExport = scopeOfWorkDto.ProjectDetails.ProjectNumber == null;
                MyProjectTrackingDataHandler.MyProjectDataInstance.LineItems = new System.Collections.Generic.List<object>();
                MyProjectTrackingDataHandler.MyProjectDataInstance.LineItems.AddRange(scopeOfWorkDto.LineItems);
            }
        }

        public override void LogResponse(object response)
        {
            // A response of another type, or one without Data, changes nothing.
            if (response is QuoteSubmissionResponseDto quoteSubmissionResponse && quoteSubmissionResponse?.Data != null)
            {
                MyProjectTrackingDataHandler.MyProjectDataInstance.OperationStatus = quoteSubmissionResponse.Data.Status;

                // A Failed status puts the messages in ProjectErrors, replacing the list made by
                // the handler. InQueue with messages puts them in LineItemErrors. Any other status
                // records only the status itself.
                if (quoteSubmissionResponse.Data.Status == Failed)
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.ProjectErrors = quoteSubmissionResponse.Data.ErrorMessage;
                }
                else if (quoteSubmissionResponse.Data.Status == InQueue && quoteSubmissionResponse.Data.ErrorMessage != null)
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.LineItemErrors = quoteSubmissionResponse.Data.ErrorMessage;
                }

                // The myProject number comes from the stage named Design. When no such stage is
                // present, MyProjectNumber keeps its earlier value.
                var designStage = quoteSubmissionResponse?.Stages?.FirstOrDefault(stage => stage.Stage == "Design");
                if (designStage != null)
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.MyProjectNumber = designStage.Id;
                }
            }
        }

        public void LogFilteredDevices(string modelNumber)
        {
            // The list is created on first use, so it stays null when no device was filtered.
            if (MyProjectTrackingDataHandler.MyProjectDataInstance.FilteredDevices == null)
            {
                MyProjectTrackingDataHandler.MyProjectDataInstance.FilteredDevices = new System.Collections.Generic.List<string>();
            }

            MyProjectTrackingDataHandler.MyProjectDataInstance.FilteredDevices.Add(modelNumber);
        }
    }
}

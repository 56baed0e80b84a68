/*
 * Copies intensity, fake-feedback and flash timing values from a staged LED controller onto the
 * domain controller, then checks that both refer to the same model. The static SetAll wraps the
 * three inputs in a short-lived instance. Its private SetAll runs each setter in a fixed order and
 * ends with the model check. Values are copied as given with no range checks. A model mismatch
 * changes nothing on the controller; it is only logged and reported as a recoverable error.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.LedControllerSync
{
    [BelridorLogging]
    internal sealed class LedControllerPropertySetter
    {
        private readonly LedController ledController;
        private readonly StagedLedController stagedLedController;
        private readonly IDiagnosticCollector diagnosticCollector;

        private LedControllerPropertySetter(LedController ledController, StagedLedController stagedLedController, IDiagnosticCollector diagnosticCollector)
        {
            this.ledController = ledController;
            this.stagedLedController = stagedLedController;
            this.diagnosticCollector = diagnosticCollector;
        }

        internal static void SetAll(LedController ledController, StagedLedController stagedLedController, IDiagnosticCollector diagnosticCollector)
        {
            LedControllerPropertySetter propertySetter = new LedControllerPropertySetter(ledController, stagedLedController, diagnosticCollector);
            propertySetter.SetAll();
        }

        /// <summary>
        /// The model check runs last, so every setting is already copied when the models differ. An
        /// exception such as one from a null LedControllerInfo or ModelInfo leaves the earlier
        /// values in place and propagates to the caller, which records it as non-recoverable.
        /// </summary>
        private void SetAll()
        {
            SetDefaultNightlightIntensity();
            SetDefaultStatusOnIntensity();
            SetFakeFeedbackTime();
            SetFlashOneOffTime();
            SetFlashOneOnTime();
            SetFlashTwoOffTime();
            SetFlashTwoOnTime();
            ValidateModelInfoId();
        }

        private void SetDefaultNightlightIntensity()
        {
            ledController.DefaultNightlightIntensity = stagedLedController.DefaultNightlightIntensity;
        }

        private void SetDefaultStatusOnIntensity()
        {
            ledController.DefaultStatusOnIntensity = stagedLedController.DefaultStatusOnIntensity;
        }

        private void SetFakeFeedbackTime()
        {
            ledController.FakeFeedbackTime = stagedLedController.FakeFeedbackTime;
        }

        private void SetFlashOneOffTime()
        {
            ledController.FlashOneOffTime = stagedLedController.FlashOneOffTime;
        }

        private void SetFlashOneOnTime()
        {
            ledController.FlashOneOnTime = stagedLedController.FlashOneOnTime;
        }

        private void SetFlashTwoOffTime()
        {
            ledController.FlashTwoOffTime = stagedLedController.FlashTwoOffTime;
        }

        private void SetFlashTwoOnTime()
        {
            ledController.FlashTwoOnTime = stagedLedController.FlashTwoOnTime;
        }

        private void ValidateModelInfoId()
        {
            // This step only compares and never replaces the domain model. Example: a domain
            // ModelInfo.Id of 40 and a staged ModelInfoId of 41 produce one information log entry
            // and one recoverable error.
            if (ledController.LedControllerInfo.ModelInfo.Id != stagedLedController.ModelInfoId)
            {
                Log.LogInformation("LedController: {LedControllerId} with ModelInfoId: {ActualModelInfoId} does not match the StagedLedController: {StagedObjectId} ModelInfoId: {ExpectedModelInfoId}.",
                    ledController.Id, ledController.LedControllerInfo.ModelInfo.Id, stagedLedController.ObjectId, stagedLedController.ModelInfoId);
                // The error names the property "ModelInfo" and carries the staged id as the
                // rejected value, flagged Red for the user report.
                var modelInfoIdSetPropError = new SetPropertyError<LedController, uint>(
                    ledController,
                    "ModelInfo",
                    stagedLedController.ModelInfoId,
                    UserReportOptions.ShowAsNeedsUserAction,
                    "DO and staged DO ModelInfoId's do not match"
                );

                // The error is recorded with the leave-as-previous-value remedy, matching the fact
                // that the controller's model is left as it was.
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, modelInfoIdSetPropError);
            }
        }

        /// <summary>
        /// This static logger is shared by all instances and used only by the model check.
        /// </summary>
        private static ILogger<LedControllerPropertySetter> Log => BelridorLogging<LedControllerPropertySetter>.Log;
    }
}

/*
 * Applies a staged button controller's multi-tap time to the domain keypad controller, then checks
 * that their model ids agree. The static SetAll builds a short-lived instance holding the
 * controller, the staged data and the diagnostic collector. Its private SetAll runs the multi-tap
 * step before the model check. Bad data never throws here: a missing multi-tap time or a model
 * mismatch leaves the domain value unchanged and is reported as a recoverable error. Exceptions,
 * such as from null model information, reach the caller.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.KeypadControllerSync
{
    [BelridorLogging]
    internal sealed class KeypadControllerPropertySetter
    {
        private readonly KeypadController keypadController;
        private readonly StagedButtonController stagedKeypadController;
        private readonly IDiagnosticCollector diagnosticCollector;

        private KeypadControllerPropertySetter(KeypadController keypadController, StagedButtonController stagedKeypadController, IDiagnosticCollector diagnosticCollector)
        {
            this.keypadController = keypadController;
            this.stagedKeypadController = stagedKeypadController;
            this.diagnosticCollector = diagnosticCollector;
        }

        internal static void SetAll(KeypadController keypadController, StagedButtonController stagedKeypadController, IDiagnosticCollector diagnosticCollector)
        {
            KeypadControllerPropertySetter propertySetter = new KeypadControllerPropertySetter(keypadController, stagedKeypadController, diagnosticCollector);
            propertySetter.SetAll();
        }

        private void SetAll()
        {
            SetMultitapTime();
            ValidateModelInfoId();
        }

        private void SetMultitapTime()
        {
            // The staged value is nullable, and null means there is no usable value, so the domain
            // MultiTapTime keeps its current value. Example: a staged null gives one recoverable
            // error, while a staged 5 sets MultiTapTime to 5.
            if (!stagedKeypadController.MultitapTime.HasValue)
            {
                // The error records null as the rejected value under the MultiTapTime property
                // name, flagged Red.
                var multitapTimeSetPropError = new SetPropertyError<KeypadController, byte?>(
                    keypadController,
                    $"{nameof(KeypadController.MultiTapTime)}",
                    null,
                    UserReportOptions.ShowAsNeedsUserAction,
                    "Invalid MultitapTime"
               );

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, multitapTimeSetPropError);
            }
            else
            {
                // Any byte value is accepted as is, with no range check.
                keypadController.MultiTapTime = stagedKeypadController.MultitapTime.Value;
            }
        }

        private void ValidateModelInfoId()
        {
            // This step only compares and never replaces the controller's model information. A
            // mismatch is logged and reported, and execution then continues.
            if (keypadController.KeypadControllerInfo.ModelInfo.Id != stagedKeypadController.ModelInfoId)
            {
                Log.LogInformation("KeypadController: {KeypadControllerId} with ModelInfoId: {ActualModelInfoId} does not match the StagedKeypadController: {StagedObjectId} ModelInfoId: {ExpectedModelInfoId}.",
                    keypadController.Id, keypadController.KeypadControllerInfo.ModelInfo.Id, stagedKeypadController.ObjectId, stagedKeypadController.ModelInfoId);
                // The error is reported against the KeypadControllerInfo property, with the staged
                // model id as the rejected value.
                var modelInfoIdSetPropError = new SetPropertyError<KeypadController, uint?>(
                    keypadController,
                    nameof(KeypadController.KeypadControllerInfo),
                    stagedKeypadController.ModelInfoId,
                    UserReportOptions.ShowAsNeedsUserAction,
                    "DO and staged DO ModelInfoId's do not match"
                );

                // The error is recorded with the leave-as-previous-value remedy, since the
                // controller's model information stays as it was.
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, modelInfoIdSetPropError);
            }
        }

        private static ILogger<KeypadControllerPropertySetter> Log => BelridorLogging<KeypadControllerPropertySetter>.Log;
    }
}

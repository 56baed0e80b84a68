/*
 * Copies the fields of a staged button group onto a ButtonGroup domain object and reports problems
 * as recoverable diagnostics whose remedy keeps the previous value. The static SetAll builds a
 * short-lived instance holding the target, the source and the collector. The instance SetAll then
 * runs the individual steps in a fixed order, each reading those three fields. A problem reported
 * in one step does not stop later steps, but exceptions the steps do not catch propagate to the
 * caller.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ButtonGroupSync
{
    [BelridorLogging]
    internal sealed class ButtonGroupPropertySetter
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly ButtonGroup buttonGroup;
        private readonly StagedButtonGroup stagedButtonGroup;
        private readonly IDiagnosticCollector diagnosticCollector;

        /// <summary>
        /// One instance serves a single SetAll call; the three fields never change after
        /// construction.
        /// </summary>
        private ButtonGroupPropertySetter(ButtonGroup buttonGroup, StagedButtonGroup stagedButtonGroup, IDiagnosticCollector diagnosticCollector)
        {
            this.buttonGroup = buttonGroup;
            this.stagedButtonGroup = stagedButtonGroup;
            this.diagnosticCollector = diagnosticCollector;
        }

        internal static void SetAll(ButtonGroup buttonGroup, StagedButtonGroup stagedButtonGroup, IDiagnosticCollector diagnosticCollector)
        {
            ButtonGroupPropertySetter propertySetter = new ButtonGroupPropertySetter(buttonGroup, stagedButtonGroup, diagnosticCollector);
            propertySetter.SetAll();
        }

        /// <summary>
        /// The ButtonGroupInfoId check comes first but never aborts the run, so a mismatched group
        /// still receives every later property.
        /// </summary>
        private void SetAll()
        {
            ValidateButtonGroupInfoId();
            SetNote();
            SetButtonGroupProgrammingType();
            SetGroupType();
            SetAllowRaiseLowerEvent();
            SetIsValid();
        }

        private void ValidateButtonGroupInfoId()
        {
            // Only reports the mismatch; the domain object's ButtonGroupInfoId is left unchanged.
            if (buttonGroup.ButtonGroupInfoId != stagedButtonGroup.ButtonGroupInfoId)
            {
                Log.LogWarning("ButtonGroup: {ButtonGroupId} with ButtonGroupInfoId: {ButtonGroupInfoId} does not match the StagedButtonGroup: {StagedButtonGroupId} ModelInfoId: {StagedModelInfoId}.",
                    buttonGroup.Id, buttonGroup.ButtonGroupInfoId, stagedButtonGroup.ObjectId, stagedButtonGroup.ButtonGroupInfoId);

                var setError = new SetPropertyError<ButtonGroup, uint?>(buttonGroup, nameof(ButtonGroup.ButtonGroupInfoId), stagedButtonGroup.ButtonGroupInfoId, UserReportOptions.ShowAsNeedsUserAction, "DO and staged DO ButtonGroupInfoId's do not match");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
            }
        }

        private void SetNote()
        {
            // A null staged note leaves the existing notes alone. Any other value, including an
            // empty string, replaces them when it differs.
            if (stagedButtonGroup.Note != null && buttonGroup.Notes != stagedButtonGroup.Note)
            {
                buttonGroup.Notes = stagedButtonGroup.Note;
            }
        }

        private void SetButtonGroupProgrammingType()
        {
            // A missing staged value is not treated as a request to clear. It produces a
            // recoverable error, and the current programming type stays.
            if (stagedButtonGroup.ButtonGroupProgrammingType == null)
            {
                var setError = new SetPropertyError<ButtonGroup, StagedEnums.ButtonGroupProgrammingType?>(buttonGroup, nameof(ButtonGroup.ButtonGroupProgrammingType), stagedButtonGroup.ButtonGroupProgrammingType, UserReportOptions.ShowAsNeedsUserAction, $"Invalid ButtonGroupProgrammingType for buttongroupid {stagedButtonGroup.ObjectId}");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
            }
            else
            {
                // The try covers both the enum conversion and the assignment, so a
                // PreValidationException from either becomes a recoverable error. Other exception
                // types propagate out of SetAll.
                try
                {
                    var stagedButtonGroupProgrammingType = stagedButtonGroup.ButtonGroupProgrammingType.Value;
                    var newButtonGroupProgrammingType = SyncUtilities.ConvertStagedEnumToDOEnum<ButtonGroupProgrammingType, StagedEnums.ButtonGroupProgrammingType>(stagedButtonGroupProgrammingType);
                    // The property is assigned only when the converted value differs from the
                    // current one.
                    if (buttonGroup.ButtonGroupProgrammingType != newButtonGroupProgrammingType)
                    {
                        buttonGroup.ButtonGroupProgrammingType = newButtonGroupProgrammingType;
                    }
                }
                catch (PreValidationException ex)
                {
                    Log.LogError(ex);
                    // The staged value is known to be non-null in this branch, so .Value is read
                    // directly for the error record.
                    var setError = new SetPropertyError<ButtonGroup, StagedEnums.ButtonGroupProgrammingType>(buttonGroup, nameof(ButtonGroup.ButtonGroupProgrammingType), stagedButtonGroup.ButtonGroupProgrammingType.Value, UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new ButtonGroupProgrammingType for buttongroupid {stagedButtonGroup.ObjectId} due to {ex.Message}");
                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
                }
            }
        }

        private void SetGroupType()
        {
            // Same pattern as the programming type: a null value, or a PreValidationException from
            // conversion or assignment, is reported and the current ButtonGroupType is kept.
            if (stagedButtonGroup.GroupType == null)
            {
                var setError = new SetPropertyError<ButtonGroup, StagedEnums.ButtonGroupType?>(
                    buttonGroup, nameof(ButtonGroup.ButtonGroupType), stagedButtonGroup.GroupType, UserReportOptions.ShowAsNeedsUserAction, $"Invalid GroupType for buttongroupid {stagedButtonGroup.ObjectId}");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
            }
            else
            {
                try
                {
                    var stagedGroupType = stagedButtonGroup.GroupType.Value;
                    var newGroupType = SyncUtilities.ConvertStagedEnumToDOEnum<ButtonGroupType, StagedEnums.ButtonGroupType>(stagedGroupType);
                    if (buttonGroup.ButtonGroupType != newGroupType)
                    {
                        buttonGroup.ButtonGroupType = newGroupType;
                    }
                }
                catch (PreValidationException ex)
                {
                    Log.LogError(ex);
                    var setError = new SetPropertyError<ButtonGroup, StagedEnums.ButtonGroupType>(buttonGroup, nameof(ButtonGroup.ButtonGroupType), stagedButtonGroup.GroupType.Value, UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new GroupType for buttongroupid {stagedButtonGroup.ObjectId} due to {ex.Message}");
                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
                }
            }
        }

        private void SetAllowRaiseLowerEvent()
        {
            // The staged AllowRaiseLowerEvent maps onto the domain object's
            // LastButtonPressRaiseLowerEvent, with the same null and PreValidationException
            // handling as the other enum steps.
            if (stagedButtonGroup.AllowRaiseLowerEvent == null)
            {
                var setError = new SetPropertyError<ButtonGroup, StagedEnums.LastButtonPressRaiseLowerEventType?>(buttonGroup,
                    nameof(ButtonGroup.LastButtonPressRaiseLowerEvent), stagedButtonGroup.AllowRaiseLowerEvent, UserReportOptions.ShowAsNeedsUserAction,
                    $"Invalid AllowRaiseLowerEvent for buttongroupid {stagedButtonGroup.ObjectId}");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
            }
            else
            {
                try
                {
                    var stagedAllowRaiseLowerEvent = stagedButtonGroup.AllowRaiseLowerEvent.Value;
                    var newAllowRaiseLowerEvent = SyncUtilities.ConvertStagedEnumToDOEnum<LastButtonPressRaiseLowerEventType, StagedEnums.LastButtonPressRaiseLowerEventType>(stagedAllowRaiseLowerEvent);
                    if (buttonGroup.LastButtonPressRaiseLowerEvent != newAllowRaiseLowerEvent)
                    {
                        buttonGroup.LastButtonPressRaiseLowerEvent = newAllowRaiseLowerEvent;
                    }
                }
                catch (PreValidationException ex)
                {
                    Log.LogError(ex);
                    var setError = new SetPropertyError<ButtonGroup, StagedEnums.LastButtonPressRaiseLowerEventType>(buttonGroup,
                        nameof(ButtonGroup.LastButtonPressRaiseLowerEvent), stagedButtonGroup.AllowRaiseLowerEvent.Value, UserReportOptions.ShowAsNeedsUserAction,
                        $"Unable to set new AllowRaiseLowerEvent for buttongroupid {stagedButtonGroup.ObjectId} due to {ex.Message}");
                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setError);
                }
            }
        }

        private void SetIsValid()
        {
            // Unlike the other steps, IsValid is copied unconditionally, with no comparison or
            // diagnostic.
            buttonGroup.IsValid = stagedButtonGroup.IsValid;
        }
    }
}

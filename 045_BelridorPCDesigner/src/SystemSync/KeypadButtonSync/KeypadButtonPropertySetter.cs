/*
 * Copies a staged button's name, backlight level and contact-closure normal state onto an existing
 * KeypadButton, then checks that both refer to the same button info id. The static SetAll builds a
 * short-lived instance that holds the button, its staged data and the diagnostic collector, and
 * runs each step in turn. Each step catches only PreValidationException and turns it into a
 * recoverable SetPropertyError, so one rejected value does not stop the later steps. Any other
 * exception leaves SetAll for the caller to handle.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.KeypadButtonSync;

internal sealed class KeypadButtonPropertySetter
{
    private readonly KeypadButton keypadButton;
    private readonly StagedButton stagedButton;
    private readonly IDiagnosticCollector diagnosticCollector;

    private KeypadButtonPropertySetter(KeypadButton keypadButton, StagedButton StagedButton, IDiagnosticCollector diagnosticCollector)
    {
        this.keypadButton = keypadButton;
        this.stagedButton = StagedButton;
        this.diagnosticCollector = diagnosticCollector;
    }

    internal static void SetAll(KeypadButton keypadButton, StagedButton StagedButton, IDiagnosticCollector diagnosticCollector)
    {
        var setter = new KeypadButtonPropertySetter(keypadButton, StagedButton, diagnosticCollector);
        setter.SetAll();
    }

    /// <summary>
    /// Name is set first, but the three steps after it run whether or not the name was accepted,
    /// because a rejected name is recorded rather than thrown.
    /// </summary>
    private void SetAll()
    {
        SetName();
        SetBacklightLevel();
        SetContactClosureInputNormalState();
        ValidateButtonInfoId();
    }

    private void SetBacklightLevel()
    {
        // A missing staged level is reported with a null attempted value and the leave-as-previous
        // remedy, so the button keeps its current level.
        if (!stagedButton.BacklightLevel.HasValue)
        {
            var error = new SetPropertyError<KeypadButton, byte?>(keypadButton, "BacklightLevel", null, UserReportOptions.ShowAsNeedsUserAction, $"Invalid BacklightLevel value for buttonid {this.stagedButton.ObjectId}");
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
        else
        {
            try
            {
                var backlightLevel = stagedButton.BacklightLevel.Value;
                // The raw byte is mapped through the LevelValuesForKeypadBacklightBrightness enum
                // and cast back to byte, so only values the conversion accepts reach the button.
                var convertedBacklightLevel = SyncUtilities.ConvertByteToDOEnum<LevelValuesForKeypadBacklightBrightness>(backlightLevel);

                // The values are compared before assigning, so an unchanged level is not written
                // again.
                if (keypadButton.BacklightLevel != (byte)convertedBacklightLevel)
                {
                    keypadButton.BacklightLevel = (byte)convertedBacklightLevel;
                }
            }
            catch (PreValidationException pve)
            {
                var error = new SetPropertyError<KeypadButton, byte?>(keypadButton, "BacklightLevel", stagedButton.BacklightLevel,
                    UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new BackLighLevel for buttonid {stagedButton.ObjectId} due to {pve.Message}");
                diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
            }
        }
    }

    private void SetContactClosureInputNormalState()
    {
        if (!stagedButton.ContactClosureInputNormalState.HasValue)
        {
            var error = new SetPropertyError<KeypadButton, ContactClosureNormalStateType?>(keypadButton, nameof(KeypadButton.ContactClosureInputNormalState), null, UserReportOptions.ShowAsNeedsUserAction, $"Invalid {nameof(KeypadButton.ContactClosureInputNormalState)} value for buttonid {this.stagedButton.ObjectId}");
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
        else
        {
            try
            {
                var contactClosureInputNormalState = stagedButton.ContactClosureInputNormalState.Value;
                // The staged value is converted from the model-info enum type to the domain-object
                // enum type before it is compared with the button's current state.
                var convertedContactClosureInputNormalState = SyncUtilities.ConvertStagedEnumToDOEnum<Belridor.Gulliver.InfoObjects.ModelInfo.ContactClosureNormalStateType, ContactClosureNormalStateType>(contactClosureInputNormalState);

                if (keypadButton.ContactClosureInputNormalState != convertedContactClosureInputNormalState)
                {
                    keypadButton.ContactClosureInputNormalState = convertedContactClosureInputNormalState;
                }
            }
            catch (PreValidationException pve)
            {
                var error = new SetPropertyError<KeypadButton, ContactClosureNormalStateType>(keypadButton, nameof(KeypadButton.ContactClosureInputNormalState), stagedButton.ContactClosureInputNormalState.Value,
                    UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new {nameof(KeypadButton.ContactClosureInputNormalState)} for buttonid {stagedButton.ObjectId} due to {pve.Message}");
                diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
            }
        }
    }

    private void SetName()
    {
        if (keypadButton.Name == stagedButton.Name)
        {
            return;
        }
        
        try
        {
            keypadButton.Name = stagedButton.Name;
        }
        catch (PreValidationException pve)
        {
            // A name failure is not shown to the user (UserReportOptions.DoNotShowToUser). Unlike the other
            // properties, it goes to a DomainObjectNameAutoFix remedy that runs at once, instead
            // of leaving the previous name.
            var error = new SetPropertyError<KeypadButton, string>(keypadButton, nameof(KeypadButton.Name), stagedButton.Name, UserReportOptions.DoNotShowToUser, pve.Message);
            diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new DomainObjectNameAutoFix<KeypadButton>(error));
        }
    }

    private void ValidateButtonInfoId()
    {
        // The button info id is only compared and never copied. A mismatch is recorded as a
        // recoverable error with the staged id as the attempted value, and the button keeps its
        // existing id. Two null ids count as matching.
        if (keypadButton.ButtonInfoId != this.stagedButton.ButtonInfoId)
        {
            var error = new SetPropertyError<KeypadButton, uint?>(keypadButton, nameof(KeypadButton.ButtonInfoId), this.stagedButton.ButtonInfoId, UserReportOptions.ShowAsNeedsUserAction, $"KeypadButton: {keypadButton.Id} with ButtonInfoId: {keypadButton.ButtonInfoId} does not match the StagedButton: {this.stagedButton.ObjectId} ButtonInfoId: {this.stagedButton.ButtonInfoId}.");
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
    }
}

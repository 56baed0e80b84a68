/*
 * Copies staged zone control UI settings onto the domain object, one property per private setter.
 * SetAll runs the setters in a fixed sequence through a throwaway instance that holds the object,
 * the staged record and the diagnostic collector. A nullable staged value that is null is skipped,
 * leaving the domain value unchanged. Setters guarded for PreValidationException turn a rejected
 * value into a recoverable error. For fade types and the remote-zone flag, the previous value is
 * kept; rejected press fade times are handed to ButtonPressFadeValueAutoFix. Unguarded setters let
 * exceptions escape to the caller.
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
using Belridor.PCDesigner.SystemSync.ZoneControlUISync.Recovery;

namespace Belridor.PCDesigner.SystemSync.ZoneControlUISync;

#pragma warning disable CA1515
[BelridorLogging]
#pragma warning restore CA1515
sealed class ZoneControlUIPropertySetter
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly ZoneControlUI zoneControlUI;
    private readonly StagedZoneControllerUserInterface stagedZoneControlUI;
    private readonly IDiagnosticCollector diagnosticCollector;
    /// <summary>
    /// Private: instances exist only inside SetAll, one per call, so the three fields stay fixed
    /// for the whole run.
    /// </summary>
    private ZoneControlUIPropertySetter(ZoneControlUI zoneControlUI, StagedZoneControllerUserInterface stagedZoneControlUI, IDiagnosticCollector diagnosticCollector)
    {
        this.zoneControlUI = zoneControlUI;
        this.stagedZoneControlUI = stagedZoneControlUI;
        this.diagnosticCollector = diagnosticCollector;
    }

    public static void SetAll(
            ZoneControlUI zoneControlUI,
            StagedZoneControllerUserInterface stagedZoneControlUI,
            IDiagnosticCollector diagnosticCollector)
    {
        ZoneControlUIPropertySetter setter = new(zoneControlUI, stagedZoneControlUI, diagnosticCollector);

        setter.SetProperties();
    }

    /// <summary>
    /// The order only matters when something fails. An exception from an unguarded setter, or any
    /// exception other than PreValidationException from a guarded one, skips every setter after it.
    /// For example, a failing LocalButtonPresetLevel leaves the press and long fade settings,
    /// SaveAlways, IsRemoteZone and RaiseLowerRate at their previous values.
    /// </summary>
    private void SetProperties()
    {
        SetIsSpare();
        SetLocalButtonDoubleTapPresetLevel();
        SetLocalButtonDoubleTapFadeTimeOrRateValue();
        SetLocalButtonDoubleTapFadeType();
        SetLocalButtonPresetLevel();
        SetLocalButtonPressFadeOffTimeOrRateValue();
        SetLocalButtonPressFadeOnTimeOrRateValue();
        SetLocalButtonPressFadeOffType();
        SetLocalButtonPressFadeOnType();
        SetLongFadeToOffPrefadeTime();
        SetLongFadeToOffTimeOrRateValue();
        SetLongFadeToOffFadeType();
        SetSaveAlways();
        SetIsRemoteZone();
        SetRaiseLowerRate();
    }

    private void SetIsRemoteZone()
    {
        // The staged flag is not nullable, so it is always assigned. A rejection is logged and
        // reported with a restart dialog, and the remedy leaves the previous flag in place.
        try
        {
            zoneControlUI.IsRemoteZone = stagedZoneControlUI.IsRemoteZone;
        }
        catch(PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<ZoneControlUI, bool>(zoneControlUI, nameof(stagedZoneControlUI.IsRemoteZone), stagedZoneControlUI.IsRemoteZone, UserReportOptions.ShowAsNeedsUserAction, ex.Message);
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }

    private void SetSaveAlways()
    {
        // Unguarded and unconditional, so any exception from this setter ends the sequence here.
        zoneControlUI.SaveAlways = stagedZoneControlUI.SaveAlways;
    }
    
    private void SetLongFadeToOffFadeType()
    {
        if (stagedZoneControlUI.LongFadeToOffFadeType is null)
        {
            return;
        }
        try
        {
            // The staged enum is mapped to the domain FadeType before assignment. A
            // PreValidationException from this line is caught below.
            zoneControlUI.LongFadeToOffType = SyncUtilities.ConvertStagedEnumToDOEnum<FadeType, StagedEnums.FadeType>(stagedZoneControlUI.LongFadeToOffFadeType.Value);
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The error records the original staged enum value, not the converted one, which is
            // why its value type is the staged nullable FadeType.
            var error = new SetPropertyError<ZoneControlUI, StagedEnums.FadeType?>(zoneControlUI, nameof(zoneControlUI.LongFadeToOffType),
                stagedZoneControlUI.LongFadeToOffFadeType.Value, UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new LongFadeToOffFadeType due to {ex.Message}");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }

    private void SetLongFadeToOffTimeOrRateValue()
    {
        // A null staged value means no change. There is no catch, so a rejected value escapes to
        // the caller.
        if (stagedZoneControlUI.LongFadeToOffTimeOrRateValue is null)
        {
            return;
        }
        zoneControlUI.LongFadeToOffTimeOrRateValue = stagedZoneControlUI.LongFadeToOffTimeOrRateValue.Value;
    }

    private void SetLongFadeToOffPrefadeTime()
    {
        if (stagedZoneControlUI.LongFadeToOffPrefadeTime is null)
        {
            return;
        }
        zoneControlUI.LongFadeToOffPrefadeTime = stagedZoneControlUI.LongFadeToOffPrefadeTime.Value;
    }

    private void SetLocalButtonPressFadeOnType()
    {
        if (stagedZoneControlUI.LocalButtonPressFadeOnType is null)
        {
            return;
        }
        try
        {
            zoneControlUI.PressFadeOnType = SyncUtilities.ConvertStagedEnumToDOEnum<FadeType, StagedEnums.FadeType>(stagedZoneControlUI.LocalButtonPressFadeOnType.Value);
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<ZoneControlUI, StagedEnums.FadeType?>(zoneControlUI, nameof(zoneControlUI.PressFadeOnType),
                stagedZoneControlUI.LocalButtonPressFadeOnType.Value, UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new PressFadeOnType due to {ex.Message}");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }

    private void SetLocalButtonPressFadeOffType()
    {
        if (stagedZoneControlUI.LocalButtonPressFadeOffType is null)
        {
            return;
        }
        try
        {
            zoneControlUI.PressFadeOffType =
                SyncUtilities.ConvertStagedEnumToDOEnum<FadeType, StagedEnums.FadeType>(stagedZoneControlUI.LocalButtonPressFadeOffType.Value);
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<ZoneControlUI, StagedEnums.FadeType?>(zoneControlUI, nameof(zoneControlUI.PressFadeOffType),
                stagedZoneControlUI.LocalButtonPressFadeOffType.Value, UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new PressFadeOffType due to {ex.Message}");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }

    private void SetLocalButtonPressFadeOnTimeOrRateValue()
    {
        // Skipped when the staged value is null or already equals the current value. An unchanged
        // value is therefore never re-validated and cannot produce a recoverable error.
        if (stagedZoneControlUI.LocalButtonPressFadeOnTimeOrRateValue is null || zoneControlUI.PressFadeOnTimeOrRateValue == stagedZoneControlUI.LocalButtonPressFadeOnTimeOrRateValue.Value)
        {
            return;
        }
        try
        {
            zoneControlUI.PressFadeOnTimeOrRateValue = stagedZoneControlUI.LocalButtonPressFadeOnTimeOrRateValue.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<ZoneControlUI, ushort>(zoneControlUI, nameof(zoneControlUI.PressFadeOnTimeOrRateValue),
                stagedZoneControlUI.LocalButtonPressFadeOnTimeOrRateValue!.Value, UserReportOptions.ShowAsNeedsUserAction, ex.Message);
            // Unlike the fade types, a rejected press fade time is not simply left as before.
            // ButtonPressFadeValueAutoFix is passed to the collector together with the error.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new ButtonPressFadeValueAutoFix(error));
        }
    }

    private void SetLocalButtonPressFadeOffTimeOrRateValue()
    {
        // Same null and equality shortcut as the fade-on time, so an unchanged off time is never
        // reassigned.
        if (stagedZoneControlUI.LocalButtonPressFadeOffTimeOrRateValue is null || zoneControlUI.PressFadeOffTimeOrRateValue == stagedZoneControlUI.LocalButtonPressFadeOffTimeOrRateValue.Value)
        {
            return;
        }
        try
        {
            zoneControlUI.PressFadeOffTimeOrRateValue = stagedZoneControlUI.LocalButtonPressFadeOffTimeOrRateValue.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<ZoneControlUI, ushort>(zoneControlUI, nameof(zoneControlUI.PressFadeOffTimeOrRateValue),
                stagedZoneControlUI.LocalButtonPressFadeOffTimeOrRateValue!.Value, UserReportOptions.ShowAsNeedsUserAction, ex.Message);
            diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new ButtonPressFadeValueAutoFix(error));
        }
    }

    private void SetLocalButtonPresetLevel()
    {
        if (stagedZoneControlUI.LocalButtonPresetLevel is null)
        {
            return;
        }
        zoneControlUI.LocalButtonPresetLevel = stagedZoneControlUI.LocalButtonPresetLevel.Value;
    }

    private void SetLocalButtonDoubleTapFadeType()
    {
        if (stagedZoneControlUI.LocalButtonDoubleTapFadeType is null)
        {
            return;
        }
        try
        {
            zoneControlUI.DoubleTapFadeType =
                SyncUtilities.ConvertStagedEnumToDOEnum<FadeType, StagedEnums.FadeType>(stagedZoneControlUI.LocalButtonDoubleTapFadeType.Value);
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<ZoneControlUI, StagedEnums.FadeType?>(zoneControlUI, nameof(zoneControlUI.DoubleTapFadeType),
                stagedZoneControlUI.LocalButtonDoubleTapFadeType.Value, UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new LocalButtonDoubleTapFadeType due to {ex.Message}");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }

    private void SetLocalButtonDoubleTapFadeTimeOrRateValue()
    {
        // The double-tap time, like the other plain numeric values, has no PreValidationException
        // guard.
        if (stagedZoneControlUI.LocalButtonDoubleTapFadeTimeOrRateValue is null)
        {
            return;
        }
        zoneControlUI.DoubleTapFadeTimeOrRateValue = stagedZoneControlUI.LocalButtonDoubleTapFadeTimeOrRateValue.Value;
    }

    private void SetLocalButtonDoubleTapPresetLevel()
    {
        if (stagedZoneControlUI.LocalButtonDoubleTapPresetLevel is null)
        {
            return;
        }
        zoneControlUI.LocalButtonDoubleTapPresetLevel = stagedZoneControlUI.LocalButtonDoubleTapPresetLevel.Value;
    }

    private void SetIsSpare()
    {
        zoneControlUI.IsSpare = stagedZoneControlUI.IsSpare;
    }

    private void SetRaiseLowerRate()
    {
        // RaiseLowerRate runs last, so any earlier escaping exception leaves it unchanged even
        // when its staged value is valid.
        if (stagedZoneControlUI.RaiseLowerRate is null)
        {
            return;
        }
        zoneControlUI.RaiseLowerRate = stagedZoneControlUI.RaiseLowerRate.Value;
    }
}

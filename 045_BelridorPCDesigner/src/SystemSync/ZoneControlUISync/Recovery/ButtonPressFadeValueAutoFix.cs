/*
 * Remedy for a failed attempt to set a zone controller interface's press fade on or off value.
 * TryRemedy passes the rejected value to GetValueWithinRange with bounds 0 and 32767, then writes
 * the result to whichever of the two fade properties the error names. The success and failure
 * hooks log the outcome and change how the original error is reported. The success message shows
 * the zone path and the value written.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ZoneControlUISync.Recovery;

[BelridorLogging]
internal class ButtonPressFadeValueAutoFix : Remedy
{
    /// <summary>
    /// Stays 0 until TryRemedy assigns it, so the messages and logs that read it show 0 if the
    /// remedy fails before that point.
    /// </summary>
    private ushort newValue;
    /// <summary>
    /// The error that hold the context of the fix.
    /// </summary>
    private SetPropertyError<ZoneControlUI, ushort> _error;
    private static ILogger<ButtonPressFadeValueAutoFix> Log => BelridorLogging<ButtonPressFadeValueAutoFix>.Log;
    private ZoneControlUI ProblemZCUI => _error.ProblemDomainObject;
    private ushort ErrorValue => _error.NewPropertyValue;
    /// <summary>
    /// The property which we encountered the error while trying to SetProperty on <see cref="ProblemZCUI"/>
    /// </summary>
    private string PropertyName => _error.PropertyName;
    /// <summary>
    /// Path of the zone to which ZCUI is assigned
    /// </summary>
    private string ZonePath => ProblemZCUI.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
    protected override string ActionTakenMessageOnSuccess =>
        SyncUtilities.StringManagerReader.GetString(
            I18NStringKey.ZCUI_FadeTargetsValue_Default,
            ZonePath,
            newValue);
    protected override string UserActionMessageOnFailure =>
        SyncUtilities.StringManagerReader.GetString(
            I18NStringKey.Remedy_SetPropertyFailure_UserMessage,
            ZonePath);

    public ButtonPressFadeValueAutoFix(SetPropertyError<ZoneControlUI, ushort> error)
    {
        _error = error;
    }

    protected override void TryRemedy()
    {
        //Setting the fade value to something within the acceptable range
        newValue = SyncUtilities.GetValueWithinRange(ErrorValue, ((ushort)0, (ushort)32767));
        //We don't know what is the problem assume it has to do with fade value property. so to be safe we need to set it to something that wont cause the error again
        switch (PropertyName)
        {
            case nameof(ZoneControlUI.PressFadeOnTimeOrRateValue):
                ProblemZCUI.PressFadeOnTimeOrRateValue = newValue;
                break;
            case nameof(ZoneControlUI.PressFadeOffTimeOrRateValue):
                ProblemZCUI.PressFadeOffTimeOrRateValue = newValue;
                break;
            // An unrecognised property name leaves the object unchanged, yet newValue is already
            // set and TryRemedy returns without throwing.
            default:
                break;
        }
    }

    protected override void OnRemedyFailure(Exception ex)
    {
        _error.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
        // The log names the zone by AssignedZone.Id, while the user message names it by ZonePath.
        Log.LogError(ex, "Remedy: {RemedyType} failed to sync fade value of zone: {ZoneId} to {NewValue}", GetType(), ProblemZCUI.AssignedZone.Id, newValue);
    }

    protected override void OnRemedySuccess()
    {
        Log.LogInformation("{PropertyName} of {ObjectType}: {ObjectId}|{Name} changed to {NewValue} from {OldValue}.",
            PropertyName, ProblemZCUI.ObjectType, ProblemZCUI.Id, ProblemZCUI.Name, newValue, ErrorValue);
        // An error whose report option is DoNotShowToUser stays so; any other option is replaced by
        // ShowAsAutoFixedInAfterActionReport.
        if (_error.UserReport != UserReportOptions.DoNotShowToUser)
        {
            _error.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }
    }
}

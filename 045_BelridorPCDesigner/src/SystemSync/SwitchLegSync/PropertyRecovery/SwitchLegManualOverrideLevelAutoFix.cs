/*
 * Recovers from a rejected manual override level by discarding the staged value and assigning the
 * switch leg's own preference value instead. Success logs the new level and relaxes the error's
 * report level unless it is Never. Failure logs the attempted level and makes the error essential.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SwitchLegSync.PropertyRecovery;

[BelridorLogging]
internal sealed class SwitchLegManualOverrideLevelAutoFix : Remedy
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly SetPropertyError<SwitchLeg, uint> error;
    /// <summary>
    /// Starts at 0 and is only set by TryRemedy. If the preference lookup itself throws, the
    /// failure log and the messages report 0.
    /// </summary>
    private byte newManualOverrideLevel;

    public SwitchLegManualOverrideLevelAutoFix(SetPropertyError<SwitchLeg, uint> error)
    {
        this.error = error;
    }
    
    private SwitchLeg ProblemSwitchLeg => error.ProblemDomainObject;
    private string SwitchLegPath => error.ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

    protected override string ActionTakenMessageOnSuccess =>
        SyncUtilities.StringManagerReader.GetString(StringKeys.OBJECTAUTOFIX_PROPERTY_SET, newManualOverrideLevel, SwitchLegPath);

    protected override string UserActionMessageOnFailure =>
        SyncUtilities.StringManagerReader.GetString(StringKeys.ADD_SWITCHLEG_WITH_MANUAL_OVERRIDE_LEVEL_ISSUE_MANUAL_FIX, SwitchLegPath);

    protected override void TryRemedy()
    {
        // The invalid staged value carried by the error is not used at all. The replacement comes
        // only from the switch leg's preference, whereas the feed fix trims the bad value itself.
        newManualOverrideLevel = ProblemSwitchLeg.GetManualOverrideLevelPreferenceValue();
            
        ProblemSwitchLeg.ManualOverrideLevel = newManualOverrideLevel;
    }
        
    protected override void OnRemedyFailure(Exception ex)
    {
        error.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
        Log.LogError(ex, "Remedy: {RemedyType} failed to set ManualOverrideLevel of load: {SwitchLegId} to {NewManualOverrideLevel}",
            GetType().Name, ProblemSwitchLeg.Id, newManualOverrideLevel);
    }

    protected override void OnRemedySuccess()
    {
        Log.LogInformation(
            "Set SwitchLeg's ManualOverrideLevel to {NewManualOverrideLevel} for SwitchLegID = {SwitchLegId}",
            newManualOverrideLevel, ProblemSwitchLeg.Id);

        // Never stays Never, so the fix is not surfaced to the user. Any other level drops to
        // WhenThereAreOtherErrors.
        if (error.UserReport != UserReportOptions.DoNotShowToUser)
        {
            error.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }
    }
}

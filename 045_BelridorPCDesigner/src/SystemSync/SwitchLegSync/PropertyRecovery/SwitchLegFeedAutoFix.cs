/*
 * Recovers from a rejected switch-leg feed by cutting the staged feed down to 16 characters and
 * assigning it to the switch leg. On success it logs the old and new feed and relaxes how the
 * original error is reported. On failure it logs the attempted value and marks the error as
 * essential for the user.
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
internal sealed class SwitchLegFeedAutoFix : Remedy
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly SetPropertyError<SwitchLeg, string> error;
    /// <summary>
    /// Null until TryRemedy runs. The message properties and both logs read it, so they only carry
    /// a real value after a remedy attempt.
    /// </summary>
    private string newFeed = null!;

    public SwitchLegFeedAutoFix(SetPropertyError<SwitchLeg, string> error)
    {
        this.error = error;
    }
    
    private string InvalidFeed => error.NewPropertyValue;
    
    private SwitchLeg ProblemSwitchLeg => error.ProblemDomainObject;
    private string SwitchLegPath => error.ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

    protected override string ActionTakenMessageOnSuccess => 
        SyncUtilities.StringManagerReader.GetString(StringKeys.OBJECTAUTOFIX_PROPERTY_SET, newFeed, SwitchLegPath);

    protected override string UserActionMessageOnFailure => 
        SyncUtilities.StringManagerReader.GetString(StringKeys.ADD_SWITCHLEG_WITH_ISSUE_MANUAL_FIX, SwitchLegPath);

    protected override void TryRemedy()
    {
        // truncate feed name to max length
        newFeed = SyncUtilities.Truncate(InvalidFeed, 16);
            
        // newFeed is stored before this assignment, so if the setter throws, the failure log still
        // shows the truncated value that was tried.
        ProblemSwitchLeg.Feed = newFeed;
    }
        
    protected override void OnRemedyFailure(Exception ex)
    {
        error.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
        Log.LogError(ex, "Remedy: {RemedyType} failed to set feed of load: {SwitchLegId} to {NewFeed}",
            GetType().Name, ProblemSwitchLeg.Id, newFeed);
    }

    protected override void OnRemedySuccess()
    {
        Log.LogInformation(
            "Set SwitchLeg's Feed from {OldFeed} to {NewFeed} for SwitchLegID = {SwitchLegId}",
            InvalidFeed, newFeed, ProblemSwitchLeg.Id);

        // A report level of Never is kept. Any other level becomes WhenThereAreOtherErrors, since
        // the feed has now been fixed.
        if (error.UserReport != UserReportOptions.DoNotShowToUser)
        {
            error.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }
    }
}

/*
 * Recovers from a rejected engraving text by removing the characters the pattern does not allow
 * and writing the cleaned text back to the property that failed. The remedy reads the target
 * object, the rejected value and the property name from the SetPropertyError it is built with. It
 * stores the cleaned text so that the success message and the logs can show it. On success or
 * failure it adjusts the error's UserReport so the final report matches the outcome.
 */
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.EngravingPositionSync.Recovery;

/// <summary>
/// The auto-fix to remove invalid characters from the EngravingPosition's EngravingText.
/// </summary>
[BelridorLogging]
internal sealed class EngravingPositionTextAutoFix : Remedy
{
    private SetPropertyError<EngravingPosition, string> Error;
    private string newText;

    private static ILogger<EngravingPositionTextAutoFix> Log => BelridorLogging<EngravingPositionTextAutoFix>.Log;

    public EngravingPositionTextAutoFix(SetPropertyError<EngravingPosition, string> error) => Error = error;

    private EngravingPosition ProblemEngravingPosition => Error.ProblemDomainObject;
    private string InvalidText => Error.NewPropertyValue;
    private string PropertyName => Error.PropertyName;

    /// <summary>
    /// Casts the engraving position's parent to KeypadButton; the resulting path is used only in
    /// the user-facing messages.
    /// </summary>
    private string EngravingButtonPath => ((KeypadButton)ProblemEngravingPosition.BelridorParent).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;


    protected override string ActionTakenMessageOnSuccess =>
        SyncUtilities.StringManagerReader.GetString(I18NStrings.EngravingText_RemovedInvalidCharacters, InvalidText, newText, EngravingButtonPath);

    protected override string UserActionMessageOnFailure =>
        SyncUtilities.StringManagerReader.GetString(I18NStrings.EngravingText_FailedToRemoveInvalidCharacters, EngravingButtonPath);


    protected override void TryRemedy()
    {
        // Keeps word characters, punctuation, whitespace and symbols and deletes everything else.
        // For example, a control character embedded in "Off" is removed, leaving "Off". The 100 ms
        // timeout bounds matching time.
        Regex r = new(@"[^\w\p{P}\s\p{S}]", RegexOptions.NonBacktracking, TimeSpan.FromMilliseconds(100));
        // A null rejected value is treated as empty, so newText is never null after this line.
        newText = r.Replace(InvalidText ?? "", "");

        // Only Text and Text2 are handled; any other property name leaves the object unchanged.
        switch (PropertyName)
        {
            case nameof(EngravingPosition.Text):
                ProblemEngravingPosition.Text = newText;
                break;

            case nameof(EngravingPosition.Text2):
                ProblemEngravingPosition.Text2 = newText;
                break;
        }
    }

    protected override void OnRemedyFailure(Exception ex)
    {
        // A failed fix turns the error into one that asks the user to act.
        Error.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;

        Log.LogError(ex,
            "Remedy: {FixType} failed to set {PropertyName} for engraving position: {EngravingPositionId} to {NewText}",
            GetType(), PropertyName, ProblemEngravingPosition.Id, newText);
    }

    protected override void OnRemedySuccess()
    {
        // An error already set to report complete problem details keeps that level; otherwise it
        // is switched to reporting the old and new values.
        if (Error.UserReport != UserReportOptions.ShowAsNeedsUserAction)
        {
            Error.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }

        Log.LogInformation(
            "{PropertyName} of {ObjectType}: {ObjectId}|{Text} changed from {OldText} to {NewText}.",
            PropertyName,
            ProblemEngravingPosition.ObjectType,
            ProblemEngravingPosition.Id,
            ProblemEngravingPosition.Text,
            InvalidText,
            newText);
    }
}

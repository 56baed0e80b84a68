/*
 * Repairs a rejected object name by normalizing the invalid name and making it unique within the
 * nearest Area ancestor when needed. It then assigns the name to the object and updates the
 * wrapped SetPropertyError's UserReport to show whether the fix worked. The chosen name is kept in
 * a field so the success message and the logs can quote it.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;

[BelridorLogging]
internal sealed class DomainObjectNameAutoFix<T> : Belridor.PCDesigner.SystemSyncCommon.Remedy
    where T : ProjectDomainObjectBase
{
    private SetPropertyError<T, string> m_SetPropertyError;
    /// <summary>
    /// Set only by TryRemedy; it is still null if the remedy fails before a name is chosen, and the
    /// failure log then shows no name.
    /// </summary>
    private string newName;

    public DomainObjectNameAutoFix(SetPropertyError<T, string> error)
    {
        m_SetPropertyError = error;
    }

    private T ProblemDomainObject => m_SetPropertyError.ProblemDomainObject;
    private string InvalidName => m_SetPropertyError.NewPropertyValue;
    private string ObjectTypeName => ProblemDomainObject.ObjectType.ToString();

    private string DomainObjectPath => m_SetPropertyError.ProblemDomainObject
        .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

    protected override string ActionTakenMessageOnSuccess =>
        SyncUtilities.StringManagerReader.GetString(I18NStringKey.ObjectNameRemediationMessage, ObjectTypeName,
            newName, DomainObjectPath);

    protected override string UserActionMessageOnFailure =>
        SyncUtilities.StringManagerReader.GetString(I18NStringKey.ObjectNameRemediationFailureMessage,
            DomainObjectPath);

    protected override void OnRemedySuccess()
    {
        Log.LogInformation(
            "Trying to set name {NewName} to {ObjectType}:{ObjectId}", newName,
            ProblemDomainObject.ObjectType, ProblemDomainObject.Id);
        // An error set to None stays silent; any other option is replaced so the error is reported
        // as a remedy action.
        if (m_SetPropertyError.UserReport != UserReportOptions.DoNotShowToUser)
        {
            m_SetPropertyError.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }
    }

    protected override void TryRemedy()
    {
        var result = DomainObjectNameUtils.GetNormalizedName(ProblemDomainObject, InvalidName);
        // If normalizing yields the object's current name, no duplicate check is needed because
        // the object already holds that name; any other name goes through the sibling check.
        newName = result == ProblemDomainObject.Name ? result : CorrectDuplicateName(result);

        ProblemDomainObject.Name = newName;
    }

    protected override void OnRemedyFailure(Exception ex)
    {
        // Overwrites the report option unconditionally, even when it was None.
        m_SetPropertyError.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
        Log.LogError(ex, "Remedy: {RemedyType} failed to set Name of {ObjectType}:{ObjectId} to {NewName}",
            GetType().Name, ProblemDomainObject.ObjectType, ProblemDomainObject.Id, newName);
    }

    private string CorrectDuplicateName(string illegalName)
    {
        // Asks the nearest Area ancestor for the next free name for this object, starting from the
        // normalized one.
        return ((Area)ProblemDomainObject.GetAncestorObject(ObjectType.Area))
            .GetNextAvailableNameInList(m_SetPropertyError.ProblemDomainObject, illegalName);
    }

    private static ILogger<DomainObjectNameAutoFix<T>> Log => BelridorLogging<DomainObjectNameAutoFix<T>>.Log;
}

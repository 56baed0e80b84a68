/*
 * Records, as a recoverable error, a relationship that could not be applied between two project
 * domain objects during sync. The error can log itself and can give a localized message naming the
 * problem object's path.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon;

[BelridorLogging]
public record DomainObjectRelationAssignmentError<O, T>
    (O ProblemDomainObject, string RelationshipName, T TargetDomainObject, UserReportOptions UserFacingAction,
            string ExceptionMessage)
    : IRecoverableError where O : ProjectDomainObjectBase where T : ProjectDomainObjectBase
{
    private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
    /// <summary>
    /// Starts as the action passed at construction; the internal setter lets remedies in this
    /// assembly change how the error is reported.
    /// </summary>
    public UserReportOptions UserReport { get; internal set; } = UserFacingAction;

    public void LogErrorMessage()
    {
        // Logs at Information level, keyed by the problem object's Id, with the localized
        // description and the raw exception text.
        Log.LogInformation("{ObjectId}: {ErrorDescription} | ExceptionMessage = {ExceptionMessage}",
            ProblemDomainObject.Id, UserFacingErrorDescription(), ExceptionMessage);
    }

    public string UserFacingErrorDescription()
    {
        return stringManager.GetString(I18NStringKey.DomainObjectRelationshipMessage,
            ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    private static ILogger<DomainObjectRelationAssignmentError<O, T>> Log =>
        BelridorLogging<DomainObjectRelationAssignmentError<O, T>>.Log;
}

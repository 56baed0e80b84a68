/*
 * Records, as a recoverable error, a property value that could not be set on a project domain
 * object during sync. Its localized message names the property, the object's type and name, and
 * the rejected value. The remedies take it in and adjust its UserReport.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon;

[BelridorLogging]
public record SetPropertyError<O, T>
    (O ProblemDomainObject, string PropertyName, T NewPropertyValue, UserReportOptions UserFacingAction,
            string ExceptionMessage)
    : IRecoverableError
    where O : ProjectDomainObjectBase
{
    private readonly IBelridorI18NReaderInstance StringManagerHWQSUI = BelridorI18NReader.GetReader().GetInstance();
    public UserReportOptions UserReport { get; internal set; } = UserFacingAction;

    public void LogErrorMessage()
    {
        Log.LogInformation("{ObjectId}: {ErrorDescription} | ExceptionMessage = {ExceptionMessage}",
            ProblemDomainObject.Id, UserFacingErrorDescription(), ExceptionMessage);
    }

    public string UserFacingErrorDescription()
    {
        // The cast to object lets ?? apply to any T, so a null value appears in the message as the
        // text "null".
        return StringManagerHWQSUI.GetString(I18NStringKey.SetPropertyFailureMessage, PropertyName,
            ProblemDomainObject.ObjectType, ProblemDomainObject.Name, (object)NewPropertyValue ?? "null");
    }

    private static ILogger<SetPropertyError<O, T>> Log => BelridorLogging<SetPropertyError<O, T>>.Log;
}

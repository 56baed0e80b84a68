/*
 * Non-recoverable sync error for an enum value, read from a staged object, that the target enum
 * type does not define. The object id, enum type and value go only to the Information-level log.
 */
#nullable enable

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace Belridor.PCDesigner.SystemSync.StagedDOGeneration;

[BelridorLogging]
public record InvalidEnumValueError(
    uint StagedObjectId,
    Type EnumType,
    uint? EnumValue) : INonRecoverableError
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly IBelridorI18NReaderInstance StringManagerHWQSUI = BelridorI18NReader.GetReader().GetInstance();

    public UserReportOptions UserReport => default;

    public void LogErrorMessage()
    {
        Log.LogInformation(
            "ProcSync | Invalid enum value {EnumValue} was read for enum type {EnumType} for staged object with id {StagedObjectId}",
            EnumValue,
            EnumType,
            StagedObjectId);
    }

    public string UserFacingErrorDescription()
    {
        // The user message takes no values, only a null culture, so it reads the same for every
        // object and value.
        return StringManagerHWQSUI.GetString(I18NStringKey.SsmGenericInvalidEnumValue, (CultureInfo?)null);
    }
}

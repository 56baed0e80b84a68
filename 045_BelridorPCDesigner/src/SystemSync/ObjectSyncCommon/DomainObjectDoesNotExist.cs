/*
 * A recoverable error for a staged object whose id could not be fetched as a domain object of the
 * given type. It asks for SkipMoveOn reporting. It logs at information level, joining the
 * localized user-facing text with a fixed developer message. The localized text comes from a
 * reader instance taken once in the constructor.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon
{
    /// <summary>
    /// Represents a recoverable error that occurs when a domain object cannot be fetched by Id. This case can be observed when the object was deleted 
    /// from the database prior to sync, but the user wants to be able to preserve their sync data, so we present them with an error that they can undo 
    /// to preserve their sync data.
    /// </summary>
    /// <param name="ProblemStagedObject">The staged object that could not be fetched.</param>
    /// <param name="DomainObjectType">The type of the domain object that could not be fetched.</param>
    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
    public record DomainObjectDoesNotExist<O> : IRecoverableError where O : IStagedObject
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public O ProblemStagedObject { get; init; }
        public ObjectType DomainObjectType { get; init; }

        private readonly IBelridorI18NReaderInstance StringManagerHWQSUI;
        public DomainObjectDoesNotExist(O ProblemStagedObject, ObjectType DomainObjectType)
        {
            this.ProblemStagedObject = ProblemStagedObject;
            this.DomainObjectType = DomainObjectType;
            // Taken once per error instance and reused by every call to
            // UserFacingErrorDescription.
            StringManagerHWQSUI = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        /// Rebuilt on each access from the current type and the staged object's ObjectId.
        /// </summary>
        public string ExceptionMessage => 
            $"Update{DomainObjectType} failed | Unable to fetch {DomainObjectType} with Id {ProblemStagedObject.ObjectId}. This case can be observed when the object was deleted from the database prior to sync. If the user wants to preserve sync data, they will have to revert to a project version where the object exists.";

        public UserReportOptions UserReport => UserReportOptions.ShowAsNeedsUserAction;

        public void LogErrorMessage()
        {
            Log.LogInformation("{ObjectId}: {ErrorDescription} | ExceptionMessage = {ExceptionMessage}",
                    ProblemStagedObject.ObjectId, UserFacingErrorDescription(), ExceptionMessage);
        }

        public string UserFacingErrorDescription()
        {
            // Reflection finds a public property named Name on the runtime type. If that property
            // is missing or holds null, the id form is used. For example, Name "Lobby" gives
            // DoesNotExistError with the type and "Lobby", while a staged object without Name and
            // id 42 gives DoesNotExistIdError with the type and 42.
            var objectName = ProblemStagedObject.GetType().GetProperty("Name")?.GetValue(ProblemStagedObject)?.ToString();
            return objectName == null ? StringManagerHWQSUI.GetString(I18NStringKey.DoesNotExistIdError, DomainObjectType, ProblemStagedObject.ObjectId) :
                StringManagerHWQSUI.GetString(I18NStringKey.DoesNotExistError, DomainObjectType, objectName);
        }

        /// <summary>
        /// Since the record has no primary constructor, this method is what allows positional
        /// deconstruction such as var (staged, type) = error.
        /// </summary>
        public void Deconstruct(out O ProblemStagedObject, out ObjectType DomainObjectType)
        {
            ProblemStagedObject = this.ProblemStagedObject;
            DomainObjectType = this.DomainObjectType;
        }
    }
}

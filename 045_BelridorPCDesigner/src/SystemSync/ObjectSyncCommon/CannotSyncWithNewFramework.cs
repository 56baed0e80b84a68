/*
 * Records, as a recoverable error, a property value from the data source that this framework could
 * not apply to a domain object. Logging it at information level names the property, the value and
 * the object's type and id. It carries no user report option or user-facing text of its own.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon
{
    /// <summary>
    /// Represents a recoverable error that occurs when a property is defined in the data source, but could not be synced with the new framework.
    /// </summary>
    /// <param name="ProblemDomainObject">The domain object where the property could not be synced.</param>
    /// <param name="PropertyName">The name of the property that could not be synced.</param>
    /// <param name="NewPropertyValue">The value of the property that could not be synced.</param>
    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
    public record CannotSyncWithNewFramework(DomainObjectBase ProblemDomainObject, string PropertyName, object NewPropertyValue) : IRecoverableError
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Returns the enum's default value rather than naming an option.
        /// </summary>
        public UserReportOptions UserReport => default;

        public void LogErrorMessage()
        {
            Log.LogInformation("Syncing of {PropertyName} with value: {NewPropertyValue} of {ObjectType}:{ObjectId} will be done by old framework",
                    PropertyName, NewPropertyValue, ProblemDomainObject.ObjectType, ProblemDomainObject.Id);
        }

        public string UserFacingErrorDescription()
        {
            return String.Empty;
        }
    }
}

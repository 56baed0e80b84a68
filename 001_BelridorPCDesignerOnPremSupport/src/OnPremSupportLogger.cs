/*
 * Routes on-premises support exceptions, debug messages and log messages to one shared static
 * logger, each through a delegate property that callers can replace.
 */
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.OnPremSupport
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;

    [BelridorLogging]
    public class OnPremSupportLogger : IOnPremSupportLogger
    {
        public Action<string, Exception> OnException { get; set; } = (_, exception) =>
            Log.LogError(exception);

        public Action<string> OnDebug { get; set; } = message =>
           Log.LogInformation("On Prem - {Message}", message) ;

        /// <summary>
        /// Implemented explicitly, so this delegate can be reached only through an
        /// IOnPremSupportLogger reference.
        /// </summary>
        Action<string> IOnPremSupportLogger.Log { get; set; } = (logmessage) =>
           Log.LogInformation("On Prem - {LogMessage}", logmessage);

        private static ILogger<OnPremSupportLogger> Log => BelridorLogging<OnPremSupportLogger>.Log;
    }
}

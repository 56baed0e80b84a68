/*
 * Adds a test on ProjectRecoveryState: RecoveryNeeded and NotRecoverable count as inconsistent,
 * while Unknown, RecoveryNotNeeded and any other value give false.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public static partial class ProjectRecoveryStateExtensionMethods
    {
        private class LogT { }
        public static bool isInconsistentWithProjectFile( this ProjectRecoveryState state )
        {
            if( state == ProjectRecoveryState.RecoveryNeeded || state == ProjectRecoveryState.NotRecoverable )
            {
                return true;
            }
            return false;
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    }
}

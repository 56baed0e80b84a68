/*
 * Maps a DemoModeStatus to a demo-mode flag: Off gives false, while On and Auto (every state but Off,
 * as the project data reads it) give true.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static partial class DemoModeStatusExtension
    {
        private class LogT { }
        private static ILogger<DemoModeStatusExtension.LogT> Log => BelridorLogging<DemoModeStatusExtension.LogT>.Log;
        public static bool IsDemoMode(this DemoModeStatus DemoModeStatus)
        {
            bool isDemoMode = false;

            switch (DemoModeStatus)
            {
                case DemoModeStatus.Off:
                    isDemoMode = false;
                    break;
                case DemoModeStatus.On:
                case DemoModeStatus.Auto:
                    isDemoMode = true;
                    break;
                // Any status without a case throws, so a new enum member needs a case here before
                // callers can use it.
                default:
                    throw new NotImplementedException();
            }

            return isDemoMode;
        }
    }
}

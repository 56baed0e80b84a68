/*
 * Reports whether a severity calls for the application to exit. Unknown, ApplicationFatal,
 * DatabaseFatal and ApplicationFatalButNoStackTrace give true; every other value gives false.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public static class ExceptionSeverityExtensionMethods
    {
        public static bool IsExitApplication(this ExceptionSeverity severity)
        {
            return severity switch
            {
                ExceptionSeverity.Unknown => true,
                ExceptionSeverity.ApplicationFatal => true,
                ExceptionSeverity.DatabaseFatal => true,
                ExceptionSeverity.ApplicationFatalButNoStackTrace => true,
                _ => false,
            };
        }
    }
}

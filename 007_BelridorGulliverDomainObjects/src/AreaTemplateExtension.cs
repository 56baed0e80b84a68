/*
 * Reports whether an area template counts as user added: a null template never does, and otherwise
 * the answer is its IsTemplate flag.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static partial class AreaTemplateExtension
    {
        private class LogT { }
        public static bool IsUserAddedTemplate(this AreaTemplate areaTemplate)
        {
            return areaTemplate != null && areaTemplate.IsTemplate;
        }

        #region Log
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        #endregion
    }
}

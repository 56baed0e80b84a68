/*
 * Holds the project name and product type read from a recovery file's database by
 * GetProjectInfoForRecoveryDatabase; a default value has a null name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public struct RecoveryProjectInfo
    {
        public string ProjectName { get; set; }
        public ProductType ProductType { get; set; }

        private static ILogger<RecoveryProjectInfo> Log => BelridorLogging<RecoveryProjectInfo>.Log;
    }
}

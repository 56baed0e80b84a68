/*
 * Carries a product name together with its chosen features.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    /// <summary>
    /// Configuration
    /// </summary>
    public class ConfigurationDto
    {
        public string Product { get; set; }

        public FeaturesDto Features { get; set; }
    }
}

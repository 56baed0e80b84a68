/*
 * Holds process-wide localization settings: the resource folder path, which is resolved lazily
 * from the core configuration, and UI and formatting cultures that callers can override.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NConfiguration
    {
        /// <summary>
        /// Sets the default language to TheLanguages.English.
        /// </summary>
        public const int DefaultLcId = 1033;

        /// <summary>
        /// Null until the first read, when the getter fills it from the core configuration's
        /// resources location.
        /// </summary>
        private static string resourceFolderPath;

        public const string resourceFolderName = "res";
        /// <summary>
        /// Gets the resource folder path.
        /// </summary>
        public static string ResourceFolderPath
        {
            get
            {
                if (resourceFolderPath is null)
                {
                    // For previous versions of Gulliver, the resource folder path was set based on the application program path.
                    // For the latest Gulliver, we don't require the customer applications to include Gulliver Core's resource folder.
                    // So, we have chosen to get the resource folder path from the Gulliver's Core root folder. (The Core's root folder is independent of the customer's (client's) projects folder)
                    resourceFolderPath = GulliverCoreConfiguration.Instance.GetResourcesLocation(resourceFolderName);
                }

                return resourceFolderPath;
            }
            set
            {
                // The reader cache is invalidated only when the path actually changes, so
                // assigning the same path again keeps the cached resources.
                if (resourceFolderPath != value)
                {
                    resourceFolderPath = value;
                    BelridorI18NReader.InvalidateCache();
                }
            }
        }

        private static CultureInfo? currentUiCulture;

        public static CultureInfo? CurrentUICulture
        {
            get
            {
                // Filled from I18NManager on the first read and then kept, so later changes to
                // I18NManager.CurrentUICulture are not seen here unless this is set to null again.
                currentUiCulture ??= I18NManager.CurrentUICulture;

                return currentUiCulture;
            }

            set => currentUiCulture = value;
        }

        /// <summary>
        /// Plain property with no fallback; it stays null until it is set.
        /// </summary>
        public static CultureInfo? CurrentCulture { get; set; }
    }
}

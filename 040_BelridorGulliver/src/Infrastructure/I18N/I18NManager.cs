/*
 * Resolves the application's formatting culture and UI culture once and caches both for the
 * process. The formatting culture comes from the configured culture name. The UI culture follows
 * it unless a test UI culture is configured. Setting a non-null culture writes its name back to
 * the configuration.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// I18N class to manage Cultures and UI Cultures
    /// </summary>
    public static class I18NManager
    {
        // Should not change these in repeated calls
        private static CultureInfo? currentCulture;
        private static CultureInfo? currentUiCulture;

        /// <summary>
        /// Read from the core configuration on every access.
        /// </summary>
        private static string TestUICulture => GulliverCoreConfiguration.Instance.TestUICulture;

        public static CultureInfo? CurrentCulture
        {
            get
            {
                if (currentCulture is null)
                {
                    CultureInfo? appSetCulture = null;
                    try
                    {
                        // An invalid, unknown or null name makes the constructor throw an
                        // ArgumentException, and a copy of the thread's current culture is used
                        // instead.
                        appSetCulture = new CultureInfo(GulliverCoreConfiguration.Instance.ApplicationCulture);
                    }
                    catch (ArgumentException)
                    {
                        appSetCulture = CultureInfo.CurrentCulture.Clone() as CultureInfo;
                    }

                    // A neutral result is replaced by the thread's current culture, so the cached
                    // value is always specific. Example: a configured name of de is neutral and
                    // gets replaced, while de-DE is kept.
                    if (appSetCulture!.IsNeutralCulture)
                    {
                        currentCulture = CultureInfo.CurrentCulture;
                    }
                    else
                    {
                        currentCulture = appSetCulture;
                    }
                }

                return currentCulture;
            }

            set
            {
                if (currentCulture == value)
                {
                    return;
                }

                // Null clears the cache without touching the configuration, so the next read
                // rebuilds the value from the stored name.
                if (value is null)
                {
                    currentCulture = value;
                }
                else
                {
                    if (value.IsNeutralCulture)
                    {
                        throw new BelridorException(message: "A neutral culture cannot be set as the CurrentCulture.",
                                              severity: ExceptionSeverity.ValidationFailure);
                    }

                    currentCulture = value;
                    // Storing the name means that a rebuild after the cache is cleared yields this
                    // culture again.
                    GulliverCoreConfiguration.Instance.ApplicationCulture = currentCulture.Name;
                }
            }
        }

        public static CultureInfo? CurrentUICulture
        {
            get
            {
                if (currentUiCulture is null)
                {
                    if (string.IsNullOrEmpty(TestUICulture))
                    {
                        // The UI culture is fixed at its first read, so later changes to
                        // CurrentCulture do not carry over unless this value is cleared.
                        currentUiCulture = CurrentCulture;
                    }
                    else
                    {
                        // A test UI culture with an unknown name throws here, unlike the
                        // formatting-culture path, which falls back instead.
                        currentUiCulture = new CultureInfo(TestUICulture);
                    }
                }

                return currentUiCulture;
            }

            set => currentUiCulture = value;
        }

        public static CultureInfo InvariantCulture => CultureInfo.InvariantCulture;
    }
}

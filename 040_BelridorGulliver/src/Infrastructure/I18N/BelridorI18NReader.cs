/*
 * Static entry point for the localization reader. Every GetReader call asks the replaceable
 * resolver, which by default returns one reader shared by the whole process.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Controlled access to a resx file containing i18n strings.
    /// </summary>
    public static class BelridorI18NReader
    {
        public static IBelridorI18NReader GetReader()
        {
            return BelridorI18NReaderResolver.ResolveBelridorI18NReader();
        }

        /// <summary>
        /// Does nothing when a test resolver returns another reader type. Otherwise the next
        /// GetInstance call builds a fresh instance that reloads the resource files on demand.
        /// </summary>
        internal static void InvalidateCache()
        {
            // We know our resolver is a singleton, so it's instance will be identical in this method
            (BelridorI18NReaderResolver.ResolveBelridorI18NReader() as BelridorI18NReaderImplementation)?.UnloadCachedData();
        }

        /// <summary>
        /// Override this property to create a custom BelridorI18NReader when testing.
        /// </summary>
        public static IBelridorI18NReaderResolver BelridorI18NReaderResolver { get; set; } = new SingletonBelridorI18NReaderResolver();

    }
}

/*
 * Opens resources embedded in this code's own assembly as streams, through one shared instance
 * that is created lazily on first use.
 */
using System.IO;
using System.Reflection;

namespace Belridor.Gulliver.DatabaseResources
{
    internal class DatabaseResourcesHelper
    {
        private static DatabaseResourcesHelper instance;

        internal static DatabaseResourcesHelper Instance
        {
            get
            {
                // Built on the first access and reused after that.
                if (instance == null)
                {
                    instance = new DatabaseResourcesHelper();
                }
                return instance;
            }
        }

        internal Stream GetResourceStream(string resourcePath)
        {
            // The name must match the full manifest resource name exactly; when no resource
            // matches, the result is null rather than an exception.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath);
        }
    }
}

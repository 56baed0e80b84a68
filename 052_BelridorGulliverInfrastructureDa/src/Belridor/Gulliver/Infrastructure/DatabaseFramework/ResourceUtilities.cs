/*
 * Loads embedded SQL script text by manifest resource name and caches it for the life of the
 * process.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public class ResourceUtilities
    {
        static Dictionary<string, string> resourceScripts;

        static ResourceUtilities()
        {
            resourceScripts = new Dictionary<string, string>();
        }

        public static string GetSqlScriptFromResourceName(string resourceName, Assembly assembly = null)
        {
            // The cache is keyed by name alone, so a later call naming another assembly with the
            // same resource name gets the text loaded first.
            if (resourceScripts.ContainsKey(resourceName))
            {
                return resourceScripts[resourceName];
            }

            Assembly currentAssembly = assembly ?? Assembly.GetExecutingAssembly();
            // A missing resource yields a null stream, which makes the StreamReader constructor
            // throw ArgumentNullException.
            using (Stream stream = currentAssembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    resourceScripts[resourceName] = reader.ReadToEnd();
                    return resourceScripts[resourceName];
                }
            }
        }
    }
}

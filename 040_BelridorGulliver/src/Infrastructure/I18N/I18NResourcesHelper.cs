/*
 * Builds the path of a culture's resource file. Example: folder res and culture fr-FR give
 * res\strings_fr-FR.resources, while the invariant culture's empty name gives strings_.resources.
 */
using System.Globalization;
using System.IO;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public class I18NResourcesHelper
    {
        public static string CreateResourceFilePath(string folderOutputPath, CultureInfo culture)
        {
            string fileName = string.Format(CultureInfo.InvariantCulture, "strings_{0}.resources", culture.Name);
            return Path.Combine(folderOutputPath, fileName);
        }
    }
}

/*
 * Holds shared string constants: the import logger's name and a personalization ID key.
 */
namespace Belridor.Gulliver.MyProjectsImport.Constants
{
    internal static class Constants
    {
        internal static readonly string LoggerName = "MyProjectsImportLogger";
        internal static readonly string PersonalizationIDKey = "PERSONALIZATION_ID";
    }
}

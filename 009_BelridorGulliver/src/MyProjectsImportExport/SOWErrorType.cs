/*
 * Two error categories, validation and configuration, for the export flow.
 */
namespace Belridor.Gulliver.MyProjectsImportExport
{
    internal enum SOWErrorType
    {
        ValidationError,
        ConfigurationError
    }
}

/*
 * Marks whether an import has not happened, succeeded or failed.
 */
namespace Belridor.Gulliver.TemplateProjectFramework
{
    public enum ImportStatus
    {
        NotImported,
        Success,
        Fail,
        Delete = 3
    }
}

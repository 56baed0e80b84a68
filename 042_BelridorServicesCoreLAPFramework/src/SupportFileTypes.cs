/*
 * Selects which support file package to produce; the first member is the default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum SupportFileTypes
    {
        BelridorSupportFile,
        CustomerSupportFile
    }
}

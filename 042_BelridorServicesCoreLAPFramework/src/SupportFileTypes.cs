/*
 * Selects which support file package to produce; the first member is the default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum SupportFileTypes
    {
        BelridorSupportFile,
        CustomerSupportFile,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        GeneralSupportFile = 2,
        TimeStampedComprehensiveSupportFile = 4,
    }
}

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
        Standard = 3,
        TimeStampedComprehensiveSupportFile = 4,
        // members named by 047, written here; numbers not in the first commit
        ActivityReports = 5,
        TapCode = 6
    }
}

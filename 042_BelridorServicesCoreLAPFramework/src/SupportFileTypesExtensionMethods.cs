/*
 * Only the BelridorSupportFile type counts as encrypted; every other support file type reports
 * false.
 */
namespace Belridor.Services.Core.LAPFramework
{
    // to avoid hard coding of SupportFileTypes
    public static class SupportFileTypesExtensionMethods
    {
        public static bool IsEncrypted(this SupportFileTypes supportFileType)
        {
            return supportFileType == SupportFileTypes.BelridorSupportFile;
        }
    }
}

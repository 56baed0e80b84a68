/*
 * Reasons a drawing is rejected: it is too large, or it has more than one page.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public enum InvalidDrawingSizeErrorType
    {
        FileTooLarge,
        MultiPageFile,
        // members named by 047, written here; numbers not in the first commit
        TooSmallAtSpecificPages = 2,
        TooSmallToImport = 3
    }
}

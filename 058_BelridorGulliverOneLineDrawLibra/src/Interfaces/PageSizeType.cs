/*
 * Two page sizes; Letter is 0 and so is the default.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    public enum PageSizeType
    {
        Letter,

        D
    }
}

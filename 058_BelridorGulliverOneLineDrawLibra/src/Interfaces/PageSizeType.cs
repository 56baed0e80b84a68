/*
 * The page sizes; Letter is 0 and so is the default.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    public enum PageSizeType
    {
        Letter,

        D,

        // the members the page properties and breakers name, appended
        A = 2,

        LetterPortrait = 3,
        // members named by 047, written here; numbers not in the first commit
        ARCH_D = 4,
        Legal = 5,
        PageSize24x36 = 6,
        PageSizeC = 7,
        // named by 047's one-line report, written here; numbers not in the first commit
        PageSizePortraitLandscape = 8
    }
}

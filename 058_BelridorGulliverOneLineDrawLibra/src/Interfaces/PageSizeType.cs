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
        Legal = 5,
        PageSizeC = 7
    }
}

/*
 * Sets report indentation in characters: Level1 is 1, and each level after that adds 3, from
 * Level2 at 3 up to Level9 at 24.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Enum to indicate report text indentation.
    /// </summary>
    internal enum IndentationLevel
    {
        NoIndentation = 0,
        Level1 = 1,
        Level2 = 3,
        Level3 = 6,
        Level4 = 9,
        Level5 = 12,
        Level6 = 15,
        Level7 = 18,
        Level8 = 21,
        Level9 = 24
    }
}

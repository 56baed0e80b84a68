/*
 * Chooses whether incoming data overwrites existing data or the existing data wins.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public enum MergeStrategyType
    {
        Overwrite,
        ExistingWins,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        None = 2
    }
}

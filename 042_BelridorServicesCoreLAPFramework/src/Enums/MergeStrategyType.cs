/*
 * Chooses whether incoming data overwrites existing data or the existing data wins.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public enum MergeStrategyType
    {
        Overwrite,
        ExistingWins
    }
}

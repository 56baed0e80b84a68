/*
 * Trim operation values numbered 0 to 6, with None = 0 as the default value.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum TrimOperations
    {
        None = 0,
        InitializingTrim = 1,
        SavingTrimValues = 2,
        ReadTrimValues = 3,
        VerifyHighEndTrimValues = 4,
        VerifyLowEndTrimValues = 5,
        ResettingTrimValues = 6,
        // members named by 047, written here; numbers not in the first commit
        NoTrimOperation = 7
    }
}

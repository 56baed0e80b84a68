/*
 * Declares a four-member enum whose members A to D take the default values 0 to 3.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public enum TestEnum
    {
        A, B, C, D
    }
}

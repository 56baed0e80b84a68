/*
 * Written for the security-mode tree, which gives a colour light's Execute level entry this value (as a
 * Select entry) when the node supports locking options; no file of the first commit declares the enum or gives
 * its number. Number not in the first commit: 1 holds no GoToLevelOption restore bit, so the restore tests of
 * the tree leave such an entry alone.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    ///     The go-to-level option of a colour light's level entry.
    /// </summary>
    public enum GoToLevelForColorLightsOption
    {
        GoToColor = 1,
    }
}

/*
 * Marks whether a device upgrade runs as a normal or a background upgrade, with None as the 0
 * default for neither.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Device upgrade category to indicate if it is normal or background upgrade
    /// </summary> 
    public enum DeviceUpgradeCategory
    {
        None,
        Normal,
        Background,
        // members named by 047, written here; numbers not in the first commit
        OnDemandUpgrade = 4
    }
}

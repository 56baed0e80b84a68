/*
 * True only for the two architectural glass colours, GreenGlassWhite and ClearGlassWhite; every
 * other colour gives false.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public static class BelridorColorExtensionMethods
{
    #region Static Public Methods

    public static bool IsArchitecturalGlassColor(this BelridorColors color)
    {
        return color is BelridorColors.GreenGlassWhite or
                        BelridorColors.ClearGlassWhite;
    }

    #endregion
}

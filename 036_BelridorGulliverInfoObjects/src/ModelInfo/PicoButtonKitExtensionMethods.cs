/*
 * Tells whether a keypad button kit is one of the three four-button kits and returns false for
 * every other kit.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public static class PicoButtonKitExtensionMethods
{
    public static bool IsPicoFourButton(this PicoButtonKit picoButtonKit)
    {
        return picoButtonKit == PicoButtonKit.FourB_Dual_Scene
            || picoButtonKit == PicoButtonKit.FourB_Scene_Presets
            || picoButtonKit == PicoButtonKit.FourB_Scene_RaiseLower;
    }
}

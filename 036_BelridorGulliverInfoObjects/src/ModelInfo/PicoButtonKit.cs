/*
 * Lists Pico button kits; each member's I18NInformation number ties it to localized text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PicoButtonKit
    {
        [I18NInformation(17555)]
        TwoB,

        [I18NInformation(17556)]
        ThreeB,

        [I18NInformation(17557)]
        TwoBRL,

        [I18NInformation(17558)]
        ThreeBRL,

         /// <summary>
         /// Values follow declaration order, not the text numbers, so FourB_Scene_Presets is 4 and
         /// FourB_Dual_Scene is 5.
         /// </summary>
         [I18NInformation(24277)]
        FourB_Scene_Presets,

        [I18NInformation(24276)]
        FourB_Dual_Scene,

        [I18NInformation(24278)]
        FourB_Scene_RaiseLower,


    }
}

/*
 * Picks button artwork for a realistic remote control drawing according to the control's PicoType
 * kit. A single static method reads the kit and assigns DrawingBrush resources to up to three
 * shapes: Pico_Buttons for the white/gray finish, Pico_Buttons_For_Light_Colors and
 * Pico_Buttons_For_Dark_Colors. Each kit group fills a fixed subset of those shapes, and any shape
 * a group does not touch keeps whatever fill it already had. Kits not listed in the switch change
 * nothing.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Gulliver.InfoObjects.ModelInfo;
    
    /// <summary>
    /// Interaction logic for RealisticPicoProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        #region Methods

        /// <summary>
        /// Static, so it works only on the control passed in as csd and reads no other state. Each
        /// brush comes from FindResource, which searches up the element tree and then the
        /// application resources, and throws if the key is found nowhere. The `as DrawingBrush`
        /// cast gives null, and so an empty fill, when a key resolves to something other than a
        /// DrawingBrush. Calling it twice for the same kit reassigns the same brushes, so repeat
        /// calls are harmless.
        /// </summary>
        private static void SetupDrawingBrushes(RealisticPicoProgrammableDevice csd)
        {
            // There is no default branch, so an unlisted PicoType leaves all three fills exactly
            // as they were. Only the kit value picks a branch, and nothing else on the control is
            // consulted.
            switch (csd.PicoType)
            {
                // These kits and the next three single-brush groups fill only the light-colors
                // shape. Pico_Buttons and the dark-colors shape keep their previous artwork, which
                // may be left over from an earlier kit if PicoType was changed.
                case ModelAppearanceType.PicoKits.MRF2_2B:
                case ModelAppearanceType.PicoKits.MRF2_2BRL:
                case ModelAppearanceType.PicoKits.MRF2_4BF:
                case ModelAppearanceType.PicoKits.PJSD2:
                case ModelAppearanceType.PicoKits.PJSD2RL:
                case ModelAppearanceType.PicoKits.TAG3X6:
                case ModelAppearanceType.PicoKits.TAG4X1:
                case ModelAppearanceType.PicoKits.TAG4X2:
                case ModelAppearanceType.PicoKits.TGB4X1:
                case ModelAppearanceType.PicoKits.TGB4X2:
                case ModelAppearanceType.PicoKits.TGB6X2:
                case ModelAppearanceType.PicoKits.TGB8X2:
                case ModelAppearanceType.PicoKits.TGBD8X1:
                case ModelAppearanceType.PicoKits.TGBD8X2:
                case ModelAppearanceType.PicoKits.VCP:
                    // All fifteen kits in this group share one brush, so changing that resource
                    // changes every one of them at once.
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2-3BRL-DrawingBrush") as DrawingBrush;
                    break;
                // MRF2_3B and VRF4MS share the "MRF2-3B" brush. Their dark variants, MRF2_3B_DARK
                // and VRF4MS_DARK, are handled further down in a branch that fills all three
                // shapes.
                case ModelAppearanceType.PicoKits.MRF2_3B:
                case ModelAppearanceType.PicoKits.VRF4MS:                
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2-3B-DrawingBrush") as DrawingBrush;
                    break;
                // MRF2_2BL is handled separately from the MRF2_2BL colour variants further down,
                // and only its light-colors shape is filled.
                case ModelAppearanceType.PicoKits.MRF2_2BL:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2-2BL-DrawingBrush") as DrawingBrush;
                    break;
                // MRF2_2BRL_2BL maps to the "MRF2-2BRL" brush, while plain MRF2_2BRL sits in the
                // first group and uses the "MRF2-3BRL" brush.
                case ModelAppearanceType.PicoKits.MRF2_2BRL_2BL:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2-2BRL-DrawingBrush") as DrawingBrush;
                    break;
                // From here on, most groups fill all three shapes with a matched WhiteGray, Light
                // and Dark brush set sharing one key prefix. The 2B, 2BRL, 3B and 3BRL VA families
                // each follow this pattern.
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FO_RB:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FO_WW:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_BL:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_NF:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_PK:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_RD:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_TL:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_FS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_GS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_GS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_GS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_2B_GS_WW:
                case ModelAppearanceType.PicoKits.HWIC_2B_RB:
                case ModelAppearanceType.PicoKits.VA_2B:
                case ModelAppearanceType.PicoKits.VA_2B_RF:
                case ModelAppearanceType.PicoKits.VA_2B_RF_LA:
                    // For example, PicoType VA_2B_RF reaches this branch and gets
                    // "VA-2B-WhiteGray", "VA-2B-Light" and "VA-2B-Dark" on the three shapes.
                    csd.Pico_Buttons.Fill = csd.FindResource("VA-2B-WhiteGray-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VA-2B-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VA-2B-Dark-DrawingBrush") as DrawingBrush;
                    break;
                // This kit uses the same "PICO_2B_Firecrest" brush for both the white/gray and the
                // light shapes, and only the dark shape gets its own resource.
                case ModelAppearanceType.PicoKits.Pico2BFirecrest:
                    csd.Pico_Buttons.Fill = csd.FindResource("PICO_2B_Firecrest") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("PICO_2B_Firecrest") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("PICO_2B_Firecrest_Dark") as DrawingBrush;
                    break;
                // These are the 2BRL counterparts of the group above, with the same three-shape
                // pattern using "VA-2BRL" keys.
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FO_RB:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FO_WW:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_BL:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_NF:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_PK:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_RD:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_TL:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_FS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_GS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_GS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_GS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_2BRL_GS_WW:
                case ModelAppearanceType.PicoKits.HWIC_2BRL_RB:
                case ModelAppearanceType.PicoKits.VA_2BRL:
                case ModelAppearanceType.PicoKits.VA_2BRL_RF:
                case ModelAppearanceType.PicoKits.VA_2BRL_RF_LA:
                    csd.Pico_Buttons.Fill = csd.FindResource("VA-2BRL-WhiteGray-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VA-2BRL-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VA-2BRL-Dark-DrawingBrush") as DrawingBrush;
                    break;
                // This group gets "VA-3B" keys. The HWI_VA_3B_FS_LA kits are not here; they are
                // handled further down with the 3BRL light artwork.
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FO_RB:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FO_WW:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_BL:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_NF:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_PK:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_RD:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_TL:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_GS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_GS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_GS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_GS_WW:
                case ModelAppearanceType.PicoKits.HWIC_3B_RB:
                case ModelAppearanceType.PicoKits.VA_3B:
                case ModelAppearanceType.PicoKits.VA_3B_RF:
                case ModelAppearanceType.PicoKits.VA_3B_RF_LA:
                    csd.Pico_Buttons.Fill = csd.FindResource("VA-3B-WhiteGray-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VA-3B-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VA-3B-Dark-DrawingBrush") as DrawingBrush;
                    break;
                // This group gets the full "VA-3BRL" set, including its WhiteGray brush on
                // Pico_Buttons.
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FO_RB:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FO_WW:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_BL:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_NF:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_PK:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_RD:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_TL:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_FS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_GS_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_GS_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_GS_US:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_GS_WW:
                case ModelAppearanceType.PicoKits.HWIC_3BRL_RB:
                case ModelAppearanceType.PicoKits.VA_3BRL:
                case ModelAppearanceType.PicoKits.VA_3BRL_RF:
                case ModelAppearanceType.PicoKits.VA_3BRL_RF_LA:
                // The PROX kits and VA_3BRL_4K are grouped with the 3BRL family. For example,
                // PROX_1BW gets the same three VA-3BRL brushes as VA_3BRL.
                case ModelAppearanceType.PicoKits.PROX_1BW:
                case ModelAppearanceType.PicoKits.PROX_2BW:
                case ModelAppearanceType.PicoKits.PROX_2BW_S:
                case ModelAppearanceType.PicoKits.VA_3BRL_4K:
                    csd.Pico_Buttons.Fill = csd.FindResource("VA-3BRL-WhiteGray-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VA-3BRL-Dark-DrawingBrush") as DrawingBrush;
                    break;
                // These colour variants put the Light brush on Pico_Buttons instead of the
                // WhiteGray one, so two of the three shapes show the same artwork. The branch at
                // the HWI_VA_3B_FS_LA kits assigns the identical set.
                case ModelAppearanceType.PicoKits.VA_3BRL_BL:
                case ModelAppearanceType.PicoKits.VA_3BRL_GR:
                case ModelAppearanceType.PicoKits.VA_3BRL_LV:
                    csd.Pico_Buttons.Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VA-3BRL-Dark-DrawingBrush") as DrawingBrush;
                    break;
                // The MRF2 colour-variant groups set light, then dark, then white/gray. The three
                // assignments do not depend on each other, so their order does not matter.
                case ModelAppearanceType.PicoKits.MRF2_2BL_BLK:
                case ModelAppearanceType.PicoKits.MRF2_2BL_GRY:
                case ModelAppearanceType.PicoKits.MRF2_2BL_WHT:
                case ModelAppearanceType.PicoKits.MRF2_2BL_DARK_2BL:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2_2BL_DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("MRF2_2B_Darkbrush") as DrawingBrush;
                    csd.Pico_Buttons.Fill = csd.FindResource("MRF2_2B_WGbrush") as DrawingBrush;
                    break;
                // This is the 2BRL counterpart of the group above, with "MRF2_2BRL" keys on all
                // three shapes.
                case ModelAppearanceType.PicoKits.MRF2_2BRL_BLK:
                case ModelAppearanceType.PicoKits.MRF2_2BRL_GRY:
                case ModelAppearanceType.PicoKits.MRF2_2BRL_WHT:
                case ModelAppearanceType.PicoKits.MRF2_2BRL_DARK_2BRL:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2_2BRL_DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("MRF2_2BRL_Darkbrush") as DrawingBrush;
                    csd.Pico_Buttons.Fill = csd.FindResource("MRF2_2BRL_WGbrush") as DrawingBrush;
                    break;
                // VRF4MS_DARK shares this artwork with the MRF2_3B colour variants, while plain
                // VRF4MS uses the single "MRF2-3B" brush above.
                case ModelAppearanceType.PicoKits.MRF2_3B_BLK:
                case ModelAppearanceType.PicoKits.MRF2_3B_GRY:
                case ModelAppearanceType.PicoKits.MRF2_3B_WHT:
                case ModelAppearanceType.PicoKits.MRF2_3B_DARK:
                case ModelAppearanceType.PicoKits.VRF4MS_DARK:                    
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2_3B_DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("MRF2_3B_Darkbrush") as DrawingBrush;
                    csd.Pico_Buttons.Fill = csd.FindResource("MRF2_3B_WGbrush") as DrawingBrush;
                    break;
                // Unlike the other MRF2 colour groups, this one gets its white/gray artwork from
                // "PicoWhiteGrayDrawingBrush" rather than a kit-prefixed key.
                case ModelAppearanceType.PicoKits.MRF2_3BRL_BLK:
                case ModelAppearanceType.PicoKits.MRF2_3BRL_GRY:
                case ModelAppearanceType.PicoKits.MRF2_3BRL_WHT:
                case ModelAppearanceType.PicoKits.MRF2_3BRL_DARK:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("MRF2_3BRL_DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("MRF2_3BRL_Darkbrush") as DrawingBrush;
                    csd.Pico_Buttons.Fill = csd.FindResource("PicoWhiteGrayDrawingBrush") as DrawingBrush;
                    break;
                // Both VCP single-button kits put one brush on the light and dark shapes and leave
                // Pico_Buttons untouched. Plain VCP is in the first group and fills only the light
                // shape.
                case ModelAppearanceType.PicoKits.VCP_BLUE_1BCP_RECESS:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VingCardPico-1B-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VingCardPico-1B-DrawingBrush") as DrawingBrush;
                    break;
                // This kit uses the "...DrawingBrush2" key, so it differs from the recess kit
                // above only in which resource it loads.
                case ModelAppearanceType.PicoKits.VCP_WHITE_1BCP_SURFACE:
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VingCardPico-1B-DrawingBrush2") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VingCardPico-1B-DrawingBrush2") as DrawingBrush;
                    break;
                // These kits, including the surface and VA_BRL_5KW_3BRL variants, get the 3BRL
                // Light brush on both Pico_Buttons and the light shape, and the 3BRL Dark brush on
                // the dark shape.
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_1FS_WW:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_BL:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_GR:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_LV:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_NF:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_PK:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_RD:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_TL:
                case ModelAppearanceType.PicoKits.HWI_VA_3B_FS_LA_US:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_Surface_1A_WH:
                case ModelAppearanceType.PicoKits.HWI_VA_3BRL_Surface_2B_Center_WH:
                case ModelAppearanceType.PicoKits.VA_BRL_5KW_3BRL:
                    csd.Pico_Buttons.Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("VA-3BRL-Dark-DrawingBrush") as DrawingBrush;
                    break;
                // Every kit here gets "Pico4Button-DrawingBrush" on the white/gray and light
                // shapes and its "-Dark" variant on the dark shape.
                case ModelAppearanceType.PicoKits.CPF1:
                case ModelAppearanceType.PicoKits.CPF4F:
                case ModelAppearanceType.PicoKits.CPF4RL:
                case ModelAppearanceType.PicoKits.DOKF4:
                case ModelAppearanceType.PicoKits.DOKF4D:
                case ModelAppearanceType.PicoKits.ESSENTIAL_4B:
                case ModelAppearanceType.PicoKits.ESSENTIAL_4BRL:
                case ModelAppearanceType.PicoKits.MRF5_4BD:
                case ModelAppearanceType.PicoKits.MRF5_4BRLD:
                case ModelAppearanceType.PicoKits.PICO_4B:
                case ModelAppearanceType.PicoKits.Pico4BRL:
                case ModelAppearanceType.PicoKits.PICO_4BL:
                case ModelAppearanceType.PicoKits.PICO_4BRL_BL:
                case ModelAppearanceType.PicoKits.PJS4:
                case ModelAppearanceType.PicoKits.PJS4RL:
                case ModelAppearanceType.PicoKits.VRF4:
                case ModelAppearanceType.PicoKits.VRF4D:
                case ModelAppearanceType.PicoKits.VRF4S:
                case ModelAppearanceType.PicoKits.VRF4SD:
                // PICO_1B is listed with the four-button kits, so it shows the "Pico4Button"
                // artwork as well.
                case ModelAppearanceType.PicoKits.PICO_1B:
                    csd.Pico_Buttons.Fill = csd.FindResource("Pico4Button-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Light_Colors.Fill = csd.FindResource("Pico4Button-DrawingBrush") as DrawingBrush;
                    csd.Pico_Buttons_For_Dark_Colors.Fill = csd.FindResource("Pico4Button-DrawingBrush-Dark") as DrawingBrush;
                    break;
            }
        }

        #endregion Methods

       
    }
}

/*
 * Sorts remote keypad kit values into engraving categories by testing each kit against fixed lists
 * of enum members. Both methods are extension methods on ModelAppearanceType.PicoKits and share no
 * state, so they can be called in any order. IsHospitalityPico checks nine kits directly, while
 * GetSystemButtonKitType runs one switch. That switch returns a single category for most kits and
 * uses the button group number only for the dual-group kit. Any kit missing from a list gets false
 * or null, so adding a new PicoKits member means adding it here as well.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Static holder for the extension methods, so callers can write kit.IsHospitalityPico() or
    /// kit.GetSystemButtonKitType(n) on any PicoKits value.
    /// </summary>
    public static class PicoKitExtensionMethods
    {
        /// <summary>
        /// Returns true only for the nine kits named in the expression and false for every other
        /// value, including numeric values that match no named member. Each of these nine kits also
        /// appears in GetSystemButtonKitType. OnOff, Nightlight, Scene, RaiseLower and SceneNL map
        /// to Lights there, and Drape, Blinds, DrapeAdjustment and GroupDrapeAndBlind map to
        /// Shades, so the two checks can be combined without conflict.
        /// </summary>
        public static bool IsHospitalityPico(this ModelAppearanceType.PicoKits modelAppreance)
        {
            // A chain of plain equality tests joined by short-circuit OR, so evaluation stops at
            // the first match. The method has no side effects and never throws. A new hospitality
            // kit stays false until its member is added to this chain.
            return modelAppreance == ModelAppearanceType.PicoKits.TwoB_Hospitality_OnOff ||
                modelAppreance == ModelAppearanceType.PicoKits.TwoB_Hospitality_Nightlight ||
                modelAppreance == ModelAppearanceType.PicoKits.TwoB_Hospitality_Drape ||
                modelAppreance == ModelAppearanceType.PicoKits.FourB_Hospitality_Scene ||
                modelAppreance == ModelAppearanceType.PicoKits.FourB_Hospitality_RaiseLower ||
                modelAppreance == ModelAppearanceType.PicoKits.FourB_Hospitality_SceneNL ||
                modelAppreance == ModelAppearanceType.PicoKits.FourB_Hospitality_Blinds ||
                modelAppreance == ModelAppearanceType.PicoKits.FourB_Hospitality_DrapeAdjustment ||
                modelAppreance == ModelAppearanceType.PicoKits.FourB_Hospitality_GroupDrapeAndBlind;
        }

        /// <summary>
        /// Returns the System button group kit type. Use this only for System group type engravings
        /// </summary>
        public static ModelAppearanceType.SystemButtonGroupEngravingKitType? GetSystemButtonKitType(this ModelAppearanceType.PicoKits picoKitType, uint ButtonGroupNumber)
        {
            // Starts as null and stays null for any kit that no case below matches, so callers
            // must be ready for a null result.
            ModelAppearanceType.SystemButtonGroupEngravingKitType? systemButtonGroupKitType = null;
            // The switch has no default branch. For every case except
            // FourB_DualGroup_LightAndShade, ButtonGroupNumber is never read, and any value passed
            // for it gives the same result.
            switch (picoKitType)
            {
                // Every label stacked from here down to the assignment falls through to Lights.
                // Single-button-group keypads with text, icons, raise/lower, scene and hospitality
                // variants all share this one category.
                case ModelAppearanceType.PicoKits.R4P_3R_E01:
                case ModelAppearanceType.PicoKits.RKP_3R_I01:
                case ModelAppearanceType.PicoKits.RXP_2_T:
                case ModelAppearanceType.PicoKits.RXP_2_T_I03:
                case ModelAppearanceType.PicoKits.RXP_2R_T:
                case ModelAppearanceType.PicoKits.RXP_2R_T_I03:
                case ModelAppearanceType.PicoKits.RXP_3_T:
                case ModelAppearanceType.PicoKits.RXP_3_T_I03:
                case ModelAppearanceType.PicoKits.RXP_3R_T:
                case ModelAppearanceType.PicoKits.RXP_3R_T_I03:
                case ModelAppearanceType.PicoKits.F2_3BRL_L:
                case ModelAppearanceType.PicoKits.F2_3B_L:
                case ModelAppearanceType.PicoKits.F2_3B_L_E01:
                case ModelAppearanceType.PicoKits.F2_2B_L:
                case ModelAppearanceType.PicoKits.F2_2BRL_L:
                case ModelAppearanceType.PicoKits.TwoB_Light_Icons:
                case ModelAppearanceType.PicoKits.TwoB_Power_Icons:
                case ModelAppearanceType.PicoKits.TwoB_Light_Text:
                case ModelAppearanceType.PicoKits.TwoBRL_Light_Icons:
                case ModelAppearanceType.PicoKits.TwoBRL_Light_Text:
                case ModelAppearanceType.PicoKits.ThreeB_Light_Icons:
                case ModelAppearanceType.PicoKits.ThreeB_Light_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Light_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Light_Text:
                case ModelAppearanceType.PicoKits.TwoB_Hospitality_OnOff:
                case ModelAppearanceType.PicoKits.TwoB_Hospitality_Nightlight:
                case ModelAppearanceType.PicoKits.TwoB_Light_Icons_International:
                case ModelAppearanceType.PicoKits.TwoB_Light_Icons_International_L2:
                case ModelAppearanceType.PicoKits.TwoBRL_Light_Icons_International:
                case ModelAppearanceType.PicoKits.TwoBRL_Light_Icons_International_L2:
                case ModelAppearanceType.PicoKits.ThreeB_Light_Icons_International:
                case ModelAppearanceType.PicoKits.ThreeB_Light_Icons_International_L2:
                case ModelAppearanceType.PicoKits.ThreeBRL_Light_Icons_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Light_Icons_International_L2:
                case ModelAppearanceType.PicoKits.TwoB_Finale_Light_Icons:
                case ModelAppearanceType.PicoKits.TwoB_Finale_NightLight_Icons:
                case ModelAppearanceType.PicoKits.ThreeB_Finale_Light_Icons:
                case ModelAppearanceType.PicoKits.TwoBRL_Finale_Light_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Light_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_NightLight_Icons:
                case ModelAppearanceType.PicoKits.FourB_Scene_RaiseLower:
                case ModelAppearanceType.PicoKits.FourB_Scene_Presets_Text:
                case ModelAppearanceType.PicoKits.FourB_DualScene_Text:
                case ModelAppearanceType.PicoKits.FourB_ToggleButton:
                case ModelAppearanceType.PicoKits.FourB_Hospitality_Scene:
                case ModelAppearanceType.PicoKits.FourB_Hospitality_RaiseLower:
                case ModelAppearanceType.PicoKits.FourB_Hospitality_SceneNL:
                case ModelAppearanceType.PicoKits.Pico4BFamilyRoomWithIcons:
                case ModelAppearanceType.PicoKits.Pico4BKitchenRoomWithIcons:
                case ModelAppearanceType.PicoKits.Pico4BAnyRoomWithIcons:
                case ModelAppearanceType.PicoKits.Pico4BUniversalRoomWithIcons:
                case ModelAppearanceType.PicoKits.Pico4BFamilyRoomWithText:
                case ModelAppearanceType.PicoKits.Pico4BKitchenWithText:
                case ModelAppearanceType.PicoKits.Pico4BAnyRoomWithText:
                case ModelAppearanceType.PicoKits.Pico2BEntryWithIcons:
                case ModelAppearanceType.PicoKits.Pico2BBedsideWithIcons:
                case ModelAppearanceType.PicoKits.Pico2BEntryWithText:
                case ModelAppearanceType.PicoKits.Pico2BBedsideWithText:
                    // Lights is assigned whatever group number the caller passes. For example,
                    // TwoB_Light_Icons with group 0, or with group 5, both return Lights.
                    systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Lights;
                    break;
                // Every label stacked from here down to the next assignment falls through to
                // Shades, including the drape, blind, screen, skylight and the four Shades
                // hospitality kits. An enum member can appear only once in a switch, so moving a
                // kit to a different category means removing its label here first.
                case ModelAppearanceType.PicoKits.R4P_3R_E02:
                case ModelAppearanceType.PicoKits.R4P_3R_E05:
                case ModelAppearanceType.PicoKits.R4P_3R_E06:
                case ModelAppearanceType.PicoKits.R4P_3R_E07:
                case ModelAppearanceType.PicoKits.R4P_3R_E08:
                case ModelAppearanceType.PicoKits.R4P_3R_E09:
                case ModelAppearanceType.PicoKits.R4P_3R_E10:
                case ModelAppearanceType.PicoKits.RKP_3R_I02:
                case ModelAppearanceType.PicoKits.RKP_3R_I08:
                case ModelAppearanceType.PicoKits.RXP_2_T_I04:
                case ModelAppearanceType.PicoKits.RXP_2_T_I13:
                case ModelAppearanceType.PicoKits.RXP_2R_T_I04:
                case ModelAppearanceType.PicoKits.RXP_2R_T_I13:
                case ModelAppearanceType.PicoKits.RXP_3_T_I04:
                case ModelAppearanceType.PicoKits.RXP_3_T_I13:
                case ModelAppearanceType.PicoKits.RXP_3R_T_I04:
                case ModelAppearanceType.PicoKits.RXP_3R_T_I13:
                case ModelAppearanceType.PicoKits.TwoB_Shade_Icons:
                case ModelAppearanceType.PicoKits.TwoB_Drape_Icons:
                case ModelAppearanceType.PicoKits.TwoB_Shade_Text:
                case ModelAppearanceType.PicoKits.TwoB_Shade1_Text:
                case ModelAppearanceType.PicoKits.TwoB_Shade2_Text:
                case ModelAppearanceType.PicoKits.TwoB_Screen_Text:
                case ModelAppearanceType.PicoKits.TwoB_Drape_Text:
                case ModelAppearanceType.PicoKits.TwoB_Blackout_Text:
                case ModelAppearanceType.PicoKits.TwoB_Sheer_Text:
                case ModelAppearanceType.PicoKits.TwoBRL_Shade_Icons:
                case ModelAppearanceType.PicoKits.TwoBRL_Drape_Icons:
                case ModelAppearanceType.PicoKits.ThreeB_Shade_Icons:
                case ModelAppearanceType.PicoKits.ThreeB_Drape_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Shade_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Drape_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Shade_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Shade1_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Shade2_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Screen_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Drape_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Blackout_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Sheer_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Blind_Text:
                case ModelAppearanceType.PicoKits.TwoB_Hospitality_Drape:
                case ModelAppearanceType.PicoKits.TwoB_Screen_Text_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Shade_Icons_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Shade_Text_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Blackout_Text_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Sheer_Text_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Blind_Text_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Skylight_Text_International:
                case ModelAppearanceType.PicoKits.ThreeBRL_Drapery_Text_International:
                case ModelAppearanceType.PicoKits.TwoBRL_Finale_Shade_Icons:
                case ModelAppearanceType.PicoKits.TwoB_Finale_Screen_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Shade_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Shade_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Blackout_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Sheer_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Blind_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Skylight_Text:
                case ModelAppearanceType.PicoKits.ThreeBRL_Finale_Drapery_Text:
                case ModelAppearanceType.PicoKits.FourB_Scene_RaiseLower_Shade:
                case ModelAppearanceType.PicoKits.FourB_Scene_Presets_Text_Shade:
                case ModelAppearanceType.PicoKits.FourB_DualScene_Text_Shade:
                case ModelAppearanceType.PicoKits.FourB_Hospitality_Blinds:
                case ModelAppearanceType.PicoKits.FourB_Hospitality_DrapeAdjustment:
                case ModelAppearanceType.PicoKits.FourB_Hospitality_GroupDrapeAndBlind:
                case ModelAppearanceType.PicoKits.ThreeBRL_ShadeTiltBlind_Icons:
                    // Shades is assigned regardless of ButtonGroupNumber, in the same way as the
                    // Lights block.
                    systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Shades;
                    break;
                // TwoB_Finale_Appliance_Icons is the only kit that maps to Appliances.
                case ModelAppearanceType.PicoKits.TwoB_Finale_Appliance_Icons:
                    systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Appliances;
                    break;
                // Both audio icon kits, the standard one and the International one, map to Audio.
                case ModelAppearanceType.PicoKits.ThreeBRL_Audio_Icons:
                case ModelAppearanceType.PicoKits.ThreeBRL_Audio_Icons_International:
                    systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Audio;
                    break;
                // ThreeBRL_Fan_Icons is the only kit that maps to Fans.
                case ModelAppearanceType.PicoKits.ThreeBRL_Fan_Icons:
                    systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Fans;
                    break;
                // This kit's name contains Shade, but it is kept out of the Shades block above and
                // returns HorizontalSheerBlinds instead.
                case ModelAppearanceType.PicoKits.ThreeBRL_BrownThrasher_Shade_Text:
                    systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.HorizontalSheerBlinds;
                    break;
                // This is the only kit whose category depends on which button group is asked
                // about. Group 0 gives Lights, group 1 gives Shades, and any other number leaves
                // the result null.
                case ModelAppearanceType.PicoKits.FourB_DualGroup_LightAndShade:
                    // uint.MinValue is 0, so this branch handles the first button group. Since the
                    // parameter is unsigned, no negative group numbers can reach this check.
                    if (ButtonGroupNumber == uint.MinValue)
                    {
                        // Group 0 of the dual-group kit is the lighting group.
                        systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Lights;
                    }
                    else
                    if (ButtonGroupNumber == 1)
                    {
                        // Group 1 of the dual-group kit is the shade group.
                        systemButtonGroupKitType = ModelAppearanceType.SystemButtonGroupEngravingKitType.Shades;
                    }
                    // Breaking out without an assignment for group numbers of 2 or more keeps the
                    // initial null. For example, FourB_DualGroup_LightAndShade with
                    // ButtonGroupNumber 2 returns null rather than one of the two categories.
                    break;
            }
            // Returns the chosen category, or null when the kit is not in any list or the
            // dual-group kit was given a group number other than 0 or 1. Callers should check
            // HasValue before using the result.
            return systemButtonGroupKitType;
        }
    }
}

/*
 * Lists the engraving and layout styles of Pico keypads, most of them tied to localized text
 * through an I18NInformation number. No member has an explicit value, so each takes its place in
 * the list: Unknown is 0 and the last, ThreeBRL_ShadeTiltBlind_Icons, is 131. Inserting or moving
 * a member renumbers every member after it, which changes any stored or cast value. Many styles
 * share one text number, so the display text alone does not tell styles apart.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PicoLayoutStyle
    {
        /// <summary>
        /// Unknown is value 0, so an unset field of this type reads as Unknown.
        /// </summary>
        Unknown,
        F2_2BRL_L,
        F2_2B_L,
        F2_3BRL_L,
        F2_3B_L,
        F2_3B_L_E01,
        OneButtonVingCard,
        R4P_3R,
        R4P_3R_E01,
        R4P_3R_E02,
        R4P_3R_E05,
        R4P_3R_E06,
        R4P_3R_E07,
        R4P_3R_E08,
        R4P_3R_E09,
        R4P_3R_E10,
        RKP_3R_I01,
        RKP_3R_I02,
        RKP_3R_I08,
        RXP_2,
        RXP_2R,
        RXP_2R_T_I03,
        RXP_2R_T_I04,
        RXP_2R_T_I13,
        RXP_2_T_I03,
        RXP_2_T_I04,
        RXP_2_T_I13,
        RXP_3,
        RXP_3R,
        RXP_3R_T_I03,
        RXP_3R_T_I04,
        RXP_3R_T_I13,
        RXP_3_T_I03,
        RXP_3_T_I04,
        RXP_3_T_I13,
        /// <summary>
        /// Plain ThreeB and ThreeBRL have no text number, unlike most of their decorated variants
        /// below; ThreeB here is 35 and ThreeBRL is 36.
        /// </summary>
        ThreeB,
        ThreeBRL,
        /// <summary>
        /// This is the first member with a text number, at value 37; none of the members above it
        /// carry one.
        /// </summary>
        [I18NInformation(17570)]
        ThreeBRL_Blackout_Text,
        [I18NInformation(15676)]
        ThreeBRL_Blackout_Text_International,
        [I18NInformation(17572)]
        ThreeBRL_Blind_Text,
        [I18NInformation(23731)]
        ThreeBRL_Blind_Text_International,
        [I18NInformation(17564)]
        ThreeBRL_Drape_Icons,
        [I18NInformation(17569)]
        ThreeBRL_Drape_Text,
        [I18NInformation(23741)]
        ThreeBRL_Drapery_Text_International,
        [I18NInformation(17559)]
        ThreeBRL_Light_Icons,
        [I18NInformation(15670)]
        ThreeBRL_Light_Icons_International,
        [I18NInformation(17561)]
        ThreeBRL_Light_Text,
        [I18NInformation(17568)]
        ThreeBRL_Screen_Text,
        [I18NInformation(17566)]
        ThreeBRL_Shade1_Text,
        [I18NInformation(17567)]
        ThreeBRL_Shade2_Text,
        [I18NInformation(17563)]
        ThreeBRL_Shade_Icons,
        [I18NInformation(23733)]
        ThreeBRL_Shade_Icons_International,
        [I18NInformation(17565)]
        ThreeBRL_Shade_Text,
        [I18NInformation(23732)]
        ThreeBRL_Shade_Text_International,
        [I18NInformation(17571)]
        ThreeBRL_Sheer_Text,
        [I18NInformation(15677)]
        ThreeBRL_Sheer_Text_International,
        [I18NInformation(23773)]
        ThreeBRL_Skylight_Text_International,
        ThreeB_Drape_Icons,
        ThreeB_E01,
        /// <summary>
        /// Shares 17559 with ThreeBRL_Light_Icons, TwoBRL_Light_Icons and TwoB_Light_Icons, so
        /// these four light-icon layouts show the same text.
        /// </summary>
        [I18NInformation(17559)]
        ThreeB_Light_Icons,
        [I18NInformation(15670)]
        ThreeB_Light_Icons_International,
        [I18NInformation(17561)]
        ThreeB_Light_Text,
        ThreeB_Shade_Icons,
        TwoB,
        TwoBRL,
        [I18NInformation(17564)]
        TwoBRL_Drape_Icons,
        [I18NInformation(17559)]
        TwoBRL_Light_Icons,
        [I18NInformation(15670)]
        TwoBRL_Light_Icons_International,
        [I18NInformation(17561)]
        TwoBRL_Light_Text,
        [I18NInformation(17563)]
        TwoBRL_Shade_Icons,
        TwoB_Blackout_Text,
        TwoB_Drape_Icons,
        TwoB_Drape_Text,
        [I18NInformation(17559)]
        TwoB_Light_Icons,
        [I18NInformation(15670)]
        TwoB_Light_Icons_International,
        [I18NInformation(17561)]
        TwoB_Light_Text,
        [I18NInformation(17560)]
        TwoB_Power_Icons,
        [I18NInformation(17568)]
        TwoB_Screen_Text,
        [I18NInformation(15674)]
        TwoB_Screen_Text_International,
        TwoB_Shade1_Text,
        TwoB_Shade2_Text,
        TwoB_Shade_Icons,
        TwoB_Shade_Text,
        TwoB_Sheer_Text,
        TwoButtonVingCard,
        /// <summary>
        /// The Finale light-icon styles reuse 15670, the text number of the International
        /// light-icon styles, while keeping their own values from 85 upward.
        /// </summary>
        [I18NInformation(15670)]
        TwoB_Finale_Light_Icons,
        [I18NInformation(15670)]
        ThreeB_Finale_Light_Icons,
        [I18NInformation(15670)]
        TwoBRL_Finale_Light_Icons,
        [I18NInformation(15670)]
        ThreeBRL_Finale_Light_Icons,
        [I18NInformation(15674)]
        TwoB_Finale_Screen_Text,
        [I18NInformation(23733)]
        ThreeBRL_Finale_Shade_Icons,
        [I18NInformation(23732)]
        ThreeBRL_Finale_Shade_Text,
        [I18NInformation(15676)]
        ThreeBRL_Finale_Blackout_Text,
        [I18NInformation(15677)]
        ThreeBRL_Finale_Sheer_Text,
        [I18NInformation(23731)]
        ThreeBRL_Finale_Blind_Text,
        [I18NInformation(23773)]
        ThreeBRL_Finale_Skylight_Text,
        [I18NInformation(23741)]
        ThreeBRL_Finale_Drapery_Text,
        [I18NInformation(23729)]
        ThreeBRL_BrownThrasher_Shade_Text,
        [I18NInformation(23796)]
        R4P_3R_Light_Text,
        [I18NInformation(23795)]
        R4P_3R_Shade_Text,
        /// <summary>
        /// FourB_Scene_RaiseLower here is 100, while the member of the same name in PicoButtonKit
        /// is 6, so the two enums match by name, not by number.
        /// </summary>
        [I18NInformation(25370)]
        FourB_Scene_RaiseLower,
        [I18NInformation(25370)]
        FourB_Scene_Presets_Text,
        [I18NInformation(25370)]
        FourB_DualScene_Text,
        [I18NInformation(24739)]
        TwoB_Finale_Appliance_Icons,
        [I18NInformation(23733)]
        TwoBRL_Finale_Shade_Icons,
        /// <summary>
        /// The _Shade versions of the four-button styles share 25371, as the light versions above
        /// share 25370.
        /// </summary>
        [I18NInformation(25371)]
        FourB_Scene_RaiseLower_Shade,
        [I18NInformation(25371)]
        FourB_Scene_Presets_Text_Shade,
        [I18NInformation(25371)]
        FourB_DualScene_Text_Shade,
        /// <summary>
        /// This and the other engraved four-button styles, seven in all, share 13154, so the
        /// engraved variants cannot be told apart by their text.
        /// </summary>
        [I18NInformation(13154)]
        FourB_Scene_RaiseLower_Light_Engraved,
        [I18NInformation(13154)]
        FourB_Scene_Presets_Text_Light_Engraved,
        [I18NInformation(13154)]
        FourB_DualScene_Text_Light_Engraved,
        [I18NInformation(13154)]
        FourB_Scene_RaiseLower_Shade_Engraved,
        [I18NInformation(13154)]
        FourB_Scene_Presets_Text_Shade_Engraved,
        [I18NInformation(13154)]
        FourB_DualScene_Text_Shade_Engraved,
        [I18NInformation(25771)]
        FourB_DualGroup_Text_SceneShade,
        [I18NInformation(13154)]
        FourB_DualGroup_Text_SceneShade_Engraved,
        [I18NInformation(29115)]
        ThreeBRL_Audio_Icons,
        /// <summary>
        /// The hospitality styles reuse text numbers from other styles: the two-button ones use
        /// 15670 and 15674, and the four-button ones use 25370 and 25371.
        /// </summary>
        [I18NInformation(15670)]
        TwoB_Hospitality_OnOff,
        [I18NInformation(15670)]
        TwoB_Hospitality_Nightlight,
        [I18NInformation(15674)]
        TwoB_Hospitality_Drape,
        [I18NInformation(25370)]
        FourB_Hospitality_Scene,
        [I18NInformation(25370)]
        FourB_Hospitality_RaiseLower,
        [I18NInformation(25370)]
        FourB_Hospitality_SceneNL,
        [I18NInformation(25371)]
        FourB_Hospitality_Blinds,
        [I18NInformation(25371)]
        FourB_Hospitality_DrapeAdjustment,
        [I18NInformation(25371)]
        FourB_Hospitality_GroupDrapeAndBlind,
        /// <summary>
        /// Like OneButtonVingCard and TwoButtonVingCard, the two ...Two VingCard styles carry no
        /// text number; their values are 126 and 127.
        /// </summary>
        OneButtonVingCardTwo,
        TwoButtonVingCardTwo,
        [I18NInformation(12515)]
        ThreeBRL_Fan_Icons,
        [I18NInformation(25370)]
        P_4Button_Icons,
        [I18NInformation(25370)]
        P_2Button_Icons,
        /// <summary>
        /// This is the last member, value 131, and it has no text number; a new style appended
        /// after it takes 132 without renumbering the others.
        /// </summary>
        ThreeBRL_ShadeTiltBlind_Icons,
    }

}

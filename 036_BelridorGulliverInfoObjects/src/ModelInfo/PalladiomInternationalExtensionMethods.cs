/*
 * Applies to PalladiomInternationalKits the same standard-to-custom keypad mapping and family
 * checks used for PalladiomKits, case for case, and adds two compatibility checks. The mapping,
 * raise/lower and standard-keypad methods are independent switch lookups over one enum. Keeping
 * them aligned with the PalladiomKits helpers means changing both sets of cases together.
 * HasCompatibleStandardPalladiomKeypad reverses the usual pattern by defaulting to true, and the
 * last method works on PowerModule values rather than keypads.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class PalladiomInternationalExtensionMethods
    {
        /// <summary>
        /// Returns the input unchanged unless it is one of the listed standard-engraving kits.
        /// Plain and MyRoom forms of one layout share a target, so
        /// ThreeBRL_Shade_StandardEngraving_S05 and ThreeBRL_Shade_MyRoomStandardEngraving_S05 both
        /// give ThreeBRL. Region-specific values such as FourB_AU have no case and pass through as
        /// given.
        /// </summary>
        public static ModelAppearanceType.PalladiomInternationalKits GetPalladiomCustomKeypadAppearanceTypeForStandardEngravingPalladiomKeypad(this ModelAppearanceType.PalladiomInternationalKits standardKeypadAppearanceType)
        {
            // With no default branch in the switch, this seed value is what every unmatched input
            // returns.
            ModelAppearanceType.PalladiomInternationalKits customEngravingPalladiomKeypadAppearanceType = standardKeypadAppearanceType;
            switch (standardKeypadAppearanceType)
            {
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Zone_StandardEngraving_L01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoom_StandardEngraving_M01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoom_StandardEngraving_M02:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Shade_StandardEngraving_S06:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Zone_MyRoomStandardEngraving_L01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoomStandardEngraving_M01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoomStandardEngraving_M02:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Shade_MyRoomStandardEngraving_S06:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomInternationalKits.TwoB;
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.ThreeB_Scene_StandardEngraving_L03:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeB_Scene_MyRoomStandardEngraving_L03:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomInternationalKits.ThreeB;
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Scene_StandardEngraving_L04:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Shade_StandardEngraving_S05:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Scene_MyRoomStandardEngraving_L04:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Shade_MyRoomStandardEngraving_S05:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomInternationalKits.ThreeBRL;
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Scene_StandardEngraving_L05:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_MyRoom_StandardEngraving_M03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Scene_MyRoomStandardEngraving_L05:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_MyRoomStandardEngraving_M03:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomInternationalKits.FourB;
                    break;
                // Four-button raise/lower kits map to FourB_Shade_StandardEngraving_S01 rather
                // than to FourB, and so do the MyRoom S02 to S04 forms. That target is itself a
                // standard kit with no case of its own, so mapping it a second time returns it
                // unchanged.
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Zone_StandardEngraving_L02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S04:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S04:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S01;
                    break;
                // Only the MyRoom zone L02 kit maps to the MyRoom S01 kit. Every target in this
                // group and the one above is accepted by IsFourBPalladiomWithRaiseLower, so the
                // mapping never moves a raise/lower kit out of that set.
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Zone_MyRoomStandardEngraving_L02:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S01;
                    break;
            }

            return customEngravingPalladiomKeypadAppearanceType;
        }

        /// <summary>
        /// Marks the ten four-button zone and shade standard kits. FourB, FourB_AU and the other
        /// four-button values without standard engraving return false.
        /// </summary>
        public static bool IsFourBPalladiomWithRaiseLower(this ModelAppearanceType.PalladiomInternationalKits palladiomKits)
        {
            bool result = false;

            switch (palladiomKits)
            {
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Zone_StandardEngraving_L02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S01:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S04:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Zone_MyRoomStandardEngraving_L02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S01:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S04:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Accepts the twenty-eight standard-engraving kits, plain and MyRoom. Any other value,
        /// including region-specific and Takelock kits, keeps the initial false because the switch
        /// has no default.
        /// </summary>
        public static bool IsStandardPalladiomInternationalKeypad(this ModelAppearanceType.PalladiomInternationalKits palladiomKits)
        {
            bool result = false;

            switch (palladiomKits)
            {
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Zone_StandardEngraving_L01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoom_StandardEngraving_M01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoom_StandardEngraving_M02:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Shade_StandardEngraving_S06:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeB_Scene_StandardEngraving_L03:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Scene_StandardEngraving_L04:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Shade_StandardEngraving_S05:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Scene_StandardEngraving_L05:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Zone_StandardEngraving_L02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S01:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_StandardEngraving_S04:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_MyRoom_StandardEngraving_M03:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Zone_MyRoomStandardEngraving_L01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoomStandardEngraving_M01:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_MyRoomStandardEngraving_M02:
                case ModelAppearanceType.PalladiomInternationalKits.TwoB_Shade_MyRoomStandardEngraving_S06:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeB_Scene_MyRoomStandardEngraving_L03:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Scene_MyRoomStandardEngraving_L04:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL_Shade_MyRoomStandardEngraving_S05:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Scene_MyRoomStandardEngraving_L05:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Zone_MyRoomStandardEngraving_L02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S01:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S02:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S03:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Shade_MyRoomStandardEngraving_S04:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_MyRoomStandardEngraving_M03:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Starts at true and clears it only for the six four-button kits listed, so every other
        /// value, including unrelated or newly added ones, is reported as having a compatible
        /// standard keypad. FourB_Takelock returns false, while FourB_Shade_StandardEngraving_S01,
        /// the mapping's target for four-button raise/lower kits, returns true.
        /// </summary>
        public static bool HasCompatibleStandardPalladiomKeypad(this ModelAppearanceType.PalladiomInternationalKits palladiomKits)
        {
            bool hasCompatibleStandardKeypad = true;
            switch (palladiomKits)
            {
                case ModelAppearanceType.PalladiomInternationalKits.FourB_AU:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_BE:
                case ModelAppearanceType.PalladiomInternationalKits.FourB:
                case ModelAppearanceType.PalladiomInternationalKits.FourB_Takelock:
                case ModelAppearanceType.PalladiomInternationalKits.RgblghtRLFourB:
                case ModelAppearanceType.PalladiomInternationalKits.RgblghtRLFourB_Takelock:
                    hasCompatibleStandardKeypad = false;
                   break;
            }

            return hasCompatibleStandardKeypad;
        }

        /// <summary>
        /// Extends PowerModule rather than a keypad enum. It returns true for exactly the seven
        /// modules in the chain below and false for every other PowerModule value. The order of the
        /// checks does not affect the result, since each one tests plain equality.
        /// </summary>
        public static bool IsCompatibleWithQSGEmergencyController(this ModelAppearanceType.PowerModule powerModule)
        {
            return powerModule == ModelAppearanceType.PowerModule.GRX_TVI ||
                   powerModule == ModelAppearanceType.PowerModule.THREE_F ||
                   powerModule == ModelAppearanceType.PowerModule.THREE_F_DV ||
                   powerModule == ModelAppearanceType.PowerModule.SW_DV ||
                   powerModule == ModelAppearanceType.PowerModule.PA ||
                   powerModule == ModelAppearanceType.PowerModule.PA_DV ||
                   powerModule == ModelAppearanceType.PowerModule.LI_WBX;
        }
    }
}

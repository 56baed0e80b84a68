/*
 * Relates PalladiomKits standard-engraving keypads to their custom-engraving counterparts and
 * classifies keypads by family. IsStandardPalladiomKeypad picks out the standard-engraving values
 * in both plain and MyRoom forms. The mapping method turns most of those into a base kit such as
 * TwoB, ThreeB, ThreeBRL or FourB. IsFourBPalladiomWithRaiseLower marks the four-button subset
 * that the mapping sends to an S01 kit instead. All three are pure switch lookups with no shared
 * state, and unlisted values fall through without a default branch.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class PalladiomExtensionMethods
    {
        /// <summary>
        /// Starts from the input and overwrites it only on a match, so any value not listed comes
        /// back unchanged, whether it is already custom or not a standard keypad at all. The plain
        /// and MyRoom standard forms of a layout map to the same base kit:
        /// TwoB_Zone_StandardEngraving_L01 and TwoB_Zone_MyRoomStandardEngraving_L01 both give
        /// TwoB.
        /// </summary>
        public static ModelAppearanceType.PalladiomKits GetPalladiomCustomKeypadAppearanceTypeForStandardEngravingPalladiomKeypad(
            this ModelAppearanceType.PalladiomKits standardKeypadAppearanceType)
        {
            // The switch below has no default branch, so this initial assignment is the result for
            // every unmatched value.
            ModelAppearanceType.PalladiomKits customEngravingPalladiomKeypadAppearanceType = standardKeypadAppearanceType;
            switch (standardKeypadAppearanceType)
            {
                case ModelAppearanceType.PalladiomKits.TwoB_Zone_StandardEngraving_L01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoom_StandardEngraving_M01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoom_StandardEngraving_M02:
                case ModelAppearanceType.PalladiomKits.TwoB_Shade_StandardEngraving_S06:
                case ModelAppearanceType.PalladiomKits.TwoB_Zone_MyRoomStandardEngraving_L01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoomStandardEngraving_M01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoomStandardEngraving_M02:
                case ModelAppearanceType.PalladiomKits.TwoB_Shade_MyRoomStandardEngraving_S06:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomKits.TwoB;
                    break;
                case ModelAppearanceType.PalladiomKits.ThreeB_Scene_StandardEngraving_L03:
                case ModelAppearanceType.PalladiomKits.ThreeB_Scene_MyRoomStandardEngraving_L03:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomKits.ThreeB;
                    break;
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Scene_StandardEngraving_L04:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Shade_StandardEngraving_S05:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Scene_MyRoomStandardEngraving_L04:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Shade_MyRoomStandardEngraving_S05:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomKits.ThreeBRL;
                    break;
                case ModelAppearanceType.PalladiomKits.FourB_Scene_StandardEngraving_L05:
                case ModelAppearanceType.PalladiomKits.FourB_MyRoom_StandardEngraving_M03:
                case ModelAppearanceType.PalladiomKits.FourB_Scene_MyRoomStandardEngraving_L05:
                case ModelAppearanceType.PalladiomKits.FourB_MyRoomStandardEngraving_M03:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomKits.FourB;
                    break;
                // These four-button raise/lower standard kits do not map to FourB but to
                // FourB_Shade_StandardEngraving_S01, which IsStandardPalladiomKeypad still reports
                // as standard. The MyRoom S02 to S04 forms land on that same plain S01 value.
                case ModelAppearanceType.PalladiomKits.FourB_Zone_StandardEngraving_L02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S03:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S04:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S03:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S04:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S01;
                    break;
                // Only FourB_Zone_MyRoomStandardEngraving_L02 maps to the MyRoom S01 kit. Neither
                // S01 kit has a case of its own, so each is returned as given. For every value in
                // this group and the one above, IsFourBPalladiomWithRaiseLower is true both before
                // and after mapping: FourB_Shade_StandardEngraving_S03, for example, maps to
                // FourB_Shade_StandardEngraving_S01 and stays raise/lower.
                case ModelAppearanceType.PalladiomKits.FourB_Zone_MyRoomStandardEngraving_L02:
                    customEngravingPalladiomKeypadAppearanceType = ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S01;
                    break;
            }

            return customEngravingPalladiomKeypadAppearanceType;
        }

        /// <summary>
        /// True for the ten four-button zone and shade kits in plain and MyRoom standard engraving,
        /// all of which IsStandardPalladiomKeypad also accepts. The four-button scene L05 and M03
        /// kits are not included, and neither is plain FourB.
        /// </summary>
        public static bool IsFourBPalladiomWithRaiseLower(this ModelAppearanceType.PalladiomKits palladiomKits)
        {
            bool result = false;

            switch (palladiomKits)
            {
                case ModelAppearanceType.PalladiomKits.FourB_Zone_StandardEngraving_L02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S01:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S03:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S04:
                case ModelAppearanceType.PalladiomKits.FourB_Zone_MyRoomStandardEngraving_L02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S01:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S03:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S04:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Lists every standard-engraving kit, fourteen plain and fourteen MyRoom, with no default
        /// branch, so anything else keeps the initial false. Both S01 kits are included even though
        /// the mapping method returns them unchanged, so true here does not mean the mapped value
        /// differs from the input.
        /// </summary>
        public static bool IsStandardPalladiomKeypad(this ModelAppearanceType.PalladiomKits palladiomKits)
        {
            bool result = false;

            switch (palladiomKits)
            {
                case ModelAppearanceType.PalladiomKits.TwoB_Zone_StandardEngraving_L01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoom_StandardEngraving_M01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoom_StandardEngraving_M02:
                case ModelAppearanceType.PalladiomKits.TwoB_Shade_StandardEngraving_S06:
                case ModelAppearanceType.PalladiomKits.ThreeB_Scene_StandardEngraving_L03:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Scene_StandardEngraving_L04:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Shade_StandardEngraving_S05:
                case ModelAppearanceType.PalladiomKits.FourB_Scene_StandardEngraving_L05:
                case ModelAppearanceType.PalladiomKits.FourB_Zone_StandardEngraving_L02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S01:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S03:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_StandardEngraving_S04:
                case ModelAppearanceType.PalladiomKits.FourB_MyRoom_StandardEngraving_M03:
                case ModelAppearanceType.PalladiomKits.TwoB_Zone_MyRoomStandardEngraving_L01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoomStandardEngraving_M01:
                case ModelAppearanceType.PalladiomKits.TwoB_MyRoomStandardEngraving_M02:
                case ModelAppearanceType.PalladiomKits.TwoB_Shade_MyRoomStandardEngraving_S06:
                case ModelAppearanceType.PalladiomKits.ThreeB_Scene_MyRoomStandardEngraving_L03:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Scene_MyRoomStandardEngraving_L04:
                case ModelAppearanceType.PalladiomKits.ThreeBRL_Shade_MyRoomStandardEngraving_S05:
                case ModelAppearanceType.PalladiomKits.FourB_Scene_MyRoomStandardEngraving_L05:
                case ModelAppearanceType.PalladiomKits.FourB_Zone_MyRoomStandardEngraving_L02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S01:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S02:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S03:
                case ModelAppearanceType.PalladiomKits.FourB_Shade_MyRoomStandardEngraving_S04:
                case ModelAppearanceType.PalladiomKits.FourB_MyRoomStandardEngraving_M03:
                    result = true;
                    break;
            }

            return result;
        }
    }
}

/*
 * Returns a column count for each ViertiKeypads layout through one switch lookup with no shared
 * state. Values fall into three groups: listed one-column layouts, listed two-column layouts, and
 * everything else.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ViertiExtensionMethods
    {
        /// <summary>
        /// Returns 1 for the nine layouts in the first group, such as Ctr or S01_S01_S01, and 2 for
        /// the twenty-two in the second, such as AllEngv or S06_S06. Any other value returns 0, so
        /// a layout missing from both groups looks the same as one with no columns. A new enum
        /// member must be added to a group to get a nonzero count.
        /// </summary>
        public static int GetNumberOfColumnsForViertiCSD(this ModelAppearanceType.ViertiKeypads viertiKeypad)
        {
            switch (viertiKeypad)
            {
                case ModelAppearanceType.ViertiKeypads.Ctr:
                case ModelAppearanceType.ViertiKeypads.B:
                case ModelAppearanceType.ViertiKeypads.L03_L02:
                case ModelAppearanceType.ViertiKeypads.L05_L01:
                case ModelAppearanceType.ViertiKeypads.L10_L19:
                case ModelAppearanceType.ViertiKeypads.M01_M02:
                case ModelAppearanceType.ViertiKeypads.M03_M04:
                case ModelAppearanceType.ViertiKeypads.S01_S01_Empty:
                case ModelAppearanceType.ViertiKeypads.S01_S01_S01:
                    return 1;
                case ModelAppearanceType.ViertiKeypads.AllEngv:
                case ModelAppearanceType.ViertiKeypads.L03_L03:
                case ModelAppearanceType.ViertiKeypads.L05_L03:
                case ModelAppearanceType.ViertiKeypads.L06_L01:
                case ModelAppearanceType.ViertiKeypads.L08_L15:
                case ModelAppearanceType.ViertiKeypads.L12_L02:
                case ModelAppearanceType.ViertiKeypads.L14_L06:
                case ModelAppearanceType.ViertiKeypads.L18_L01:
                case ModelAppearanceType.ViertiKeypads.L21_L25_C11:
                case ModelAppearanceType.ViertiKeypads.L23_L18:
                case ModelAppearanceType.ViertiKeypads.L24_L19:
                case ModelAppearanceType.ViertiKeypads.L32_L31:
                case ModelAppearanceType.ViertiKeypads.Empty_L20_L21:
                case ModelAppearanceType.ViertiKeypads.L06_Empty:
                case ModelAppearanceType.ViertiKeypads.L26_L20:
                case ModelAppearanceType.ViertiKeypads.L10_C10_L20:
                case ModelAppearanceType.ViertiKeypads.L20_C11_L21_C11:
                case ModelAppearanceType.ViertiKeypads.L20_C12_L21_C12:
                case ModelAppearanceType.ViertiKeypads.L20_C22_L21_C13:
                case ModelAppearanceType.ViertiKeypads.L21_B_L20:
                case ModelAppearanceType.ViertiKeypads.L21_C10_L20:
                case ModelAppearanceType.ViertiKeypads.S06_S06:
                    return 2;
                default:
                    return 0;
            }
        }
    }
}

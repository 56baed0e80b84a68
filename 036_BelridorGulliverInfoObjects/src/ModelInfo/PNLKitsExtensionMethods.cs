/*
 * Answers layout and capacity questions about PNLKits panel values through four independent switch
 * or equality lookups, which share no state and can be called in any order. Each method matches
 * the panel against its own list, so the lists overlap only partly: DRP8_AFCI_3_Phase is arranged,
 * domestic, lacks an LV compartment and counts 8 DPMs, while LV21 is arranged yet counts 0 DPMs. A
 * new panel value has to be placed in each list separately, since any value left out of a list
 * gets that method's false or zero result.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class PNLKitsExtensionMethods
    {
        /// <summary>
        /// True only for the sixteen panels listed. Every other value returns false, including
        /// DRP2, DRP5 and DRP10, which do have a nonzero NumberOfDPMs.
        /// </summary>
        public static bool ShouldArrangeEquipmentsForPanel(this ModelAppearanceType.PNLKits pnlKit)
        {
            bool shouldArrangeEquipments = false;
            switch (pnlKit)
            {
                case ModelAppearanceType.PNLKits.LV21:
                case ModelAppearanceType.PNLKits.LV14:
                case ModelAppearanceType.PNLKits.PNL8:
                case ModelAppearanceType.PNLKits.PD8_PNL_8_SUB:
                case ModelAppearanceType.PNLKits.HWR_PD_8_120FT:
                case ModelAppearanceType.PNLKits.PD2_16T_DV:
                case ModelAppearanceType.PNLKits.PD6_42T_DV:
                case ModelAppearanceType.PNLKits.PD10_65T_DV:
                case ModelAppearanceType.PNLKits.DRP4_120:
                case ModelAppearanceType.PNLKits.DRP4:
                case ModelAppearanceType.PNLKits.DRP8_120:
                case ModelAppearanceType.PNLKits.DRP8:
                case ModelAppearanceType.PNLKits.LV16_4Links:
                case ModelAppearanceType.PNLKits.LV16:
                case ModelAppearanceType.PNLKits.DRP8_AFCI_1_Phase:
                case ModelAppearanceType.PNLKits.DRP8_AFCI_3_Phase:
                    shouldArrangeEquipments = true;
                    break;
                default:
                    break;
            }
            return shouldArrangeEquipments;
        }

        /// <summary>
        /// Maps each listed panel to a fixed count of 2, 4, 5, 6, 8, 9 or 10, taken from the case
        /// group it falls in rather than from its name. Unlisted panels such as LV16 or PNL8 yield
        /// 0, which is also what a caller sees for any new enum member that has no case here.
        /// </summary>
        public static int NumberOfDPMs(this ModelAppearanceType.PNLKits pnlKit)
        {
            int numberOfDpms = 0;
            switch (pnlKit)
            {
                case ModelAppearanceType.PNLKits.DRP2:
                case ModelAppearanceType.PNLKits.PD2_16T_DV:
                    numberOfDpms = 2;
                    break;
                case ModelAppearanceType.PNLKits.DRP4:
                case ModelAppearanceType.PNLKits.DRP4_120:
                    numberOfDpms = 4;
                    break;
                case ModelAppearanceType.PNLKits.DRP5:
                case ModelAppearanceType.PNLKits.DRP5_120:
                    numberOfDpms = 5;
                    break;
                case ModelAppearanceType.PNLKits.PD6_42T_DV:
                    numberOfDpms = 6;
                    break;
                case ModelAppearanceType.PNLKits.DRP8NEW:
                case ModelAppearanceType.PNLKits.DRP8_120:
                case ModelAppearanceType.PNLKits.DRP8_AFCI_1_Phase:
                case ModelAppearanceType.PNLKits.DRP8_AFCI_3_Phase:
                case ModelAppearanceType.PNLKits.PD8_PNL_8_SUB:
                case ModelAppearanceType.PNLKits.HWR_PD_8_120FT:
                    numberOfDpms = 8;
                    break;
                case ModelAppearanceType.PNLKits.DRP8:
                case ModelAppearanceType.PNLKits.DRP9_120:
                    numberOfDpms = 9;
                    break;
                case ModelAppearanceType.PNLKits.DRP10:
                case ModelAppearanceType.PNLKits.PD10_65T_DV:
                    numberOfDpms = 10;
                    break;
                default:
                    break;
            }
            return numberOfDpms;
        }

        /// <summary>
        /// Uses a chain of equality checks rather than a switch. Every panel it accepts also has a
        /// nonzero NumberOfDPMs, from 2 for DRP2 up to 9 for DRP9_120.
        /// </summary>
        public static bool IsDomesticDRPPanel(this ModelAppearanceType.PNLKits pnlKit)
        {
            return pnlKit == ModelAppearanceType.PNLKits.DRP2 ||
                pnlKit == ModelAppearanceType.PNLKits.DRP4_120 ||
                pnlKit == ModelAppearanceType.PNLKits.DRP5_120 ||
                pnlKit == ModelAppearanceType.PNLKits.DRP8_120 ||
                pnlKit == ModelAppearanceType.PNLKits.DRP9_120 ||
                pnlKit == ModelAppearanceType.PNLKits.DRP8_AFCI_1_Phase ||
                pnlKit == ModelAppearanceType.PNLKits.PD8_PNL_8_SUB ||
                pnlKit == ModelAppearanceType.PNLKits.HWR_PD_8_120FT ||
                pnlKit == ModelAppearanceType.PNLKits.DRP8_AFCI_3_Phase;
        }

        /// <summary>
        /// Negatively named: true means the panel lacks the compartment. Any value outside the
        /// list, including unrelated kits, returns false and so reads as having one.
        /// </summary>
        public static bool DoesntHaveLVCompartment(this ModelAppearanceType.PNLKits pnlKit)
        {
            switch (pnlKit)
            {
                case ModelAppearanceType.PNLKits.DRP2:
                case ModelAppearanceType.PNLKits.DRP5_120:
                case ModelAppearanceType.PNLKits.DRP9_120:
                case ModelAppearanceType.PNLKits.DRP8_AFCI_1_Phase:
                case ModelAppearanceType.PNLKits.PD8_PNL_8_SUB:
                case ModelAppearanceType.PNLKits.PD2_16T_DV:
                case ModelAppearanceType.PNLKits.PD6_42T_DV:
                case ModelAppearanceType.PNLKits.PD10_65T_DV:
                case ModelAppearanceType.PNLKits.DRP8_AFCI_3_Phase:
                    return true;
                default:
                    return false;
            }
        }
    }
}

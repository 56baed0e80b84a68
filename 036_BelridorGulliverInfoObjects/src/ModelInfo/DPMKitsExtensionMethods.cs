/*
 * Sorts DPMKits values into families with independent switch lookups: switch modules, adaptive
 * modules, the 1A-and-MyRoom group, and DALI modules. The switch and adaptive sets never overlap,
 * but the 1A group cuts across both, so one kit can answer true to two of these methods. Unlisted
 * values always give false.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class DPMKitsExtensionMethods
    {
        /// <summary>
        /// Accepts the two plain switch kits and the three MyRoom switch kits. No adaptive or DALI
        /// kit returns true here.
        /// </summary>
        public static bool IsDPMSwitch(this ModelAppearanceType.DPMKits dpmKit)
        {
            bool result = false;

            switch (dpmKit)
            {
                case ModelAppearanceType.DPMKits.DPM_Switch:
                case ModelAppearanceType.DPMKits.DPM_Switch1A:
                case ModelAppearanceType.DPMKits.MyRoom_DPMSwitch_2:
                case ModelAppearanceType.DPMKits.MyRoom_DPMSwitch_3:
                case ModelAppearanceType.DPMKits.MyRoom_DPMSwitch_4:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Accepts six adaptive kits. DPM_Adaptive5A is included here but not in
        /// IsDPMAdaptiveSwitch1A, so it counts as adaptive without counting as 1A.
        /// </summary>
        public static bool IsDPMAdaptive(this ModelAppearanceType.DPMKits dpmKit)
        {
            bool result = false;

            switch (dpmKit)
            {
                case ModelAppearanceType.DPMKits.DPM_Adaptive:
                case ModelAppearanceType.DPMKits.DPM_Adaptive1A:
                case ModelAppearanceType.DPMKits.DPM_Adaptive5A:
                case ModelAppearanceType.DPMKits.MyRoom_DPMAdaptive_2:
                case ModelAppearanceType.DPMKits.MyRoom_DPMAdaptive_3:
                case ModelAppearanceType.DPMKits.MyRoom_DPMAdaptive_4:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// True for the 1A switch and adaptive kits and for all six MyRoom kits, each of which also
        /// returns true from IsDPMSwitch or IsDPMAdaptive. DPM_Switch and DPM_Adaptive return false
        /// here.
        /// </summary>
        public static bool IsDPMAdaptiveSwitch1A(this ModelAppearanceType.DPMKits dpmKit)
        {
            bool result = false;

            switch (dpmKit)
            {
                case ModelAppearanceType.DPMKits.DPM_Switch1A:
                case ModelAppearanceType.DPMKits.DPM_Adaptive1A:
                case ModelAppearanceType.DPMKits.MyRoom_DPMAdaptive_2:
                case ModelAppearanceType.DPMKits.MyRoom_DPMAdaptive_3:
                case ModelAppearanceType.DPMKits.MyRoom_DPMAdaptive_4:
                case ModelAppearanceType.DPMKits.MyRoom_DPMSwitch_2:
                case ModelAppearanceType.DPMKits.MyRoom_DPMSwitch_3:
                case ModelAppearanceType.DPMKits.MyRoom_DPMSwitch_4:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Unlike its neighbours, this is not an extension method and accepts any Enum. The type
        /// test rejects null and values of other enum types before the cast. A DPMKits value
        /// outside the four DALI cases falls out of the switch, which has no default, and reaches
        /// the final false.
        /// </summary>
        public static bool IsDPMDali(this Enum modelAppearanceType)
        {
            if(modelAppearanceType is ModelAppearanceType.DPMKits)
            {
                ModelAppearanceType.DPMKits dpmKit = (ModelAppearanceType.DPMKits)modelAppearanceType;
                switch (dpmKit)
                {
                    case ModelAppearanceType.DPMKits.DPM_Dali:
                    case ModelAppearanceType.DPMKits.DPM_Dali_1Link_Domestic:
                    case ModelAppearanceType.DPMKits.Gen2_DPM_Dali:
                    case ModelAppearanceType.DPMKits.Gen2_DPM_Dali_1Link:
                        return true;
                }
            }
            return false;
        }
    }
}

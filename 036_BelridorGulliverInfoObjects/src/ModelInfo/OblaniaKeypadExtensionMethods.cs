/*
 * Classifies OblaniaKeypadKits values with a single switch-based extension method that answers
 * whether a kit belongs to a fixed set of standard keypad kits.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class OblaniaKeypadExtensionMethods
    {
        /// <summary>
        /// Returns true for exactly the eight gang kits listed below. Every other OblaniaKeypadKits
        /// value takes the empty default branch and keeps the initial false.
        /// </summary>
        public static bool IsStandardOblaniaKeypad(this ModelAppearanceType.OblaniaKeypadKits kits)
        {
            bool result = false;

            switch (kits)
            {
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad1GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad1x2GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad2GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad4GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad2x2GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad3GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad4x2GangKit:
                case ModelAppearanceType.OblaniaKeypadKits.OblaniaKeypad6GangKit:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}

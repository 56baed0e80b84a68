/*
 * Tells whether an ambient light level, for either the standard or the Intl enum, is one of the
 * five presets from Low through High. Both methods start from true and clear it only for those
 * presets, so any other number counts as custom, including undeclared numbers.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public static class AmbientLightLevelExtensionMethods
    {
        /// <summary>
        /// This enum has no Off or Sleep preset here, unlike the intensity enums, so only five
        /// values return false.
        /// </summary>
        public static bool IsCustomLightLevel(this PalladiomAmbientLightLevel lightLevel)
        {
            bool isCustomLightLevel = true;

            switch (lightLevel)
            {
                case PalladiomAmbientLightLevel.Low:
                case PalladiomAmbientLightLevel.MediumLow:
                case PalladiomAmbientLightLevel.Medium:
                case PalladiomAmbientLightLevel.MediumHigh:
                case PalladiomAmbientLightLevel.High:
                    isCustomLightLevel = false;
                    break;
            }

            return isCustomLightLevel;
        }
        public static bool IsCustomLightLevel(this PalladiomIntlAmbientLightLevel lightLevel)
        {
            bool isCustomLightLevel = true;

            switch (lightLevel)
            {
                case PalladiomIntlAmbientLightLevel.Low:
                case PalladiomIntlAmbientLightLevel.MediumLow:
                case PalladiomIntlAmbientLightLevel.Medium:
                case PalladiomIntlAmbientLightLevel.MediumHigh:
                case PalladiomIntlAmbientLightLevel.High:
                    isCustomLightLevel = false;
                    break;
            }

            return isCustomLightLevel;
        }
    }
}

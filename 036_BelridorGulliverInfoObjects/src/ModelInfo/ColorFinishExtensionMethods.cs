/*
 * Extension methods on ColorFinish: one sorts a finish into the broader ColorHeader group used for
 * colour sources, and the other returns the finish's localised display text. Examples: SatinMetal
 * maps to Metal, Stone maps to Satin and ArchitecturalGlass maps to Glass.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ColorFinishExtensionMethods
    {
        public static ColorHeader GetColorTypeSourceForColorFinish(this ColorFinish colorFinish)
        {
            switch (colorFinish)
            {
                case ColorFinish.BrightMetal:
                case ColorFinish.SatinMetal:
                case ColorFinish.AntiqueMetal:
                case ColorFinish.AnodizedAluminum:
                case ColorFinish.StainlessSteel:
                    {
                        return ColorHeader.Metal;
                    }
                // Matte and Stone have no header of their own and are grouped under Satin.
                case ColorFinish.Matte:
                case ColorFinish.Stone:
                case ColorFinish.Satin:
                    {
                        return ColorHeader.Satin;
                    }
                case ColorFinish.Gloss:
                    {
                        return ColorHeader.Gloss;
                    }
                case ColorFinish.ArchitecturalMetal:
                    {
                        return ColorHeader.ArchitecturalMetal;
                    }
                case ColorFinish.ArchitecturalMatte:
                    {
                        return ColorHeader.ArchitecturalMatte;
                    }
                case ColorFinish.SpecialMetal:
                    {
                        return ColorHeader.SpecialMetal;
                    }
                case ColorFinish.ArchitecturalGlass:
                    {
                        return ColorHeader.Glass;
                    }
                // Any finish not listed above, including enum values added later, maps to Unknown
                // instead of throwing.
                default:
                    {
                        return ColorHeader.Unknown;
                    }
            }
        }
        /// <summary>
        /// The text comes from the value's I18NInformationAttribute through
        /// BelridorEnum.GetValueString. The locale is passed through unchanged and is null by
        /// default.
        /// </summary>
        public static string GetColorFinishTypeString(this ColorFinish colorFinishType, System.Globalization.CultureInfo locale = null)
        {
            return BelridorEnum.GetValueString(colorFinishType, typeof(I18NInformationAttribute), locale);
        }
    }
}

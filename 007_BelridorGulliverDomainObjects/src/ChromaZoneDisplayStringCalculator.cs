/*
 * Builds the readable text for a tuning zone's light setting and for its level. The main
 * GetDisplayString picks one description by a fixed priority: off, CCT-only, natural show, kaleido
 * display, colour swatch, warm dim, colour not set, then a plain CCT or xy value. Throughout,
 * int.MinValue means a field has no value, and vibrancy text is appended where it applies. The
 * PowerOnLevel overload feeds a power-on setting into that method with its show and swatch ids
 * fixed to int.MinValue. GetLevelText, GetLevelString and GetVibrancyString produce the level and
 * vibrancy fragments, with localized text taken from the I18N reader or the visual ID manager.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    using System.Diagnostics.CodeAnalysis;

    using Belridor.Gulliver.Infrastructure.Configuration;

    /// <summary>
    /// Utility class to calculate combined display string for Chroma zone/tuning zone.
    /// </summary>
    public static class ChromaZoneDisplayStringCalculator
    {
        /// <summary>
        /// Gets the display string for given color values.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="cct">The cct.</param>
        /// <param name="cie1931x">The CIE1931X.</param>
        /// <param name="cie1931y">The CIE1931Y.</param>
        /// <param name="warmDimcurveId">The warm dim curve id.</param>
        /// <param name="vibrancy">The vibrancy.</param>
        /// <param name="colorSwatchTemplateId">The color swatch template id.</param>
        /// <param name="isAutoVibrancyOn">The is auto vibrancy on.</param>
        /// <param name="naturalShowObjectId">The natural show object id.</param>
        /// <param name="kaleidoDisplayID">The kaleido show object id.</param>
        /// <param name="supportsVibrancy">To notify if the vibrancy support is there.</param>
        /// <returns>
        /// Formatted display string based on the parameter passed.
        /// </returns>
        public static string GetDisplayString(int? level, int? cct, int? cie1931x, int? cie1931y, int? warmDimcurveId, int? vibrancy, int? colorSwatchTemplateId, bool? isAutoVibrancyOn, int? naturalShowObjectId, int? kaleidoDisplayID, bool supportsVibrancy = true)
        {
            string sTrimedDisplayString = string.Empty;

            // If any of these seven is null the result is an empty string, while level, vibrancy
            // and isAutoVibrancyOn may be null. A null level is not equal to 0, so it does not
            // blank the text.
            if (cct != null && cie1931x != null && cie1931y != null && warmDimcurveId != null && colorSwatchTemplateId != null && naturalShowObjectId != null && kaleidoDisplayID != null)
            {
                // Level 0 means off and shows nothing, even when colour values are set.
                if (level == 0)
                {
                    sTrimedDisplayString = string.Empty;
                }
                else if (vibrancy != null && ColorModel.IsCCTOnly((int)cct, (int)vibrancy))
                {
                    // A setting that ColorModel.IsCCTOnly judges CCT-only from cct and vibrancy
                    // shows just the Kelvin text, ahead of any show, swatch or warm dim id.
                    sTrimedDisplayString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCT_ARG1_KELVIN_WORD, cct);
                }
                else if (naturalShowObjectId != null && naturalShowObjectId != int.MinValue)
                {
                    // If no show has this id, the text stays empty and the later branches are not
                    // tried.
                    NaturalShow naturalShow = Project.Fetch().ObservableNaturalShows.FirstOrDefault(show => (long)show.Id == naturalShowObjectId);
                    if (naturalShow != null)
                    {
                        sTrimedDisplayString = naturalShow.Name;
                    }
                }
                else if (kaleidoDisplayID != null && kaleidoDisplayID != int.MinValue)
                {
                    // Ids 1 to 7 map to fixed names, and any other set id shows as Living Scene.
                    switch (kaleidoDisplayID)
                    {
                        case 1:
                            sTrimedDisplayString = "Aurora";
                            break;
                        case 2:
                            sTrimedDisplayString = "Candlelight";
                            break;
                        case 3:
                            sTrimedDisplayString = "CandleLight Flicker";
                            break;
                        case 4:
                            sTrimedDisplayString = "Northern Lights";
                            break;
                        case 5:
                            sTrimedDisplayString = "Jubilee";
                            break;
                        case 6:
                            sTrimedDisplayString = "Bioluminescence";
                            break;
                        case 7:
                            sTrimedDisplayString = "Candle";
                            break;
                        default:
                            sTrimedDisplayString = "Living Scene";
                            break;
                    }
                }
                else if (colorSwatchTemplateId != null && colorSwatchTemplateId != int.MinValue)
                {
                    // As with shows, an id that fetches no template leaves the text empty.
                    ColorSwatchTemplate colorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)colorSwatchTemplateId);
                    if (colorSwatchTemplate != null)
                    {
                        sTrimedDisplayString = colorSwatchTemplate.Name;
                    }
                }
                else if (warmDimcurveId != null && warmDimcurveId != int.MinValue)
                {
                    // Vibrancy is appended when auto vibrancy is on or an explicit vibrancy is
                    // set. With auto on, the text shows AUTO instead of the number.
                    sTrimedDisplayString = ColorValueFormatter.GetWarmDimString((int)warmDimcurveId);

                    // If vibrancy is empty it is considered as Setpoint tunning.
                    if (vibrancy != null && isAutoVibrancyOn != null && ((bool)isAutoVibrancyOn || (int)vibrancy != int.MinValue))
                    {
                        sTrimedDisplayString += string.Format("{0} {1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VIBRANCY_SPACE, null), GetVibrancyString((int)vibrancy, (bool)isAutoVibrancyOn));
                    }
                }
                else if (cct == int.MinValue && cie1931x == int.MinValue && cie1931y == int.MinValue)
                {
                    // Reached only when no show, swatch or warm dim id is set and all three colour
                    // values are int.MinValue.
                    sTrimedDisplayString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUBPROFILE_COLOR_NOTSET);
                }
                else
                {
                    // When cct holds a value it is used and x and y are ignored. Otherwise x and y
                    // are converted back from their stored form before formatting.
                    if (cct != int.MinValue)
                    {
                        //If it is a CCT value it is independent of vibrancy.
                        sTrimedDisplayString = ColorValueFormatter.GetColorValueString((int)cct);
                    }
                    else
                    {
                        // CIE 1931 X,Y -> CCT  we need to convert the color value to CCT.
                        sTrimedDisplayString = ColorValueFormatter.GetColorValueString(Utilities.ConvertFromAssignmentCommandParameterValueToCIE((int)cie1931x), Utilities.ConvertFromAssignmentCommandParameterValueToCIE((int)cie1931y));
                    }

                    // Vibrancy is added unless it equals 255 or the caller reports no vibrancy
                    // support. With auto off, a vibrancy of int.MinValue appends the unaffected
                    // string.
                    if (vibrancy != null && isAutoVibrancyOn != null && ((int)vibrancy != 255) && supportsVibrancy)
                    {
                        sTrimedDisplayString += string.Format("{0} {1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VIBRANCY_SPACE, null), GetVibrancyString((int)vibrancy, (bool)isAutoVibrancyOn));
                    }
                }
            }
            return sTrimedDisplayString;
        }

        /// <summary>
        /// Gets the display string for given color values.
        /// </summary>
        /// <param name="oblaniaLightLevel">The oblania light level.</param>
        /// <param name="supportsVibrancy">If set to <c>true</c> [supports vibrancy].</param>
        public static string GetDisplayString(PowerOnLevel oblaniaLightLevel, bool supportsVibrancy)
        {
            // Show, swatch and kaleido ids are passed as int.MinValue, so none of those branches
            // applies. The intensity is converted to int, so a zero intensity still blanks the
            // text.
            return GetDisplayString(
                Convert.ToInt32(oblaniaLightLevel.IntensityLevel),
                oblaniaLightLevel.ColorTemperature,
                Utilities.GetCIE1931DatabaseFriendlyValue(oblaniaLightLevel.ColorModel.CIE1931Color.CIE1931X),
                Utilities.GetCIE1931DatabaseFriendlyValue(oblaniaLightLevel.ColorModel.CIE1931Color.CIE1931Y),
                oblaniaLightLevel.WarmDimCurveID,
                oblaniaLightLevel.Vibrancy,
                int.MinValue,
                oblaniaLightLevel.IsAutoVibrancyOn,
                int.MinValue,
                int.MinValue,
                supportsVibrancy);
        }
        /// <summary>
        /// The show is looked up by id among the project's observable shows, and with no match the
        /// plain level string is returned.
        /// </summary>
        public static string GetLevelText(int level, int naturalShowObjectId)
        {
            string sDisplayString = string.Empty;

            NaturalShow naturalShow = Project.Fetch().ObservableNaturalShows.FirstOrDefault(show => (long)show.Id == naturalShowObjectId);
            if (naturalShow != null)
            {
                // A show that drives intensity replaces the level text entirely. Otherwise the
                // level text is followed by the VIBRANCY_SPACE string, a space and the
                // selected-show text.
                if (naturalShow.DoesAffectIntensity == true)
                {
                    // In case of natural show affecting the intensity it will be considered as setpoint level
                    sDisplayString = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LEVEL_ARG1, naturalShow.Name);
                }
                else
                {
                    // In case of natural show NOT affecting the intensity it will be considered as level
                    sDisplayString = string.Format("{0}{1} {2}", GetLevelString(level), VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.VIBRANCY_SPACE), VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SELECTED_NATURAL_SHOW_ARG1, naturalShow.Name));
                }
            }
            else
            {
                sDisplayString = GetLevelString(level);
            }

            return sDisplayString;
        }

        public static string GetLevelString(int level)
        {
            // 65280 (255 * 256) marks an unaffected level and shows the UNAFFECTED_LEVEL text, and
            // any other value is turned into a percent string by I18NUtilities.
            return level != 255 * 256 ? I18NUtilities.ConvertToPercentString(level, false) : VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.UNAFFECTED_LEVEL);
        }

        /// <summary>
        /// convert the vibrancy value to a string format (b/w 0 and 100).
        /// </summary>
        /// <param name="vibrancy">the vibrancy value.</param>
        /// <param name="isAutoVibrancyOn">Whether Autovibrancy is ON or OFF.</param>
        /// <returns>returns a string format of vibrancy.</returns>
        public static string GetVibrancyString(int vibrancy, bool isAutoVibrancyOn)
        {
            string sVibrancyStr = string.Empty;

            // Auto wins over the number. With auto off, int.MinValue gives the report's unaffected
            // string, and 40 gives "40" followed by the localized PERCENT text.
            if (isAutoVibrancyOn)
            {
                sVibrancyStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AUTO, null);
            }
            else
            {
                sVibrancyStr = vibrancy == int.MinValue ? ReportConstants.UnaffectedString : Convert.ToString(vibrancy) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PERCENT, null);
            }

            return sVibrancyStr;
        }
    }
}

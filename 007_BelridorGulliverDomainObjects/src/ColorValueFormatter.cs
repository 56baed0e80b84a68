/*
 * Turns preset and emergency color settings into report text and color swatches. A formatter
 * instance is filled with before and after values, each left at int.MinValue when unset.
 * FormatColorValues then builds a list of swatch objects and localized strings for one parameter
 * type. When the value differs, that list starts with a "changed from … to" part built by
 * GetOldValueDetail. The static methods instead copy a PresetAssignment or PowerOnState into a
 * private argument record and pass it to GetColorLevelValue. Vibrancy is compared on its own in
 * FormatVibrancyValues.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Reports;
using System;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects
{
    internal class ColorValueFormatter
    {
        /// <summary>
        /// Shared localized string reader that the formatting methods use to look up texts by
        /// numeric id.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance GUIStringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// String ids for the localized texts. CIE1931SameStringId formats a pair of coordinates,
        /// vibrancySameStringId takes one vibrancy string and vibrancyUpdatedStringId takes two.
        /// </summary>
        private const int CIE1931SameStringId = 33178, changedFromStringId = 33179, ToStringId = 17352, WarmDimStringID = 33104, vibrancySameStringId = 33185, vibrancyUpdatedStringId = 33181;

        /// <summary>
        /// Coordinates before and after the change. Both x and y of one side must be set for that
        /// side to show as an x/y color.
        /// </summary>
        internal double CIE1931XValueBefore { get; set; }

        internal double CIE1931XValueAfter { get; set; }

        internal double CIE1931YValueBefore { get; set; }

        internal double CIE1931YValueAfter { get; set; }

        /// <summary>
        /// Color temperature before and after. When the old value is described, a set CCT outranks
        /// coordinates but yields to a warm dim curve.
        /// </summary>
        internal int CCTColorBefore { get; set; }

        internal int CCTColorAfter { get; set; }

        /// <summary>
        /// Swatch template id, read only by GetOldValueDetail as the last fallback for the old
        /// value, after warm dim, CCT and coordinates.
        /// </summary>
        internal int ColorSwatchID { get; set; }

        /// <summary>
        /// Warm dim curve ids. A set id is only tested here, and is always shown as the generic
        /// warm dim text rather than the curve name.
        /// </summary>
        internal int WarmDimCurveIDBefore { get; set; }

        internal int WarmDimCurveIDAfter { get; set; }

        /// <summary>
        /// Starts every value at int.MinValue, which the formatter treats as not set, so callers
        /// fill only the sides and kinds they have.
        /// </summary>
        internal ColorValueFormatter()
        {
            CIE1931XValueBefore = int.MinValue;
            CIE1931XValueAfter = int.MinValue;

            CIE1931YValueBefore = int.MinValue;
            CIE1931YValueAfter = int.MinValue;

            CCTColorAfter = int.MinValue;
            CCTColorBefore = int.MinValue;

            ColorSwatchID = int.MinValue;
            WarmDimCurveIDBefore = int.MinValue;
            WarmDimCurveIDAfter = int.MinValue;
        }

        /// <summary>
        /// True when at least one old color value is set and none of the four new values is; the
        /// swatch id is not checked on either side. Example: an old CCT of 3000 with all new values
        /// unset gives true.
        /// </summary>
        private bool IsColorChangedToUnaffected()
        {
            if (CIE1931XValueBefore != int.MinValue || CIE1931YValueBefore != int.MinValue || CCTColorBefore != int.MinValue || WarmDimCurveIDBefore != int.MinValue)
            {
                if (CIE1931XValueAfter == int.MinValue && CIE1931YValueAfter == int.MinValue && CCTColorAfter == int.MinValue && WarmDimCurveIDAfter == int.MinValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the empty string when no branch applies, otherwise a list of swatches and
        /// strings that is rendered in order. Each color case tests three things in turn: set and
        /// unchanged, new value set, or cleared to unaffected.
        /// </summary>
        internal object FormatColorValues(AssignmentCommandParameterType assignmentCommandParameterType)
        {
            object colorValues = string.Empty;

            switch (assignmentCommandParameterType)
            {
                // X and y share one branch, so asking for either parameter yields the same full
                // coordinate text.
                case AssignmentCommandParameterType.ColorXValue:
                case AssignmentCommandParameterType.ColorYValue:
                    // The value counts as unchanged only when both coordinates match and the old
                    // ones are set; then no "changed from" prefix is added.
                    if (CIE1931XValueBefore == CIE1931XValueAfter && CIE1931XValueBefore != int.MinValue && CIE1931YValueBefore != int.MinValue
                        && CIE1931YValueBefore == CIE1931YValueAfter)
                    {
                        colorValues = new List<object> { new CIE1931Color(CIE1931XValueAfter, CIE1931YValueAfter), String.Format(" {0}", GetColorValueString(CIE1931XValueAfter, CIE1931YValueAfter)) };
                    }
                    else if (CIE1931XValueAfter != int.MinValue && CIE1931YValueAfter != int.MinValue)
                    {
                        // The prefix describes whichever old value GetOldValueDetail finds first,
                        // which need not be an old coordinate, for example an old CCT changed to
                        // coordinates.
                        var list = GetOldValueDetail();
                        list.AddRange([new CIE1931Color(CIE1931XValueAfter, CIE1931YValueAfter), String.Format(" {0}", GetColorValueString(CIE1931XValueAfter, CIE1931YValueAfter))]);
                        colorValues = list;
                    }
                    else if (IsColorChangedToUnaffected())
                    {
                        colorValues = AddUnaffectedText();
                    }

                    break;
                case AssignmentCommandParameterType.ColorCCT:
                    // Same three steps as for coordinates, comparing only the CCT values.
                    if (CCTColorBefore == CCTColorAfter && CCTColorBefore != int.MinValue)
                    {
                        colorValues = new List<object> { new CIE1931Color(CCTColorAfter), String.Format(" {0}", GetColorValueString(CCTColorAfter)) };
                    }
                    else if (CCTColorAfter != int.MinValue)
                    {
                        var list = GetOldValueDetail();
                        list.AddRange([new CIE1931Color(CCTColorAfter), String.Format(" {0}", GetColorValueString(CCTColorAfter))]);
                        colorValues = list;
                    }
                    else if (IsColorChangedToUnaffected())
                    {
                        colorValues = AddUnaffectedText();
                    }

                    break;
                case AssignmentCommandParameterType.ColorWarmDimCurveID:
                    // Both sides of a warm dim change render the generic warm dim text, since
                    // neither branch uses the curve id beyond testing it.
                    if (WarmDimCurveIDBefore == WarmDimCurveIDAfter && WarmDimCurveIDBefore != int.MinValue)
                    {
                        colorValues = new List<object> { new CIE1931Color(true), String.Format(" {0}", GUIStringManager.GetString(WarmDimStringID)) };
                    }
                    else if (WarmDimCurveIDAfter != int.MinValue)
                    {
                        var list = GetOldValueDetail();
                        list.AddRange([new CIE1931Color(true), String.Format(" {0}", GUIStringManager.GetString(WarmDimStringID))]);
                        colorValues = list;
                    }
                    else if (IsColorChangedToUnaffected())
                    {
                        colorValues = AddUnaffectedText();
                    }

                    break;
                // A swatch id parameter always gives the old value followed by the unaffected
                // text, whatever the after values hold.
                case AssignmentCommandParameterType.ColorSwatchID:
                    colorValues = AddUnaffectedText();
                    break;
            }

            return colorValues;
        }

        /// <summary>
        /// Ends the "changed from … to" prefix with the unaffected text as the new value.
        /// </summary>
        private List<object> AddUnaffectedText()
        {
            var list = GetOldValueDetail();
            list.AddRange([ReportConstants.UnaffectedString]);
            return list;
        }

        /// <summary>
        /// Builds the "changed from &lt;old&gt; to" part in three steps. It adds the localized from
        /// text, then a swatch and text for the first set old value, checking warm dim, CCT,
        /// coordinates and swatch template in that order. If none is set it adds the unaffected
        /// text instead, and it closes with the localized to text padded by spaces.
        /// </summary>
        private List<object> GetOldValueDetail()
        {
            var list = new List<object> { string.Format("{0} ", GUIStringManager.GetString(changedFromStringId)) };

            if (WarmDimCurveIDBefore != int.MinValue)
            {
                list.AddRange([new CIE1931Color(true), String.Format(" {0}", GUIStringManager.GetString(WarmDimStringID))]);
            }
            else if (CCTColorBefore != int.MinValue)
            {
                list.AddRange([new CIE1931Color(CCTColorBefore), String.Format(" {0}", GetColorValueString(CCTColorBefore))]);
            }
            else if (CIE1931XValueBefore != int.MinValue && CIE1931YValueBefore != int.MinValue)
            {
                list.AddRange([new CIE1931Color(CIE1931XValueBefore, CIE1931YValueBefore), String.Format(" {0}", GetColorValueString(CIE1931XValueBefore, CIE1931YValueBefore))]);
            }
            else if (ColorSwatchID != int.MinValue)
            {
                // The swatch id must match a template in the current project, since First throws
                // when none does; the template supplies CCT and coordinates for the swatch and its
                // name for the text.
                ColorSwatchTemplate colorSwatch = Project.Fetch().ObservableColorSwatchTemplates.First(colorswatchDO => (int)colorswatchDO.Id == ColorSwatchID);
                list.AddRange([new CIE1931Color((int)colorSwatch.CCTColor, colorSwatch.CIE1931X, colorSwatch.CIE1931Y), String.Format(" {0}", colorSwatch.Name)]);
            }
            else
            {
                list.Add(ReportConstants.UnaffectedString);
            }

            list.Add(string.Format(" {0} ", BelridorI18NReader.GetReader().GetInstance().GetString(ToStringId)));
            return list;
        }

        /// <summary>
        /// Returns null when auto vibrancy is on in both and only the number differs. Returns the
        /// single "same" text when flag and number both match, and otherwise the "updated" text
        /// with old and new values. Example: auto 40 to auto 60 gives null, while manual 40 to
        /// manual 60 gives the updated text.
        /// </summary>
        public string FormatVibrancyValues(bool oldAutoVibrancyValue, int oldVibarncyValue, bool newAutoVibrancyValue, int newVibrancyValue)
        {
            string vibrancyValue = string.Empty;
            if (oldAutoVibrancyValue && oldAutoVibrancyValue == newAutoVibrancyValue && oldVibarncyValue != newVibrancyValue)
            {
                vibrancyValue = null;
            }
            else if (oldAutoVibrancyValue == newAutoVibrancyValue && oldVibarncyValue == newVibrancyValue)
            {
                vibrancyValue = BelridorI18NReader.GetReader().GetInstance().GetString(vibrancySameStringId, new object[] { ChromaZoneDisplayStringCalculator.GetVibrancyString(newVibrancyValue, newAutoVibrancyValue) });
            }
            else
            {
                vibrancyValue = BelridorI18NReader.GetReader().GetInstance().GetString(vibrancyUpdatedStringId, new object[] { ChromaZoneDisplayStringCalculator.GetVibrancyString(oldVibarncyValue, oldAutoVibrancyValue), ChromaZoneDisplayStringCalculator.GetVibrancyString(newVibrancyValue, newAutoVibrancyValue) });
            }

            return vibrancyValue;
        }

        /// <summary>
        /// Rounds both coordinates to four decimals before passing them to the localized format, so
        /// 0.312749 becomes 0.3127.
        /// </summary>
        internal static string GetColorValueString(double xValue, double yValue)
        {
            return GUIStringManager.GetString(CIE1931SameStringId, new object[] { Math.Round(xValue, 4), Math.Round(yValue, 4) });
        }

        /// <summary>
        /// Formats a color temperature through a fixed localized string id, with the value as its
        /// only argument.
        /// </summary>
        internal static string GetColorValueString(int cctColor)
        {
            return GUIStringManager.GetString(32940, new object[] { cctColor });
        }

        /// <summary>
        /// Looks up the curve by id among the project's child dim curves and wraps its name between
        /// two localized texts. When no curve matches, the generic warm dim text goes between them
        /// instead.
        /// </summary>
        internal static string GetWarmDimString(int dimCurveId)
        {
            var dimCurve = Project.Fetch().GetChildDimCurves().FirstOrDefault(x => x.DimCurveInfo.Id == dimCurveId);
            if (dimCurve != null)
            {
                return $"{GUIStringManager.GetString(19720)}{dimCurve.Name}{GUIStringManager.GetString(19721)}";
            }

            return $"{GUIStringManager.GetString(19720)}{GUIStringManager.GetString(WarmDimStringID)}{GUIStringManager.GetString(19721)}";
        }

        /// <summary>
        /// Copies the emergency power-on state into the argument record. Its coordinates are taken
        /// as they are, unlike the preset path, which converts stored parameter values.
        /// </summary>
        public static IColorDisplayValueResult GetColorEmergencyReportValue(PowerOnState emergencyPowerOnState)
        {
            var args = new ColorValueArguments();
            args.Intensity = (int)emergencyPowerOnState.Intensity;
            args.WarmDimCurveID = emergencyPowerOnState.WarmDimCurveID;
            args.CCT = emergencyPowerOnState.CCT;
            args.CIE1931X = emergencyPowerOnState.ColorModel.CIE1931Color.CIE1931X;
            args.CIE1931Y = emergencyPowerOnState.ColorModel.CIE1931Color.CIE1931Y;
            args.Vibrancy = emergencyPowerOnState.Vibrancy;
            args.IsAutoVibrancy = emergencyPowerOnState.IsAutoVibrancy;
            return GetColorLevelValue(args);
        }

        /// <summary>
        /// Returns null for any command other than SetLevel. Missing warm dim, CCT and coordinate
        /// parameters read as int.MinValue, other missing parameters as 0, vibrancy as 255, and the
        /// auto vibrancy flag is on only when its value is exactly 1.
        /// </summary>
        public static IColorDisplayValueResult GetColorLevelValueForReport(PresetAssignment pa)
        {
            if (pa.AssignmentCommandType != AssignmentCommandType.SetLevel)
                return null;

            int intensity = GetParameterValue(AssignmentCommandParameterType.Level, pa);
            int warmDimCurveID = GetParameterValue(AssignmentCommandParameterType.ColorWarmDimCurveID, pa, int.MinValue);
            int cct = GetParameterValue(AssignmentCommandParameterType.ColorCCT, pa, int.MinValue);
            int cie1931X = GetParameterValue(AssignmentCommandParameterType.ColorXValue, pa, int.MinValue);
            int cie1931Y = GetParameterValue(AssignmentCommandParameterType.ColorYValue, pa, int.MinValue);
            int vibrancy = GetParameterValue(AssignmentCommandParameterType.ColorVibrancy, pa, 255); // 255 means unaffected.
            bool autoVibrancy = GetParameterValue(AssignmentCommandParameterType.ColorAutoVibrancyFlag, pa) == 1;

            var args = new ColorValueArguments();
            args.Intensity = intensity;
            args.WarmDimCurveID = warmDimCurveID;
            args.CCT = cct;
            // Coordinates are stored as integer parameter values and pass through the shared
            // converter before formatting.
            args.CIE1931X = Utilities.ConvertFromAssignmentCommandParameterValueToCIE(cie1931X);
            args.CIE1931Y = Utilities.ConvertFromAssignmentCommandParameterValueToCIE(cie1931Y);
            args.Vibrancy = vibrancy;
            args.IsAutoVibrancy = autoVibrancy;
            return GetColorLevelValue(args);
        }

        /// <summary>
        /// Falls back to defaultValue when the assignment has no actual value for the parameter
        /// type.
        /// </summary>
        private static int GetParameterValue(AssignmentCommandParameterType paramtype, PresetAssignment pa, int defaultValue = 0)
        {
            return pa.GetAssignmentCommandParameterActualValue(paramtype) ?? defaultValue;
        }

        /// <summary>
        /// Always fills the level text, and fills the color and vibrancy texts only for intensity
        /// above zero. The color comes from warm dim, then CCT, then a set pair of coordinates, and
        /// the swatch stays null when none of these is set.
        /// </summary>
        private static IColorDisplayValueResult GetColorLevelValue(ColorValueArguments args)
        {
            var result = new ColorDisplayValueResult();
            result.LevelDisplayValue = ChromaZoneDisplayStringCalculator.GetLevelString(args.Intensity) + " ";
            CIE1931Color? cieColor = null;
            string colorDisplayValue = string.Empty;           
            if (args.Intensity > 0)
            {
                if (args.WarmDimCurveID != int.MinValue)
                {
                    cieColor = new CIE1931Color(true);
                    colorDisplayValue = GetWarmDimString(args.WarmDimCurveID);
                }
                else if (args.CCT != int.MinValue)
                {
                    cieColor = new CIE1931Color(args.CCT);
                    colorDisplayValue = GetColorValueString(cieColor.Value.CCTColor);
                }
                else if (args.CIE1931X != int.MinValue && args.CIE1931Y != int.MinValue)
                {
                    cieColor = new CIE1931Color(args.CIE1931X, args.CIE1931Y);
                    colorDisplayValue = GetColorValueString(cieColor.Value.XValue, cieColor.Value.YValue);
                }

                if (cieColor.HasValue)
                {
                    result.CIE1931Color = cieColor;
                    result.ColorDisplayValue = " " + colorDisplayValue;
                }

                if (args.Vibrancy != 255)
                {
                    result.VibrancyDisplayValue = " " + ChromaZoneDisplayStringCalculator.GetVibrancyString(args.Vibrancy, args.IsAutoVibrancy);
                }
            }
            else
            {
                // At zero or negative intensity no swatch or vibrancy is set and the color text
                // stays empty.
                result.ColorDisplayValue = colorDisplayValue;
            }

            return result;
        }

        /// <summary>
        /// Carries one color setting from either source into GetColorLevelValue, which treats
        /// int.MinValue in the warm dim, CCT and coordinate fields as not set.
        /// </summary>
        private sealed record ColorValueArguments
        {
            internal int Intensity { get; set; }

            internal int WarmDimCurveID { get; set; }

            internal int CCT { get; set; }

            internal double CIE1931X { get; set; }

            internal double CIE1931Y { get; set; }

            internal int Vibrancy { get; set; }

            internal bool IsAutoVibrancy { get; set; }
        }
    }
}

/*
 * Supplies the area column. The header is the localized area label. Each cell is the row's area
 * text for this accessor's column suffix, clipped to two lines of the report font. The static
 * TruncateString helper shortens backslash-separated text by dropping leading segments until it
 * fits, then marks the cut with a localized continuation prefix.
 */
using System.Data;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleAreaNameAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Uses the First identifier's column suffix.
        /// </summary>
        public PanelScheduleAreaNameAccessor(int columnWidth)
            : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        public PanelScheduleAreaNameAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier)
        {
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Area_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                // Field<string> gives null for a DBNull value instead of throwing.
                string area = dataRow.Field<string>(this.GetCompleteColumnName("Area"));
                // Clips to 2 lines at the column width minus 15; a 120 column allows 105 per line.
                return StringClipper.TruncateStringToAvailableLines(area, ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                        2, ReportUtility.GetFontSize("ReportColumnFontStyle"), PowerPanelColumnWidth - 15, 0, false);
            }

            return null;
        }

        protected static string TruncateString(string text, int numberOfLines, int lineWidth)
        {
            // truncate text and add (Cont..)
            if (!string.IsNullOrEmpty(text))
            {
                // calculate max acceptable width
                var i18nReader = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();
                string continuationString = i18nReader.GetString(
                                    I18NStringKey.CONT_LABEL_CAP, null) + i18nReader.GetString(I18NStringKey.DotDot, null);

                var fontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");
                var fontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");

                // The budget is the line count times the line width, for example 2 × 100 = 200,
                // measured as one unwrapped line.
                var maxWidth = numberOfLines * lineWidth;

                FormattedText formattedText = new FormattedText(text, I18NManager.CurrentCulture, FlowDirection.LeftToRight,
                                                               new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);

                var textWidth = formattedText.Width;
                bool needsContinuedText = false;

                // Each pass drops everything up to and including the first backslash, so "A\B\C"
                // becomes "B\C" and then "C". Later passes measure the text with the continuation
                // string attached, since it is added to the output. The loop stops when no
                // backslash is left, even if the text is still too wide.
                while (textWidth > maxWidth)
                {
                    var indexOfDelimiter = text.IndexOf('\\');
                    if (indexOfDelimiter == -1)
                    {
                        break;
                    }
                    text = text.Substring(indexOfDelimiter + 1, text.Length - indexOfDelimiter - 1);
                    needsContinuedText = true;
                    formattedText = new FormattedText(text + continuationString, I18NManager.CurrentCulture, FlowDirection.LeftToRight,
                                                               new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);
                    textWidth = formattedText.Width;
                }
                if (needsContinuedText)
                {
                    // The continuation marker goes in front, where the removed leading segments
                    // were.
                    text = continuationString + text;
                }
                // Turning spaces into non-breaking spaces stops line breaks at spaces. Null or
                // empty text skips all of this and is returned as given.
                text = text.Replace(" ", "\u00A0"); //u00A0 is non-breaking space.
            }
            return text;
        }
    }
}

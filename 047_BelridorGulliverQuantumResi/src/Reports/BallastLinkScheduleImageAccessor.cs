/*
 * Builds the first cell of each ballast link schedule row as a WPF element: an optional device
 * image on the left and the device's full path in bold on the right. GetValue reads the user's
 * column options preference on every call. Only when the Image flag is set does it fetch the row's
 * ModelInfo and pick an image template through the application's template selector. TruncateString
 * shortens the path text by dropping leading backslash-separated segments until it fits the given
 * width, and an extra indicator is appended when the column continues into the next one. Rows
 * whose model maps to the temporary device image template produce no cell content.
 */
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.RealisticControls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Image accessor class for BallastLinkSchedule report.
    /// </summary>
    public class BallastLinkScheduleImageAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// report column option preference group.
        /// </summary>
        private const string ballastLinkScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInBallastLinkScheduleReport";

        /// <summary>
        /// report column option preference name.
        /// </summary>
        private const string ballastLinkScheduleReportColumnsOptionPreferenceName = "ShowBallastLinkScheduleReportColumnsOptions";

        /// <summary>
        /// Selected column option.
        /// </summary>
        private PreferenceEnumerations.BallastLinkScheduleReportColumnOptions columnOptions;

        /// <summary>
        /// flag variable to indicate if column continues to next column.
        /// </summary>
        private bool isContinuingToNextColumn;

        /// <summary>
        /// template selector to check if it is a temporary device image.
        /// </summary>
        private RealisticDeviceTemplateSelector templateSelector;

        /// <summary>
        /// Initializes a new instance of the <see cref="BallastLinkScheduleImageAccessor" /> class.
        /// </summary>
        /// <param name="isContinuingToNextColumn">Flag variable to indicate if column continues to next column.</param>
        public BallastLinkScheduleImageAccessor(bool isContinuingToNextColumn)
        {
            // FindResource throws when the key is missing, so the
            // FamilyCategoryInfoTemplateSelector resource must be in the application resources
            // before this accessor is created.
            this.templateSelector = (RealisticDeviceTemplateSelector)Application.Current.FindResource("FamilyCategoryInfoTemplateSelector");
            // GetValue returns a Viewbox rather than plain text, which matches this flag.
            this.IsUIElementAccessor = true;
            this.isContinuingToNextColumn = isContinuingToNextColumn;
        }

        /// <summary>
        /// Gets Name of accessor
        /// </summary>
        public override string Name => string.Empty;

        /// <summary>
        /// Gets or sets width
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Method to get value bound to accessor
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>Value bound to accessor</returns>
        public override object GetValue(object parameter)
        {
            // Number format of the current culture, used below to parse the row's ModelInfo id.
            NumberFormatInfo nFormat = I18NManager.CurrentCulture.NumberFormat;
            DataRow currentRow = parameter as DataRow;
            if (parameter != null)
            {
                // The preference is read on every call rather than cached, so a column choice
                // saved by the parameter view model applies to the next rows rendered. It uses the
                // same preference group and name that the view model writes.
                this.columnOptions = (PreferenceEnumerations.BallastLinkScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                                  ballastLinkScheduleReportColumnsOptionPreferenceGroup,
                                  ballastLinkScheduleReportColumnsOptionPreferenceName,
                                  PreferenceTypes.User);

                ModelInfo modelInfo = null;
                // Without the Image flag modelInfo stays null, which later gives no image and an
                // auto-width first grid column.
                if (this.columnOptions.HasFlag(PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.Image))
                {
                    // The ModelInfo column holds a numeric id as text; uint.Parse throws if it is
                    // not a non-negative integer in the current culture's format.
                    modelInfo = ModelInfo.Fetch(uint.Parse(currentRow["ModelInfo"].ToString(), nFormat));
                }

                DataTemplate selectedTemplate = modelInfo == null ? null : this.templateSelector.SelectTemplate(modelInfo, null);
                // A model drawn with the temporary device image template yields no cell at all,
                // not even the path text.
                if (selectedTemplate == this.templateSelector.TemporaryDeviceImagesTemplate)
                {
                    return null;
                }

                RealisticControlStationListBox realisticObj = null;
                Viewbox viewbox = null;
                if (selectedTemplate != null)
                {
                    // The image is shown by a disabled single-device station list box that uses
                    // the chosen template, scaled into a viewbox no taller than 60.
                    realisticObj = new SingleDeviceRealisticControlStationListBox(modelInfo, null);
                    realisticObj.IsEnabled = false;
                    realisticObj.ItemTemplate = selectedTemplate;

                    viewbox = new Viewbox();
                    viewbox.MaxHeight = 60;
                    viewbox.Child = realisticObj;
                }

                TextBlock productNameText = new TextBlock();
                productNameText.Margin = new Thickness(5, 0, 0, 0);
                productNameText.TextWrapping = TextWrapping.Wrap;
                productNameText.HorizontalAlignment = HorizontalAlignment.Left;
                productNameText.VerticalAlignment = VerticalAlignment.Center;
                string deviceFullPath = currentRow["DeviceFullPath"].ToString();
                // The path is fitted to a width of 1600 at font size 15 in the report font. The
                // continuation indicator is added after this step, so its width is not counted.
                deviceFullPath = TruncateString(deviceFullPath, 1600, ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 15);
                if (this.isContinuingToNextColumn)
                {
                    deviceFullPath += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColumnContinuationIndicator, ReportUtilities.ReportCultureInfo);
                }

                productNameText.Text = deviceFullPath;
                productNameText.FontSize = 15;
                productNameText.FontWeight = FontWeights.Bold;
                productNameText.Foreground = Brushes.Black;

                Grid grid = new Grid();
                grid.Height = 60;
                ColumnDefinition columnOne = new ColumnDefinition();
                // With an image, the first column is fixed at 60 wide and the text column gets
                // 878; without one, the first column is auto width and the text column gets 958.
                if (modelInfo == null)
                {
                    columnOne.Width = GridLength.Auto;
                }
                else
                {
                    columnOne.Width = new GridLength(60);
                    columnOne.MinWidth = 60;
                }

                ColumnDefinition columnTwo = new ColumnDefinition();
                if (modelInfo == null)
                {
                    columnTwo.Width = new GridLength(958);
                }
                else
                {
                    columnTwo.Width = new GridLength(878);
                }

                grid.ColumnDefinitions.Add(columnOne);
                grid.ColumnDefinitions.Add(columnTwo);
                if (viewbox != null)
                {
                    grid.Children.Add(viewbox);
                }

                grid.Children.Add(productNameText);
                Grid.SetColumn(productNameText, 1);

                // The outer viewbox scales the whole 60-high grid to the cell, with a top margin
                // of 15.
                Viewbox containingViewbox = new Viewbox();
                containingViewbox.Margin = new Thickness(0, 15, 0, 0);
                containingViewbox.Height = 60;
                containingViewbox.Child = grid;

                return containingViewbox;
            }

            return null;
        }

        /// <summary>
        /// Method to get Column width
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>Width of the column</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        /// <summary>
        /// method to get style of accessor
        /// </summary>
        /// <returns>Style of accessor</returns>
        public override string Style
        {
            get
            {
                return "DeviceImageInBallastLinkScheduleReportHeaderRowStyle";
            }
        }

        /// <summary>
        /// Overridden get TextAlignment
        /// </summary>
        /// <returns>Text Alignment</returns>
        public override TextAlignment GetTextAlignment()
        {
            return TextAlignment.Left;
        }

        /// <summary>
        /// Overridden get If Column Header is required
        /// </summary>
        /// <returns>if Column header is required</returns>
        public override bool GetIfColumnHeaderRequired()
        {
            // The image column shows no header text, with or without grouping.
            return false;
        }

        /// <summary>
        /// Overridden get If Column Header is required
        /// </summary>
        /// <param name="reportGroupBy">ReportGroupBy object</param>
        /// <returns>if Column header is required</returns>
        public override bool GetIfColumnHeaderRequired(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ReportGroupBy reportGroupBy)
        {
            return false;
        }

        /// <summary>
        /// Truncates the string, which is beyond the boundaries of the bounding rectangle
        /// </summary>
        /// <param name="text">text to truncate</param>
        /// <param name="actualWidth">Actual width for the bounding rectangle</param>
        /// <param name="fontType">FontType to be formatted as</param>
        /// <param name="fontSize">Font size to be formatted as</param>
        /// <returns>Truncated string if the actual string doesn't fit in the given area;
        /// else return the Actual string itself</returns>
        private static string TruncateString(string text, double actualWidth, FontFamily fontType, double fontSize)
        {
            // The prefix that replaces removed text is the continuation begin indicator followed
            // by the truncation mark, both read with a null culture.
            IBelridorI18NReaderInstance localStringManager = BelridorI18NReader.GetReader().GetInstance();
            string beginingToken = localStringManager.GetString(I18NStringKey.ColumnContinuationBeginIndicator, null);
            string completeContinuationToken = beginingToken + localStringManager.GetString(I18NStringKey.DeviceFullPathTruncationMark, null);
            FormattedText textToCheck = new FormattedText(text, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontType.Source), fontSize, Brushes.Black, 1);
            FormattedText textToAppend = new FormattedText(completeContinuationToken, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontType.Source), fontSize, Brushes.Black, 1);
            double actualStringWidth = textToCheck.Width;
            int indexOfLastDelimiter = 0;
            bool isTruncatedText = false;
            // The usable width is the target width less the prefix width and a margin of 20. The
            // loop runs while the text is wider than that. It never runs when the usable width is
            // zero or less, and in that case the text is returned whole.
            while (actualStringWidth > (actualWidth - textToAppend.Width - 20) && (actualWidth - textToAppend.Width - 20) > 0)
            {
                // IndexOf finds the first backslash, so each pass drops the leading path segment
                // together with its separator. Example: A\B\C becomes B\C, then C, and the loop
                // stops once the text fits.
                indexOfLastDelimiter = text.IndexOf("\\", System.StringComparison.CurrentCulture);
                // With no backslash left, the index is set to 0, so the pass removes a single
                // leading character. The prefix also changes to begin indicator, backslash, begin
                // indicator.
                if (indexOfLastDelimiter < 0)
                {
                    indexOfLastDelimiter = 0;
                    completeContinuationToken = beginingToken + "\\" + beginingToken;
                    textToAppend = new FormattedText(completeContinuationToken, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontType.Source), fontSize, Brushes.Black, 1);
                }

                text = text.Remove(0, indexOfLastDelimiter + 1);
                textToCheck = new FormattedText(text, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontType.Source), fontSize, Brushes.Black, 1);
                actualStringWidth = textToCheck.Width;
                isTruncatedText = true;
            }

            // The prefix is added only if something was removed, so text that already fits comes
            // back unchanged.
            if (isTruncatedText)
            {
                text = completeContinuationToken + text;
            }

            return text;
        }
    }
}

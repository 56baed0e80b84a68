/*
 * Base class for report footer generators. It keeps page geometry, typefaces, font sizes and
 * project details captured when a generator is constructed. It gives subclasses the tools for
 * their abstract footer methods: text measuring, ellipsis trimming, file-name shortening that
 * keeps the extension, landscape and portrait footer frames, a scaled logo and two DrawText
 * overloads. footerWidth and footerHeight are shared mutable fields: frame and subclass methods
 * overwrite them, and DrawText and the frames read them, so footerHeight must be set before
 * anything is drawn.
 */
using System.Text;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports;
/// <summary>
    /// provides a base implementation of bottom margin footer
    /// </summary>
    public abstract class ReportFooterGenerator
    {
        /// <summary>
        /// FlowDirection for current application culture (Used in formattedText)
        /// </summary>
        protected FlowDirection CurrentCultureFlowDirection;

        /// <summary>
        /// provides access to getting language specific string.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        #region Public Members

        /// <summary>
        /// Page size of the Report
        /// </summary>
        public Size PageSize = ReportConstants.GetLandscapePageSize();

        /// <summary>
        /// Margin for the left of the page
        /// </summary>
        public uint LeftMargin = 48;

        /// <summary>
        /// Margin for the right of the page
        /// </summary>
        public uint RightMargin = 48;

        /// <summary>
        /// Bottom Margin of the page, height of the bottom margin
        /// </summary>
        public uint BottomMargin = 48;

        #endregion

        #region Protected Members

        /// <summary>
        /// Footer typeface - TextType
        /// </summary>
        protected Typeface footerTextTypeFace = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
            FontStyles.Normal,
            ReportUtility.GetFontWeight("ReportFooterNormalFontStyle"),
            FontStretches.Normal);

        /// <summary>
        /// Footer typeface - LabelType
        /// </summary>
        protected Typeface footerLabelTypeFace = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
            FontStyles.Normal,
            ReportUtility.GetFontWeight("BOMReportFooterBoldFontStyle"),
            FontStretches.Normal);

        /// <summary>
        /// Footer Font size
        /// </summary>
        protected double footerFontSize = 10;

        /// <summary>
        /// Bottom Margin Font Size
        /// </summary>
        protected double bottomMarginFontSize = 10;

        /// <summary>
        /// Footer width
        /// </summary>
        protected double footerWidth;

        /// <summary>
        /// Footer height
        /// </summary>
        protected double footerHeight;

        /// <summary>
        /// Footer top margin
        /// </summary>
        protected const double footerTopMargin = 10;

        /// <summary>
        /// Padding for the footer text.
        /// </summary>
        protected const double footerTextPadding = 7;

        /// <summary>
        /// Extra space to accommodate logo block
        /// </summary>
        protected const double extraSpaceToLogoBlock = 15;

        /// <summary>
        /// Project name
        /// </summary>
        protected string ProjectName = ProjectModelView.GetInstance.Name!;

        /// <summary>
        /// Project Number
        /// </summary>
        protected string ProjectNumber = ProjectModelView.GetInstance.Number;

        /// <summary>
        /// Quotation number
        /// </summary>
        protected string QuotationNumber = ProjectModelView.GetInstance.QuotationNumber;

        /// <summary>
        /// Location
        /// </summary>
        protected string Location = string.Empty;

        /// <summary>
        /// Filename - protected so that subclass methods  (e.g. HWQS) can access it.
        /// </summary>
        protected string FileName { get; set; }

        #endregion

        /// <summary>
        /// Gets a value indicating whether [print page numbers].
        /// </summary>
        /// <value><c>true</c> if [print page numbers]; otherwise, <c>false</c>.</value>
        public bool PrintPageNumbers { get; set; }

        /// <summary>
        /// Gets the footer for a particular page, returned image will be applied as a background brush for bottom margin.
        /// </summary>
        /// <param name="pageNumber">current page number of the report</param>
        /// <param name="totalPageCount">total page count of the report</param>
        /// <param name="pageSize">size of the report page</param>
        /// <returns>a drawing visual that represents the footer</returns>
        public abstract DrawingVisual GetFooterVisual(int pageNumber, int totalPageCount, Size pageSize);


        /// <summary>
        /// Returns bottom margin image for the cover page of the report.
        /// </summary>
        /// <returns>an image to be displayed at bottom Margin for the Cover Page</returns>
        public abstract DrawingVisual GetCoverPageBottomMarginVisual();

        /// <summary>
        /// Returns bottom margin image for the pages in the report.
        /// </summary>
        /// <param name="pageNumber">number of the page</param>
        /// <param name="totalPageCount">total page count</param>
        /// <param name="showOptimizedFooter">show optimized footer, denotes that the footer is being added only to top margin</param>
        /// <param name="pageSize">size of the report page</param>
        /// <returns>an image to be displayed at bottom Margin at Report.</returns>
        public abstract DrawingVisual GetPageBottomMarginVisual(int pageNumber,
            int totalPageCount,
            bool showOptimizedFooter,
            bool hideTotalPageCount,
            Size pageSize);

        /// <summary>
        /// Gets the width of the specified text
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="textTypeFace">text typeface</param>
        /// <param name="textSize">size of the text</param>
        /// <returns>width</returns>
        protected virtual double GetTextWidth(string text, Typeface textTypeFace, double textSize)
        {
            // Measures with the current culture and CurrentCultureFlowDirection, which holds
            // LeftToRight unless it is assigned. The brush has no effect on the width, and no
            // maximum width is set, so the text is measured unwrapped.
            FormattedText tempFormattedString = new FormattedText(text,
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                textTypeFace,
                textSize,
                Brushes.DarkBlue,
                1);

            return tempFormattedString.Width;
        }

        protected virtual FormattedText ReturnTruncatedText(string text, double availableWidth, Typeface textTypeFace, double textSize)
        {
            FormattedText truncatedFormattedText;
            // Null or empty input yields an empty FormattedText with no trimming applied.
            if (string.IsNullOrEmpty(text))
            {
                truncatedFormattedText = new FormattedText(string.Empty,
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                textTypeFace,
                textSize,
                Brushes.Black,
                1);
            }
            else
            {
                truncatedFormattedText = new FormattedText(text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    CurrentCultureFlowDirection,
                    textTypeFace,
                    textSize,
                    Brushes.Black,
                    1);
                truncatedFormattedText.Trimming = TextTrimming.CharacterEllipsis;
                // Capping the height at the unconstrained height keeps the text to the lines it
                // had before MaxTextWidth was applied, so overflow is cut with an ellipsis instead
                // of wrapping onto another line.
                truncatedFormattedText.MaxTextHeight = truncatedFormattedText.Height;
                truncatedFormattedText.MaxTextWidth = availableWidth;
            }
            return truncatedFormattedText;
        }

        /// <summary>
        /// Shortens a file name so that its extension survives. When the name ends with the
        /// localized file-extension string (ignoring case) and is wider than availableWidth, the
        /// part before the extension is cut, and the localized omission mark and the extension are
        /// appended. Other names go straight to ReturnTruncatedText, which trims with a trailing
        /// ellipsis.
        /// </summary>
        protected FormattedText GetTruncatedFileName(string text, double availableWidth, Typeface textTypeFace, double textSize)
        {
            var truncatedFileName = string.Empty;

            var extLanguageManager = languageManager;

            if (text.EndsWith(extLanguageManager.GetString(I18NStringKey.ProjectView_FileTitle_FileProperties_FileExtensionQDFX, null), true, System.Globalization.CultureInfo.CurrentCulture)
                && this.GetTextWidth(text, textTypeFace, textSize) > availableWidth)
            {
                // This is the width left for the kept prefix: the available width minus the
                // extension, the omission mark and 5 units of padding.
                var avalWidth = availableWidth -
                                this.GetTextWidth(extLanguageManager.GetString(I18NStringKey.ProjectView_FileTitle_FileProperties_FileExtensionQDFX, null), textTypeFace, textSize) -
                                this.GetTextWidth(extLanguageManager.GetString(I18NStringKey.ReportBottomMarginHWQSOmmisionMarkString, null), textTypeFace, textSize) - 5; //padding

                // Takes the characters before the first occurrence of the extension string.
                var truncatableFileName = text.ToCharArray(0, text.IndexOf(extLanguageManager.GetString(I18NStringKey.ProjectView_FileTitle_FileProperties_FileExtensionQDFX, null), System.StringComparison.CurrentCultureIgnoreCase)); //truncate .qdfx

                var csum = avalWidth;
                var truncatedString = new StringBuilder();
                // A greedy fill: a character is added while the remaining width exceeds that
                // character's own width, and the remainder is re-measured from the whole prefix
                // each time. Example: with avalWidth 40 and every character 6 units wide, six
                // characters fit (40 - 36 = 4 left), and the seventh is refused because 4 is not
                // greater than 6.
                foreach (var singElem in truncatableFileName)
                {
                    if (csum > GetTextWidth(singElem.ToString(), textTypeFace, textSize))
                    {
                        truncatedString.Append(singElem);
                        csum = avalWidth - GetTextWidth(truncatedString.ToString(), textTypeFace, textSize);
                    }
                    else
                    {
                        break;
                    }
                }

                truncatedFileName = truncatedString + extLanguageManager.GetString(I18NStringKey.ReportBottomMarginHWQSOmmisionMarkString, null) + extLanguageManager.GetString(I18NStringKey.ProjectView_FileTitle_FileProperties_FileExtensionQDFX, null);
                // The rebuilt name still passes through ReturnTruncatedText, which applies
                // ellipsis trimming if it remains too wide.
                return this.ReturnTruncatedText(truncatedFileName, availableWidth, textTypeFace, textSize);
            }

            return this.ReturnTruncatedText(text, availableWidth, textTypeFace, textSize);
        }

        /// <summary>
        /// Draws the footer frame.
        /// </summary>
        /// <param name="dc">drawing context</param>
        /// <param name="pageSize">size of the report page</param>
        protected virtual void DrawFooterFrame(DrawingContext dc, Size pageSize)
        {
            // A pen thickness of 1 and an x offset of half a thickness keep the left border
            // stroke, which spans 0 to 1, inside the visual.
            Pen footerPen = new Pen(Brushes.Black, 1);

            // Unlike the page footer methods, the frame takes its width from the pageSize argument
            // and overwrites the shared footerWidth; footerHeight must already hold the intended
            // height.
            footerWidth = pageSize.Width - LeftMargin - RightMargin;

            //Dummy line - to adjust leftmost starting position of the rectangle
            dc.DrawLine(new Pen(Brushes.Transparent, 1), new Point(footerPen.Thickness / 2, footerPen.Thickness / 2), new Point(footerPen.Thickness / 2, footerPen.Thickness / 2));

            //footer rectangle
            dc.DrawRectangle(
                Brushes.Transparent, //background
                footerPen, //border
                new Rect(new Point(footerPen.Thickness / 2, footerTopMargin), new Size(footerWidth - footerPen.Thickness, footerHeight)));

            //vertical seperator 1
            dc.DrawLine(footerPen, new Point(footerWidth / 3 + extraSpaceToLogoBlock, footerTopMargin),
                new Point(footerWidth / 3 + extraSpaceToLogoBlock, footerTopMargin + footerHeight));

            // Example with footerWidth 900: separator 1 is at 300 + 15 = 315, and firstBlockWidth
            // is (900 - 300) * 1.8 / 3 = 360. Separator 2 is at 300 + 180 + 15 = 495, in the lower
            // half only, and separator 3 is at 300 + 360 = 660, at full height. The horizontal
            // line runs from 315 to 900 at mid-height.
            double firstBlockWidth = (footerWidth - footerWidth / 3) * 1.8 / 3;

            //vertical seperator 2
            dc.DrawLine(footerPen, new Point(footerWidth / 3 + firstBlockWidth / 2 + extraSpaceToLogoBlock, footerTopMargin + footerHeight / 2),
                new Point(footerWidth / 3 + firstBlockWidth / 2 + extraSpaceToLogoBlock, footerTopMargin + footerHeight));

            //vertical seperator 3
            dc.DrawLine(footerPen, new Point(footerWidth / 3 + firstBlockWidth, footerTopMargin),
                new Point(footerWidth / 3 + firstBlockWidth, footerTopMargin + footerHeight));

            //horizontal seperator
            dc.DrawLine(footerPen, new Point(footerWidth / 3 + extraSpaceToLogoBlock, footerHeight / 2 + footerTopMargin), new Point(footerWidth, footerTopMargin + footerHeight / 2));
        }

        /// <summary>
        /// Draws the portrait footer frame.
        /// </summary>
        /// <param name="dc">drawing context</param>
        /// <param name="pageSize">size of the report page</param>
        protected virtual void DrawPortraitFooterFrame(DrawingContext dc, Size pageSize)
        {
            Pen footerPen = new Pen(Brushes.Black, 1);

            // The portrait frame divides by fractions of width and height. Example with
            // footerWidth 600: a full-width line at 55% of the height and a vertical line at 600 *
            // 0.45 + 15 = 285. A line runs from 285 to the right edge at 27.5% of the height, and
            // the lower part has a vertical line at 600 * 0.725 + 15 = 450.
            footerWidth = pageSize.Width - LeftMargin - RightMargin;

            //Dummy line - to adjust leftmost starting position of the rectangle
            dc.DrawLine(new Pen(Brushes.Transparent, 1), new Point(footerPen.Thickness / 2, footerPen.Thickness / 2), new Point(footerPen.Thickness / 2, footerPen.Thickness / 2));

            //footer rectangle
            dc.DrawRectangle(
                Brushes.Transparent, //background
                footerPen, //border
                new Rect(new Point(footerPen.Thickness / 2, footerTopMargin), new Size(footerWidth - footerPen.Thickness, footerHeight)));

            //horiz. seperator 1
            dc.DrawLine(footerPen, new Point(0, footerTopMargin + footerHeight * 0.55),
                new Point(footerWidth - footerPen.Thickness / 2, footerTopMargin + footerHeight * 0.55));

            //vertical seperator 1
            dc.DrawLine(footerPen,
                new Point(footerWidth * 0.45 + extraSpaceToLogoBlock, footerTopMargin),
                new Point(footerWidth * 0.45 + extraSpaceToLogoBlock, footerTopMargin + footerHeight));

            //horiz. seperator 2
            dc.DrawLine(footerPen, new Point(footerWidth * 0.45 + extraSpaceToLogoBlock, footerTopMargin + footerHeight * 0.275), new Point(footerWidth - footerPen.Thickness / 2, footerTopMargin + footerHeight * 0.275));

            //vertical seperator 2
            dc.DrawLine(footerPen, new Point(footerWidth * 0.725 + extraSpaceToLogoBlock, footerTopMargin + footerHeight * 0.55),
                new Point(footerWidth * 0.725 + extraSpaceToLogoBlock, footerTopMargin + footerHeight));
        }

        /// <summary>
        /// Gets the BELRIDOR logo visual.
        /// </summary>
        protected virtual DrawingVisual GetBelridorLogoVisual()
        {
            // Each geometry in the logo resource is filled and outlined with the same brush, using
            // a 0.25-wide pen.
            GeometryCollection geometryList = ReportUtility.GetResource<GeometryCollection>("BelridorLogoGeometry");

            DrawingVisual drawingVisual = new DrawingVisual();

            var brush = ReportUtility.GetResource<Brush>("ApplicationMainLogoFillBrushForReport");

            Pen pen = new Pen(brush, 0.25);

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                // The 80% scale is pushed before drawing and popped afterwards, so it applies only
                // to the logo geometries.
                dc.PushTransform(new ScaleTransform(0.8, 0.8));
                foreach (Geometry geom in geometryList)
                {
                    dc.DrawGeometry(brush, pen, geom);
                }

                dc.Pop();
            }

            return drawingVisual;
        }

        /// <summary>
        /// Draws the string in the specified drawing context.
        /// </summary>
        /// <param name="dc">drawing context</param>
        /// <param name="text">string to be dispalyed</param>
        /// <param name="location">top right location in the drawing context</param>
        /// <param name="textTypeFace">typeface of the text</param>
        /// <param name="textSize">size of the string</param>
        /// <param name="centerHorizontally">if true, returns the string center horizontally</param>
        /// <param name="centerVertically">if true, returns the string center vertically</param>
        protected virtual void DrawText(DrawingContext dc, string text, Point location, Typeface textTypeFace, double textSize, bool centerHorizontally, bool centerVertically)
        {
            // Centering works on the location itself: a centered coordinate becomes (coordinate -
            // text size) / 2, and footerTopMargin is always added to y. Example: location.Y 34
            // with text 13 units high gives (34 - 13) / 2 + 10 = 20.5. Without centering, the text
            // is drawn at the location shifted down by 10.
            double x = location.X;
            double y = location.Y;

            FormattedText _formattedString = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                this.CurrentCultureFlowDirection,
                textTypeFace,
                textSize,
                Brushes.Black,
                1);

            if (centerHorizontally)
            {
                x = (x - _formattedString.Width) / 2;
            }

            if (centerVertically)
            {
                y = (y - _formattedString.Height) / 2;
            }

            // The shift matches the frame methods, which also place the frame's top edge at
            // footerTopMargin.
            y += footerTopMargin;

            dc.DrawText(_formattedString, new Point(x, y));
        }

        /// <summary>
        /// Applies the same placement rules as the string overload to text that is already
        /// formatted, such as the trimmed file name from GetTruncatedFileName.
        /// </summary>
        protected virtual void DrawText(DrawingContext dc, FormattedText formattext, Point location, bool centerHorizontally, bool centerVertically)
        {
            double x = location.X;
            double y = location.Y;


            if (centerHorizontally)
            {
                x = (x - formattext.Width) / 2;
            }

            if (centerVertically)
            {
                y = (y - formattext.Height) / 2;
            }

            y += footerTopMargin;

            dc.DrawText(formattext, new Point(x, y));
        }
    }

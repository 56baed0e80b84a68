/*
 * Computes drawing coordinates, label text and page-footer replacement values for printed one-line
 * wiring diagrams. Position helpers turn load numbers, gang positions, sensor sequence numbers and
 * page cells into offsets added to fixed OneLineDrawingConstants values.
 * GetHorizontalLoadWireFactor chooses a numeric factor for where a load wire meets its source,
 * first by walking power-supply outputs and otherwise by the destination's item type. Text helpers
 * shorten labels in three ways: by a character cap, by glyph advance widths, or by a measured
 * formatted-text width. FillFooter pushes localized, uppercased strings into the page's
 * text-replacement table. Nearly every member is stateless but reads shared singletons (project
 * model view, preferences, configuration, current user), so results depend on whatever project and
 * user are loaded when a member runs.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.OneLine;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.myBelridorService;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.OneLineDrawLibrary.Factory;
    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
    using Belridor.Gulliver.OneLineDrawLibrary.Report;
    using Microsoft.Extensions.Logging;
    #endregion Using

    /// <summary>
    /// DSizeDrawingHelper
    /// </summary>
    [BelridorLogging]
    public static partial class DSizeDrawingHelper
    {
        private class LogT { }

        #region Public Methods

        /// <summary>
        /// Gets the graphic eye load connection point x.
        /// </summary>
        /// <param name="loadConnection">The load connection.</param>
        /// <returns>Returns double value</returns>
        public static double GetGraphicEyeLoadConnectionPointX(int loadConnection)
        {
            // Load connections are numbered from 1. Connection 1 lands exactly on
            // GraphicEyeFirstLoadConnectionPointX, and each later connection sits one
            // SpaceBetweenTwoLoads further along, so connection 3 gives the first point plus two
            // spacings. A value of 0 gives a point one spacing before the first, and negative
            // numbers keep stepping back the same way.
            return OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointX + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (loadConnection - 1));
        }

        /// <summary>
        /// Gets the ESN load connection point x.
        /// </summary>
        /// <param name="loadConnection">The load connection.</param>
        /// <returns>Returns double value</returns>
        public static double GetESNLoadConnectionPointX(int loadConnection)
        {
            // Uses the same two constants and the same formula as
            // GetGraphicEyeLoadConnectionPointX, so both return identical values for the same
            // connection number. GetLoadConnectionPointDeltaX routes both PowPakController and ESN
            // items through this method.
            return OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointX + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (loadConnection - 1));
        }

        /// <summary>
        /// Wraps the text.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <param name="maximumLength">The maximum length.</param>
        /// <returns>Returns text wrapped value</returns>
        public static string WrapText(string inputString, double maximumLength)
        {
            // Applies the shared character cap MaximumCharactersInName before any width check.
            // maximumLength is a width in whatever units DSizeConnectionHelper2.GetTextWidth
            // returns, not a count of characters.
            return WrapText(inputString, maximumLength, OneLineDrawingConstants.MaximumCharactersInName);
        }

        /// <summary>
        /// Wraps the text.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <param name="maximumLength">Maximum Length of the input string.</param>
        /// <param name="maximumLimit">Maximum number of characters including starting three '.'</param>
        /// <returns>Returns text wrapped value</returns>
        private static string WrapText(string inputString, double maximumLength, short maximumLimit)
        {
            // Text that needs no wrapping is returned as the very string instance that was passed
            // in. Null input returns null without any measuring.
            string result = inputString;
            if (inputString != null)
            {
                string suffix = "...";
                // The character cap is applied before the width test, so the cap decides which
                // part of the text the wrapping loop below works on.
                if (inputString.Length > maximumLimit)
                {
                    // Updating the input string by reducing it to the maximum limit of characters allowed to print.
                    inputString = suffix + inputString.Substring((inputString.Length - maximumLimit) + suffix.Length, maximumLimit - suffix.Length);
                }

                // The loop below runs only when the whole string is wider than maximumLength. It
                // rebuilds result from an empty string so that the width of the current run can be
                // tracked one character at a time.
                if (!string.IsNullOrEmpty(inputString) && DSizeConnectionHelper2.GetTextWidth(inputString) > maximumLength)
                {
                    result = string.Empty;
                    double currentTextWidth = 0;
                    for (int stringIndex = 0; stringIndex < inputString.Length; stringIndex++)
                    {
                        result += inputString[stringIndex];
                        // Each character is measured on its own, and its width is added to the
                        // running total for the current run since the last break.
                        currentTextWidth += DSizeConnectionHelper2.GetTextWidth(inputString[stringIndex].ToString());

                        // Remove the last character and add a space for few characters which will not accomodate at last
                        if (inputString[stringIndex] == ' ')
                        {
                            // A space that is already in the text gives a break point, so the
                            // running width restarts there and nothing extra is inserted.
                            currentTextWidth = 0;
                        }
                        else if (currentTextWidth >= maximumLength)
                        {
                            // Once the run since the last break reaches maximumLength, a space is
                            // appended after the current character; no character is removed. For
                            // example, with every character 1 wide and maximumLength 4, "ABCDEFGH"
                            // becomes "ABCD EFGH ", including a trailing space after the second
                            // run fills up.
                            result += " ";
                            currentTextWidth = 0;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the physical insertion point for cell.
        /// </summary>
        /// <returns>Returns point physical insertion value</returns>
        public static Point GetPhysicalInsertionPointForCell(double currentX, double currentY, PageSizeType pageSizeType, bool needExtraMargin)
        {
            // D-size pages use their own origin constants, and every other PageSizeType shares the
            // same default pair.
            double bottomLeftCellPointX = pageSizeType == PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
#pragma warning disable
            // For D pages the Y origin is DPageTopLeftCellPointY, while all other sizes use
            // BottomLeftCellPointY. currentY is added to whichever constant applies.
            double bottomLeftCellPointY = pageSizeType == PageSizeType.D ? OneLineDrawingConstants.DPageTopLeftCellPointY : OneLineDrawingConstants.BottomLeftCellPointY;
#pragma warning restore
            // Point is a struct, so this local is a fresh value and the coordinates passed by the
            // caller are never altered.
            Point cellPosition = new Point();
            cellPosition.X = bottomLeftCellPointX + currentX;
            cellPosition.Y = bottomLeftCellPointY + currentY;
            if (needExtraMargin)
            {
                // The extra margin shifts only X, by MarginOfFirstColumnOnPage, and is added after
                // the page origin and currentX.
                cellPosition.X += OneLineDrawingConstants.MarginOfFirstColumnOnPage;
            }

            return cellPosition;
        }

        /// <summary>
        /// Gets the physical point for cell.
        /// </summary>
        /// <returns>Returns point physical point value</returns>
        public static Point GetPhysicalPointForCell(int pageCellRowIndex, int pageCellColumnIndex, PageSizeType pageSizeType, IPage page, int sectionIndex)
        {
            // Unlike GetPhysicalInsertionPointForCell, Y starts at 0 here and changes only when
            // the cell holds an item. The X origin still depends on the page size in the same way.
            double bottomLeftCellPointX = pageSizeType == PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
            double currentWidth = 0;
            // X is the total width of every column to the left of the cell in the same section.
            // For column index 2, with widths 1.5 and 2.0 in columns 0 and 1, currentWidth is 3.5;
            // column index 0 adds nothing.
            for (int currentCol = 0; currentCol < pageCellColumnIndex; currentCol++)
            {
                currentWidth += page.Sections[sectionIndex].Columns[currentCol].Width;
            }

            Point cellPosition = new Point();
            cellPosition.X = bottomLeftCellPointX + currentWidth;
            // Takes the first item of any type in the given row of this column. An empty cell
            // leaves X based on the columns and Y at 0.
            PhysicalPositionAwareDecorator item = page.Sections[sectionIndex].Columns[pageCellColumnIndex].GetFirstOrDefaultOneLineItem(pageCellRowIndex, OneLineItemType.None);
            if (item != null)
            {
                // An attribute keyed "1" holds an offset from the item's insertion point. When it
                // is present it replaces X entirely, so the summed column widths and the page
                // origin are discarded for both coordinates.
                if (item.AttributeData.ContainsKey("1"))
                {
                    cellPosition.X = item.InsertionPoint.X + item.AttributeData["1"].X;
                    cellPosition.Y = item.InsertionPoint.Y + item.AttributeData["1"].Y;
                }
                else
                {
                    // Without that attribute, X stays based on the columns plus the item's
                    // horizontal and reference offsets. Y always comes from the item's own
                    // insertion point plus its vertical offset.
                    cellPosition.X += item.HorizontalOffsetFromInsertionPoint + item.HorizontalOffsetForReference;
                    cellPosition.Y = item.InsertionPoint.Y + item.VerticalOffsetFromInsertionPoint;
                }
            }

            // The first-column margin is added in every case, including after the attribute
            // override above, so an absolute attribute position still moves right by
            // MarginOfFirstColumnOnPage in a column that needs it.
            if (page.Sections[sectionIndex].Columns[pageCellColumnIndex].NeedExtraMargin)
            {
                cellPosition.X += OneLineDrawingConstants.MarginOfFirstColumnOnPage;
            }

            return cellPosition;
        }

        /// <summary>
        /// Fills the footer.
        /// </summary>
        /// <param name="reportPage">Report page instance</param>
        /// <param name="pageCount">page count</param>
        /// <param name="pageNumber">page number of the report page</param>
        /// <param name="projectModelView">project model view instance</param>
        /// <param name="wiringPageNumber">The wiring page number</param>
        /// <param name="pageSizeType">Page size Type</param>
        /// <param name="isPartOfReportPackage">if it is merge report or not</param>
        public static void FillFooter(IPage reportPage, int pageCount, int pageNumber, ProjectModelView projectModelView, int wiringPageNumber, PageSizeType pageSizeType, bool isPartOfReportPackage)
        {
            // Every footer and legend token is registered through ITextReplacementContextAware, so
            // reportPage must implement that interface or each cast throws InvalidCastException.
            // Most values are localized by VisualIdManager in ReportUtilities.ReportCultureInfo
            // and then uppercased. ToUpperInvariant ignores culture, while the lighting-note
            // tokens and {WL30} to {WL32} use ToUpper, which follows the current culture.
            IVisualIdManager visualIdMgr = VisualIdManager.GetManager();
            // Page numbering is printed only when the stored preference equals Always. In that
            // case a page that is part of a report package gets just its bare number, for example
            // "7", while a standalone report gets the localized page-of-count text built from
            // pageNumber and pageCount and then uppercased. Any other preference value sets both
            // "{pageinfo}" and "{D7}" to empty strings, so no placeholder text is left on the
            // page.
            if (((PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    "PrintPageNumbersUserOptions",
                    "PrintPageNumbersOptions",
                    PreferenceTypes.Boolean)) == PreferenceEnumerations.PrintPageNumberUserOptions.Print)
            {
                ((ITextReplacementContextAware)reportPage).AddTextReplacement(
                    "{D7}",
                    string.Format("| {0}", visualIdMgr.GetString(I18NStringKey.PageDefaultText, ReportUtilities.ReportCultureInfo)),
                    true);
                ////Create a footer text in the format as follows {D7} | Page {X} of 20. Where X is a page index.
                if (isPartOfReportPackage)
                {
                    ((ITextReplacementContextAware)reportPage).AddTextReplacement("{pageinfo}", pageNumber.ToString());
                }
                else
                {
                    ((ITextReplacementContextAware)reportPage).AddTextReplacement(
                        "{pageinfo}",
                        visualIdMgr.GetString(I18NStringKey.PrintPageNumbers, ReportUtilities.ReportCultureInfo, pageNumber.ToString(), pageCount.ToString()).ToUpperInvariant());
                }
            }
            else
            {
                ((ITextReplacementContextAware)reportPage).AddTextReplacement("{pageinfo}", string.Empty);
                ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D7}", string.Empty, true);
            }

            // The renderer's wrap routine handles the free-text project fields (author, project
            // name and file name), keeping long user-entered values within
            // AvailableProjectFileNameWidth. The city and state text is held to a fixed width of
            // 35 instead.
            IDxfDraw dxfRender = DxfDrawFactory.GetInstance();
            // This font is built at OneLineFontSize, the same size InternalTrimmedText uses when
            // it measures text, and is passed to each GenerateWrapText call below.
            System.Drawing.Font currFont = new System.Drawing.Font("Arial Unicode MS", (float)OneLineDrawingConstants.OneLineFontSize);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{author name}", dxfRender.GenerateWrapText(projectModelView.CreatedBy.ToUpperInvariant(), OneLineDrawingConstants.AvailableProjectFileNameWidth, currFont, double.NaN), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{project name}", dxfRender.GenerateWrapText(projectModelView.Name.ToUpperInvariant(), OneLineDrawingConstants.AvailableProjectFileNameWidth, currFont, double.NaN), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{file name}", dxfRender.GenerateWrapText(projectModelView.CurrentFileName.ToUpperInvariant(), OneLineDrawingConstants.AvailableProjectFileNameWidth, currFont, double.NaN), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{date}", DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{city, state}", dxfRender.GenerateWrapText(DSizeDrawingHelper.GetLocation().ToUpperInvariant(), 35d, currFont, double.NaN), true);

            // The document revision, the {D3} title, the {D6} website and the project number are
            // all empty for product types that fail IsQuantumOrStandAloneOrMyRoomProduct. Their
            // tokens are still replaced, so those fields print blank rather than showing the
            // token.
            string docRevText = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? dxfRender.GenerateWrapText(projectModelView.DocumentRevision.ToUpperInvariant(), OneLineDrawingConstants.AvailableFileNameWidth, currFont, double.NaN) : string.Empty;
            currFont.Dispose();
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{docrev}", docRevText, true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{state}", projectModelView.SelectedState.DisplayName.ToUpperInvariant(), true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D1}", visualIdMgr.GetString(I18NStringKey.NameUpperCaseText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D2}", visualIdMgr.GetString(I18NStringKey.PhoneUpperCaseText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            string qsTitle = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? visualIdMgr.GetString(I18NStringKey.StmPhTitleText, ReportUtilities.ReportCultureInfo) : string.Empty;
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D3}", qsTitle, true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D4}", visualIdMgr.GetString(I18NStringKey.EmailUpperCaseText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D5}", visualIdMgr.GetString(I18NStringKey.WebsiteTitleText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            string qsWebsite = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? visualIdMgr.GetString(I18NStringKey.QsWebsiteText, ReportUtilities.ReportCultureInfo) : string.Empty;
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D6}", qsWebsite, true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{One-Line}", visualIdMgr.GetString(I18NStringKey.OneLineUpperCaseText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{NFC}", visualIdMgr.GetString(I18NStringKey.NfcUpperCaseText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{Release Text}", visualIdMgr.GetString(I18NStringKey.ReleaseFile, ReportUtilities.ReportCultureInfo, GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix()).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{of}", visualIdMgr.GetString(I18NStringKey.OfText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{Warning}", visualIdMgr.GetString(I18NStringKey.WarningTitleText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{ThirdPartyWarning}", visualIdMgr.GetString(I18NStringKey.thirdPartyWarningHeader, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);

            // The address line depends on the signed-in user. A user whose channel types satisfy
            // IsOnlyLSIChannel gets AddressText, and every other user gets AddressOneLine.
            if (UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel())
            {
                ((ITextReplacementContextAware)reportPage).AddTextReplacement("{address}", visualIdMgr.GetString(I18NStringKey.AddressText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            }
            else
            {
                ((ITextReplacementContextAware)reportPage).AddTextReplacement("{address}", visualIdMgr.GetString(I18NStringKey.AddressOneLine, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            }

            // GetProjectNumber reads the shared project instance, not the projectModelView
            // argument, and the result is uppercased before it is trimmed.
            string projectNumber = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? GetProjectNumber().ToUpperInvariant() : string.Empty;
            // D-size templates use the "{Project Number}" token with AvailableFileNameWidth, and
            // other sizes use "{pnum}" with AvailableLetterSizeProjectNumberWidth. Because the
            // width is a double, the public glyph-width GetTrimmedText overload is chosen, not the
            // private overload that counts characters. After that, a literal sentence on the
            // template is rewritten with wiringPageNumber.
            string projectNumberReplace = pageSizeType == PageSizeType.D ? "{Project Number}" : "{pnum}";
            double availableProjectWidth = pageSizeType == PageSizeType.D ?
                OneLineDrawingConstants.AvailableFileNameWidth : OneLineDrawingConstants.AvailableLetterSizeProjectNumberWidth;
            ((ITextReplacementContextAware)reportPage).AddTextReplacement(
                projectNumberReplace,
                GetTrimmedText(projectNumber, availableProjectWidth),
                true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("to Notes on Wiring on page 1", string.Format("to Notes on Wiring on page {0}", wiringPageNumber).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LS Notes}", visualIdMgr.GetString(I18NStringKey.LightingSystemNotesText, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH1}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote1Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH3}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote3Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH4}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote4Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH5}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote5Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH6}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote6Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH7}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote7Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH8}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote8Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH9}", visualIdMgr.GetString(I18NStringKey.lightingSystemNote9Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH10}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote10Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LSH11}", visualIdMgr.GetString(I18NStringKey.LightingSystemNote11Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{MQSES}", visualIdMgr.GetString(I18NStringKey.MqsEsText, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{MQSEA}", visualIdMgr.GetString(I18NStringKey.MqsEaText, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{ESND}", visualIdMgr.GetString(I18NStringKey.EsDText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{ESNE}", visualIdMgr.GetString(I18NStringKey.EsEText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QSMG}", visualIdMgr.GetString(I18NStringKey.QSMGText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LQSE}", visualIdMgr.GetString(I18NStringKey.QsEnergyText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QSG}", visualIdMgr.GetString(I18NStringKey.QsGreenPowerText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QST}", visualIdMgr.GetString(I18NStringKey.QSTText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QP2}", visualIdMgr.GetString(I18NStringKey.QP2Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QP3}", visualIdMgr.GetString(I18NStringKey.LosText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{Keypad}", visualIdMgr.GetString(I18NStringKey.QSKeypadText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QSW}", visualIdMgr.GetString(I18NStringKey.QSWText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QSS}", visualIdMgr.GetString(I18NStringKey.QSSText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{GTS}", visualIdMgr.GetString(I18NStringKey.GTSText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{QSIR}", visualIdMgr.GetString(I18NStringKey.QSIRText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WICI}", visualIdMgr.GetString(I18NStringKey.WICIText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{NWK}", visualIdMgr.GetString(I18NStringKey.NWKText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{DMX}", visualIdMgr.GetString(I18NStringKey.DMX, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{D8}", visualIdMgr.GetString(I18NStringKey.d8String, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{CCBRL}", visualIdMgr.GetString(I18NStringKey.CCBRLText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{LOS}", visualIdMgr.GetString(I18NStringKey.LosText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL1}", visualIdMgr.GetString(I18NStringKey.WL1Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL2}", visualIdMgr.GetString(I18NStringKey.WL2Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL3}", visualIdMgr.GetString(I18NStringKey.WL3Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL4}", visualIdMgr.GetString(I18NStringKey.WL4Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL5}", visualIdMgr.GetString(I18NStringKey.WL5Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL6}", visualIdMgr.GetString(I18NStringKey.WL6Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL7}", visualIdMgr.GetString(I18NStringKey.WL7Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL8}", visualIdMgr.GetString(I18NStringKey.WL8Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL9}", visualIdMgr.GetString(I18NStringKey.WL9Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL10}", visualIdMgr.GetString(I18NStringKey.WL10Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL11}", visualIdMgr.GetString(I18NStringKey.WL11Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL12}", visualIdMgr.GetString(I18NStringKey.WL12Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);

            // {WL13} takes WL13Text for product types that pass
            // IsQuantumOrStandAloneOrMyRoomProduct and WL16Text for all others. From here on,
            // token numbers and string keys do not line up one for one: {WL14} reuses WL1Text,
            // {WL15} takes WL14Text, {WL16} WL17Text, {WL17} WL18Text, and {WL18}
            // WirelessSensorLoadWire. {WL26} joins two strings before uppercasing.
            I18NStringKey wl13StringKey = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ?
                I18NStringKey.WL13Text : I18NStringKey.WL16Text;
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL13}", visualIdMgr.GetString(wl13StringKey, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);

            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL14}", visualIdMgr.GetString(I18NStringKey.WL1Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL15}", visualIdMgr.GetString(I18NStringKey.WL14Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL16}", visualIdMgr.GetString(I18NStringKey.WL17Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL17}", visualIdMgr.GetString(I18NStringKey.WL18Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL18}", visualIdMgr.GetString(I18NStringKey.WirelessSensorLoadWire, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL19}", visualIdMgr.GetString(I18NStringKey.WL19Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL20}", visualIdMgr.GetString(I18NStringKey.WL20Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL21}", visualIdMgr.GetString(I18NStringKey.WL21Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL22}", visualIdMgr.GetString(I18NStringKey.WL22Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL23}", visualIdMgr.GetString(I18NStringKey.WL23Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL24}", visualIdMgr.GetString(I18NStringKey.WL24Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL25}", visualIdMgr.GetString(I18NStringKey.MaestroCCOSwitchLegTitle, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL26}", (visualIdMgr.GetString(I18NStringKey.BelowMinLoadLedValue, ReportUtilities.ReportCultureInfo) + visualIdMgr.GetString(I18NStringKey.BelowMinLoadLegTitleText, ReportUtilities.ReportCultureInfo)).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL28}", visualIdMgr.GetString(I18NStringKey.WL28Text, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{Feed}", visualIdMgr.GetString(I18NStringKey.FeedText, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{Wire Legend}", visualIdMgr.GetString(I18NStringKey.WireLegend, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL30}", visualIdMgr.GetString(I18NStringKey.WL30Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL31}", visualIdMgr.GetString(I18NStringKey.WL31Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
            ((ITextReplacementContextAware)reportPage).AddTextReplacement("{WL32}", visualIdMgr.GetString(I18NStringKey.WL32Text, ReportUtilities.ReportCultureInfo).ToUpper(), true);
        }

        /// <summary>
        /// Fills the footer.
        /// </summary>
        /// <param name="reportPage">Report page instance</param>
        /// <param name="pageCount">page count</param>
        /// <param name="pageNumber">page number</param>
        /// <param name="pageSizeType">page size type</param>
        /// <param name="projectModelView">project model view instance</param>
        /// <param name="isPartOfReportPackage">checks if it is mergeSheets</param>
        public static void FillFooter(IPage reportPage, int pageCount, int pageNumber, ProjectModelView projectModelView, PageSizeType pageSizeType, bool isPartOfReportPackage)
        {
            // Passes 0 for wiringPageNumber and forwards every other argument unchanged.
            FillFooter(reportPage, pageCount, pageNumber, projectModelView, 0, pageSizeType, isPartOfReportPackage);
        }

        #endregion Public Methods

        /// <summary>
        /// Logger used by GetTrimmedText to record failures while measuring. Each read returns
        /// BelridorLogging&lt;LogT&gt;.Log, and LogT is used as it stands.
        /// </summary>
        private static ILogger<LogT> Log
        {
            get
            {
                return BelridorLogging<LogT>.Log;
            }
        }

        internal static SupportedLanguageCountry GetCharacterLanguage(char character)
        {
            // Any character whose code lies from 0x2000 to 0xFA2D inclusive is grouped under
            // SupportedLanguageCountry.China and is measured with that group's font in
            // GetLanguageSpecificGlyphTypeface. Every other character, including ASCII letters and
            // digits, is grouped as Other.
            if (character >= 0x2000 && character <= 0xFA2D)
            {
                return SupportedLanguageCountry.China;
            }

            return SupportedLanguageCountry.Other;
        }

        internal static GlyphTypeface GetLanguageSpecificGlyphTypeface(SupportedLanguageCountry country, Dictionary<SupportedLanguageCountry, GlyphTypeface> availableGlyphTypeFace)
        {
            // The caller's dictionary acts as a cache for one trim operation. Each group's font is
            // looked up until one load succeeds, and later characters of the same group reuse the
            // stored typeface.
            if (!availableGlyphTypeFace.ContainsKey(country))
            {
                string fontFamilyName;

                // China-group characters use one named font family and all other characters a
                // second one. Both names are resolved through FetchSpecificFontGlyphTypeface,
                // which first checks that the font is installed.
                if (country == SupportedLanguageCountry.China)
                {
                    fontFamilyName = "SimSun";
                }
                else
                {
                    fontFamilyName = "Arial";
                }

                GlyphTypeface glyphType = FetchSpecificFontGlyphTypeface(fontFamilyName);
                if (glyphType != null)
                {
                    // Only successful lookups are cached. On failure nothing is stored and null is
                    // returned, and GetTrimmedText then stops with an empty string.
                    availableGlyphTypeFace.Add(country, glyphType);
                }
                else
                {
                    return null;
                }
            }

            return availableGlyphTypeFace[country];
        }

        internal static GlyphTypeface FetchSpecificFontGlyphTypeface(string fontFamilyName)
        {
            // The installed-font check runs first, so a missing family returns null without a
            // Typeface ever being built for it. Style, weight and stretch are fixed at Normal, so
            // bold or italic faces are never chosen.
            if (ReportUtilities.CheckSpecificFontIfExists(fontFamilyName))
            {
                Typeface specificFont = new Typeface(new FontFamily(fontFamilyName), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                try
                {
                    GlyphTypeface glyphType;
                    // TryGetGlyphTypeface reports false instead of throwing when no glyph face can
                    // be obtained. Any exception that does occur is swallowed, so every kind of
                    // failure reaches callers as null.
                    if (specificFont.TryGetGlyphTypeface(out glyphType))
                    {
                        return glyphType;
                    }
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the trimmed text.
        /// </summary>
        /// <param name="text">The text to trimm.</param>
        /// <param name="availableWidth">The available width for trimming the text.</param>
        /// <returns>Returns trimmed text</returns>
        public static string GetTrimmedText(string text, double availableWidth)
        {
            try
            {
                // Null and empty text return an empty string before any font is loaded.
                if (string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }

                Dictionary<SupportedLanguageCountry, GlyphTypeface> languageSpecificGlyphTypefaces = new Dictionary<SupportedLanguageCountry, GlyphTypeface>();
                bool isMultiLanguageSupported = false;

                // The primary font is tried once for the whole string. Only when it is unavailable
                // does measuring switch to a font chosen per character by GetCharacterLanguage,
                // with one dictionary shared across the string.
                GlyphTypeface currentGlyphTypeFace = FetchSpecificFontGlyphTypeface("Arial Unicode MS");

                if (currentGlyphTypeFace == null)
                {
                    // Font not available
                    isMultiLanguageSupported = true;
                }

                // Widths come from AdvanceWidths, which WPF gives as fractions of the em size.
                // availableWidth is compared directly with their sum, so it must be given in the
                // same em-relative units and not in points or pixels.
                double[] textGlyphWidths = new double[text.Length];
                double maxWidth = 0;

                // Measure Glyph widths of each character.
                for (int charIndex = 0; charIndex < text.Length; charIndex++)
                {
                    if (isMultiLanguageSupported)
                    {
                        currentGlyphTypeFace = DSizeDrawingHelper.GetLanguageSpecificGlyphTypeface(DSizeDrawingHelper.GetCharacterLanguage(text[charIndex]), languageSpecificGlyphTypefaces);
                        // If the font for a character's group cannot be loaded, the whole call
                        // gives up and returns an empty string rather than a partly measured
                        // result.
                        if (currentGlyphTypeFace == null)
                        {
                            // Unable to get proper glyph type face
                            languageSpecificGlyphTypefaces = null;
                            return string.Empty;
                        }
                    }

                    // A character with no glyph in the chosen face is marked -1 here and is later
                    // counted at maxWidth, the widest glyph found anywhere in the string. If no
                    // character had a glyph, maxWidth stays 0 and such characters add no width at
                    // all.
                    if (currentGlyphTypeFace.CharacterToGlyphMap.ContainsKey(text[charIndex]))
                    {
                        ushort glyphIndex = currentGlyphTypeFace.CharacterToGlyphMap[text[charIndex]];
                        textGlyphWidths[charIndex] = currentGlyphTypeFace.AdvanceWidths[glyphIndex];
                        maxWidth = maxWidth < textGlyphWidths[charIndex] ? textGlyphWidths[charIndex] : maxWidth;
                        continue;
                    }

                    textGlyphWidths[charIndex] = -1;
                }

                languageSpecificGlyphTypefaces = null;

                // The loop adds whole characters while the running width is still below
                // availableWidth, so the character that crosses the limit is kept. With widths of
                // 0.5 each and availableWidth 1.2, the total goes 0.5, 1.0, 1.5 and three
                // characters are returned. No ellipsis is added, and an availableWidth of 0 or
                // less returns an empty string.
                double currentWidth = 0;
                int trimmedTextEndIndex = 0;

                // Trim the characters based on availableWidth.
                while ((currentWidth < availableWidth) && (trimmedTextEndIndex < textGlyphWidths.Length))
                {
                    currentWidth += (textGlyphWidths[trimmedTextEndIndex] == -1) ? maxWidth : textGlyphWidths[trimmedTextEndIndex];
                    trimmedTextEndIndex++;
                }

                return text.Substring(0, trimmedTextEndIndex);
            }
            catch (Exception eTrimmedText)
            {
                // Any exception from loading fonts or measuring is logged with the text and the
                // width, and the method then returns an empty string instead of rethrowing.
                Log.LogError(eTrimmedText, "Text: {Text}, Available width: {AvailableWidth}", text, availableWidth);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the left side trimmed text.
        /// </summary>
        /// <param name="sourceText">The text to trimm.</param>
        /// <param name="availableWidth">The available width to show the text.</param>
        /// <returns>Returns left side trimmed text</returns>
        public static string GetLeftTrimmedText(string sourceText, double availableWidth)
        {
            // Keeps the end of the text and puts "..." in front of it when it is too wide.
            return InternalTrimmedText(sourceText, availableWidth, "...{0}", true);
        }

        /// <summary>
        /// Gets the right side trimmed text.
        /// </summary>
        /// <param name="sourceText">The text to trimm.</param>
        /// <param name="availableWidth">The available width to show the text.</param>
        /// <returns>Returns right side trimmed text</returns>
        public static string GetRightTrimmedText(string sourceText, double availableWidth)
        {
            // Keeps the start of the text and puts "..." after it when it is too wide.
            return InternalTrimmedText(sourceText, availableWidth, "{0}...", false);
        }

        /// <summary>
        /// The common trim method to trim the text
        /// </summary>
        /// <param name="sourceText">The source text.</param>
        /// <param name="availableWidth">Width of the available.</param>
        /// <param name="format">The format.</param>
        /// <param name="isLeftTrimmed">if set to <c>true</c> [is left trimmed].</param>
        /// <returns>Returns text value as string type</returns>
        private static string InternalTrimmedText(string sourceText, double availableWidth, string format, bool isLeftTrimmed)
        {
            // Text that already fits, or any availableWidth of 0 or less, is returned unchanged.
            string trimmedText = sourceText;
            Typeface typeFace = new Typeface(
                                new FontFamily("Arial Unicode MS"),
                                FontStyles.Normal,
                                FontWeights.Normal,
                                FontStretches.Normal);

            // Measures at OneLineFontSize in CurrentUICulture, so widths are in WPF
            // device-independent units. These are different from the em-relative widths that
            // GetTrimmedText works with.
            FormattedText formatedText = new FormattedText(
                sourceText,
                CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                typeFace,
                OneLineDrawingConstants.OneLineFontSize,
                new SolidColorBrush(Colors.Black),
                1);

            if (availableWidth > 0 && formatedText.Width > availableWidth)
            {
                // The ellipsis is measured on its own so that its width can be reserved out of
                // availableWidth before characters are counted.
                FormattedText ellipsesFormatedText = new FormattedText(
                                     "...",
                                     CultureInfo.CurrentUICulture,
                                     System.Windows.FlowDirection.LeftToRight,
                                     typeFace,
                                     OneLineDrawingConstants.OneLineFontSize,
                                     new SolidColorBrush(Colors.Black),
                                     1);

                //// Adding -2 since we need some room for ellipses itself.
                int numberOfCharacters = (int)((availableWidth - ellipsesFormatedText.Width)
                                              * (sourceText.Length / formatedText.Width)) - 2;

                // The character count assumes every character has the source's average width. With
                // 40 characters measuring 200, availableWidth 100 and an ellipsis 10 wide, (100 -
                // 10) * (40 / 200) = 18, and subtracting 2 gives 16, so left trimming yields "..."
                // plus the last 16 characters. A count of 0 or less leaves the text untouched,
                // even though it is still too wide.
                if (numberOfCharacters > 0)
                {
                    if (isLeftTrimmed)
                    {
                        // The count is always below Length, because availableWidth is less than
                        // the measured width, so the start index stays in range.
                        trimmedText = string.Format(CultureInfo.CurrentUICulture, format, sourceText.Substring(sourceText.Length - numberOfCharacters));
                    }
                    else
                    {
                        trimmedText = string.Format(CultureInfo.CurrentUICulture, format, sourceText.Substring(0, numberOfCharacters));
                    }
                }
            }

            return trimmedText;
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <returns>gets the location</returns>
        public static string GetLocation()
        {
            string locationText = string.Empty;
            // Reads the current project singleton rather than taking a parameter, so FillFooter
            // gets the city and state of whichever project ProjectModelView.GetInstance holds.
            ProjectModelView projectModelView = ProjectModelView.GetInstance;
            if (string.IsNullOrEmpty(projectModelView.SelectedState.DisplayName))
            {
                locationText = projectModelView.SelectedCityName;
            }
            else
            {
                // With a state display name, city and state are combined through the localized
                // CityStateText pattern in the report culture. Without one, only the city is
                // returned.
                locationText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.CityStateText, ReportUtilities.ReportCultureInfo, projectModelView.SelectedCityName, projectModelView.SelectedState.DisplayName);
            }

            return locationText;
        }

        /// <summary>
        /// Trims the given text to the specified maxChars. Trims by creating an ellipses character at the end.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maxChars">The maximum chars.</param>
        /// <returns>A shortened version of the text if the text exceeds the maxChars i.e. converts text to text... otherwise the orginal text is returned</returns>
        private static string GetTrimmedText(string text, int maxChars)
        {
            ////Conversion of passed text to finalText
            if (text.Length >= maxChars)
            {
                // Text exactly maxChars long is shortened too. For 12 characters and maxChars 10,
                // the first 7 characters are kept, trailing whitespace is removed, and a space
                // plus a single ellipsis character is appended, giving at most 9 characters. A
                // maxChars below 3 makes the Substring length negative, which throws
                // ArgumentOutOfRangeException.
                return text.Substring(0, maxChars - 3).TrimEnd() + " …";
            }

            return text;
        }

        /// <summary>
        /// Gets the Project Number string.
        /// </summary>
        /// <returns>Project Number</returns>
        public static string GetProjectNumber()
        {
            // Each optional part adds nothing when it is empty and adds its own leading dot
            // otherwise. Number, quotation and revision are joined in that order, so "P100", "55"
            // and "B" give "P100.55.B".
            string projQuotationRevision = string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationRevisionId) ? string.Empty : "." + ProjectModelView.GetInstance.QuotationRevisionId;
            string projQuotationNumber = string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber) ? string.Empty : "." + ProjectModelView.GetInstance.QuotationNumber;
            string projNumber = string.IsNullOrEmpty(ProjectModelView.GetInstance.Number) ? string.Empty : ProjectModelView.GetInstance.Number;
            if (string.IsNullOrEmpty(projNumber))
            {
                // When the project has no number but has a quotation number, the localized
                // CPLANumberText fills the number slot, giving that text followed by ".55.B". With
                // neither number, only the revision part such as ".B" is left, or an empty string
                // if that is empty too.
                projNumber = string.IsNullOrEmpty(projQuotationNumber) ? string.Empty : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CPLANumberText, ReportUtilities.ReportCultureInfo);
            }

            return projNumber + projQuotationNumber + projQuotationRevision;
        }

        public static bool CheckUpsideRightFeasiblity(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            // Applies four placement tests to the connection in order. Each test runs only while
            // every earlier one has passed, and the method returns true only if all four pass.
            bool result = true;
            // The destination is the first item of any type in the destination cell, and the
            // Filter and Load check below reads its type.
            IOneLineItem destinationItem = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[connectionEndPointIndexes.DestinationCellColumnIndexInPage].GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.DestinationCellRowIndexInPage, OneLineItemType.None);
            // Test one: the destination may be at most as many columns right of the source as
            // DSizeConnectionHelper2 counts extra interface or ELCD columns before the destination
            // column. With the source in column 2, the destination in column 4 and one such
            // column, 4 - 2 = 2 is more than 1 and the test fails.
            result = (connectionEndPointIndexes.DestinationCellColumnIndexInPage - connectionEndPointIndexes.SourceCellColumnIndexInPage) <= DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage);

            // Test two: a Filter or Load destination must sit in the source's own column.
            if (result && ((destinationItem.OneLineItemType == OneLineItemType.Filter) || (destinationItem.OneLineItemType == OneLineItemType.Load))
                && (connectionEndPointIndexes.DestinationCellColumnIndexInPage != connectionEndPointIndexes.SourceCellColumnIndexInPage))
            {
                result = false;
            }

            if (result)
            {
                // Test three walks the source column upward, from the row just above the source to
                // row 0. A source in row 0 skips the loop entirely.
                for (int rowIndex = connectionEndPointIndexes.SourceCellRowIndexInPage - 1; rowIndex >= 0; rowIndex--)
                {
                    IOneLineItem item = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage].Columns[connectionEndPointIndexes.SourceCellColumnIndexInPage].GetFirstOrDefaultOneLineItem(rowIndex, OneLineItemType.None);

                    // An empty cell above row 0 borrows the item one row higher when that item is
                    // a sensor of type SensorTypes.SFIPowerSupply. That sensor then also counts as
                    // occupying the row below it.
                    if ((item == null) && (rowIndex > 0))
                    {
                        //// Fix For DE17338: KIT PLUG IN POWER SUPPLY SHOULD BE IN SENSOR ROW
                        IOneLineItem plugInPowerSupply = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage].Columns[connectionEndPointIndexes.SourceCellColumnIndexInPage].GetFirstOrDefaultOneLineItem(rowIndex - 1, OneLineItemType.None);
                        if ((plugInPowerSupply != null)
                            && (plugInPowerSupply.OneLineItemType == OneLineItemType.Sensor)
                            && (plugInPowerSupply.GetObjectOfType<IOneLineSensor>().SensorType == SensorTypes.SFIPowerSupply)
                            )
                        {
                            item = plugInPowerSupply;
                        }
                    }

                    IOneLinePowerBooster powerBooster = item.GetObjectOfType<IOneLinePowerBooster>();
                    IOneLineBallastInterface ballastInterface = item.GetObjectOfType<IOneLineBallastInterface>();
                    IOneLineELCD elcd = item.GetObjectOfType<IOneLineELCD>();

                    // Any occupant that is not a power booster, ballast interface or ELCD blocks
                    // the connection, but only when the source and destination columns differ. A
                    // connection within one column always passes this test.
                    if ((item != null)
                        && (powerBooster == null) && (ballastInterface == null) && (elcd == null)
                        && (connectionEndPointIndexes.SourceCellColumnIndexInPage != connectionEndPointIndexes.DestinationCellColumnIndexInPage))
                    {
                        result = false;
                        break;
                    }
                }
            }

            if (result)
            {
                // Test four: on the destination row, every column after the source up to but not
                // including the destination must be empty, and the destination's own cell may hold
                // its item. The columns are read from the destination section.
                for (int nextColumn = connectionEndPointIndexes.SourceCellColumnIndexInPage + 1; nextColumn <= connectionEndPointIndexes.DestinationCellColumnIndexInPage; nextColumn++)
                {
                    if ((page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[nextColumn].GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.DestinationCellRowIndexInPage, OneLineItemType.None) != null)
                        && (nextColumn != connectionEndPointIndexes.DestinationCellColumnIndexInPage))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        public static double GetLoadConnectionPointY(IOneLineItem sourceItem, IOneLineItem destinationItem)
        {
            double sourcePointY = 0;

            // Returns a fixed Y offset chosen by the pair of source and destination types. Any
            // pair not listed, including every other source type, gives 0.
            if (sourceItem.OneLineItemType == OneLineItemType.GraphicEye)
            {
                if (destinationItem.OneLineItemType == OneLineItemType.EmergencyLoad)
                {
                    sourcePointY = OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointY;
                }
                else if (destinationItem.OneLineItemType == OneLineItemType.Sensor)
                {
                    sourcePointY = 1.1136;
                }
            }
            else if (sourceItem.OneLineItemType == OneLineItemType.PowPakController)
            {
                if (destinationItem.OneLineItemType == OneLineItemType.Sensor)
                {
                    sourcePointY = 1.1;
                }
            }
            else if (sourceItem.OneLineItemType == OneLineItemType.ESN)
            {
                if (destinationItem.OneLineItemType == OneLineItemType.EmergencyLoad)
                {
                    sourcePointY = OneLineDrawingConstants.ESNFirstLoadConnectionPointY;
                }
                else if (destinationItem.OneLineItemType == OneLineItemType.Sensor)
                {
                    DSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationItem, sourceItem);
                    sourcePointY = 1;
                }
            }

            return sourcePointY;
        }

        public static double GetLoadConnectionPointDeltaX(double noOfLoads)
        {
            // Same spacing rule as the per-device helpers, but it starts from
            // FirstLoadConnectionPointX. noOfLoads 1 gives that point and 4 gives it plus three
            // spacings. Because noOfLoads is a double, a fractional value places the point between
            // two load positions.
            return OneLineDrawingConstants.FirstLoadConnectionPointX
                                       + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (noOfLoads - 1));
        }

        public static double GetLoadConnectionPointDeltaX(IOneLineItem oneLineItem, int noOfLoads)
        {
            double sourcePointX = 0;
            // GraphicEye and ControlStation use the graphic-eye formula, PowPakController and ESN
            // use the ESN formula, and every other type stays at 0.
            if ((oneLineItem.OneLineItemType == OneLineItemType.GraphicEye)
                || (oneLineItem.OneLineItemType == OneLineItemType.ControlStation))
            {
                sourcePointX = DSizeDrawingHelper.GetGraphicEyeLoadConnectionPointX(noOfLoads);
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.PowPakController)
            {
                sourcePointX = DSizeDrawingHelper.GetESNLoadConnectionPointX(noOfLoads);
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.ESN)
            {
                sourcePointX = DSizeDrawingHelper.GetESNLoadConnectionPointX(noOfLoads);
            }

            // This check is a separate if rather than part of the chain above, so a Sensor always
            // gets the fixed value 1.3922 whatever noOfLoads is.
            if (oneLineItem.OneLineItemType == OneLineItemType.Sensor)
            {
                sourcePointX = 1.3922;
            }

            return sourcePointX;
        }

        public static Point GetInsertionPointForZone(Point relativeLeftBottomPoint, Point pageReferenceConnectionPoint)
        {
            // A plain vector sum of the two points. Both inputs are struct values, so neither is
            // changed.
            return new Point()
            {
                X = relativeLeftBottomPoint.X + pageReferenceConnectionPoint.X,
                Y = relativeLeftBottomPoint.Y + pageReferenceConnectionPoint.Y
            };
        }

        internal static double GetSensorDeltaXForControlStation(byte gangPosition, uint sensorSequenceNumber, bool isInsert)
        {
            double deltaX = 0;

            // Both branches add the keypad gang insertion X, one keypad spacing per gang position,
            // and one load spacing for each sensor after the first. They differ only in which
            // first-keypad X constant is used for inserts and non-inserts. Gang 0 with sensor 1
            // gives just the two base constants.
            if (isInsert)
            {
                // Sensor numbering starts at 1. The subtraction is done in uint arithmetic, so in
                // an unchecked context a 0 wraps to uint.MaxValue instead of giving -1.
                deltaX = OneLineDrawingConstants.KeypadGangInsertionPoint.X
                                          + OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X
                                          + (OneLineDrawingConstants.SpaceBetweenTwoKeyPads * gangPosition)
                                          + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (sensorSequenceNumber - 1));
            }
            else
            {
                deltaX = OneLineDrawingConstants.KeypadGangInsertionPoint.X
                                          + OneLineDrawingConstants.FirstKeypadInsertionPointForNonInsert.X
                                          + (OneLineDrawingConstants.SpaceBetweenTwoKeyPads * gangPosition)
                                          + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (sensorSequenceNumber - 1));
            }

            return deltaX;
        }

        public static Point GetNextVerticalPoint(Point prevPoint, double verticalDistance)
        {
            // Point is a struct, so this copy can be changed without touching the caller's point.
            // Only Y moves.
            Point nextPoint = prevPoint;
            nextPoint.Y = nextPoint.Y + verticalDistance;
            return nextPoint;
        }

        public static Point GetNextHorizontalPoint(Point prevPoint, double horizontalDistance)
        {
            // Unlike GetNextVerticalPoint, horizontalDistance becomes the new X outright instead
            // of being added to prevPoint.X, so callers must pass an absolute X. Y is carried over
            // unchanged.
            return new Point()
            {
                X = horizontalDistance,
                Y = prevPoint.Y,
            };
        }

        public static double GetLoadConnectionPointDeltaY(IOneLineItem sourceDevice)
        {
            double loadConnectionPointDeltaY = 0;

            // GraphicEye, PowPakController and ControlStation share the graphic-eye first-load Y,
            // ESN has its own constant, and every other source type gets 0.
            switch (sourceDevice.OneLineItemType)
            {
                case OneLineItemType.GraphicEye:
                case OneLineItemType.PowPakController:
                case OneLineItemType.ControlStation:
                {
                    loadConnectionPointDeltaY = OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointY;
                    break;
                }

                case OneLineItemType.ESN:
                {
                    loadConnectionPointDeltaY = OneLineDrawingConstants.ESNFirstLoadConnectionPointY;
                    break;
                }
            }

            return loadConnectionPointDeltaY;
        }

        public static double GetHorizontalLoadWireFactor(IOneLineItem destinationLoad, IOneLineItem sourceItem)
        {
            // The factor starts at 1. A shade power supply that feeds the destination is handled
            // first, by counting positions across its outputs. Otherwise the destination's item
            // type picks the factor, and any type the switch does not handle keeps 1.
            double factor = 1;
            // The power-supply path applies only when the destination is assigned to this source,
            // either directly or, for a control station, through any one of its devices. Otherwise
            // even a shade power supply falls through to the type switch.
            if (sourceItem.OneLineItemType.IsShadePowerSupply())
            {
                if (((destinationLoad.OneLineItemType == OneLineItemType.ControlStation)
                        && ((IOneLineControlStation)destinationLoad).ControlStationDevices.Any(device => device.PowerSupplyAssignedTo == sourceItem))
                    || (destinationLoad.PowerSupplyAssignedTo == sourceItem))
                {
                    IList<IOneLinePowerSupplyOutput> outputs = null;
                    // Outputs come from a shade power panel or from a plug-in power supply. Any
                    // other source leaves outputs null, and the method returns 1.
                    if (sourceItem.OneLineItemType == OneLineItemType.ShadePowerPanel)
                    {
                        outputs = ((IOneLineShadePowerPanel)sourceItem).OneLinePowerSupplyOutputs;
                    }
                    else
                    {
                        if (sourceItem is IOneLinePlugInPowerSupply)
                        {
                            outputs = ((IOneLinePlugInPowerSupply)sourceItem).OneLinePowerSupplyOutputs;
                        }
                    }

                    if (outputs != null)
                    {
                        IList<IOneLineItem> modifiedPowerByItems = null;
                        foreach (IOneLinePowerSupplyOutput psOutput in outputs)
                        {
                            // When an output draws more than one item, its shades are left out of
                            // the count. A single item is kept even if it is a shade.
                            if (psOutput.OneLinePowerDrawingItems.Count > 1)
                            {
                                modifiedPowerByItems = psOutput.OneLinePowerDrawingItems.Where(item => item.OneLineItemType != OneLineItemType.Shade).ToList();
                            }
                            else
                            {
                                modifiedPowerByItems = psOutput.OneLinePowerDrawingItems;
                            }

                            // An output counts as simple when every remaining item is a control
                            // station that is not single T-tap and has exactly one device with no
                            // sensors; this is the same test CanPlaceItemDirectlyOverPowerSupply
                            // applies. An empty list also counts as simple and adds 0.
                            if (!modifiedPowerByItems.Any(item => !(item is IOneLineControlStation) || ((IOneLineControlStation)item).IsSingleTTapDevice
                                                                || ((IOneLineControlStation)item).ControlStationDevices.Count > 1
                                                                || ((IOneLineControlStation)item).ControlStationDevices[0].Sensors.Count > 0))
                            {
                                if (psOutput.OneLinePowerDrawingItems.Contains(destinationLoad))
                                {
                                    // For a simple output holding the destination, the
                                    // destination's index among the counted items is added and the
                                    // walk stops; a destination that was filtered out adds 0.
                                    // Example: a first simple output with two stations, then a
                                    // second output with the destination at index 1, gives 1 + 2 +
                                    // 1 = 4.
                                    factor += modifiedPowerByItems.Contains(destinationLoad) ? modifiedPowerByItems.IndexOf(destinationLoad) : 0;
                                    break;
                                }

                                // A simple output that does not hold the destination moves the
                                // factor on by all of its counted items.
                                factor += modifiedPowerByItems.Count;
                            }
                            else
                            {
                                // A non-simple output counts as a single step, and the walk ends
                                // at it if it holds the destination.
                                if (modifiedPowerByItems.Count > 0)
                                {
                                    if (psOutput.OneLinePowerDrawingItems.Contains(destinationLoad))
                                    {
                                        break;
                                    }

                                    factor++;
                                }
                            }
                        }
                    }

                    // Returning here skips the type switch, so a destination fed by a power supply
                    // never falls back to the type-based factors below.
                    return factor;
                }
            }

            switch (destinationLoad.OneLineItemType)
            {
                case OneLineItemType.SpecialZone:
                    // A special zone takes the wire number of its parent zone.
                    factor = (destinationLoad.Parent as IOneLineZone).ConnectedToLoadWire;
                    break;
                case OneLineItemType.EmergencyLoad:
                {
                    // An emergency load under any of the listed plug-in, 3W7W, proxy or
                    // server-proxy parents uses the fixed plug-in factor. This parent test comes
                    // first, so it wins over the GraphicEye source test that follows.
                    if ((destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInOne)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInThree)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInTwo)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInUniv)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPak3W7WController)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakProxyManual)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.IqServerProxy)
                        || (destinationLoad.Parent.OneLineItemType == OneLineItemType.IqServerProxyAuto))
                    {
                        factor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                    }
                    else if (sourceItem.OneLineItemType == OneLineItemType.GraphicEye)
                    {
                        // A GraphicEye source uses one less than the reference-text factor.
                        factor = OneLineDrawingConstants.EcoRefTextHorizontalFactor - 1;
                    }
                    else if ((destinationLoad.Parent.OneLineItemType == OneLineItemType.SeetouchDevice)
                        && ((OneLineControlStationDevice)destinationLoad.Parent).Parent.IsViveReceptacle())
                    {
                        // A SeetouchDevice parent whose own parent passes IsViveReceptacle gives a
                        // factor of 0.
                        factor = 0;
                    }
                    else
                    {
                        // Otherwise the load's zone wire number is used. It is replaced by gang
                        // position * GapBetweenMaestroDimmers + 1 when the parent is a control
                        // station device at a gang position above 0, so gang 2 gives 2 * gap + 1,
                        // while gang 0 keeps the zone number.
                        IOneLineZone oneLineZone = destinationLoad as IOneLineZone;
                        factor = oneLineZone.ConnectedToLoadWire;
                        IOneLineControlStationDevice seetouchDevice = (oneLineZone as IOneLineItem).Parent as IOneLineControlStationDevice;
                        if (seetouchDevice != null)
                        {
                            int gangPosition = seetouchDevice.GangPosition;
                            if (gangPosition > 0)
                            {
                                factor = (gangPosition * OneLineDrawingConstants.GapBetweenMaestroDimmers) + 1;
                            }
                        }
                    }

                    break;
                }

                case OneLineItemType.QuantumReferenceTerminals:
                {
                    // Reference terminals get a new factor only when their reference type passes
                    // IsNeedToCompose. Otherwise the factor stays 1.
                    if ((destinationLoad as OneLineReference).ReferenceType.IsNeedToCompose())
                    {
                        OneLineItemType sourceType = sourceItem.OneLineItemType;
                        if (sourceType == OneLineItemType.PowPakPlugInThree ||
                              sourceType == OneLineItemType.IqServerProxy ||
                              sourceType == OneLineItemType.IqServerProxyAuto)
                        {
                            factor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                        }
                        else if (sourceType == OneLineItemType.ESN)
                        {
                            // For an ESN source, only a reference whose parent loop is the ESN's
                            // first enclosure loop uses the plug-in factor. References on later
                            // loops use the reference-text factor.
                            if (destinationLoad.Parent as IOneLineLoop == (sourceItem as IOneLineESN).EnclosureLoops.First())
                            {
                                factor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                            }
                            else
                            {
                                factor = OneLineDrawingConstants.EcoRefTextHorizontalFactor;
                            }
                        }
                        else
                        {
                            factor = OneLineDrawingConstants.EcoRefTextHorizontalFactor;
                        }
                    }

                    break;
                }

                case OneLineItemType.Load:
                {
                    // A Load destination is read as a power booster and takes its parent zone's
                    // wire number.
                    IOneLinePowerBooster powerBooster = destinationLoad as IOneLinePowerBooster;
                    IOneLineZone oneLineZone = powerBooster.ParentZone;
                    factor = oneLineZone.ConnectedToLoadWire;

                    // For a standalone dimmer or switch source at a gang position above 0, the
                    // zone number is replaced by gang * ControlStationDeviceHorizontalLoadFactor +
                    // 1.
                    if (HorizontalAndVerticalLoadWiresCalculator.IsStandaloneDimmerOrSwitch(sourceItem))
                    {
                        int gangPosition = (oneLineZone.Parent as IOneLineControlStationDevice).GangPosition;
                        if (gangPosition > 0)
                        {
                            factor = (gangPosition * OneLineDrawingConstants.ControlStationDeviceHorizontalLoadFactor) + 1;
                        }
                    }
                }

                break;

                case OneLineItemType.Sensor:
                {
                    IOneLineSensor oneLineSensor = destinationLoad as IOneLineSensor;
                    // A SetUpKitPlugInPowerSupply source skips every sensor rule and leaves the
                    // factor at 1.
                    if (sourceItem.OneLineItemType != OneLineItemType.SetUpKitPlugInPowerSupply)
                    {
                        // A wired sensor whose first connected device is a control station device
                        // is placed by gang: gang * GapBetweenControlStationDevice plus its
                        // sequence number, so gang 1 with sequence 2 gives the gap + 2. Wireless
                        // sensors fall through to the source-based rules.
                        if ((oneLineSensor.DevicesConnectedTo[0] is IOneLineControlStationDevice) && !(oneLineSensor.IsWireLess))
                        {
                            factor = ((oneLineSensor.DevicesConnectedTo[0] as IOneLineControlStationDevice).GangPosition
                                * OneLineDrawingConstants.GapBetweenControlStationDevice) + oneLineSensor.SensorSequenceNumber;
                        }
                        else if (sourceItem is IOneLineGrafikEye)
                        {
                            // For IOneLineGrafikEye sources, wireless sensors use
                            // WirelessSensorLoadWire and wired sensors a fixed 0.43. For other
                            // sources, wireless sensors use SingleSensorConnectionLoadWire and
                            // wired sensors use their own wire number.
                            if (oneLineSensor.IsWireLess)
                            {
                                factor = OneLineDrawingConstants.WirelessSensorLoadWire;
                            }
                            else
                            {
                                factor = 0.43;
                            }
                        }
                        else
                        {
                            if (oneLineSensor.IsWireLess)
                            {
                                factor = OneLineDrawingConstants.SingleSensorConnectionLoadWire;
                            }
                            else
                            {
                                factor = oneLineSensor.ConnectedToLoadWire;
                            }
                        }
                    }

                    break;
                }

                case OneLineItemType.ContractorVertical:
                case OneLineItemType.ContractorHorizontal:
                case OneLineItemType.NakedAssembly:
                {
                    if (sourceItem is IOneLineGrafikEye)
                    {
                        factor = 0.43;
                    }
                    else if (sourceItem.OneLineItemType == OneLineItemType.ESN)
                    {
                        IOneLineESN esn = sourceItem as IOneLineESN;
                        // For an ESN source the factor is one past the wire of the last sensor in
                        // the last sensor group, or 1 when there are no groups. A last wire of 3
                        // gives 4.
                        int sensorPosition = 0;
                        if (esn.Sensors.Count > 0)
                        {
                            sensorPosition = esn.Sensors.Last().Last().ConnectedToLoadWire;
                        }

                        factor = sensorPosition + 1;
                    }
                    else if (sourceItem.OneLineItemType == OneLineItemType.EnhancedSecondGenerationEsn)
                    {
                        IOneLineESNZeroToTenSwitched esnz = sourceItem as IOneLineESNZeroToTenSwitched;
                        int loadPosition = 0;
                        if (esnz.Sensors.Count > 0)
                        {
                            // The enhanced ESN follows the same rule as the ESN, one past the last
                            // sensor's wire.
                            loadPosition = esnz.Sensors.Last().Last().ConnectedToLoadWire;
                        }

                        factor = loadPosition + 1;
                    }
                    else if (sourceItem.OneLineItemType == OneLineItemType.Processor)
                    {
                        // A Processor source uses a fixed offset constant. Any source type not
                        // listed here keeps 1 for these destinations.
                        factor = OneLineDrawingConstants.ProcessorToEmergencyVerticalOffset;
                    }

                    break;
                }

                case OneLineItemType.Filter:
                {
                    // Some controller types are matched three parent levels up and others on the
                    // direct parent. Any match uses the plug-in factor.
                    if ((destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.PowPakPlugInOne) ||
                        (destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.PowPakPlugInThree) ||
                        (destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.PowPakPlugInTwo) ||
                        (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInUniv) ||
                        (destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPak3W7WController) ||
                        (destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.PowPakProxyManual) ||
                        (destinationLoad.Parent.OneLineItemType == OneLineItemType.IqServerProxy) ||
                        (destinationLoad.Parent.OneLineItemType == OneLineItemType.IqServerProxyAuto))
                    {
                        factor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                    }
                    else
                    {
                        // Otherwise the zone two parent levels above the filter supplies the wire
                        // number.
                        IOneLineZone zone = ((destinationLoad as IOneLineBallastInterface) as IOneLineItem).Parent.Parent as IOneLineZone;
                        factor = zone.ConnectedToLoadWire;
                    }

                    break;
                }

                case OneLineItemType.Shade:
                {
                    IOneLineShade oneLineShade = destinationLoad as IOneLineShade;
                    // A shade takes its sequence number, except under a plug-in power supply,
                    // where a fixed constant applies instead.
                    factor = oneLineShade.SequenceNumber;
                    if (oneLineShade.Parent is IOneLinePlugInPowerSupply)
                    {
                        factor = OneLineDrawingConstants.PlugInPowerSupplyConnectionLoadWire;
                    }

                    break;
                }

                case OneLineItemType.PowerSupply:
                {
                    factor = (destinationLoad as IConnectableOneLineItem).ConnectedToLoadWire;
                    break;
                }

                case OneLineItemType.SetUpKit:
                {
                    factor = OneLineDrawingConstants.SetUpKitVerticalLoadWire;
                    break;
                }

                case OneLineItemType.FanIntegratedWithKeypad:
                case OneLineItemType.DimmerControlIntegratedWithKeypad:
                case OneLineItemType.LeftRightIntegratedKeypad:
                {
                    // For integrated keypad parts, gang above 0 gives gang *
                    // ControlStationDeviceHorizontalLoadFactor + HorizontalFactorForRemoteDimmers.
                    // Gang 0 gives just HorizontalFactorForRemoteDimmers.
                    int gangPosition = ((destinationLoad.Parent as IOneLineControlStationDevice).GangPosition);
                    if (gangPosition > 0)
                    {
                        factor = (gangPosition * OneLineDrawingConstants.ControlStationDeviceHorizontalLoadFactor) + OneLineDrawingConstants.HorizontalFactorForRemoteDimmers;
                    }
                    else
                    {
                        factor = (gangPosition) + OneLineDrawingConstants.HorizontalFactorForRemoteDimmers;
                    }

                    break;
                }

                case OneLineItemType.ControlStation:
                {
                    IOneLineControlStation controlStation = destinationLoad as IOneLineControlStation;
                    // Only control stations with IsPico set change the factor, using the sensor of
                    // their first active device. First throws InvalidOperationException when no
                    // device is active, and stations without IsPico keep 1.
                    if (controlStation.IsPico)
                    {
                        // An IOneLineGrafikEye source always uses WirelessSensorLoadWire.
                        // Otherwise the sensor's wireless flag chooses between the single-sensor
                        // constant and its own wire number.
                        IOneLineSensor oneLineSensor = controlStation.ControlStationDevices.First(dev => dev.IsActive).OneLineSensor;
                        if (sourceItem is IOneLineGrafikEye)
                        {
                            factor = OneLineDrawingConstants.WirelessSensorLoadWire;
                        }
                        else if (oneLineSensor.IsWireLess)
                        {
                            factor = OneLineDrawingConstants.SingleSensorConnectionLoadWire;
                        }
                        else
                        {
                            factor = oneLineSensor.ConnectedToLoadWire;
                        }
                    }

                    break;
                }
            }

            return factor;
        }

        public static bool CanPlaceItemDirectlyOverPowerSupply(IOneLineItem item)
        {
            bool canPlaceItemDirectlyOverPowerSupply = false;

            // Only shades and simple control stations may sit directly over a power supply; all
            // other types return false. A simple station has exactly one device, no sensors on
            // that device, and is not single T-tap, which matches the simple-output test in
            // GetHorizontalLoadWireFactor.
            switch (item.OneLineItemType)
            {
                case OneLineItemType.Shade:
                    {
                        canPlaceItemDirectlyOverPowerSupply = true;
                        break;
                    }

                case OneLineItemType.ControlStation:
                    {
                        IOneLineControlStation controlStation = (IOneLineControlStation)item;
                        IOneLineControlStationDevice device = controlStation.ControlStationDevices[0];
                        if (controlStation.ControlStationDevices.Count == 1 && device.Sensors.Count == 0
                            && !controlStation.IsSingleTTapDevice)
                        {
                            canPlaceItemDirectlyOverPowerSupply = true;
                        }

                        break;
                    }
            }

            return canPlaceItemDirectlyOverPowerSupply;
        }
    }
}

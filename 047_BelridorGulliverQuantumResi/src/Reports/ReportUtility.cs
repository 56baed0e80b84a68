/*
 * Supplies the static helpers that report builders call to measure, build and print flow-document
 * tables and to compose report text. Text widths come from WPF FormattedText. Cell heights are
 * estimated with a Windows Forms label, and row and table heights built on them decide where pages
 * break. Table cells are built through column accessors that supply each cell's value, spans,
 * margin and width. Printing runs one page at a time: a page is generated, its write to an XPS
 * visuals collator is queued on a dispatcher at idle priority, and a static event chains to the
 * next page until the paginator runs out. Shared state is the lazily cached version text, the font
 * converters made once in the static constructor, and the dispatcher captured at type
 * initialization.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using System.Windows.Threading;
using Font = System.Drawing.Font;
using Size = System.Windows.Size;
using TextAlignment = System.Windows.TextAlignment;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Common utility class to generate the reports
    /// </summary>
    public static class ReportUtility
    {
        /// <summary>
        /// Curent application version as text (lazy init, important to reset in cases where assembly versions change)
        /// </summary>
        private static string versionText = null;

        /// <summary>
        /// Extra width padding to allocate to a column width based on the content that it's displaying
        /// </summary>
        public const int TextWidthPadding = 30;

        /// <summary>
        /// Custom font family resource key converter
        /// </summary>
        private static readonly IValueConverter fontFamilyConverter;

        /// <summary>
        /// Custom font size resource key converter
        /// </summary>
        private static readonly IValueConverter fontSizeConverter;

        /// <summary>
        /// Custom font weight resource key converter
        /// </summary>
        private static readonly IValueConverter fontWeightConverter;

        /// <summary>
        /// Currrent culture info (helper to avoid multiple forms of getting the current culture)
        /// </summary>
        private static readonly CultureInfo currentCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Object used to lock in concurrency scenarios
        /// </summary>
        private static object lockObject = new object();

        // Page number used to invoke GC to prevent out of memory exceptions during large prints
        private const int PrintPageCountForGC = 10;

        /// <summary>
        /// Captures the dispatcher of whichever thread first initializes this type, so every queued
        /// page write in GeneratePageAndPrint runs on that thread's dispatcher and not necessarily
        /// on the caller's.
        /// </summary>
        private static Dispatcher DispatcherThread = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// The delegate for printing next page complete
        /// </summary>
        /// <param name="paginator"></param>
        /// <param name="collator"></param>
        /// <param name="printedPageCount"></param>
        /// <param name="printTicket"></param>
        private delegate void PrintPageCompleteEventHandler(Paginator paginator, SerializerWriterCollator collator,
            int printedPageCount, PrintTicket printTicket);

        /// <summary>
        /// on print page complete for next page
        /// </summary>
        private static event PrintPageCompleteEventHandler PrintPageComplete;

        /// <summary>Initializes the <see cref="ReportUtility"/> class.</summary>
        static ReportUtility()
        {
            // Created once and shared by GetFontFamily, GetFontSize and GetFontWeight, which all
            // pass the font key as the converter's parameter argument.
            fontFamilyConverter = new QuantumResi.Common.HWQSFontFamilyConverter();
            fontSizeConverter = new QuantumResi.Common.HWQSFontSizeConverter();
            fontWeightConverter = new QuantumResi.Common.HWQSFontWeightConverter();
        }

        /// <summary>The get resource.</summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <typeparam name="T">the resource type to be retrieved</typeparam>
        /// <returns>T.</returns>
        public static T GetResource<T>(string resourceKey)
        {
            // In test mode no resource lookup happens and default(T) comes back: null for
            // reference types, zero or false for value types. Callers must tolerate that.
            if (UtilityFunctions.IsInTestMode)
                return default(T);
            return UtilityFunctions.GetResource<T>(resourceKey);
        }

        /// <summary>
        /// Gets the width of the text mimicing TextBox rendering.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="fontFamily">The font family.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="fontWeight">The font weight.</param>
        /// <returns>width of a bold string</returns>
        public static double GetTextWidth(string text, string fontFamily, double fontSize, FontWeight fontWeight)
        {
            // Measures with the current culture, left-to-right flow, normal style and stretch, and
            // a pixels-per-dip of 1.0, so the width is in unscaled device-independent units. The
            // brush colour has no effect on the measured width.
            var ft = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(new FontFamily(fontFamily), FontStyles.Normal, fontWeight, FontStretches.Normal),
                fontSize,
                new SolidColorBrush(Colors.White), 1.0);
            // FormattedText.Width leaves out trailing whitespace, so "ab " measures the same as
            // "ab".
            return ft.Width;
        }

        /// <summary>
        /// Returns the width of a given string for the current application theme.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>width of a bold string</returns>
        public static double GetTextWidth(string text)
        {
            // Always measures in Arial 15 at normal weight, whatever the theme actually uses, so
            // results match GetLongestWordInString's default overload.
            var fontFamily = "Arial";
            var fontSize = 15.0;
            return GetTextWidth(text, fontFamily, fontSize, FontWeights.Normal);
        }

        /// <summary>
        /// Returns the width of a given string for the current application theme.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="fontFamily">The font family.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="fontWeight">The font weight.</param>
        /// <param name="stringlength">length</param>
        /// <returns>the longest word in the string</returns>
        public static string GetLongestWordInString(string text, string fontFamily, double fontSize,
            FontWeight fontWeight, out double stringlength)
        {
            // Starts at zero so that empty text returns an empty word with length 0. That early
            // return skips the padding, unlike every other input. Text must not be null, because
            // Length is read before any check.
            stringlength = 0.0;
            double indent = TextWidthPadding;
            string longestString = string.Empty;
            if (text.Length == 0)
                return string.Empty;
            //Split into words based on space
            IEnumerable<String> splittedStrings = text.Split(' ');
            foreach (var str in splittedStrings)
            {
                // The comparison is strictly greater, so on a tie the earliest word is kept. The
                // winning word is measured a second time to store its width.
                if (GetTextWidth(str, fontFamily, fontSize, fontWeight) > stringlength)
                {
                    stringlength = GetTextWidth(str, fontFamily, fontSize, fontWeight);
                    longestString = str;
                }
            }

            // TextWidthPadding is added once, to the winner only. For example, a longest word 42.5
            // wide gives 72.5. Text of a single space has only empty words, so it returns an empty
            // string with length 30.
            stringlength += indent;

            return longestString;
        }

        /// <summary>
        /// Returns the width of a given string for the current application theme.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="stringlength">length</param>
        /// <returns>the longest word in the string</returns>
        public static string GetLongestWordInString(string text, out double stringlength)
        {
            // Uses the same Arial 15 normal defaults as the single-argument GetTextWidth, so
            // column widths and text widths agree.
            var fontFamily = "Arial";
            var fontSize = 15.0;
            return GetLongestWordInString(text, fontFamily, fontSize, FontWeights.Normal, out stringlength);
        }

        /// <summary>The get font family.</summary>
        /// <param name="fontKey">The font key.</param>
        /// <returns>The <see cref="FontFamily"/>.</returns>
        public static FontFamily GetFontFamily(string fontKey)
        {
            // The converter gets a null value and the key as its parameter. The 'as' cast yields
            // null if the converter returns anything other than a FontFamily.
            return fontFamilyConverter.Convert(null, null, fontKey, currentCulture) as FontFamily;
        }

        /// <summary>The get font size.</summary>
        /// <param name="fontKey">The font key.</param>
        /// <returns>The <see cref="double"/>.</returns>
        public static double GetFontSize(string fontKey)
        {
            // The unboxing cast needs the converter to return a boxed double; any other result
            // makes the cast throw instead of returning a default.
            return (double)fontSizeConverter.Convert(null, null, fontKey, currentCulture);
        }

        /// <summary>The get font weight.</summary>
        /// <param name="fontKey">The font key.</param>
        /// <returns>The <see cref="FontWeight"/>.</returns>
        public static FontWeight GetFontWeight(string fontKey)
        {
            // As with GetFontSize, the converter must return a boxed FontWeight or this cast
            // throws.
            return (FontWeight)fontWeightConverter.Convert(null, null, fontKey, currentCulture);
        }

        /// <summary>
        /// Returns application version as string with major and minor version numbers and company and product names.
        /// </summary>
        /// <returns>the name of the assembly if it has a version and name, otherwise empty string.</returns>
        public static string GetVersionText()
        {
            // Builds the text on first use and caches it in a static field with no locking.
            // ResetVersionText clears the cache so the next call regenerates it.
            if (versionText == null)
            {
                versionText = ReportDetailsGeneratorClassFactory.GetReportDetailsGenerator().GetVersionText();
            }
            return versionText;
        }

        public static bool IsExportToMyProjectsSupported()
        {
            // Both conditions must hold: the feature flag is on, and the current user's roles
            // contain the exact role string below. Null roles count as unsupported.
            if (!FeatureFlagType.CcsProfessionalEnableExportToMyProjects.IsFeatureFlagEnabled())
            {
                return false;
            };
            var userRoles = UserManager.Instance.GetCurrentUser().Roles;
            return userRoles != null && userRoles.Contains("Designer_myProjectsUser");
        }


        #region Calculate Row/Cell height

        /// <summary>
        /// Calculate the cell height by measuring the content in it
        /// </summary>
        /// <param name="cell">table cell</param>
        /// <param name="width">column width</param>
        /// <returns></returns>
        public static double CalculateCellHeight(TableCell cell, double width)
        {
            // A null cell measures 0 and gets no padding; every other path adds the cell's top and
            // bottom padding.
            if (cell == null)
            {
                return 0.0;
            }

            double cellHeight = 0.0;
            // Expects the first block to be a Paragraph, as CreateDataBlock builds, and measures
            // only its first inline. An empty paragraph (null data) has no inline, so both
            // branches find nothing and only the padding is returned.
            var run = (cell.Blocks.FirstBlock as Paragraph).Inlines.FirstInline as Run;
            if (run != null)
            {
                var colWidth = width;
                // int.MaxValue is the auto-width marker from CalculateRowHeight and is left
                // unscaled. Any real width is multiplied by 1.271, for example 100 becomes 127.1.
                if (width != int.MaxValue)
                {
                    colWidth *= 1.271;
                }
                // The label measures the run's text with GDI text rendering, using a font built
                // from the run's family name and size.
                System.Windows.Forms.Label lbl = new System.Windows.Forms.Label()
                {
                    UseCompatibleTextRendering=false,
                    Text = run.Text,
                    Font = new Font(run.FontFamily.Source, (float)(run.FontSize))
                };
                // The proposed width is truncated to int (127.1 becomes 127) and the height is
                // left unbounded, so the label reports its wrapped size.
                var size = lbl.GetPreferredSize(new System.Drawing.Size((int)colWidth, int.MaxValue));
                var lblFont = lbl.Font;
                lbl.Dispose();
                lblFont.Dispose();
                cellHeight = size.Height;
                // If the preferred width still exceeds the column, the height is multiplied by the
                // number of lines needed. For example, width 300 in a 127.1 column gives
                // ceil(2.36) = 3, so a height of 15 becomes 45. The 0.95 factor below then makes
                // it 42.75 before padding.
                if (size.Width > colWidth)
                {
                    var requiredLines = Math.Ceiling(size.Width / colWidth);
                    cellHeight *= requiredLines;
                }
                cellHeight *= 0.95;
            }
            else
            {
                // Hosted UI elements report DesiredSize, which is non-zero only after the element
                // has been measured; otherwise only the padding counts.
                var insideUIContainer = (cell.Blocks.FirstBlock as Paragraph).Inlines.FirstInline as InlineUIContainer;
                if (insideUIContainer != null)
                {
                    if (insideUIContainer.Child != null)
                        cellHeight = insideUIContainer.Child.DesiredSize.Height;
                }
            }

            return cellHeight + cell.Padding.Top + cell.Padding.Bottom;
        }

        /// <summary>
        /// Calculate the row height by measuring height of each cell
        /// </summary>
        /// <typeparam name="T">object type</typeparam>
        /// <param name="dataRow">row data for whch height calculation should be done</param>
        /// <param name="accessors">column accessors (used to get the props for each column)</param>
        /// <returns></returns>
        public static double CalculateRowHeight<T>(T dataRow, ICollection<IReportColumnAccessor> accessors)
        {
            // Missing data or accessors fall back to a fixed 36.0. CalculateFirstRowHeight and
            // CalculateHeightOfAllRows use the same fallback.
            if (dataRow == null || accessors == null || accessors.Count == 0)
            {
                return 36.0;
            }

            int colIndex = 0;
            // Cells are built into a throwaway row so that measuring never changes the real table.
            // Passing firstRow as true requests the first-row span from each accessor.
            TableRow dummyRow = new TableRow();
            double maxCellHeight = 0.0;
            foreach (var accessor in accessors)
            {
                var cell = AddCellInRow(dataRow, dummyRow, accessor, colIndex++, true);

                var colWidth = accessor.GetColumnWidth(dataRow);
                // An auto-width column is measured with the int.MaxValue marker, so
                // CalculateCellHeight skips the width scaling and the text can stay on one line.
                var height = CalculateCellHeight(cell, colWidth.IsAuto ? int.MaxValue : colWidth.Value);

                // The row's height is the tallest cell's height. For example, cells of 20, 48 and
                // 31 give 48.
                if (maxCellHeight < height)
                {
                    maxCellHeight = height;
                }
            }
            return maxCellHeight;
        }

        /// <summary>
        /// Gets first row height
        /// </summary>
        /// <typeparam name="T">object type</typeparam>
        /// <param name="dataList">list of row data</param>
        /// <param name="accessors">column accessors (used to get the props for each column)</param>
        /// <returns></returns>
        public static double CalculateFirstRowHeight<T>(IList<T> dataList, ICollection<IReportColumnAccessor> accessors)
        {
            if (dataList == null || dataList.Count == 0 || accessors == null || accessors.Count == 0)
            {
                return 36.0;
            }

            // Only the first item is measured. The rest of the list is ignored here.
            return CalculateRowHeight(dataList[0], accessors);
        }

        /// <summary>
        /// Calculate total height of all rows so as to move it to next page, if total height is greater than page height
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <returns></returns>
        public static double CalculateHeightOfAllRows<T>(IList<T> dataList, ICollection<IReportColumnAccessor> accessors)
        {
            // An empty or null list returns 36.0, not 0, so callers always see at least one
            // default row height.
            if (dataList == null || dataList.Count == 0 || accessors == null || accessors.Count == 0)
            {
                return 36.0;
            }

            var allRowsHeight = 0.0;
            foreach (var dataObject in dataList)
            {
                // Sums each row's own height. For example, rows of 20, 36 and 24 total 80, which
                // callers compare with the page height to decide whether to move the table to the
                // next page.
                allRowsHeight += CalculateRowHeight(dataObject, accessors);
            }
            return allRowsHeight;
        }
        #endregion Calculate Row/Cell height

        #region Create table/cell

        /// <summary>
        /// Adds a cell with data in a given row to combine cells with multiple columns.
        /// </summary>
        /// <typeparam name="T">object</typeparam>
        /// <param name="data">The data.</param>
        /// <param name="tableRow">The table row.</param>
        /// <param name="accessor">The accessor.</param>
        /// <param name="cellIndex">Index of the cell.</param>
        /// <param name="firstRow">true if its first row</param>
        public static TableCell AddCellInRow<T>(T data, TableRow tableRow, IReportColumnAccessor accessor, int cellIndex,
            bool firstRow)
        {
            var width = accessor.GetColumnWidth(data);
            var cell = new TableCell();
            // The row span depends on whether this is the first row, and the column span depends
            // only on the data. The cell is appended at the end of the row's cells, so callers
            // must add accessors in column order.
            cell.RowSpan = accessor.GetRowSpan(data, firstRow);
            cell.ColumnSpan = accessor.GetColumnSpan(data);
            cell.Blocks.Add(CreateDataBlock(accessor.GetValue(data), accessor.Margin(data)));
            tableRow.Cells.Add(cell);
            return cell;
        }

        /// <summary>The create data block.</summary>
        /// <param name="data">The data.</param>
        /// <returns>The <see cref="Block"/>.</returns>
        public static Block CreateDataBlock(object data)
        {
            // Uses zero margin on every side; the overload below takes an explicit margin.
            Thickness margin = new Thickness(0);
            return CreateDataBlock(data, margin);
        }

        /// <summary>The create data block.</summary>
        /// <param name="data">The data.</param>
        /// <param name="margin">The margin.</param>
        /// <returns>The <see cref="Block"/>.</returns>
        public static Block CreateDataBlock(object data, Thickness margin)
        {
            var paragraph = new Paragraph();
            // KeepTogether asks the paginator not to split this paragraph across pages.
            paragraph.KeepTogether = true;
            paragraph.Margin = margin;
            // UIElements are hosted inline and centred. Other non-null values become a Run of
            // their ToString text. Null data yields an empty paragraph, which CalculateCellHeight
            // treats as zero content height.
            if (data is UIElement)
            {
                var inline = new InlineUIContainer(data as UIElement);
                paragraph.TextAlignment = TextAlignment.Center;
                paragraph.Inlines.Add(inline);
            }
            else if (data != null)
            {
                var itemText = new Run(data.ToString());
                paragraph.Inlines.Add(itemText);
            }
            return paragraph;
        }

        /// <summary>The create data block.</summary>
        /// <param name="data">The data.</param>
        /// <returns>The <see cref="Block"/>.</returns>
        public static Block CreateFormattedDataBlock(object data, bool underlining)
        {
            // The cast holds because CreateDataBlock always returns a Paragraph.
            var paragraph = (Paragraph)CreateDataBlock(data);
            if (underlining)
            {

                var underLine = new TextDecoration();
                // A single underline, shifted 2 units by PenOffset, is set on the whole paragraph,
                // so it applies to all of its inlines.
                underLine.PenOffset = 2.0;

                var underLineDecorations = new TextDecorationCollection();
                underLineDecorations.Add(underLine);

                paragraph.TextDecorations = underLineDecorations;
            }
            return paragraph;
        }

        /// <summary>The create data block.</summary>
        /// <param name="data">The data.</param>
        /// <returns>The <see cref="Block"/>.</returns>
        public static Block CreateDataBlockWithLineBreak(object data)
        {
            var paragraph = (Paragraph)CreateDataBlock(data);
            // Adds a line break after the content and fixes the line height at 5.0, which keeps
            // the extra line short.
            paragraph.Inlines.Add(new LineBreak());
            paragraph.LineHeight = 5.0;
            return paragraph;
        }

        #endregion Create table/cell

        #region Printing

        /// <summary>
        ///   Gets paginator for the printed document, based on the print option selected.
        /// </summary>
        /// <param name="printDialog">
        ///   The print dialog.
        /// </param>
        /// <param name="reportDocument">
        /// document
        /// </param>
        [Obsolete("See WpfDocumentDisplayControl in Toolbar \"Window Info\"")]
        internal static void PrintDocument(PrintDialog printDialog, ReportDocumentBase reportDocument)
        {
            // Always prints every page. The dialog's queue and ticket are used, and landscape is
            // forced on the queue's user ticket before the writer is created.
            var queue = printDialog.PrintQueue;
            var ticket = printDialog.PrintTicket;
            var printOption = PrintOption.PrintAll;

            queue.UserPrintTicket.PageOrientation = PageOrientation.Landscape;
            // BeginBatchWrite opens a batch that stays open across page writes until
            // GeneratePageAndPrint calls EndBatchWrite, or until BatchWritePage cancels on the
            // first page.
            var collator = PrintQueue.CreateXpsDocumentWriter(queue).CreateVisualsCollator();
            collator.BeginBatchWrite();
            // The subscription lets BatchWritePage raise PrintPageComplete to move to the next
            // page. The first page is started directly with index 0.
            PrintPageComplete += GeneratePageAndPrint;
            GeneratePageAndPrint(
                (Paginator)GetReportPaginator(printOption, reportDocument),
                collator,
                0, ticket);
        }

        /// <summary>
        /// Prints each page.
        /// </summary>
        /// <param name="paginator">The paginator.</param>
        /// <param name="collator">The collator.</param>
        /// <param name="printedPageCount">The printed page count.</param>
        /// <param name="printTicket">The print ticket.</param>
        private static void GeneratePageAndPrint(Paginator paginator, SerializerWriterCollator collator,
            int printedPageCount, PrintTicket printTicket)
        {
            // Each call handles one page index. When the index reaches PageCount, the batch is
            // closed and the handler is removed, which ends the chain.
            if (printedPageCount < paginator.PageCount)
            {
                //Note: GC is invoked in case of large reports to prevent out of memory exceptions during printing.
                if (printedPageCount % PrintPageCountForGC == 0)
                {
                    GC.Collect();
                }

                // The page is generated now, but its write is queued at ContextIdle so the
                // dispatcher finishes more urgent work first. The lambda captures this call's page
                // index and ticket.
                var fixedPage = paginator.GetFixedPage(printedPageCount);

                DispatcherThread.BeginInvoke(DispatcherPriority.ContextIdle, new SendOrPostCallback(a => { BatchWritePage(fixedPage, paginator, collator, printedPageCount, printTicket); }), null);
            }
            else
            {
                collator.EndBatchWrite();
                PrintPageComplete -= GeneratePageAndPrint;
            }
        }

        /// <summary>
        /// Batch write to the collator
        /// </summary>
        /// <param name="fixedPage">fixedPage</param>
        /// <param name="paginator">paginator</param>
        /// <param name="collator">collator</param>
        /// <param name="printedPageCount">print page</param>
        /// <param name="printTicket">print ticket</param>
        private static void BatchWritePage(FixedPage fixedPage, Paginator paginator, SerializerWriterCollator collator,
            int printedPageCount, PrintTicket printTicket)
        {
            bool cancelPrint = false;
            ContainerVisual pageVisual = new ContainerVisual();
            // Height and width are swapped to give a landscape size. For example, media 816 wide
            // by 1056 tall gives 1056 by 816. The ticket must carry both media dimensions, because
            // .Value is read directly.
            Size pageSize = new Size(printTicket.PageMediaSize.Height.Value, printTicket.PageMediaSize.Width.Value);
            // The page is measured, arranged and laid out at that size before it is wrapped in a
            // visual, so its content is positioned when written.
            fixedPage.Measure(pageSize);
            fixedPage.Arrange(new Rect(new Point(), pageSize));
            fixedPage.UpdateLayout();
            pageVisual.Children.Add(fixedPage);
            try
            {
                collator.Write(pageVisual, printTicket);
            }
            catch (OutOfMemoryException e)
            {
                throw;
            }
            catch (PrintingCanceledException ex)
            {
                //Suppress exceptions in case printing is cancelled
                if (printedPageCount == 0)
                {
                    cancelPrint = true;
                }
            }
            finally
            {
                // Only this method's copy of the index is incremented; it is passed on as the next
                // page's index.
                printedPageCount++;
                // Each page's visual tree is released right after writing, to keep memory flat
                // during long prints.
                pageVisual.Children.Clear();
                pageVisual = null;
                UtilityFunctions.DisposeFixedPage(fixedPage);
                fixedPage = null;
                if (!cancelPrint)
                {
                    // Raising the event calls GeneratePageAndPrint with the next index, continuing
                    // the page-by-page chain.
                    PrintPageComplete(paginator, collator, printedPageCount, printTicket);
                }
                else
                {
                    // Cancelling discards the batch and removes the handler, so no further pages
                    // are generated and EndBatchWrite is never reached.
                    collator.Cancel();
                    PrintPageComplete -= GeneratePageAndPrint;
                }
            }
        }

        /// <summary>
        /// Gets paginator for the printed document, based on the print option selected.
        /// </summary>
        /// <param name="printOption">The print option such as print all pages, print only one line etc.</param>
        /// <param name="reportDocument">
        /// The report document.
        /// </param>
        /// <returns>The System.Windows.Documents.DocumentPaginator.</returns>
        internal static DocumentPaginator GetReportPaginator(PrintOption printOption, ReportDocumentBase reportDocument)
        {
            // PrintAll returns the document's paginator unchanged. The other options need a
            // MultipleReportPaginator so they can pick among its child paginators.
            var multiReportPaginator = reportDocument.GetReportPaginator();
            if (printOption == PrintOption.PrintAll)
            {
                return multiReportPaginator;
            }

            var reportPaginator = (MultipleReportPaginator)multiReportPaginator;
            if (reportPaginator != null)
            {
                // Takes the first one-line paginator, or null. PrintOneLine therefore returns null
                // when the document has none.
                var oneLinePaginator = reportPaginator.ReportPaginators.FirstOrDefault(
                    x => x is OneLineReportFixedPaginator);
                if (printOption == PrintOption.PrintOneLine)
                {
                    return oneLinePaginator;
                }
                if (printOption == PrintOption.PrintWithoutOneLine)
                {
                    // Excludes by reference. If there is no one-line paginator, every child is
                    // kept, and the rest are wrapped in a new multiple paginator over the same
                    // document.
                    var paginators = reportPaginator.ReportPaginators
                        .Where(x => x != oneLinePaginator);
                    return new MultipleReportPaginator(reportDocument, paginators.ToArray());
                }
            }
            // Any other option, or a null paginator, yields null.
            return null;
        }
        #endregion Printing

        /// <summary>
        /// Resets the version text.
        /// </summary>
        public static void ResetVersionText()
        {
            // The next GetVersionText call rebuilds the text from the report details generator.
            versionText = null;
        }

        public static string GetLocation()
        {
            var result = String.Empty;
            var projectMV = ProjectModelView.GetInstance;
            // The delegate runs through the project view's dispatcher and writes into the captured
            // result. The lock serializes reads of the selected state and city.
            UtilityFunctions.RunOnUIThread(projectMV.Dispatcher, delegate
            {
                lock (lockObject)
                {
                    // With no state display name, only the city is returned. Otherwise the city
                    // and state fill a localized format string, city first.
                    if (String.IsNullOrEmpty(projectMV.SelectedState.DisplayName))
                    {
                        result = projectMV.SelectedCityName;
                    }
                    else
                    {
                        result = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QS_RobustPrint_City_StateCode,
                            new object[] { projectMV.SelectedCityName, projectMV.SelectedState.DisplayName });
                    }
                }
            });
            return result;
        }

        public static string GetProjectNumber()
        {
            // Each part is prefixed with a dot only if present. For example, number "P12",
            // quotation "Q7" and revision "3" give "P12.Q7.3".
            var strRevId = String.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationRevisionId) ? string.Empty : "." + ProjectModelView.GetInstance.QuotationRevisionId;
            var strQuotationNumber = String.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber) ? string.Empty : "." + ProjectModelView.GetInstance.QuotationNumber;
            var strProjectNumber = String.IsNullOrEmpty(ProjectModelView.GetInstance.Number) ? string.Empty : ProjectModelView.GetInstance.Number;
            if (string.IsNullOrEmpty(strProjectNumber))
            {
                // With no project number, a quotation number brings in the localized not-saved-yet
                // text, giving for example "<not saved text>.Q7". With no quotation number either,
                // the result is just the revision part, or empty.
                strProjectNumber = string.IsNullOrEmpty(strQuotationNumber) ? string.Empty : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QS_Print_Pdf_Report_ProjectNumber_Not_Saved_Yet, ReportUtilities.ReportCultureInfo);
            }
            return strProjectNumber + strQuotationNumber + strRevId;
        }

        /// <summary>
        /// Gets the items that make up the grouped row at the given group index.
        /// </summary>
        /// <typeparam name="T">object type</typeparam>
        /// <param name="dataList">list of row data</param>
        /// <param name="accessors">column accessors (used to get the row spans)</param>
        /// <param name="groupedItemIndex">index of the group to retrieve</param>
        /// <param name="rowSpanCalc">true to compute the row span from the remaining item count</param>
        /// <returns>the items of the group, or null if the group is not found</returns>
        public static IList<T> GetGroupedReportItems<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors,
            int groupedItemIndex, bool rowSpanCalc)
        {
            // Groups are consecutive runs of items, each as long as the maximum row span of its
            // first item. Returns null for an empty list, for an index past the last group, or
            // when the wanted group would run past the end of the list. The list must not be null.
            IList<T> groupedItems = null;
            if (dataList.Count > 0)
            {
                int groupIndex = 0;
                int itemIndex = 0;
                // The walk stops once the wanted group has been reached or the items run out. For
                // example, with spans 2, 1, 3 over six items, index 1 skips items 0 and 1 and
                // returns only item 2.
                while (groupIndex != groupedItemIndex + 1 && itemIndex < dataList.Count)
                {
                    var dataItem = dataList[itemIndex];
                    // With rowSpanCalc, the accessors receive the count of items remaining from
                    // this item to the end as their data, not the item itself. Otherwise they
                    // receive the item.
                    int rowSpan = rowSpanCalc
                        ? GetMaxRowSpan(dataList.Count - itemIndex, accessors)
                        : GetMaxRowSpan(dataItem, accessors);

                    if (groupIndex == groupedItemIndex)
                    {
                        // A group that would extend past the end of the list is rejected, leaving
                        // groupedItems null.
                        if (itemIndex + rowSpan > dataList.Count)
                        {
                            break;
                        }

                        groupedItems = new List<T>();
                        for (int i = itemIndex; i < itemIndex + rowSpan; i++)
                        {
                            groupedItems.Add(dataList[i]);
                        }
                    }
                    else
                    {
                        // Earlier groups are skipped by their span. Because GetMaxRowSpan is at
                        // least 1, itemIndex always advances and the loop ends.
                        itemIndex += rowSpan;
                    }
                    groupIndex++;
                }
            }
            return groupedItems;
        }

        /// <summary>
        /// Gets the largest row span of all columns for the given data.
        /// </summary>
        /// <typeparam name="T">object type</typeparam>
        /// <param name="data">row data</param>
        /// <param name="accessors">column accessors</param>
        /// <returns>the maximum row span, at least 1</returns>
        public static int GetMaxRowSpan<T>(T data, IList<IReportColumnAccessor> accessors)
        {
            // Starting at 1 guarantees a span of at least one, even when every accessor returns 0
            // or a negative span.
            int maxRowSpan = 1;
            foreach (var accessor in accessors)
            {
                if (maxRowSpan < accessor.GetRowSpan(data, true))
                {
                    maxRowSpan = accessor.GetRowSpan(data, true);
                }
            }
            return maxRowSpan;
        }

        public static string GetSufficientHubPresentWarningMessage()
        {
            string hubWarningMessage = string.Empty;
            // Each failing check appends its localized message. Messages are separated by a blank
            // line, and the result is empty when both checks pass.
            if (!QuantumResiUtilities.IsSufficientOblaniaHubsAndNodesPresent(false))
            {
                if (!String.IsNullOrEmpty(hubWarningMessage)) hubWarningMessage += "\n\n";
                hubWarningMessage += VisualIdManager.GetManager().GetString(I18NStringKey.QS_AboutPageNotification_AboutText_until_2023_updated, Array.Empty<object>());
            }
            HubsAndDevicesCountResult result = QuantumResiUtilities.IsSufficientCCXHubsAndNodesPresent();
            if (!result.result)
            {
                if (!String.IsNullOrEmpty(hubWarningMessage)) hubWarningMessage += "\n\n";
                // The placeholders are filled, in order, with the device limit per link, the total
                // hub count and the total device count from the check's result.
                hubWarningMessage += VisualIdManager.GetManager().GetString(I18NStringKey.QS_TooltipValidationMessageCCXHubLink,
                    new object[] { result.DeviceLimitPerLink, result.TotalHubCount, result.TotalDevicesCount });
            }
            return hubWarningMessage;
        }
        /// <summary>
        /// For each imperial page size, add the metric version if metric is enabled to the passed enumerable
        /// </summary>
        /// <param name="currentPageSizes">Starting enumerable of page sizes</param>
        /// <returns>The original page sizes with the metrics added</returns>
        public static IEnumerable<FloorPlanReportPageType> AddMetricPageSizesIfEnabled(
            this IEnumerable<FloorPlanReportPageType> currentPageSizes)
        {
            // With metric enabled, the original sizes keep their order and missing metric
            // equivalents are appended. For example, [Letter, Tabloid] becomes [Letter, Tabloid,
            // A4, A3]. Otherwise the same enumerable is returned unchanged.
            if (ProjectModelView.Instance.IsMetricSystemEnabled)
            {
                var newPageSizes = currentPageSizes.ToList();

                foreach (FloorPlanReportPageType currentPageSize in
                    currentPageSizes)
                {
                    var metricPageSizeEquivalent = GetEquivalentMetricPageSize(currentPageSize);

                    if (metricPageSizeEquivalent != null
                        && !newPageSizes.Contains(metricPageSizeEquivalent.Value))
                    {
                        newPageSizes.Add(metricPageSizeEquivalent.Value);
                    }
                }

                return newPageSizes;
            }

            return currentPageSizes;
        }

        private static FloorPlanReportPageType? GetEquivalentMetricPageSize(
            FloorPlanReportPageType pageSize)
        {
            // Only Letter, Tabloid and Legal have metric equivalents. This is the inverse of
            // GetEquivalentImperialPageSize, and every other size yields null so it adds nothing.
            switch (pageSize)
            {
                case FloorPlanReportPageType.Letter:
                    return FloorPlanReportPageType.A4;
                case FloorPlanReportPageType.Tabloid:
                    return FloorPlanReportPageType.A3;
                case FloorPlanReportPageType.Legal:
                    return FloorPlanReportPageType.B4;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Given a page size, gets the enum value that corresponds to the equivalent page size
        /// in imperial units. This is used when selecting built in report page sizes when metric
        /// units are enabled, since the built in sizes are in Imperial units by default
        /// </summary>
        /// <param name="pageSize">Page size whose enum value should be retrieved</param>
        /// <returns></returns>
        public static FloorPlanReportPageType GetEquivalentImperialPageSize(
            this FloorPlanReportPageType pageSize)
        {
            FloorPlanReportPageType newPageSize;

            // Reverses the metric mapping. Sizes that are not metric come back unchanged, so
            // Letter stays Letter.
            switch (pageSize)
            {
                case FloorPlanReportPageType.A4:
                    newPageSize = FloorPlanReportPageType.Letter;
                    break;
                case FloorPlanReportPageType.A3:
                    newPageSize = FloorPlanReportPageType.Tabloid;
                    break;
                case FloorPlanReportPageType.B4:
                    newPageSize = FloorPlanReportPageType.Legal;
                    break;
                default:
                    newPageSize = pageSize;
                    break;
            }

            return newPageSize;
        }
        public static string GetReportFooterForCsv()
        {
            var sb = new StringBuilder();
            // The company name and address text becomes a single CSV-compatible field.
            sb.Append(ReportDetailsGeneratorClassFactory.GetReportDetailsGenerator().GetCompanyNameAndAddressText());
            return CsvWriter.GetCSVCompatibleString(sb.ToString());
        }

        /// <summary>
        /// Generates a CSV like alignment. Header for each column to be provided as first element with rest containing columns
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public static string GenerateCSVContentFromColumns(List<List<object>> columns)
        {
            var sb = new StringBuilder();

            // Find max num of rows in the columns
            var maxRows = 0;
            // The longest column sets the row count. An empty column list yields an empty string.
            foreach (var col in columns)
            {
                if (col.Count() > maxRows)
                {
                    maxRows = col.Count();
                }
            }

            var currentRow = 0;
            while (currentRow < maxRows)
            {
                // Writes rows from columns by taking each column's entry at the current row index.
                // Shorter columns pass null for missing entries. For example, columns [a,b] and
                // [c] give "a,c" and then "b," plus the null's CSV form.
                sb.Append(string.Join(",",
                    columns.Select(item => CsvWriter.GetCSVCompatibleString(item.Count() > currentRow ? item[currentRow] : null))));
                sb.Append(Environment.NewLine);
                currentRow++;
            }
            return sb.ToString();
        }

        public static string GetReportHeaderForCSV()
        {
            var headerBuilder = new StringBuilder();
            var projectMV = ProjectModelView.GetInstance;

            string qualifact_label = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00064, ReportUtilities.ReportCultureInfo);
            string quote_number = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_HardwareQuote_Id_00052, ReportUtilities.ReportCultureInfo);
            string date_label = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00105, ReportUtilities.ReportCultureInfo);
            string project_type_label = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00689, ReportUtilities.ReportCultureInfo);
            string project_rev = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00596, ReportUtilities.ReportCultureInfo);
            string project_location = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00755, ReportUtilities.ReportCultureInfo) + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00356, ReportUtilities.ReportCultureInfo);
            string project_no = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QS_Common_Id_00505, ReportUtilities.ReportCultureInfo);

            // Each list is a column, not a row, because GenerateCSVContentFromColumns reads down
            // columns. The first output row is therefore the first element of each of the six
            // lists, and the header has three rows.
            var tableData1 = new List<object>
            { qualifact_label,
                date_label,
                GetVersionText()
            };
            var tableData2 = new List<object>
            {
                projectMV.Name,
                GetProjectNumber()
            };
            var tableData3 = new List<object>
            {
                project_no,
                project_type_label,
                project_location
            };
            var tableData4 = new List<object>
            {
                projectMV.ProjectType,
                projectMV.CreatedBy,
                DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo)
            };
            var tableData5 = new List<object>
            {
                quote_number,
                project_rev
            };
            var tableData6 = new List<object>
            {
                GetLocation(),
                projectMV.DocumentRevision
            };
            var allRows = new List<List<object>>
            {
                tableData1,
                tableData2,
                tableData3,
                tableData4,
                tableData5,
                tableData6
            };

            headerBuilder.Append(GenerateCSVContentFromColumns(allRows));
            // The extra newline leaves a blank line between the header and whatever follows.
            headerBuilder.Append(Environment.NewLine);
            return headerBuilder.ToString();
        }
    }
}

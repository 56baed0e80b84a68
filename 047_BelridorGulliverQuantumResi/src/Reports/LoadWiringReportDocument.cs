/*
 * Defines the load wiring report as a fixed document. It carries a localized load-chart title for
 * the cover page and page headers, a drawn header rule, and a footer whose page numbers follow the
 * user's preference. When shown in the document viewer, a one-record-per-page writer sized to the
 * printable width lays out the rows; other targets go to the base writer. Each row is rendered
 * through a single LoadWiringAccessor column, so every page holds one wiring diagram.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports;


/// <summary>
/// Load Wiring Report Document
/// </summary>
public class LoadWiringReportDocument : FixedReportDocumentBase
{
    #region Constructors

    /// <summary>
    /// Creates a Load Wiring Report Document
    /// </summary>
    /// <param name="printCoverPage">Whether to print the cover page or not.</param>
    /// <param name="isPartOfReportPackage">Whether this report is part of the report package.</param>
    /// <param name="reportTemplates">The report templates.</param>
    public LoadWiringReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates) : base(printCoverPage, isPartOfReportPackage, reportTemplates)
    {
        // The cover title uses the same load-chart string as the page header, but in the
        // cover-page typeface and size. It is built once, here in the constructor.
        CoverPageHeaderText = new FormattedText(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Common_Report_LoadChart, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture,
            CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1);
    }

    #endregion

    #region Public Methods/Functions

    /// <summary>
    /// Sets the properties of page such as page size and margins
    /// </summary>
    public override void SetPageProperties()
    {
        base.SetPageProperties();
        // The header text is rebuilt after the base has set page size and margins, using the
        // header typeface and size.
        HeaderText = new FormattedText(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Common_Report_LoadChart, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture,
            CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);
    }

    #endregion

    #region Protected Methods

    protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
    {
        // IsEmpty is set for every output target, including those handed to the base. Zero rows
        // gives true.
        IsEmpty = dataRows.Count <= 0;
        if (writeTo == WriteTo.DocumentViewer)
        {
            // The content width is the printable width. For example, an 816-wide page with 48 on
            // each margin gives 720 for each diagram.
            return new OneRecordPerPageDocumentWriter(this, dataRows, columnAccessors, PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);
        }
        return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
    }

    /// <summary>
    /// Retrieves the visual for header.
    /// </summary>
    /// <returns>The visual for the header</returns>
    public override DrawingVisual GetHeaderVisual()
    {
        var visual = new DrawingVisual();

        using (var dc = visual.RenderOpen())
        {
            // Coordinates are shifted by half the pen thickness so the stroke lies inside the
            // visual. The lower rule sits at text height + 2 + 2 × padding − 7; a text height of
            // 20 with padding 5 gives 25, plus half the thickness. It spans the page width minus
            // both margins.
            var pen = this.GetHeaderLinePen();

            //line which connects header and content
            dc.DrawLine(pen, new Point((pen.Thickness / 2), (pen.Thickness / 2)), new Point((pen.Thickness / 2),
                (pen.Thickness / 2)));

            //common header
            dc.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));

            //common header ends
            dc.DrawLine(pen, new Point(pen.Thickness / 2, (pen.Thickness / 2) + HeaderText.Height + 2 + 2 * headerTextPadding - 7),
                new Point((pen.Thickness / 2) + this.PageSize.Width - this.RightMargin - this.LeftMargin, (pen.Thickness / 2) + HeaderText.Height + 2 + 2 * headerTextPadding - 7));
        }

        return visual;
    }

    public override DrawingVisual GetPageBottomMarginVisual(int pageNumber)
    {
        var footer = GetFooterGenerator();
        // The page-number preference is read again on every footer request, so a changed setting
        // applies to the next footer drawn.
        footer.PrintPageNumbers = GetPageNumberPreference();
        return footer.GetPageBottomMarginVisual(pageNumber, TotalPageCountInReport, true, IsPartOfReportPackage, this.PageSize);
    }

    #endregion

    protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
    {
        // A single accessor means each data row becomes one star-sized column filling the content
        // width.
        return new List<IReportColumnAccessor>() { new LoadWiringAccessor() };
    }
}

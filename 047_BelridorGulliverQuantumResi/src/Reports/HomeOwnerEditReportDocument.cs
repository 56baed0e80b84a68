/*
 * Builds the homeowner edits report as a flow document, adding one column and its rows for each
 * report template. CreateDocument walks the templates in the order given to the constructor. For
 * each one it picks a column accessor from the function type and fetches the rows through
 * ProjectSyncReportManager. Only when there are rows does it add the column and pass the rows to
 * DrawReportMap. DrawReportMap measures the footer and header visuals to find the height left for
 * rows on a page. SetPageProperties must run before the header is drawn, because it creates
 * HeaderText and the base footerHeight that GetHeaderVisual and DrawReportMap read.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ProjectSyncManager;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
	/// Report for QuantumResi Homeowner Edits
	/// </summary>
	internal class HomeOwnerEditReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Key of the localized report title; SetPageProperties casts it to I18NStringKey and looks
        /// it up to build HeaderText.
        /// </summary>
        private const int homeownerTweaksReportStringId = 33219;
        /// <summary>
        /// Font size read from the ReportColumnFontStyle style in SetPageProperties; there it is
        /// used to size headerTableColumnHt.
        /// </summary>
        private double tableHeaderFontSize;
        /// <summary>
        /// Header row height, set in SetPageProperties to the column font size plus
        /// headerTextPadding above and below, e.g. 12 + 2 × 4 = 20.
        /// </summary>
        private double headerTableColumnHt;

        /// <summary>
        /// Initializes a new instance of the <see cref="HomeOwnerEditReportDocument"/> class.
        /// </summary>
        /// <param name="printCoverPage">if set to <c>true</c> [print cover page].</param>
        /// <param name="isPartOfReportPackage">if set to <c>true</c> [is part of report package].</param>
        /// <param name="reportTemplates">The report templates.</param>
        public HomeOwnerEditReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        { }

        /// <summary>
        /// Creates the button models column accessors.
        /// </summary>
        /// <returns>The list of column accessors for button Homeowner Edits</returns>
        private IList<IReportColumnAccessor> CreateButtonTweaksColumnAccessors()
        {
            // Each Create method here returns a new list with exactly one accessor, so each
            // template's section has a single column whose cells come from the row's ReportText
            // value.
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor buttonTweakDataAccessor = new ButtonTweaksDataAccessor();
            colAccessors.Add(buttonTweakDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the area tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for Area Homeowner Edits</returns>
        private IList<IReportColumnAccessor> CreateAreaSceneTweaksColumnAccessors()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            // The variable is named for buttons, but the accessor created is
            // AreaTweaksDataAccessor, which formats area scene tweak rows.
            IReportColumnAccessor buttonTweakDataAccessor = new AreaTweaksDataAccessor();
            colAccessors.Add(buttonTweakDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the time clock event tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for timeclockevent Homeowner Edits</returns>
        private IList<IReportColumnAccessor> CreateTimeClockEventTweaksColumnAccessors()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor timeClockEventTweaksDataAccessor = new TimeClockEventTweaksDataAccessor();
            colAccessors.Add(timeClockEventTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the Shared Scenes Tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for Shared Scene Homeowner Edits</returns>
        private IList<IReportColumnAccessor> CreateSharedScenesTweaksColumnAccessors()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor sharedSceneTweaksDataAccessor = new SharedSceneTweaksDataAccessor();
            colAccessors.Add(sharedSceneTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the Shade Group tweaks Tweaks column accessors.
        /// </summary>
        /// <returns>the list of column accessors for Shade Group Homeowner Edits</returns>
        private IList<IReportColumnAccessor> CreateShadeGroupTweaksColumnAccessors()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor shadeGroupTweaksDataAccessor = new ShadeGroupTweaksDataAccessor();
            colAccessors.Add(shadeGroupTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the Hvac Schedule tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for Hvac sschedule Homeowner Edits</returns>
        private IList<IReportColumnAccessor> CreateHvacScheduleTweaksColumnAccessors()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            // The variable is named for shade groups, but the accessor created is
            // HvacScheduleTweaksDataAccessor.
            IReportColumnAccessor shadeGroupTweaksDataAccessor = new HvacScheduleTweaksDataAccessor();
            colAccessors.Add(shadeGroupTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the Zone tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for ZoneTweaks</returns>
        private IList<IReportColumnAccessor> CreateZoneTweaksColumnAccessors()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor zoneTweaksDataAccessor = new ZoneTweaksDataAccessor();
            colAccessors.Add(zoneTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the ZoneScene tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for ZoneScene tweaks</returns>
        private IList<IReportColumnAccessor> CreateZoneSceneTweaksDataAccessor()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            // ZoneScene tweak rows are formatted by DomainObjectNameTweaksDataAccessor, whose Name
            // comes from a different string reader than the other accessors.
            IReportColumnAccessor domainObjectNameTweaksDataAccessor = new DomainObjectNameTweaksDataAccessor();
            colAccessors.Add(domainObjectNameTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the naturalShow tweaks column accessors.
        /// </summary>
        /// <returns>The list of column accessors for NaturalShow tweaks</returns>
        private IList<IReportColumnAccessor> CreateNaturalShowTweaksDataAccessor()
        {
            List<IReportColumnAccessor> colAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor naturalShowTweaksDataAccessor = new NaturalShowTweaksDataAccessor();
            colAccessors.Add(naturalShowTweaksDataAccessor);

            return colAccessors;
        }

        /// <summary>
        /// Creates the Area-Room Decommission column accessors.
        /// Gives all the areas on Design that have a custom decommissioned text
        /// </summary>
        /// <returns>The list of column accessors for Area-Room Decommission</returns>
        private IList<IReportColumnAccessor> CreateArdDataAccessor()
        {
            // A collection expression builds the same one-element list that the other Create
            // methods build step by step.
            return [new ArdDataAccessor()];
        }

        /// <summary>
        /// Creates the quantum resi Homeowner Edits report.
        /// </summary>
        /// <returns>The report document</returns>
        public override object CreateDocument()
        {
            // Usable content width is the page width minus both side margins, e.g. 816 − 48 − 48 =
            // 720. It is set once, before any template's columns are added.
            ReportDocument.ContentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;

            foreach (ReportTemplateModelView reportTemplate in this.ReportTemplates)
            {
                // Stays null when the template's function type matches none of the cases below.
                IList<IReportColumnAccessor> colAccessors = null;
                // The chosen case decides which accessor formats every row of this template: its
                // Name, text colour, indentation and weight.
                switch (reportTemplate.ReportFunction.FunctionType)
                {
                    case ReportFunctionType.ButtonTweakReport:
                        {
                            colAccessors = this.CreateButtonTweaksColumnAccessors();
                            break;
                        }

                    case ReportFunctionType.AreaTweakReport:
                        {
                            colAccessors = this.CreateAreaSceneTweaksColumnAccessors();
                            break;
                        }

                    case ReportFunctionType.TimeClockEventTweakReport:
                        {
                            colAccessors = this.CreateTimeClockEventTweaksColumnAccessors();
                            break;
                        }

                    case ReportFunctionType.SharedScenesTweakReport:
                        {
                            colAccessors = this.CreateSharedScenesTweaksColumnAccessors();
                            break;
                        }

                    case ReportFunctionType.ShadeGroupsTweakReport:
                        {
                            colAccessors = this.CreateShadeGroupTweaksColumnAccessors();
                            break;
                        }

                    case ReportFunctionType.HvacScheduleTweaksReport:
                        {
                            colAccessors = this.CreateHvacScheduleTweaksColumnAccessors();
                            break;
                        }

                    case ReportFunctionType.ZoneTweakReport:
                    {
                        colAccessors = this.CreateZoneTweaksColumnAccessors();
                        break;
                    }

                    case ReportFunctionType.ZoneSceneTweakReport:
                    {
                        colAccessors = this.CreateZoneSceneTweaksDataAccessor();
                        break;
                    }

                    case ReportFunctionType.NaturalShowTweak:
                    {
                        colAccessors = this.CreateNaturalShowTweaksDataAccessor();
                        break;
                    }

                    case ReportFunctionType.ArdModification:
                    {
                        colAccessors = this.CreateArdDataAccessor();
                        break;
                    }
                }

                // Rows are fetched separately for each template from the template's underlying
                // ReportTemplate.
                DataTable reportDataTable = ProjectSyncReportManager.GetReportData(reportTemplate.ReportTemplate);

                // A template whose table is null or has zero rows adds neither columns nor rows,
                // so it leaves no trace in the document.
                if (reportDataTable != null && reportDataTable.Rows.Count > 0)
                {
                    this.ReportDocument.AddColumns(colAccessors);

                    // Select() with no filter returns every row of the table, and the rows are
                    // copied into the list that DrawReportMap expects.
                    var reportTemplateDataRows = reportDataTable.Select().ToList();
                    DrawReportMap(reportTemplateDataRows, colAccessors);
                }
            }

            return ReportDocument;
        }

        /// <summary>
        /// Draws the report map.
        /// </summary>
        /// <param name="reportItems">The report items.</param>
        /// <param name="accesorsList">The accesors list.</param>
		private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList)
        {
            // The footer visual for argument 0 is measured, and its content height is added to a
            // local copy of the footerHeight that SetPageProperties set. A null visual leaves the
            // copy equal to footerHeight.
            double totalFooterHeight = footerHeight;
            Visual footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
                totalFooterHeight += VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            // A fresh header visual is built only to measure its content height, so HeaderText
            // must already exist.
            double actualHeaderVisualHeight = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;

            // The column dictionary is filled from this template's accessors and given to the
            // document before any rows are added.
            this.FillColumnDictionary(accesorsList);

            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;

            // Rows get the page height minus footer, header, top margin and 5 more, e.g. 1056 − 60
            // − 40 − 48 − 5 = 903. They are added with an empty group title and the final flag
            // false.
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, string.Empty, this.PageSize.Height - totalFooterHeight - actualHeaderVisualHeight - TopMargin - 5, false);
        }

        /// <summary>
        /// Sets the page properties.
        /// </summary>
        public override void SetPageProperties()
        {
            // Base page setup runs first; the lines below then set the title, header sizes and
            // footer height this report uses.
            base.SetPageProperties();

            this.tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            this.headerTableColumnHt = this.tableHeaderFontSize + this.headerTextPadding * 2;
            // The title is the localized report name, laid out in the current culture and flow
            // direction in black at headerFontSize. The last argument is a pixels-per-dip of 1.
            this.HeaderText = new FormattedText(
                VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)homeownerTweaksReportStringId),
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                headerHeadingTypeface,
                headerFontSize,
                Brushes.Black,
                1);
            // The base footer height is twice the footer font size plus 10, e.g. (10 + 10) × 2 =
            // 40. DrawReportMap later adds the measured footer visual to it.
            this.footerHeight = (footerFontSize + 10) * 2;
        }

        /// <summary>
        /// Gets the Header Visual containing the Logo, report name and other
        /// information if existing.
        /// </summary>
        /// <returns>The header visual</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            double pageWidth = this.PageSize.Width;

            DrawingVisual drawingVisual = new DrawingVisual();

            // Drawing in this block is committed to the visual when the DrawingContext is disposed
            // at the end of the using.
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                this.GetHeaderDrawingBrush();

                // Lines are offset by half this pen's thickness so the stroke is not clipped at
                // the visual's edge. The lower line's y is thickness/2 + text height + 2 ×
                // headerTextPadding − 7, e.g. 0.5 + 20 + 8 − 7 = 21.5. It runs across the page
                // width minus both margins.
                Pen headerLinePen = this.GetHeaderLinePen();

                // draw the line at the top
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2),
                    new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));

                // add project name
                drawingContext.DrawText(this.HeaderText, new Point(this.headerTextPadding, this.headerTextPadding));

                // draw the line below
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + this.HeaderText.Height + (2 * this.headerTextPadding) - 7),
                    new Point(headerLinePen.Thickness / 2 + pageWidth - this.RightMargin - this.LeftMargin, headerLinePen.Thickness / 2 + this.HeaderText.Height + (2 * this.headerTextPadding) - 7));
            }

            // Callers such as DrawReportMap read this visual's content bounds to learn the header
            // height.
            return drawingVisual;
        }
    }
}

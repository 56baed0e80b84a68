/*
 * Builds the flow document for a graphical floor-plan report. It applies layer preferences and
 * sets the content width, then decides from the layout data's page count whether the document is
 * empty. For a non-empty document it adds one preview watermark per page, separated by page
 * breaks. Header and footer visuals are null, and the default-graphics notice is a hook that
 * subclasses fill. Subclasses supply the path generator for the paginator, the layer controller
 * type, the layout data and the watermark text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Represents the Quantum document for the three page layout option.
    /// </summary>
    public abstract class GraphicalReportDocument : FlowReportDocumentBase
    {
        #region Constants

        /// <summary>
        /// Font size in device-independent units for the watermark text.
        /// </summary>
        private const int previewTextFont = 50;

        #endregion Constants

        #region Protected Properties

        protected abstract IExportablePathGenerator ExportablePathGenerator { get; }

        protected abstract LayerControlerType LayerControlerType { get; }

        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData { get; }

        protected abstract string Content { get; }

        #endregion Protected Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the GraphicalReportDocument class.
        /// </summary>
        /// <param name="printCoverPage">Indicates whether cover page should be printed or not</param>
        /// <param name="isPartOfReportPackage">Indicates whether report is printed as part of Report Package</param>
        /// <param name="reportTemplates">An array of report templates.</param>
        protected GraphicalReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
        }

        #endregion Constructor

        #region Protected Method

        /// <summary>
        /// Returns the paginator instance to be used to paginate the quantum doc.
        /// </summary>
        /// <returns></returns>
        protected override ReportPaginator InitializeReportPaginator()
        {
            // The paginator receives this document together with the subclass's path generator.
            return new ReportPaginator(this, ExportablePathGenerator);
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Creates document header using given reporttemplate.
        /// <para>Subclasses that override this method should override GetHeaderHeight method as well.</para>
        /// </summary>
        /// <returns> Visual containing header cell.</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            return null;
        }

        /// <summary>
        /// Creates document footer using given ReportTemplate.
        /// <para>Subclasses that override this method should override GetFooterHeight method as well.</para>
        /// </summary>
        /// <param name="pageNumber">Current page number.</param>
        /// <returns> Drawing visual containing Footer cell.</returns>
        public override DrawingVisual GetFooterVisual(int pageNumber)
        {
            return null;
        }

        /// <summary>
        /// Creates Format quantum document.
        /// </summary>
        /// <returns></returns>
        public override object CreateDocument()
        {
            // Runs first so the layout data's layer state is current before anything else is
            // built.
            GraphicalLayoutReportData.UpdateLayerStateFromPreferences(LayerControlerType);

            // Content width is the page width minus both margins; for example, a width of 816 with
            // margins of 48 gives 720.
            ReportDocument.ContentWidth = this.PageSize.Width - LeftMargin - RightMargin;

            // Computing whether the document will be empty
            SetIsEmptyOfDocument();

            // An empty document gets no blocks at all, not even a watermark.
            if (!IsEmpty)
            {
                // The notice, if a subclass adds one, lands before the first watermark.
                AddDefaultGraphicsNotice();
                AddPreviewText();

                // Starts at 1 because the first page's watermark was just added, so N pages give N
                // watermarks and N-1 page breaks; 3 pages produce watermark, break, watermark,
                // break, watermark.
                for (int i = 1; i < GraphicalLayoutReportData.GraphicalLayoutPages.Count; i++)
                {
                    ReportDocument.InsertPageBreak();
                    AddPreviewText();
                }
            }

            return this.ReportDocument;
        }

        /// <summary>
        /// Set the value indicating whether the document is empty or not.
        /// </summary>
        protected virtual void SetIsEmptyOfDocument()
        {
            // Virtual so subclasses can use a different emptiness rule; the default reads
            // GraphicalLayoutPages, which builds the page list if needed.
            IsEmpty = GraphicalLayoutReportData.GraphicalLayoutPages.Count == 0;
        }

        /// <summary>
        /// Adds notice to be used on default graphics if GFP preference is set to True.
        /// </summary>
        protected virtual void AddDefaultGraphicsNotice()
        {
        }

        /// <summary>
        /// Adds the preview watermark text to the document.
        /// </summary>
        private void AddPreviewText()
        {
            //Replacing StackPanel by BlockUIContainer, as StackPanel damages internal flow inside flowdocument
            BlockUIContainer uiContainer = new BlockUIContainer();

            Border watermark = new Border();
            Rectangle previewWatermarkRectangle = new Rectangle();

            //Constructing a group for the watermarks
            DrawingGroup watermarkGroup = new DrawingGroup();

            // Create the DrawingBrush
            DrawingBrush targetBrush;

            // Everything drawn inside this using block is recorded into watermarkGroup; disposing
            // the context closes it.
            using (DrawingContext dc = watermarkGroup.Open())
            {
                // Set up the text
                FormattedText ft = new FormattedText(Content, ReportUtilities.ReportCultureInfo, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.UltraBold, FontStretches.Normal), previewTextFont, System.Windows.Media.Brushes.White, 1.0);

                // Rotate by 325 degrees around the center
                RotateTransform rotTransform = new RotateTransform(325, ft.Width / 2, ft.Height / 2);
                // Pushed before both the text and its outline so they rotate together; the Pop
                // below removes it.
                dc.PushTransform(rotTransform);

                //Add the texts
                Pen myPen = new Pen(new SolidColorBrush(Colors.Gray) { Opacity = 0.3 }, 2);
                myPen.MiterLimit = 1;
                // The frozen pen and geometry cannot be changed afterwards and need no change
                // tracking.
                myPen.Freeze();

                // The outline geometry is built at the same origin as the drawn text, so the gray
                // stroke lines up with the white fill.
                Geometry textGeometry = ft.BuildGeometry(new Point(0, 0)).GetAsFrozen() as Geometry;

                dc.DrawText(ft, new Point(0, 0));

                // The transparent fill means this call adds only the semi-transparent gray
                // outline.
                dc.DrawGeometry(new SolidColorBrush(Colors.Transparent), myPen, textGeometry);

                dc.Pop();
            }

            // Create the DrawingBrush
            targetBrush = new DrawingBrush(watermarkGroup);
            targetBrush.Stretch = Stretch.None;

            previewWatermarkRectangle.Fill = targetBrush;
            // Fixed size that does not depend on PageSize; the negative top margin below pulls the
            // rectangle up by 70 units.
            previewWatermarkRectangle.Width = 840;
            previewWatermarkRectangle.Height = 700;
            previewWatermarkRectangle.Margin = new Thickness(0, -70, 0, 0);
            previewWatermarkRectangle.Stretch = Stretch.Fill;

            watermark.Child = previewWatermarkRectangle;
            // The drop shadow on the border applies to the whole watermark rectangle.
            watermark.Effect = new DropShadowEffect { BlurRadius = 10, Color = Colors.Black, Direction = 235, Opacity = 0.5, RenderingBias = RenderingBias.Quality, ShadowDepth = 5 };

            uiContainer.Child = watermark;
            // Each call appends a new block at the end of the flow document, after any page break
            // already inserted.
            ReportDocument.FlowDocument.Blocks.Add(uiContainer as Block);
        }

        #endregion Public Methods
    }
}

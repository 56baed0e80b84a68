/*
 * Builds a layered PDF for a graphical report and either saves it to a temp file or saves it and
 * opens it. Each page gets three optional-content layers. The first holds the floor-plan
 * background, taken from a bitmap or a raster-only PDF. The second holds the device overlays,
 * rendered from a DrawingCanvas through XPS. The third holds a title block and legend, which
 * subclasses draw. Background and overlays go through one placement routine with the sheet's
 * transform matrix, so the two stay aligned.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using WebSupergoo.ABCpdf13.Internal;
using Belridor.AppMonitorServices.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalReportPDFExportProvider : GraphicalReportExportProviderBase
    {
        /// <summary>
        /// Created by CreateBlankDocument inside SavePDFFile. All page and layer calls after that
        /// go to this document.
        /// </summary>
        protected PDFDocumentBase pdfDocument;

        /// <summary>
        /// Created in AddLayers. The private layers are filled here, and subclasses draw into
        /// layerTitleBlockAndLegend.
        /// </summary>
        private PDFLayerInfo layerRCP;
        private PDFLayerInfo layerOverlays;
        protected PDFLayerInfo layerTitleBlockAndLegend;
        /// <summary>
        /// Read from the layout data at the start of SavePDFFile. It gives the page size and the
        /// floor-plan container's pixel and PDF-unit geometry.
        /// </summary>
        protected FloorPlanReportPageInfo reportPageInfo;

        protected abstract ReportType ReportType { get; }
        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData { get; }
        protected abstract IGraphicalReportCommonData GraphicalReportCommonData { get; }
        protected abstract void AddTitleBlockAndLegend();

        protected GraphicalReportPDFExportProvider(GraphicalReportExportPrintParameters parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// Writes to a fresh temp file with the PDF extension and returns its path. Nothing is
        /// opened.
        /// </summary>
        public override string Export()
        {
            string outputPath = TempFile.GetTempFileName(FloorPlanExportType.PDF.GetFileExtension());
            SavePDFFile(outputPath);

            return outputPath;
        }

        /// <summary>
        /// After saving, hands the file to the shell, so it opens in the system's default PDF
        /// viewer.
        /// </summary>
        public override void Export(string outputPath)
        {
            if (string.IsNullOrEmpty(outputPath))
            {
                throw new ArgumentException("outputPath cant be null or empty");
            }

            SavePDFFile(outputPath);

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = outputPath,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// The order matters. The common data gets the package page counts before any page is
        /// drawn, the document exists before layers are added, and the layout pages are refreshed
        /// before they are walked. Each page then gets its background and overlays (sheets only)
        /// and the title block.
        /// </summary>
        protected virtual void SavePDFFile(string outputPath)
        {
            try
            {
                GraphicalReportCommonData.PagesBefore = this.parameters.PagesBefore;
                GraphicalReportCommonData.PagesAfter = this.parameters.PagesAfter;
                GraphicalReportCommonData.IsPartOfReportPackage = this.parameters.IsPartOfReportPackage;

                reportPageInfo = GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo;

                CreateBlankDocument();
                
                AddLayers();
                AddDefaultGraphicsNotice();

                GraphicalLayoutReportData.UpdateReportPages();

                foreach (var graphicalLayoutObject in GraphicalLayoutReportData.GraphicalLayoutPages)
                {
                    // Set before the page is drawn, so anything reading the common data during
                    // this iteration sees the current page.
                    GraphicalReportCommonData.SelectedPage = graphicalLayoutObject;

                    AddBlankPage();

                    var graphicalSheet = graphicalLayoutObject as GraphicalSheet;
                    if (graphicalSheet != null)
                    {
                        // An identity matrix means the sheet has no placement yet, so a
                        // fit-to-container matrix is computed and stored on the sheet.
                        if (graphicalSheet.TransformMatrix == Matrix.Identity)
                        {
                            graphicalSheet.TransformMatrix = this.CalculateMatrix(graphicalSheet.Size);
                        }

                        AddRCP(graphicalSheet);
                        AddOverlays(graphicalSheet);
                    }

                    // Runs for every layout page, including pages that are not GraphicalSheets.
                    AddTitleBlockAndLegend();
                }

                pdfDocument.SetValidPatternTypeForEveryInvalidPage();
                pdfDocument.Save(outputPath);
            }
            finally
            {
                pdfDocument?.Dispose();
            }
        }

        /// <summary>
        /// Fits the sheet into the floor-plan container, keeping its aspect ratio, and centres it.
        /// Take a 1000x800 container and a 2000x1000 sheet: the ratios are 0.5 and 0.8, and the
        /// smaller one gives zoom 0.5 (50 percent, clamped to the zoom limits). The offset X is
        /// then (2000 - 1000) + (1000 - 2000)/2 = 500, and Y is 0 - (800 - 1000)/2 = 100. A zero
        /// width or height gives a ratio of 0, which the minimum zoom level then raises.
        /// </summary>
        private Matrix CalculateMatrix(System.Windows.Size childSize)
        {
            double parentWidth = reportPageInfo.FloorPlanContainerWidth;
            double parentHeight = reportPageInfo.FloorPlanContainerHeight;
            double childWidth = childSize.Width;
            double childHeight = childSize.Height;

            var zoomScale = Math.Min(childWidth > 0 ? parentWidth / childWidth : 0, childHeight > 0 ? parentHeight / childHeight : 0);
            var currentZoomLevel = Math.Min(Math.Max(Math.Round(zoomScale * 100, 1), FloorPlanUtilities.GetMinimumZoomLevel()), FloorPlanUtilities.GetMaximumZoomLevel()) / 100;

            ScaleTransform scaleTransform = new ScaleTransform();
            // A new ScaleTransform starts at 1, so the scale is only skipped when the zoom is
            // exactly 1.
            if (scaleTransform.ScaleX != currentZoomLevel)
            {
                scaleTransform.ScaleX = currentZoomLevel;
                scaleTransform.ScaleY = currentZoomLevel;
            }

            var bottomRightPoint = new System.Windows.Point(childWidth, 0);
            var zoomedBottomRightPoint = new System.Windows.Point(bottomRightPoint.X * scaleTransform.ScaleX, bottomRightPoint.Y * scaleTransform.ScaleY);
            var centreVector = bottomRightPoint - zoomedBottomRightPoint;
            double halfHorizontalDistanceBetweenParentAndImage = (parentWidth - childWidth) / 2;
            double halfVerticalDistanceBetweenParentAndImage = (parentHeight - childHeight) / 2;
            centreVector.X += halfHorizontalDistanceBetweenParentAndImage;
            centreVector.Y -= halfVerticalDistanceBetweenParentAndImage;

            return new Matrix(scaleTransform.ScaleX, 0, 0, scaleTransform.ScaleY, centreVector.X, centreVector.Y);
        }

        /// <summary>
        /// Adds the background, overlay, and title-block layers in that order, all shown by
        /// default.
        /// </summary>
        private void AddLayers()
        {
            layerRCP = new PDFLayerInfo() {DisplayName = "RCP", Show = true};
            pdfDocument.AddPDFLayer(layerRCP);

            layerOverlays = new PDFLayerInfo() {DisplayName = "Overlays", Show = true};
            pdfDocument.AddPDFLayer(layerOverlays);

            layerTitleBlockAndLegend = new PDFLayerInfo() {DisplayName = "Title block and legend", Show = true};
            pdfDocument.AddPDFLayer(layerTitleBlockAndLegend);
        }

        private void CreateBlankDocument()
        {
            pdfDocument = PDFProvider.GetPDFDocument(reportPageInfo.Width, reportPageInfo.Height, reportPageInfo.PixelsPerInch);
        }

        protected void AddBlankPage()
        {
            pdfDocument.AddPage();
            // Selects the page numbered one past GetCurrentPage, so the drawing that follows goes
            // to that page.
            pdfDocument.SetPageNumber(pdfDocument.GetCurrentPage() + 1);
        }

        /// <summary>
        /// Converts 96-per-inch pixels to 72-per-inch PDF points. For example, 960 pixels becomes
        /// 720 points.
        /// </summary>
        private static double GetPDFUnits(double pixelUnits)
        {
            return pixelUnits * 72 / 96;
        }

        /// <summary>
        /// Places one page of documentIn onto the current page of document. It selects the source
        /// page and limits drawing to its crop box. It then undoes the page rotation, moves the
        /// origin so the rotated box starts at 0,0, and centres on the floor-plan container.
        /// Finally it scales and offsets by the sheet matrix and draws the page.
        /// </summary>
        private void AddRCPOrOverlays(PDFDocumentBase document, PDFDocumentBase documentIn, int pageNumber, Matrix rcpMatrixTransform)
        {
            documentIn.SetPageNumber(pageNumber);

            System.Windows.Rect cropBox = documentIn.GetCropBox();

            document.SetDrawingArea(cropBox);
            document.SetDrawingPosition(cropBox.X, cropBox.Y);

            document.ResetTransform();

            // Negated so rotating by this value cancels the source page's own rotation.
            var pageRotation = documentIn.GetPageRotation(pageNumber) * -1;

            double translationX = 0;
            double translationY = 0;

            // Each case moves the corner of the crop box that lands at the origin after the
            // rotation. With no rotation, the box's left/top corner moves to 0,0.
            switch (pageRotation)
            {
                case -270:
                case 90:
                    translationX = cropBox.Bottom;
                    translationY = cropBox.Left * -1;
                    break;

                case -180:
                case 180:
                    translationX = cropBox.Right;
                    translationY = cropBox.Bottom;
                    break;

                case -90:
                case 270:
                    translationX = cropBox.Top * -1;
                    translationY = cropBox.Right;
                    break;

                default:
                    translationX = cropBox.Left * -1;
                    translationY = cropBox.Top * -1;
                    break;
            }

            document.Rotate(0, 0, pageRotation);
            document.Translate(translationX, translationY);

            // On quarter turns the crop box's width and height swap places on the page.
            double pageCenterX, pageCenterY;
            switch (pageRotation)
            {
                case -90:
                case -270:
                case 90:
                case 270:
                    pageCenterX = cropBox.Height / 2;
                    pageCenterY = cropBox.Width / 2;
                    break;
                default:
                    pageCenterX = cropBox.Width / 2;
                    pageCenterY = cropBox.Height / 2;
                    break;
            }

            // The centre of the floor-plan container in PDF units. The content is shifted from the
            // page centre to this point.
            var floorCenterX = (reportPageInfo.FloorPlanContainerPDFWidth / 2) + reportPageInfo.FloorPlanContainerPDFOriginX;
            var floorCenterY = (reportPageInfo.FloorPlanContainerPDFHeight / 2) + reportPageInfo.FloorPlanContainerPDFOriginY; ;
            var moveToPagecenterX = floorCenterX - pageCenterX;
            var moveToPageCenterY = floorCenterY - pageCenterY;

            document.Translate(moveToPagecenterX, moveToPageCenterY);

            // The matrix offsets are in WPF pixels. They are converted to points, and Y is negated
            // because PDF y runs upward while WPF y runs downward.
            var translateX = GetPDFUnits(rcpMatrixTransform.OffsetX);
            var translateY = -GetPDFUnits(rcpMatrixTransform.OffsetY);

            // Transforming the unit vector ignores translation, so for the uniform matrix from
            // CalculateMatrix this is simply the scale. A 0.5 matrix gives 0.5.
            var scale = (new System.Windows.Vector(1, 0) * rcpMatrixTransform).Length;

            double height;

            // Rotation swaps width and height here too. The scale is anchored at the
            // container-centre X and the centre Y plus the page height.
            switch (pageRotation)
            {
                case -90:
                case -270:
                case 90:
                case 270:
                    height = cropBox.Width;
                    break;
                default:
                    height = cropBox.Height;
                    break;
            }

            document.Scale(moveToPagecenterX, (moveToPageCenterY + height), scale);
            document.Translate(translateX, translateY);

            document.AddPDFDocument(documentIn, pageNumber, document.GetDrawingArea());
        }

        /// <summary>
        /// Wraps the placement so AddContentToPDFLayer can supply the target document while it
        /// draws into the given layer.
        /// </summary>
        private Action<PDFDocumentBase> GetAddRCPOrOverlaysDelegate(PDFDocumentBase documentIn, int pageNumber, Matrix rcpMatrixTransform)
        {
            return (document) =>
            {
                AddRCPOrOverlays(document, documentIn, pageNumber, rcpMatrixTransform);
            };
        }

        /// <summary>
        /// Draws only when the background LayerOpacity is not exactly 1, the image path is set, and
        /// the file exists. Any source type other than bitmap or raster-only PDF draws nothing.
        /// </summary>
        private void AddRCP(GraphicalSheet floorPlan)
        {
            FloorPlanImage floorPlanImage = floorPlan.DrawingData as FloorPlanImage;

            if ((Singleton<LayerInfoManager>.Instance.GetLayerInfo(parameters.LayerControlerType, LayerType.Background, null) as BackgroundLayerInfo).LayerOpacity != 1 &&
                floorPlanImage != null &&
                !string.IsNullOrEmpty(floorPlanImage.AbsoluteImagePath) &&
                File.Exists(floorPlanImage.AbsoluteImagePath))
            {
                DocumentSourceType fileType = DocumentSourceTypeUtility.GetDocumentSourceType(floorPlanImage.AbsoluteImagePath);
                switch (fileType)
                {
                    case DocumentSourceType.Bitmap:

                        // A bitmap is first drawn onto a temporary PDF page sized to the image in
                        // points. That page is then placed like any other PDF source.
                        using (Stream stream = new FileStream(floorPlanImage.AbsoluteImagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (Image sourceImage = Image.FromStream(stream, false, false))
                            using (var document = PDFProvider.GetPDFDocument())
                            {
                                document.SetMediaBox(new System.Windows.Rect(0, 0, GetPDFUnits(sourceImage.Width),
                                    GetPDFUnits(sourceImage.Height)));

                                document.SetDrawingArea(document.GetMediaBox());

                                document.AddImage(sourceImage as Bitmap);

                                document.SetDrawingArea(document.GetMediaBox());
                                // Called inside both using blocks, so the temporary document and
                                // stream are still open when the content is added.
                                pdfDocument.AddContentToPDFLayer(pdfDocument.GetCurrentPage(), layerRCP,
                                    GetAddRCPOrOverlaysDelegate(document, floorPlanImage.PageNumber,
                                        floorPlan.TransformMatrix));
                            }
                        }

                        break;

                    case DocumentSourceType.OnlyRasterPDF:

                        try
                        {
                            // A raster-only PDF is placed directly. A PDFException is reported
                            // through OnPdfException, and the export carries on without a
                            // background for that page.
                            using (var document = PDFProvider.GetPDFDocument(floorPlanImage.AbsoluteImagePath))
                            {
                                pdfDocument.AddContentToPDFLayer(pdfDocument.GetCurrentPage(), layerRCP, GetAddRCPOrOverlaysDelegate(document, floorPlanImage.PageNumber, floorPlan.TransformMatrix));
                            }
                        }
                        catch (PDFException e)
                        {
                            PDFProvider.OnPdfException("Error adding Graphical Floor Plan!", (ApplicationException) e, new AppMonitorAdapter());
                        }

                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Renders the sheet's overlays on a DrawingCanvas at the sheet's calculated size and
        /// converts them through XPS into a one-page temporary PDF. That page is placed with the
        /// same matrix as the background, so devices line up with the floor plan.
        /// </summary>
        private void AddOverlays(GraphicalSheet floorPlan)
        {
            System.Windows.Size floorPlanSize = floorPlan.GetCalculatedSize();

            using (DrawingCanvas canvas = new DrawingCanvas(floorPlan, floorPlanSize.Width, floorPlanSize.Height, this.parameters, parameters.LayerControlerType))
            {
                using (var document = PDFProvider.GetPDFDocument())
                {
                    document.SetMediaBox(new System.Windows.Rect(0, 0, GetPDFUnits(floorPlanSize.Width), GetPDFUnits(floorPlanSize.Height)));

                    document.SetDrawingArea(document.GetMediaBox());

                    UtilityFunctions.RenderInMemory(canvas);

                    document.AddXps(XpsUtilities.GetXpsDocumentPath(canvas));

                    document.SetDrawingArea(document.GetMediaBox());
                    pdfDocument.AddContentToPDFLayer(pdfDocument.GetCurrentPage(), layerOverlays, GetAddRCPOrOverlaysDelegate(document, 1, floorPlan.TransformMatrix));
                }
            }
        }

        /// <summary>
        /// An empty hook, called once after the layers are created and before any page is added.
        /// </summary>
        protected virtual void AddDefaultGraphicsNotice()
        {
        }
    }
}

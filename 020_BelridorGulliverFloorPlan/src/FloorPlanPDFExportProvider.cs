/*
 * Writes a floor plan to PDF, starting from an underlay that is either the chosen page of the
 * source drawing or a blank one-page document. It then renders the plan canvas at the underlay
 * page's size and adds it as a named layer before saving. The parameterless Export writes to a
 * temp file and returns its path; the other writes to the given path and opens it with the shell's
 * default handler. If the underlay fails to load, the error is reported and no file is written.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using WebSupergoo.ABCpdf13.Internal;
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.AppMonitorServices.Utilities;

namespace Belridor.Gulliver.FloorPlan
{
    public class FloorPlanPDFExportProvider : FloorPlanExportProviderBase
    {
        public FloorPlanPDFExportProvider(GraphicalSheet graphicalFloorPlan, FloorPlanExportPrintParameters parameters) : base(graphicalFloorPlan, parameters)
        {
        }

        public override string Export()
        {        
            var outputPath = TempFile.GetTempFileName(FloorPlanExportType.PDF.GetFileExtension());

            SavePDFFile(outputPath);

            return outputPath;
        }

        public override void Export(string outputPath)
        {
            if (string.IsNullOrEmpty(outputPath))
            {
                throw new ArgumentException("outputPath cant be null or empty");
            }

            SavePDFFile(outputPath);

            Process.Start(new ProcessStartInfo
            {
                FileName = outputPath,
                UseShellExecute = true,
            });
        }

        private void SavePDFFile(string outputPath)
        {
            var pdfDocument = CreateDocumentWithUnderlay();

            // Null means the source page failed to load; nothing is written then.
            if (pdfDocument != null)
            {
                try
                {
                    CopyOverlays(pdfDocument);

                    pdfDocument.Save(outputPath);
                }
                finally
                {
                    pdfDocument.Dispose();
                }
            }
        }

        PDFDocumentBase CreateDocumentWithUnderlay()
        {
            PDFDocumentBase basePdfDocument = null; 
            // The cast throws InvalidCastException when the sheet's drawing data is not a
            // FloorPlanImage.
            var floorplanImage = (FloorPlanImage)graphicalSheet.DrawingData;

            if (!String.IsNullOrEmpty(floorplanImage.AbsoluteImagePath))
            {
                IDocument document = DocumentFactory.GetDocument(floorplanImage.AbsoluteImagePath);

                try
                {
                    basePdfDocument = document.GetPDFDocument(floorplanImage.PageNumber);
                }
                catch (PDFException e)
                {
                    // Reports the failure instead of rethrowing, leaving basePdfDocument null.
                    PDFProvider.OnPdfException($"Error in creating floorplan image! Page {floorplanImage.PageNumber}.", e, new AppMonitorAdapter());
                }
            }
            else
            {
                basePdfDocument = PDFProvider.GetPDFDocument(34, 22);
                // Adds the page that the overlay is laid on and sized from.
                basePdfDocument.AddPage();
            }

            return basePdfDocument;
        }

        void CopyOverlays(PDFDocumentBase pdfDocument)
        {
            var mediaBox = pdfDocument.GetMediaBox();
            // Converts the page's media box from PDF units to canvas units so the drawn plan
            // matches the underlay page size.
            using (var drawingCanvas = new DrawingCanvas(graphicalSheet, FloorPlanUtilities.GetCanvasUnitsFromPDFUnits(mediaBox.Width), FloorPlanUtilities.GetCanvasUnitsFromPDFUnits(mediaBox.Height), parameters, LayerControlerType.FloorPlan))
            {
                // Renders off-screen so the canvas has drawn content before it is copied into the
                // layer.
                UtilityFunctions.RenderInMemory(drawingCanvas);
                pdfDocument.AddContentAsPDFLayer(BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NFloorPlan_V2NGPackage.RealNFloorPlan), drawingCanvas);
            }
        }
    }
}

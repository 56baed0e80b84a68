/*
 * Prints a list of drawing page models through the Windows Forms print pipeline. StartPrinting
 * shows the print dialog and prints once the user confirms. Each PrintPage event draws the next
 * model through the draw utility and reports whether more pages remain. The page counter is never
 * reset, so each DocumentPrinter serves a single print job, and GetPrintDocument must be called
 * before printing so that the models are in place.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Class with has an funcations to print the DXF ones line
    /// </summary>
    public class DocumentPrinter : IDisposable
    {
        /// <summary>
        /// Print documnet to print the page using PrintDocument API
        /// </summary>
        private readonly PrintDocument printDocument;

        /// <summary>
        /// Draw utility to draf the page for particular printer
        /// </summary>
        private IDxfDraw drawUtility;

        /// <summary>
        /// Models for the page
        /// </summary>
        private ReadOnlyCollection<IDxfPageModel> models;

        /// <summary>
        /// Printing page counter
        /// </summary>
        private int pageCounter;

        /// <summary>
        /// To check the object is disposed or not
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentPrinter"/> class.
        /// </summary>
        public DocumentPrinter()
        {
            // The handlers are attached once here and detached in Dispose.
            this.printDocument = new PrintDocument();
            this.printDocument.PrintPage += this.printDocument_PrintPage;
            this.printDocument.BeginPrint += this.printDocument_BeginPrint;
            this.drawUtility = DxfDrawFactory.GetInstance();
        }

        /// <summary>
        /// Starts the printing of the docment given
        /// </summary>
        /// <param name="models">pages to print</param>
        public static void StartPrinting(ReadOnlyCollection<IDxfPageModel> models)
        {
            // A null or empty list shows a message instead of opening the dialog.
            if (models != null && models.Count > 0)
            {
                try
                {
                    using (PrintDialog printDialog = new PrintDialog())
                    using (PageSetupDialog setupDialog = new PageSetupDialog())
                    // Disposing the printer unhooks its handlers and releases the PrintDocument,
                    // whether the user printed or cancelled the dialog.
                    using (DocumentPrinter dxfDocumentPrinter = new DocumentPrinter())
                    {
                        // Stores the models on the printer so the PrintPage handler can index them;
                        // both dialogs share this one PrintDocument.
                        PrintDocument document = dxfDocumentPrinter.GetPrintDocument(models);
                        printDialog.Document = document;
                        setupDialog.Document = document;

                        if (printDialog.ShowDialog() == DialogResult.OK)
                        {
                            setupDialog.PageSettings.Landscape = true;
                            // Print raises BeginPrint once, then PrintPage once per page until
                            // HasMorePages is false.
                            document.Print();
                        }
                    }
                }
                catch (InvalidPrinterException ex)
                {
                    // An unusable printer shows its own message text; any other failure shows the
                    // localized one-line drawing error.
                    MessageBox.Show("Printer Error: " + ex.Message);
                }
                catch (Exception)
                {
                    MessageBox.Show(VisualIdManager.GetManager().GetString(I18NStringKey.ErrorGeneratingOneLineDrawing));
                }
            }
            else
            {
                MessageBox.Show("Nothing to Print");
            }
        }

        /// <summary>
        /// Gets the print documents
        /// </summary>
        /// <param name="models">pages to print</param>
        /// <returns>PrintDocument</returns>
        public PrintDocument GetPrintDocument(ReadOnlyCollection<IDxfPageModel> models)
        {
            this.models = models;
            return this.printDocument;
        }

        /// <summary>
        /// On begin of print by document
        /// </summary>
        /// <param name="sender">Print Document</param>
        /// <param name="e">Event args to check the printer resolution</param>
        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Uses the first exact 300 by 300 dpi entry among the printer's resolutions.
            bool isResoultionFound = false;
            foreach (PrinterResolution printerResolution in this.printDocument.PrinterSettings.PrinterResolutions)
            {
                if (printerResolution.X == 300 && printerResolution.Y == 300)
                {
                    this.printDocument.DefaultPageSettings.PrinterResolution = printerResolution;
                    isResoultionFound = true;
                    break;
                }
            }

            if (!isResoultionFound)
            {
                // If no listed resolution matches, the current default resolution is changed
                // to a custom 300 by 300 and set back on the page settings.
                PrinterResolution resolution = this.printDocument.DefaultPageSettings.PrinterResolution;
                resolution.Kind = PrinterResolutionKind.Custom;
                resolution.X = 300;
                resolution.Y = 300;
                this.printDocument.DefaultPageSettings.PrinterResolution = resolution;
            }
        }

        /// <summary>
        /// Print a page
        /// </summary>
        /// <param name="sender">print document which sends the event</param>
        /// <param name="e">Event args to draw the page for the printing</param>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Document units are 1/300 inch. The 150 by 150 translation below moves the origin
            // half an inch in each direction, and the 3000 by 2250 target rectangle is 10 by 7.5
            // inches.
            e.Graphics.PageUnit = GraphicsUnit.Document;
            // Takes the model at the counter and advances the counter. After drawing, HasMorePages
            // stays true while the counter is below the model count, so three models print as
            // three pages in collection order.
            IDxfPageModel page = this.models[this.pageCounter++];

            // Translating the page origin so the Dxf Document is
            // not printed near the invalid clipping regions
            e.Graphics.TranslateTransform(150f, 150f);

            // Drawing the print image
            this.drawUtility.DrawGdiGraphics(
                e.Graphics,
                page,
                Rectangle.Round(new RectangleF(0, 0, 3000f, 2250f)));

            // To check the pages count left for printing
            e.HasMorePages = this.pageCounter < this.models.Count;
        }

        /// <summary>
        /// Dispose the print document
        /// </summary>
        public void Dispose()
        {
            // Runs the release logic once; the isDisposed flag makes later calls do nothing.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method to Dispose the object, it will check is the object disposed or not, if not it will dispose it
        /// </summary>
        /// <param name="isDisposing">Is the object is in disposing state or not</param>
        private void Dispose(bool isDisposing)
        {
            if (!this.isDisposed)
            {
                if (isDisposing)
                {
                    // The handlers are removed before the PrintDocument is disposed, so it keeps
                    // no reference back to this printer.
                    this.printDocument.PrintPage -= this.printDocument_PrintPage;
                    this.printDocument.BeginPrint -= this.printDocument_BeginPrint;
                    this.printDocument.Dispose();
                }

                this.isDisposed = true;
            }
        }
    }
}

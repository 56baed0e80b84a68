/*
 * Supplies the image file a graphical sheet should use, named after the sheet's Xid and placed in
 * the folder of its source image. A PDF source has the sheet's page rendered to a PNG, while any
 * other image is copied, so each sheet gets its own file even when several sheets share one
 * source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ProjectUtility
    {
        /// <summary>
        /// Renders one page to image bytes, decodes them and writes a PNG; the using declarations
        /// dispose the image before the stream it was decoded from.
        /// </summary>
        private static void ConvertPDFToPng(string pdfFilePath, int pageNumber, string destinationFloorplanImageName)
        {
            using MemoryStream ms = new MemoryStream(DocumentFactory.GetDocument(pdfFilePath).GetPageImage(pageNumber, null));
            using var tempImage = Image.FromStream(ms);
            tempImage.Save(destinationFloorplanImageName, ImageFormat.Png);
        }

        /// <summary>
        /// Returns an empty string when the sheet is null or has no floor plan, a blank path or a
        /// path without a directory; a path whose file does not exist is returned unchanged, with
        /// no conversion.
        /// </summary>
        public static string GetImagePathForSheet(GraphicalSheet sheet)
        {
            FloorPlanImage floorplanImage = sheet?.DrawingData as FloorPlanImage;
            if (floorplanImage == null)
            {
                return string.Empty;
            }

            /*
              * As per the image mapping algorithm used, image will be saved with guid of the sheet
              * with extension of the image which was uploaded.
              * In case of PDF, as huge number of PDF sheets will be available, mapping them becomes a bottleneck,
              * hence will be converting PDF to image and save it with guid of sheet and call IPC method to pass the same.
              */
            String sheetImageName = floorplanImage.AbsoluteImagePath;
            if (string.IsNullOrWhiteSpace(sheetImageName))
            {
                return string.Empty;
            }

            if (!File.Exists(sheetImageName))
            {
                return sheetImageName;
            }

            string sheetImageDirectory = Path.GetDirectoryName(sheetImageName);
            if (string.IsNullOrEmpty(sheetImageDirectory))
            {
                return string.Empty;
            }

            if (DocumentSourceTypeUtility.GetDocumentSourceType(sheetImageName) == DocumentSourceType.PDF)
            {
                // A PDF source always becomes Xid.png, whatever page number is rendered.
                String destinationFloorplanImageName = Path.Combine(sheetImageDirectory, sheet.Xid + ".png");
                //Lets convert the PDF to Image and save it.
                ConvertPDFToPng(sheetImageName, floorplanImage.PageNumber, destinationFloorplanImageName);
                sheetImageName = destinationFloorplanImageName;
            }
            else
            {
                String sheetImageNameWithExtension = Path.GetExtension(sheetImageName);
                String destinationFloorplanImageName = Path.Combine(sheetImageDirectory, sheet.Xid + sheetImageNameWithExtension);
                //Copy the existing image to sheet id with extension at same location.
                if (!sheetImageName.Equals(destinationFloorplanImageName))
                {
                    // Skipped when the source already carries the sheet's name; otherwise any
                    // existing copy is overwritten.
                    File.Copy(sheetImageName, destinationFloorplanImageName, true);
                    sheetImageName = destinationFloorplanImageName;
                }
            }

            return sheetImageName;
        }
    }
}

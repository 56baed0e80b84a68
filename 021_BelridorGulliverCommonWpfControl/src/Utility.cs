/*
 * Static helpers for the chart controls: turning an angle and radius into a screen point for the
 * pie wedges, parsing hex colours for the palette, and rendering a control to a bitmap. The bitmap
 * is either printed centred on one page or saved as a JPEG file. GetControlImage is the shared
 * core. It briefly resizes and restyles the control so its aspect ratio matches the requested
 * bitmap, draws it, then restores the original values.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Printing;

namespace Belridor.Gulliver.CommonWpfControls
{
    public static class Utility
    {
        /// <summary>
        /// Treats angle as degrees clockwise from twelve o'clock. Subtracting 90 moves zero to the
        /// top, and because WPF's y axis points down, growing angles turn clockwise. For example,
        /// angle 0 gives (0, -radius) and angle 90 gives (radius, 0).
        /// </summary>
        public static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            //converting to radians: angle = Pi / 180 * (degree - 90)
            double angleInRadians = (Math.PI / 180) * (angle - 90);

            double x = radius * Math.Cos(angleInRadians);
            double y = radius * Math.Sin(angleInRadians);

            return new Point(x, y);
        }

        public static bool PrintControl(Control controlToPrint, string printJobName, double pageMargin)
        {
            bool printed = false;

            System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
            if (printDlg.ShowDialog() == true)
            {
                printed = PrintControl(printDlg, controlToPrint, printJobName, pageMargin);
            }
            return printed;
        }

        public static bool PrintControl(PrintDialog printDlg, Control controlToPrint, string printJobName, double pageMargin)
        {
            bool printed = false;

            // A margin larger than half the shorter printable side leaves no room for the image,
            // so nothing is printed and false is returned.
            if (pageMargin > Math.Min(printDlg.PrintableAreaWidth / 2, printDlg.PrintableAreaHeight / 2))
            {
                return printed;
            }

            double width = printDlg.PrintableAreaWidth - (2 * pageMargin);
            double height = printDlg.PrintableAreaHeight - (2 * pageMargin);

            //create visual-to-print  from the chart window
            DrawingVisual drawingVisual = new DrawingVisual();
            // The image size is the printable area less the margin on each side; for example, an
            // 800 by 1000 area with margin 50 gives 700 by 900.
            RenderTargetBitmap imageToPrint = GetControlImage(controlToPrint, (int)width, (int)height);

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                if (imageToPrint != null)
                {
                    // Centres the image within the full printable area, so the margin space is
                    // split evenly on both sides.
                    Point point = new Point((printDlg.PrintableAreaWidth - imageToPrint.Width) / 2, (printDlg.PrintableAreaHeight - imageToPrint.Height) / 2);
                    drawingContext.DrawImage(imageToPrint, new Rect(point, new Size(imageToPrint.Width, imageToPrint.Height)));
                }
            }

            // Print the visual to the printer to fit on the one page.
            try
            {
                printDlg.PrintVisual(drawingVisual, printJobName);
                printed = true;
            }
            catch (PrintSystemException)
            {
                // A print-system failure is shown to the user in a localized message box and
                // becomes a false return instead of an exception.
                IBelridorI18NReaderInstance i18Instance = BelridorI18NReader.GetReader().GetInstance();
                MessageBox.Show(i18Instance.GetString(I18NStringKey.PrintFailedMessage), i18Instance.GetString(I18NStringKey.PrintFailedCaption), MessageBoxButton.OK, MessageBoxImage.Error);
                printed = false;
            }

            return printed;
        }

        /// <summary>
        /// Reads characters 1-2, 3-4 and 5-6 of a #RRGGBB string as hexadecimal red, green and
        /// blue, and the resulting colour is fully opaque. A string shorter than seven characters
        /// makes Substring throw.
        /// </summary>
        public static Color HexStringToColor(string hexColor)
        {
            string redString = hexColor.Substring(1, 2);
            string greenString = hexColor.Substring(3, 2);
            string blueString = hexColor.Substring(5, 2);

            return Color.FromRgb(Convert.ToByte(Convert.ToInt32(redString, 16)),
                            Convert.ToByte(Convert.ToInt32(greenString, 16)),
                            Convert.ToByte(Convert.ToInt32(blueString, 16)));
        }

        /// <summary>
        /// Writes a single-frame JPEG of the control at the given pixel size, replacing any
        /// existing file of that name.
        /// </summary>
        public static void ExportControlImage(Control exportTarget, string fileName, int width, int height)
        {
            FileStream fileStream = new FileStream(fileName, FileMode.Create);

            RenderTargetBitmap outputImage = GetControlImage(exportTarget, width, height);

            JpegBitmapEncoder jpegBitmapEncoder = new JpegBitmapEncoder();
            jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(outputImage));
            jpegBitmapEncoder.Save(fileStream);

            fileStream.Close();
        }

        public static RenderTargetBitmap GetControlImage(Control control, int width, int height)
        {
            double scale = 0;
            double originalWidth = control.Width;
            double originalHeight = control.Height;

            // Changes one side of the control so its aspect ratio matches the target's. For
            // example, a 300 by 300 control rendered into 800 by 400 takes this branch: scale =
            // 800/300 ≈ 2.67 and Height = 400/2.67 = 150, so a 300 by 150 control is later scaled
            // up to 800 by 400. Equal ratios leave scale at 0.
            if (((double)(width) / (double)(height)) > (control.ActualWidth / control.ActualHeight))
            {
                scale = (double)width / control.ActualWidth;
                control.Height = (double)height / scale;
            }
            else if (((double)(width) / (double)(height)) < (control.ActualWidth / control.ActualHeight))
            {
                scale = (double)height / control.ActualHeight;
                control.Width = (double)width / scale;
            }

            // A scale below one, including the equal-ratio case, means nothing is enlarged: the
            // control is laid out at the target size and drawn unscaled.
            if (scale < 1)
            {
                control.Width = width;
                control.Height = height;
            }

            RenderTargetBitmap outputImage = new RenderTargetBitmap(width, height, 0, 0, PixelFormats.Pbgra32);
            Brush originalBackgroundBrush = control.Background;
            // A missing background is replaced with white for the capture, so the bitmap gets an
            // opaque background instead of transparency.
            control.Background = originalBackgroundBrush ?? Brushes.White;
            Thickness originalMargin = control.Margin;
            Thickness originalBorderThickness = control.BorderThickness;
            control.BorderThickness = new Thickness(0);

            // Layout must run before drawing so ActualWidth and ActualHeight show the size set
            // above, because the rectangle below is sized from them.
            control.UpdateLayout();

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                VisualBrush brush = new VisualBrush(control);
                drawingContext.DrawRectangle(brush, null, new Rect(new System.Windows.Point(), new System.Windows.Size(control.ActualWidth, control.ActualHeight)));
            }

            if (scale >= 1)
            {
                drawingVisual.Transform = new ScaleTransform(scale, scale);
            }

            outputImage.Render(drawingVisual);

            // The saved values are put back and layout runs again, so the control on screen
            // returns to its earlier size and look.
            control.Background = originalBackgroundBrush;
            control.Width = originalWidth;
            control.Height = originalHeight;
            control.BorderThickness = originalBorderThickness;
            control.Margin = originalMargin;

            control.UpdateLayout();

            return outputImage;
        }
    }
}

/*
 * Prepares a raster image for printed reports and saves the result to a path. The image's pixels
 * are rewritten, and for very large images so is its resolution metadata. The two public Convert
 * overloads differ only in where the image is read from. Both hand the Bitmap to the private
 * Convert, which calls MakeTransparent, then may change the DPI through CalculateDPI, then walks
 * every pixel. The pixel count never changes; only the stored DPI is set lower for images above
 * the pixel limit.
 */
using System;
using System.Drawing;
using System.IO;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Common
{
    /// <summary>
    /// Helper class to convert a bitmap to transparent form. As the black
    /// color is being made transparent, a white color is put at locations
    /// where the color was not black or white. This is done because the 
    /// report writer on 'TRANSPARENT' regions puts a transparent mask 
    /// overlay. This in-turn leads to a contrast issue because the white
    /// background of the print-out queue makes the image appear to be duller.
    /// </summary>
    public static class BitmapConverter
    {
        /// <summary>
        /// Helper method to convert a pixel level bitmap from a color
        /// format to a transparent format. This method will also scale
        /// the image maintaining its aspect ratio to achieve an
        /// approximate 10MP resolution, if the size of the image is
        /// greater than 10MP.
        /// </summary>
        /// <param name="inputStream">Input Stream.</param>
        /// <param name="outputFilePath">Output file path to save to.</param>
        public static void Convert(Stream inputStream, string outputFilePath)
        {
            // The Bitmap reads from inputStream for its whole lifetime, so the stream must stay
            // open until this method returns. The stream itself is not disposed here.
            using (Bitmap bitmap = new Bitmap(inputStream))
            {
                Convert(bitmap);
                bitmap.Save(outputFilePath);
            }
        }

        /// <summary>
        /// Overloaded method.
        /// </summary>
        /// <param name="inputFile">Input file name.</param>
        /// <param name="outputFilePath">Full path of output file name.</param>
        public static void Convert(string inputFile, string outputFilePath)
        {
            // Loading from a file keeps that file open until the Bitmap is disposed at the end of
            // this block.
            using (Bitmap bitmap = new Bitmap(inputFile))
            {
                Convert(bitmap);
                bitmap.Save(outputFilePath);
            }
        }

        #region Class private methods

        /// <summary>
        /// Helper method to convert a pixel level bitmap from a color
        /// format to a transparent format. This method will also scale
        /// the image maintaining its aspect ratio to achieve an
        /// approximate 10MP resolution, if the size of the image is
        /// greater than 10MP.
        /// </summary>
        /// <param name="bitmap">Input Bitmap.</param>
        private static void Convert(Bitmap bitmap)
        {
            // MakeTransparent runs before the pixel loop, so the loop below sees the colors it
            // left behind.
            bitmap.MakeTransparent();

            double dimensionVal = 0;
            // dimensionVal is written only when CalculateDPI returns true, so its zero start value
            // never reaches SetResolution.
            if (CalculateDPI(bitmap.Width, bitmap.Height, bitmap.HorizontalResolution,
                             bitmap.VerticalResolution, ref dimensionVal))
            {
                // Both axes get the same DPI. Only the resolution metadata changes; the pixel grid
                // is not resampled.
                bitmap.SetResolution((float)dimensionVal, (float)dimensionVal);
            }

            // The outer loop runs over columns and the inner loop over rows. GetPixel and SetPixel
            // are called once per pixel, for example 12 million times each for a 4000 x 3000
            // image.
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    Color currentColor = bitmap.GetPixel(i, j);
                    // The test reads the alpha, red, green and blue channels. An opaque pixel whose
                    // red, green and blue are all 255, that is white, becomes fully transparent.
                    if (currentColor.A == 255 && currentColor.R == 255 && currentColor.G == 255 &&
                        currentColor.B == 255)
                    {
                        bitmap.SetPixel(i, j, Color.Transparent);
                    }
                    else if (currentColor.A == 0 && currentColor.G == 0 &&
                             currentColor.B == 0)
                    {
                        // A pixel whose alpha, green and blue are all zero becomes white with its
                        // alpha kept at 0, so it stays invisible.
                        bitmap.SetPixel(i, j, Color.FromArgb(currentColor.A, 255, 255, 255));
                    }
                    else
                    {
                        // Every other pixel becomes white and keeps its own alpha. For example,
                        // opaque black (255, 0, 0, 0) turns into opaque white.
                        bitmap.SetPixel(i, j, Color.FromArgb(currentColor.A, 255, 255, 255));
                    }
                }
            }
        }

        /// <summary>
        /// Class private method to compute the resized DPI of the
        /// inputted bitmap such that the user will get a smart
        /// scaling behavior with preserved aspect ratio and an
        /// approximate 10MP resolution.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <param name="xDpi">Horizontal DPI.</param>
        /// <param name="yDpi">Vertical DPI.</param>
        /// <param name="newDpi">Stores the calculated Dpi.</param>
        /// <returns>Return whether new Dpi applied.</returns>
        internal static bool CalculateDPI(double width, double height, double xDpi, double yDpi, ref double newDpi)
        {
            // Only images above 10,000,000 pixels are changed. An image of exactly 10,000,000
            // pixels returns false and leaves newDpi as it was passed in.
            if ((width * height) > 10000000)
            {
                double mmWidth = width / xDpi;
                double mmheight = height / yDpi;
                // The new DPI is the square root of 10,000,000 divided by the printed area at the
                // old DPI. Example: 4000 x 3000 at 96 DPI gives 41.667 x 31.25 = 1302.08, then
                // 10,000,000 / 1302.08 = 7680, and the square root is about 87.6.
                newDpi = 10000000 / (mmWidth * mmheight);
                newDpi = Math.Sqrt(newDpi);
                return true;
            }

            return false;
        }

        #endregion // Class private methods
    }
}

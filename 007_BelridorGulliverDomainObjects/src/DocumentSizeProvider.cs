/*
 * Written for the build: the size of a floor plan's page in pixels at a resolution, which GraphicalSheet, FloorPlanImage
 * and UpdateFloorPlanImageCommand read (the sheet's Size is in pixels at the image's PixelPerInch; FloorPlanImage divides
 * it by that resolution to get inches). A page of an image file is a frame of its WPF decoder; its size in inches (pixels
 * over the file's own dpi) times the resolution asked for is the result. No path gives 0 x 0, which the sheet reads as
 * "not known yet". A PDF page is not measured here: that needs the licensed PDF library (its stand-in refuses every
 * key), and WPF's decoder refuses the file (NotSupportedException).
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.DomainObjects
{
    public static class DocumentSizeProvider
    {
        /// <summary>
        /// The size of page <paramref name="pageNumber"/> (from 1; an image made without a page number holds 0, its only
        /// page) of the file, in pixels at <paramref name="pixelPerInch"/>.
        /// </summary>
        public static Size GetSize(string path, int pageNumber, double pixelPerInch)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new Size(0, 0);
            }

            using (FileStream stream = File.OpenRead(path))
            {
                BitmapDecoder decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                BitmapFrame page = decoder.Frames[Math.Max(pageNumber, 1) - 1];
                return new Size(page.PixelWidth / page.DpiX * pixelPerInch, page.PixelHeight / page.DpiY * pixelPerInch);
            }
        }
    }
}

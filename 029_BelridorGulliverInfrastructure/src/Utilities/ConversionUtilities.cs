/*
 * Converts between representations: a System.Drawing image becomes a WPF ImageSource through a GDI
 * bitmap handle, and any object becomes a byte array through BinaryFormatter.
 */
using System;
using System.IO;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Resources;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class ConversionUtilities
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static ImageSource ConvertDrawingImageToMediaImage(this Image img)
        {
            using (var bmp = new Bitmap(img))
            {
                // GetHbitmap creates a GDI object that garbage collection does not free, so the
                // finally block releases it with DeleteObject whether or not the WPF conversion
                // throws.
                IntPtr hBitmap = bmp.GetHbitmap();
                ImageSource wpfBitmap = null;
                try
                {
                    wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                        IntPtr.Zero, System.Windows.Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                finally { DeleteObject(hBitmap); }
                return wpfBitmap;
            }
        }

        public static byte[] ObjectToByteArray(Object obj)
        {
            MemoryStream ms = new MemoryStream();
            // A null object serializes nothing and gives an empty array, while an object that
            // cannot be serialized makes Serialize throw.
            if (obj != null)
            {
                BinaryFormatter bf = new BinaryFormatter();

                bf.Serialize(ms, obj);
            }
            return ms.ToArray();
        }
    }
}

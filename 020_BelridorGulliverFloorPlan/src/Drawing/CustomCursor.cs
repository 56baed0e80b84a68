/*
 * Written from its callers (the handlers' and providers' drawn cursors): turns a drawn visual into a mouse cursor.
 * The visual is rendered at the given size and opacity into a PNG, which is wrapped in the cursor file format (a .cur
 * directory of one image holding the hot spot) that WPF's Cursor reads.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public static class CustomCursor
    {
        public static Cursor GetCursor(Visual visual, double width, double height, double opacity, int xHotSpot, int yHotSpot)
        {
            int pixelWidth = Math.Max(1, (int)Math.Ceiling(width));
            int pixelHeight = Math.Max(1, (int)Math.Ceiling(height));

            var drawing = new DrawingVisual();
            using (DrawingContext context = drawing.RenderOpen())
            {
                context.PushOpacity(opacity);
                context.DrawRectangle(new VisualBrush(visual) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top }, null, new Rect(0, 0, pixelWidth, pixelHeight));
                context.Pop();
            }

            var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(drawing);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var png = new MemoryStream();
            encoder.Save(png);

            var cursor = new MemoryStream();
            using (var writer = new BinaryWriter(cursor, System.Text.Encoding.UTF8, true))
            {
                // ICONDIR: reserved, type 2 (cursor), one image
                writer.Write((ushort)0);
                writer.Write((ushort)2);
                writer.Write((ushort)1);
                // ICONDIRENTRY: size (0 stands for 256), colours, reserved, hot spot, data length and offset
                writer.Write((byte)(pixelWidth >= 256 ? 0 : pixelWidth));
                writer.Write((byte)(pixelHeight >= 256 ? 0 : pixelHeight));
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((ushort)Math.Clamp(xHotSpot, 0, pixelWidth - 1));
                writer.Write((ushort)Math.Clamp(yHotSpot, 0, pixelHeight - 1));
                writer.Write((uint)png.Length);
                writer.Write((uint)22);
                writer.Write(png.ToArray());
            }

            cursor.Position = 0;
            return new Cursor(cursor);
        }
    }
}

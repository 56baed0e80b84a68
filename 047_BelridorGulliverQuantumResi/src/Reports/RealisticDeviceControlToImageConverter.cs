/*
 * Renders a RealisticControlStationListBox into a PNG-backed BitmapImage for a one-way binding.
 * Convert sets the control fully opaque, lays it out at its natural size, renders it at 96 DPI,
 * encodes the result as PNG into a memory stream and decodes it with OnLoad caching. It then sets
 * the control's opacity to 0, so only the image shows. ConvertBack always throws
 * NotSupportedException.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.RealisticControls;

/// <summary>
/// Class to convert RealisticControlStationListBox to bitmap source
/// </summary>
public class RealisticDeviceControlToImageConverter : IValueConverter
{
    #region IValueConverter

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value.If the method returns null, the valid null value is used.
    /// </returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        RealisticControlStationListBox RealisticControlStationListBoxGroup = value as RealisticControlStationListBox;
        // Opacity must be 1 while rendering, otherwise the bitmap captures a transparent control.
        // It is set back to 0 after the image is built.
        RealisticControlStationListBoxGroup.Opacity = 1;

        // An infinite available size lets the control take its desired size, and arranging at that
        // size fills ActualWidth and ActualHeight. For example, a control that wants 240 by 80
        // yields a 240 by 80 pixel bitmap at 96 DPI.
        RealisticControlStationListBoxGroup.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        RealisticControlStationListBoxGroup.Arrange(new Rect(RealisticControlStationListBoxGroup.DesiredSize));

        // The int casts truncate fractional sizes, so a width of 120.7 becomes 120 pixels.
        RenderTargetBitmap renderBitmap = new((int)RealisticControlStationListBoxGroup.ActualWidth, (int)RealisticControlStationListBoxGroup.ActualHeight, 96, 96, PixelFormats.Default);
        renderBitmap.Render(RealisticControlStationListBoxGroup);

        MemoryStream bitmapstream = new();

        PngBitmapEncoder pngImage = new PngBitmapEncoder();
        pngImage.Frames.Add( BitmapFrame.Create(renderBitmap));
        pngImage.Save(bitmapstream);
        bitmapstream.Position = 0;

        BitmapImage BitmapImageGroup = new BitmapImage();
        BitmapImageGroup.BeginInit();
        RenderOptions.SetEdgeMode(BitmapImageGroup, EdgeMode.Aliased);
        RenderOptions.SetBitmapScalingMode(BitmapImageGroup, BitmapScalingMode.NearestNeighbor);
        BitmapImageGroup.StreamSource = bitmapstream;
        // OnLoad decodes the whole stream at EndInit, so the returned image does not read from the
        // stream afterwards.
        BitmapImageGroup.CacheOption = BitmapCacheOption.OnLoad;
        BitmapImageGroup.EndInit();
        RealisticControlStationListBoxGroup.Opacity = 0;
        return BitmapImageGroup;
    }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value.If the method returns null, the valid null value is used.
    /// </returns>
    /// <exception cref="System.NotSupportedException"></exception>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
    #endregion
}

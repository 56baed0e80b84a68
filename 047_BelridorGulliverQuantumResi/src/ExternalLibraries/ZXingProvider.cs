/*
 * The QR code provider the program sets at start (Bootstrapper, and the report generation of the
 * background service), written from those callers over the served ZXing.Net (the first commit
 * lacks it): it encodes the text as a QR code of 100 by 100 pixels and hands it out as a WPF image,
 * as the spec-sheet cover report and the activation app view read it.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;

namespace Belridor.Gulliver.ExternalLibraries
{
    public class ZXingProvider : IQRCodeProvider
    {
        internal const int QRCodeSize = 100;

        public BitmapSource GetQRCodeBitmapSource(string text)
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions { Width = QRCodeSize, Height = QRCodeSize },
            };
            var pixelData = writer.Write(text);
            return BitmapSource.Create(pixelData.Width, pixelData.Height, 96, 96, PixelFormats.Bgr32, null, pixelData.Pixels, pixelData.Width * 4);
        }
    }
}

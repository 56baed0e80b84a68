/*
 * Written for the build: the QR code provider that the spec-sheet cover report (007) and the
 * activation view (047) read through QRCodeProviderManager.Instance.QRCodeProvider, and that the
 * program's bootstrapper sets at start (SetQRCodeProvider), in the namespace their using lines name.
 * The first commit declares neither; the provider itself is handed in by the program.
 */
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.ExternalLibraries
{
    /// <summary>Draws the QR code of a text as an image.</summary>
    public interface IQRCodeProvider
    {
        BitmapSource GetQRCodeBitmapSource(string text);
    }

    /// <summary>Holds the provider the program sets at start.</summary>
    public class QRCodeProviderManager
    {
        public static QRCodeProviderManager Instance { get; } = new QRCodeProviderManager();

        private QRCodeProviderManager()
        {
        }

        public IQRCodeProvider QRCodeProvider { get; private set; }

        public void SetQRCodeProvider(IQRCodeProvider provider)
        {
            QRCodeProvider = provider;
        }
    }
}

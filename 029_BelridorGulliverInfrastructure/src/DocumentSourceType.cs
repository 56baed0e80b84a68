/*
 * Kinds of document source, with None as the default zero value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    public enum DocumentSourceType
    {
        None,
        Image,
        PDF,
        Mock,
        MultiPageMock,
        // members named by 007, written here; numbers not in the first commit
        BitmapImage,
        PDFDocument,
        // members named by 047, written here; numbers not in the first commit
        Bitmap = 7,
        OnlyRasterPDF = 8
    }
}

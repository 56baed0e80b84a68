/*
 * Writes a PNG and a PDF header into a fresh temporary folder and runs each through
 * DocumentSourceTypeUtility and DocumentFactory. The image opens as one page, named after its
 * file, whose page image is the file's bytes. The PDF throws ABCpdf's PDFException, and an
 * unsupported extension throws NotSupportedException.
 */
using Belridor.Gulliver.Infrastructure;
using WebSupergoo.ABCpdf13.Internal;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Not in the "Configured" collection, so xUnit may run it in parallel with those tests.
/// </summary>
public class DocumentLayerTests
{
    [Fact]
    public void FloorPlanSourceImageIsOnePageAndAPdfStopsAtThePdfLibrarysLicence()
    {
        // The document that ProjectUtility and FloorplanFileClient open for a sheet's source file.
        string folder = Directory.CreateTempSubdirectory("documents").FullName;
        string image = Path.Combine(folder, "Level 1.PNG");
        // Page 1's image must come back equal to these bytes, byte for byte.
        byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
        File.WriteAllBytes(image, png);

        Assert.Equal(DocumentSourceType.Image, DocumentSourceTypeUtility.GetDocumentSourceType(image));
        IDocument document = DocumentFactory.GetDocument(image);
        document.ExtractPagesFromFile();
        Assert.Equal("Level 1.PNG", Assert.Single(document.Pages).Value);
        Assert.Equal(png, document.GetPageImage(1));

        string pdf = Path.Combine(folder, "Level 2.pdf");
        // Only a header line is written, yet GetDocumentSourceType still reports it as PDF.
        File.WriteAllText(pdf, "%PDF-1.4");
        Assert.Equal(DocumentSourceType.PDF, DocumentSourceTypeUtility.GetDocumentSourceType(pdf));
        Assert.Throws<PDFException>(() => DocumentFactory.GetDocument(pdf));
        // notes.txt is never written, and the factory throws NotSupportedException for it anyway.
        Assert.Throws<NotSupportedException>(() => DocumentFactory.GetDocument(Path.Combine(folder, "notes.txt")));
    }
}

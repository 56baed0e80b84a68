/*
 * A named layer (optional content group) of a PDF document, absent from the first commit: the name
 * a viewer shows, and whether the layer is shown when the document opens.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public class PDFLayerInfo
    {
        public string DisplayName { get; set; }
        public bool Show { get; set; }
    }
}

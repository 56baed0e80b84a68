/*
 * The other half of PDFNameDataProvider, absent from the first commit: which lines of a PDF's text
 * count as area names.
 */
namespace Belridor.Gulliver.Infrastructure.CanvasAssistant
{
    public partial class PDFNameDataProvider
    {
        /// <summary>
        /// A line is a name when it holds some text and no more than maxChars characters.
        /// </summary>
        private bool IsNameValid(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.Length <= maxChars;
        }
    }
}

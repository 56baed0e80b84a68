/*
 * Names that the PDF library's calls take, absent from the first commit: the text types that
 * Doc.GetText reads.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public static class ABCPDFConstants
    {
        public static class TextType
        {
            /// <summary>Each run of text as the page draws it, not laid out on the page.</summary>
            public const string UnMapped = "UnMapped";
        }
    }
}

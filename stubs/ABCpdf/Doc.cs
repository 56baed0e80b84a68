/*
 * Stand-in for the ABCpdf 13 PDF library (not served here), written from the members that 029 calls:
 * a document, its info entries, its text, and the installation of a redistribution licence. The
 * document is a PDFsharp document. No licence key can be verified here, so every key is refused:
 * InstallRedistributionLicense always throws. Objects.cs adds the object-level members that 046 calls,
 * Pages.cs the page-level members that 029's ABCPDFDocument calls.
 */
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using WebSupergoo.ABCpdf13.Internal;

namespace WebSupergoo.ABCpdf13
{
    public static class XSettings
    {
        /// <summary>Refuses every key: this stand-in has no way to verify a licence.</summary>
        public static void InstallRedistributionLicense(string key)
        {
            throw new PDFException("The licence key could not be verified.");
        }
    }

    public partial class Doc : IDisposable
    {
        private PdfDocument document = new();

        /// <summary>Opens the PDF file at path in place of the current document.</summary>
        public void Read(string path)
        {
            document.Dispose();
            document = PdfSharp.Pdf.IO.PdfReader.Open(path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
            pageNumber = PageCount > 0 ? 1 : 0;
        }

        /// <summary>
        /// Sets the entry named type to value in the dictionary of object id; id 0 is the document's
        /// info dictionary, any other id is the number of an indirect object of the document.
        /// </summary>
        public void SetInfo(int id, string type, string value)
        {
            if (type.StartsWith('/'))
            {
                SetPath(id, type, value);
                return;
            }

            PdfDictionary dictionary = id == 0
                ? document.Info
                : document.Internals.GetAllObjects().OfType<PdfDictionary>().FirstOrDefault(o => o.Reference?.ObjectNumber == id)
                    ?? throw new PDFException($"No object with id {id}.");
            dictionary.Elements.SetString("/" + type, value);
        }

        /// <summary>
        /// Text of the current document, page after page. Type "UnMapped" gives each run of text as the
        /// page draws it, one line per text object or line move, without laying the runs out on the page.
        /// Text drawn invisibly (render mode 3) is left out unless includeInvisible is set.
        /// </summary>
        public string GetText(string type, bool includeInvisible)
        {
            if (type != "UnMapped")
            {
                throw new PDFException($"Text type {type} is not supported.");
            }

            StringBuilder text = new();
            foreach (PdfPage page in document.Pages)
            {
                int renderMode = 0;
                AppendText(ContentReader.ReadContent(page), text, ref renderMode, includeInvisible);
                text.Append('\n');
            }

            return text.ToString();
        }

        private static void AppendText(CSequence sequence, StringBuilder text, ref int renderMode, bool includeInvisible)
        {
            foreach (CObject item in sequence)
            {
                if (item is not COperator op)
                {
                    continue;
                }

                switch (op.OpCode.Name)
                {
                    case "Tr":
                        renderMode = op.Operands.Count > 0 && op.Operands[0] is CInteger mode ? mode.Value : 0;
                        break;
                    case "BT": case "Td": case "TD": case "T*": case "Tm":
                        text.Append('\n');
                        break;
                    case "Tj": case "TJ": case "'": case "\"":
                        if (op.OpCode.Name is "'" or "\"")
                        {
                            text.Append('\n');
                        }

                        if (renderMode != 3 || includeInvisible)
                        {
                            AppendStrings(op.Operands, text);
                        }

                        break;
                }
            }
        }

        private static void AppendStrings(CSequence operands, StringBuilder text)
        {
            foreach (CObject operand in operands)
            {
                if (operand is CString value)
                {
                    text.Append(value.Value);
                }
                else if (operand is CArray array)
                {
                    AppendStrings(array, text);
                }
            }
        }

        public void Dispose() => document.Dispose();
    }
}

namespace WebSupergoo.ABCpdf13.Internal
{
    /// <summary>The error a document operation or a licence installation raises (047 handles it as an ApplicationException).</summary>
    public class PDFException : ApplicationException
    {
        public PDFException(string message) : base(message)
        {
        }
    }
}

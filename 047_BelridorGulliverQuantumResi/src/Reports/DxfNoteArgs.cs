/*
 * What a general-notes composer of the riser and PoE drawings needs: the DXF page model to draw
 * into and the notes' header text.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

    /// <summary>
    /// The page model and header of a DXF notes block.
    /// </summary>
    public class DxfNoteArgs
    {
        public DxfNoteArgs(IDxfPageModel pageModel, string header)
        {
            this.PageModel = pageModel;
            this.Header = header;
        }

        public IDxfPageModel PageModel { get; }

        public string Header { get; }
    }
}

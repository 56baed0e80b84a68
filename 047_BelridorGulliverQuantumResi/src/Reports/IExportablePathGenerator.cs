/*
 * Writes a paginator's pages out for export and gives the paths of the files written (XPS pages,
 * or a graphical report's PDF).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// Writes a paginator's pages out for export.
    /// </summary>
    public interface IExportablePathGenerator
    {
        IList<string> GenerateDocumentPaths(Paginator paginator);
    }
}

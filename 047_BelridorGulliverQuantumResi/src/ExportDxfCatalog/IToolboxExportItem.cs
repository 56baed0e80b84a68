/*
 * A level of the device catalogue's toolbox export (root, section, icon, model): it writes itself
 * and its children as text and counts the rows that takes.
 */
namespace Belridor.Gulliver.QuantumResi.ExportDxfCatalog
{
    using System.IO;

    /// <summary>
    /// A level of the device catalogue's toolbox export.
    /// </summary>
    internal interface IToolboxExportItem
    {
        void WriteToStream(StreamWriter sw);

        int GetRowCount();
    }
}

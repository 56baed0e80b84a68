/*
 * The exports a report document offers beside printing: a document adds its own to its base
 * class's ExportFormats, and the document viewer tests each flag.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;

    /// <summary>
    /// The exports a report document offers.
    /// </summary>
    [Flags]
    public enum ExportTo
    {
        None = 0,
        Csv = 1,
        Dxf = 2,
        Oqt = 4,
        Myprojects = 8
    }
}

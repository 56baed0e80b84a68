/*
 * Where the download of the spec sheets a report needs stands, and whether devices were added or
 * removed since.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Where the spec sheets' download stands.
    /// </summary>
    public enum SpecSheetDownloadState
    {
        None,
        Requested,
        Downloading,
        Failed,
        DevicesAdded,
        DevicesRemoved
    }
}

/*
 * Where an export of the report to myProjects stands.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Where an export to myProjects stands.
    /// </summary>
    public enum ExportTomyProjectsState
    {
        None,
        InQueue,
        InProgress,
        Completed,
        Failed
    }
}

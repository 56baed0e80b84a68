/*
 * The rows of a flow report's opening sections: the introduction, the information and the warnings.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The rows of a flow report's opening sections.
    /// </summary>
    public enum ReportDataType
    {
        Introduction,
        Information,
        Warning
    }
}

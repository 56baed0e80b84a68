/*
 * A page of a graphical report that is a notice rather than a sheet (GraphicsNoticeBase); the title
 * blocks name it in the report's culture.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Globalization;

    /// <summary>
    /// A notice page of a graphical report.
    /// </summary>
    public interface IGraphicsNotice
    {
        string GetCultureSpecificName(CultureInfo cultureInfo);
    }
}

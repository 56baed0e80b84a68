/*
 * The maker's details a report's footer and cover page draw: the logo, the address (and, for a CSV
 * export, the company name with it), the version text, and how the logo and company name are scaled on
 * portrait and landscape pages.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows.Media;

    /// <summary>
    /// The maker's details on a report's pages.
    /// </summary>
    public interface IReportDetailsGenerator
    {
        DrawingVisual GetLogoVisual(bool isPortrait, bool isCoverPage);

        string GetAddress();

        string GetCompanyNameAndAddressText();

        string GetVersionText();

        double GetLogoVisualHorizontalTransformFactor(bool isPortrait);

        double GetLogoVisualVerticalTransformFactor(bool isPortrait);

        double GetCompanyNameHorizontalTransformFactor(bool isPortrait);

        double GetCompanyNameVerticalTransformFactor(bool isPortrait);
    }
}

/*
 * The maker's details on a report's pages (ReportDetailsGeneratorClassFactory: every user but an LSI-only one), from
 * what the first commit holds for them: the logo is the report logo resource, drawn as ReportDocumentBase draws it;
 * the address is the one-line address string, the one the one-line drawing's title block prints for these users
 * (058 DSizeDrawingHelper); the version text is that title block's release text (ReleaseFile with the application's
 * version and instance suffix). The CSV footer's company name and address is the address string: the first commit
 * holds no separate company name for it. The footers place the logo and the address at their own positions, scaled by
 * nothing (a factor of 1).
 */
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DefaultReportDetailsGenerator : IReportDetailsGenerator
    {
        public DrawingVisual GetLogoVisual(bool isPortrait, bool isCoverPage)
        {
            GeometryCollection logoGeometry = ReportUtility.GetResource<GeometryCollection>("BelridorLogoGeometry");
            Brush logoBrush = ReportUtility.GetResource<Brush>("ApplicationMainLogoFillBrushForReport");
            Pen drawingPen = new Pen(logoBrush, 0.25);
            DrawingVisual logoVisual = new DrawingVisual();
            using (DrawingContext dc = logoVisual.RenderOpen())
            {
                foreach (Geometry geometry in logoGeometry)
                {
                    dc.DrawGeometry(logoBrush, drawingPen, geometry);
                }
            }
            return logoVisual;
        }

        public virtual string GetAddress()
        {
            return VisualIdManager.GetManager().GetString(I18NStringKey.AddressOneLine, ReportUtilities.ReportCultureInfo);
        }

        public string GetCompanyNameAndAddressText()
        {
            return GetAddress();
        }

        public string GetVersionText()
        {
            return VisualIdManager.GetManager().GetString(I18NStringKey.ReleaseFile, ReportUtilities.ReportCultureInfo,
                GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix());
        }

        public double GetLogoVisualHorizontalTransformFactor(bool isPortrait) => 1;

        public double GetLogoVisualVerticalTransformFactor(bool isPortrait) => 1;

        public double GetCompanyNameHorizontalTransformFactor(bool isPortrait) => 1;

        public double GetCompanyNameVerticalTransformFactor(bool isPortrait) => 1;
    }
}

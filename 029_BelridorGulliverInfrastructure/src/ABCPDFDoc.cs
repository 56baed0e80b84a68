/*
 * Each new document installs the ABCpdf redistribution license, then stores the same key in the
 * document's License info entry.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public class ABCPDFDoc : WebSupergoo.ABCpdf13.Doc
    {
        public ABCPDFDoc()
        {
            string cdKey
                = "YOUR_ABCPDF_LICENSE_KEY";
            WebSupergoo.ABCpdf13.XSettings.InstallRedistributionLicense(cdKey);
            SetInfo(0, "License", cdKey);
        }
    }
}

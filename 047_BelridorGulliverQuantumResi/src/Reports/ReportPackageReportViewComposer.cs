/*
 * Supplies the composer for the report-package report view, reusing ReportViewComposer's behaviour
 * unchanged.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.UIFramework.WpfCore;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportPackageReportViewComposer : ReportViewComposer
    {
        /// <summary>
        /// The constructor only passes the report view model to the base class; all composing logic
        /// comes from ReportViewComposer.
        /// </summary>
        public ReportPackageReportViewComposer(ReportViewModel reportViewModel) : base(reportViewModel)
        {
        }
    }
}

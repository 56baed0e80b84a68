/*
 * Provides the shared on-screen data for the area templates report, reached through Singleton by
 * the composers and view models. The private constructor leaves creation to the generic base, and
 * layout data comes from the area templates layout singleton.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.DomainObjects.Reports;

    /// <summary>common object for area template report</summary>
    public class GraphicalAreaTemplatesCommonDataForView : GraphicalReportCommonDataForView<GraphicalAreaTemplatesCommonDataForView>
    {
        /// <summary>
        /// Initializes a new instance of the GraphicalAreaTemplatesCommonDataForView class
        /// </summary>
        private GraphicalAreaTemplatesCommonDataForView()
            : base()
        {
        }

        /// <summary>Gets graphical layout report data.</summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }

        #region IReportCommonDataForView _control implementation(s)

        public override void ClearData()
        {
            // ClearData does not reset individual fields; it passes the whole shared instance to
            // Singleton cleanup, and the composers and view models reach that instance through
            // Singleton Instance.
            Singleton<GraphicalAreaTemplatesCommonDataForView>.Cleanup();
        }
        #endregion
    }
}

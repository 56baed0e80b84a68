/*
 * Declares the Reports menu: a root, a Report Center entry, a separator and one entry per report
 * type. Every report entry runs the same ShowReportCenterCommand from ReportsMenuHandler. Entries
 * built with a ReportType take their label and product validity from that type instead of from
 * this item. Entries without a report type keep the base behaviour, and only the root and Report
 * Center carry localized name attributes. The Reports root is declared first because static fields
 * initialize in textual order and every later entry passes it as parent.
 */
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    public class ReportMenuItem : MenuItem
    {
        #region Fields        

        [I18NName(9715)]
        public static readonly MenuItem Reports = new ReportMenuItem();

        /// <summary>
        /// Shares the report center command with the typed entries but has no report type, so its
        /// label comes from its attribute.
        /// </summary>
        [I18NName(12289)]
        public static readonly MenuItem ReportCenter = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand);
        
        /// <summary>
        /// Built with no command and no report type. The template selector gives it the default
        /// template.
        /// </summary>
        public static readonly MenuItem Seperator = new ReportMenuItem(Reports);

        /// <summary>
        /// Its label comes from ReportType.ProjectInformation.MenuHeader, not from an attribute.
        /// </summary>
        public static readonly MenuItem ProjectInformation = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.ProjectInformation);
        
        public static readonly MenuItem SequenceOfOperationsReport = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.SequenceOfOperations);

        public static readonly MenuItem BillOfMaterial = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.BillOfMaterial);

        public static readonly MenuItem RFIReport = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.RFIReport);        

        public static readonly MenuItem LoadSchedule = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.LoadSchedule);

        public static readonly MenuItem Wiring = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.Wiring);

        public static readonly MenuItem ShadeSchedule = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.ShadeSchedule);

        /// <summary>
        /// Declared as ReportMenuItem rather than MenuItem, unlike its siblings; it is constructed
        /// the same way.
        /// </summary>
        public static readonly ReportMenuItem OneLine = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.OneLine);

        public static readonly ReportMenuItem Riser = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.Riser);
        
        public static readonly MenuItem Engraving = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.Engraving);

        public static readonly MenuItem Integration = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.Integration);

        public static readonly MenuItem LoadWiring = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.LoadWiring);

        public static readonly MenuItem BACnet = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.BACnet);

        public static readonly MenuItem ReportPackage = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.ReportPackage);

        public static readonly MenuItem ControlIntent = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.ControlIntent);

        public static readonly MenuItem KeypadProgramming = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.KeypadProgramming);

        public static readonly MenuItem DevicesReport = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.DevicesReport);

        public static readonly MenuItem PoEConnectionReport = new ReportMenuItem(Reports, ReportsMenuHandler.Instance.ShowReportCenterCommand, ReportType.PoEConnectionReport);

        
        #endregion
        
        #region Constructors

        private ReportMenuItem()
        {
        }

        private ReportMenuItem(MenuItem parent)
            : base(parent)
        {
        }

        private ReportMenuItem(MenuItem parent, System.Windows.Input.ICommand command)
            : base(parent, command)
        {
        }

        /// <summary>
        /// The only constructor that sets reportType. All the others leave it null, which selects
        /// the base behaviour in Label and IsValidForCurrentProduct.
        /// </summary>
        private ReportMenuItem(MenuItem parent, System.Windows.Input.ICommand command, ReportType reportType)
            : base(parent, command)
        {
            this.reportType = reportType;
        }

        #endregion

        #region Public Properties

        public override string Label
        {
            get
            {
                // Null for the root, Report Center and separator. A typed entry such as Wiring
                // returns ReportType.Wiring.MenuHeader instead.
                if (reportType == null)
                {
                    return base.Label;
                }
                else
                {
                    return reportType.MenuHeader;
                }
            }
        }

        /// <summary>
        /// For typed entries the answer comes from the report type, so this item's own base setting
        /// is not consulted.
        /// </summary>
        public override bool IsValidForCurrentProduct
        {
            get
            {
                if (reportType == null)
                {
                    return base.IsValidForCurrentProduct;
                }
                else
                {
                    return ((Infrastructure.Utilities.TypeSafeEnum)reportType).IsValidForCurrentProduct;
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Set only by the three-argument constructor and read-only afterwards.
        /// </summary>
        private readonly ReportType reportType;

        /// <summary>
        /// Supplies the values that ChildrenMenuItems filters, so the Reports root lists every
        /// entry here whose parent is Reports.
        /// </summary>
        protected override System.Collections.Generic.ICollection<MenuItem> GetDeclaredValues()
        {
            return Infrastructure.Utilities.TypeSafeEnum.GetValuesForCurrentProduct<ReportMenuItem, MenuItem>();
        }

        #endregion
    }
}

/*
 * Top-level shade drive layout report view. After loading its markup it keeps the given UIContext
 * as the UIContext resource, and the getter yields null if that entry is absent or of another
 * type.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ShadeDriveLayoutReportView.xaml
    /// </summary>
    public partial class ShadeDriveLayoutReportView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        public ShadeDriveLayoutReportView(UIContext uiContext)
        {
            InitializeComponent();

            this.UIContext = uiContext;
        }
        #endregion

        #region Properties
        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        #endregion
    }
}

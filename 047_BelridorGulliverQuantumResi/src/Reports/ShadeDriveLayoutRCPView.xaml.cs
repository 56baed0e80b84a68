/*
 * Reflected ceiling plan view for the report; the constructor loads its markup and then places the
 * given UIContext in its resources under the key UIContext for the markup to use.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ShadeDriveLayoutRCPView.xaml
    /// </summary>
    public partial class ShadeDriveLayoutRCPView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        public ShadeDriveLayoutRCPView(UIContext uiContext)
        {
            this.InitializeComponent();

            this.UIContext = uiContext;
        }
        #endregion

        #region Properties
        public UIContext UIContext
        {
            get
            {
                // Null when no UIContext entry is present.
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

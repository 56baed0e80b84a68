/*
 * Letter-size title block view that keeps its UIContext as a resource entry rather than a field,
 * so bindings in its markup can look it up by the key UIContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ShadeDriveLayoutLetterSizeTitleBlockContentView.xaml
    /// </summary>
    public partial class ShadeDriveLayoutLetterSizeTitleBlockContentView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        public ShadeDriveLayoutLetterSizeTitleBlockContentView(UIContext uiContext)
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the markup is loaded before the entry is
            // written.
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

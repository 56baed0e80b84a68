/*
 * Keeps the view's UIContext in its own resource dictionary under the key "UIContext", so the
 * property and any resource lookup by that key share one stored value.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    /// <summary>
    /// Interaction logic for ProjectLocationView.xaml
    /// </summary>
    public partial class ProjectLocationView : System.Windows.Controls.UserControl, IView, IUIContextAware
    {
        #region Constructor
        public ProjectLocationView(UIContext uiContext)
        {
            // Set before InitializeComponent so the entry already exists while the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Pubic Property
        public UIContext UIContext
        {
            get
            {
                // Yields null if the entry is missing or holds another type.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
        #endregion
    }
}

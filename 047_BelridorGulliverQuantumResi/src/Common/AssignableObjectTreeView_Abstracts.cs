/*
 * Partial view class that keeps its UIContext in the control's resources under the "UIContext" key
 * rather than in a field.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{

    /// <summary>
    /// Interaction logic for AssignableObjectTreeView.xaml
    /// </summary>
    public partial class AssignableObjectTreeView : UserControl, IView, IUIContextAware
    {

        #region Constructors

        public AssignableObjectTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the resource entry already exists while the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public UIContext UIContext
        {
            // Yields null if the entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion
    }
}

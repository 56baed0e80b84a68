/*
 * Code-behind for the parameters view, whose XAML is an empty grid. It keeps the UIContext in its
 * own resources under the key "UIContext" and passes DataContext straight through for IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for GraphicalAreaTemplatesParametersView.xaml
    /// </summary>
    public partial class GraphicalAreaTemplatesParametersView : UserControl, IView, IUIContextAware
    {
        public GraphicalAreaTemplatesParametersView(UIContext uiContext)
        {
            // The UIContext is stored before InitializeComponent, so the resource already exists
            // while the XAML loads; the other report views store it afterwards.
            UIContext = uiContext;

            InitializeComponent();

        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }

        }
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}

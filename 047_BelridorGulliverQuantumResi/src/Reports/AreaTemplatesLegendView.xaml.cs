/*
 * Code-behind for the legend view, a grid holding one named TextBlock. The constructor loads the
 * XAML first and then stores the UIContext as the "UIContext" resource. DataContext is passed
 * through for IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for AreaTemplatesLegendView.xaml
    /// </summary>
    public partial class AreaTemplatesLegendView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatesLegendView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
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

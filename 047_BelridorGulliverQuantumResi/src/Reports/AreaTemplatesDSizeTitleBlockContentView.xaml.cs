/*
 * Code-behind for the D-size title-block page. Its XAML holds a title region with page-number and
 * spacer panels, plus a canvas hosting the resizable legend. The constructor loads the XAML and
 * then stores the UIContext as the "UIContext" resource. DataContext is passed through for IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for AreaTemplatesDSizeTitleBlockContentView.xaml
    /// </summary>
    public partial class AreaTemplatesDSizeTitleBlockContentView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatesDSizeTitleBlockContentView(UIContext uiContext)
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

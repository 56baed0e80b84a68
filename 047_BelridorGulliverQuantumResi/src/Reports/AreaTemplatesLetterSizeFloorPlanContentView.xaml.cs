/*
 * Code-behind for the letter-size floor-plan page. Its XAML holds a spacer panel and a canvas
 * hosting the resizable legend. The constructor loads the XAML first and then stores the UIContext
 * as the "UIContext" resource. DataContext is passed through for IView so the composer can bind
 * its view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for AreaTemplatesLetterSizeFloorPlanContentView.xaml
    /// </summary>
    public partial class AreaTemplatesLetterSizeFloorPlanContentView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatesLetterSizeFloorPlanContentView(UIContext uiContext)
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

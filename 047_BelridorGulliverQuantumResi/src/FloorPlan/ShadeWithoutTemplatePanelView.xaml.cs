/*
 * Code-behind for a shade panel view. It stores the supplied UIContext in the control's resource
 * dictionary under "UIContext", so markup and the property read the same instance.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ShadeWithoutTemplatePanelView.xaml
    /// </summary>
    public partial class ShadeWithoutTemplatePanelView : UserControl, IView
    {
        public ShadeWithoutTemplatePanelView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            // The setter is private, so the context is only set once, in the constructor, after
            // InitializeComponent.
            private set { Resources["UIContext"] = value; }
        }
    }
}

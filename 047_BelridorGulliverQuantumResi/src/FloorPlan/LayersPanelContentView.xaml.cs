/*
 * Hosts the layers panel tree view and stores its UIContext in the control's resources under the
 * "UIContext" key, read back with an as cast that returns null if that entry is missing or of
 * another type.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using WpfCore = Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
public partial class LayersPanelContentView : UserControl, WpfCore.IView, WpfCore.IUIContextAware
{
    public LayersPanelContentView(WpfCore.UIContext uiContext)
    {
        InitializeComponent();
        UIContext = uiContext;
    }
        
    public WpfCore.UIContext UIContext
    {
        get { return this.Resources["UIContext"] as WpfCore.UIContext; }
        private set { this.Resources["UIContext"] = value; }
    }
}
}

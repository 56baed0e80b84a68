using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Interaction logic for InternationalEquipmentPropertiesView.xaml
/// </summary>
public partial class InternationalEquipmentPropertiesView : UserControl, IView, IUIContextAware
{
    public InternationalEquipmentPropertiesView(UIContext uiContext)
    {
        this.UIContext = uiContext;
        this.InitializeComponent();
    }

    public UIContext UIContext
    {
        get { return this.Resources["UIContext"] as UIContext; }
        private set { this.Resources["UIContext"] = value; }
    }

    object IView.DataContext
    {
        get { return this.DataContext; }
        set { this.DataContext = value; }
    }
}

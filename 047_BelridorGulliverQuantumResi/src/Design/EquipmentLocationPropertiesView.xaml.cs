/*
 * Hosts the equipment location properties screen and forwards IView.DataContext to the control's
 * own DataContext. The UIContext is stored in the resources under the key "UIContext" before
 * InitializeComponent, so it already exists when the XAML is loaded.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Interaction logic for EquipmentLocationPropertiesView.xaml
/// </summary>
public partial class EquipmentLocationPropertiesView : UserControl, IView, IUIContextAware
{
    public EquipmentLocationPropertiesView(UIContext uiContext)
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

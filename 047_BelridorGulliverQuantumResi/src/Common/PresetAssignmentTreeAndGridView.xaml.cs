/*
 * Hosts the combined tree-and-grid layout and keeps its UI context in the control's resources
 * under the key "UIContext", which is set before InitializeComponent so the entry exists while the
 * XAML loads.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common;

public partial class PresetAssignmentTreeAndGridView : UserControl, IView, IUIContextAware
{
    public PresetAssignmentTreeAndGridView(UIContext uiContext)
    {
        UIContext = uiContext;

        InitializeComponent();
    }

    public UIContext UIContext
    {
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }
}

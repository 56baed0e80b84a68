/*
 * Builds the identify-devices panel and keeps the UIContext passed to its constructor in the
 * control's own resource dictionary instead of a field.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate;

/// <summary>
/// Interaction logic for IdentifyDevicesTreeView.xaml
/// </summary>
public partial class IdentifyDevicesTreeView : UserControl, IView
{
    public IdentifyDevicesTreeView(UIContext uiContext)
    {
        // Stored before InitializeComponent, so the resource entry already exists while the markup
        // loads.
        UIContext = uiContext;
        InitializeComponent();
    }

    public UIContext UIContext
    {
        // The as cast returns null if the entry is missing or holds another type.
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }
}

/*
 * Keeps the UI context in the control's resources and reloads saved settings whenever the control
 * loads.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public partial class DesignerToServerNetworkDiagnosticView : UserControl, IView, IUIContextAware
{
    public DesignerToServerNetworkDiagnosticView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
        Loaded += OnLoaded;
    }

    public UIContext UIContext
    {
        // Null when the entry is missing or holds another type.
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Any other DataContext, including null, skips the reload.
        if (DataContext is DesignerToServerNetworkDiagnosticViewModel viewModel)
        {
            viewModel.ReloadSavedServerSettings();
        }
    }
}

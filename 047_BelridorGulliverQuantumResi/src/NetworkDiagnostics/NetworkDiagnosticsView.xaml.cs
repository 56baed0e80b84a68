/*
 * Provides WPF code-behind for the diagnostics view. It keeps the UI context in its resources
 * under "UIContext" and, on every Loaded event, asks a NetworkDiagnosticsViewModel DataContext to
 * refresh tab access.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public partial class NetworkDiagnosticsView : UserControl, IView, IUIContextAware
{
    public NetworkDiagnosticsView(UIContext uiContext)
    {
        // The context is stored before InitializeComponent, so the resource entry already exists
        // while the XAML loads.
        this.UIContext = uiContext;

        this.InitializeComponent();

        this.Loaded += this.OnLoaded;
    }

    public UIContext? UIContext
    {
        get => this.Resources["UIContext"] as UIContext;
        private set => this.Resources["UIContext"] = value;
    }

    /// <summary>
    /// Refreshes the view model's tab access when the view is loaded.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again when the view is re-added to the tree, and each time tab access is
        // refreshed.
        if (this.DataContext is NetworkDiagnosticsViewModel viewModel)
        {
            viewModel.RefreshTabAccess();
        }
    }

    /// <summary>
    /// The explicit IView implementation forwards to the WPF DataContext.
    /// </summary>
    object IView.DataContext
    {
        get => this.DataContext;
        set => this.DataContext = value;
    }
}

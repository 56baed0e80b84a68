/*
 * Hosts the server diagnostics view: the UI context lives in the control's resources, and each
 * Loaded event has the bound view model reload saved settings, then check reachability.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics
{
    /// <summary>
    /// Interaction logic for ServerDiagnosticsView.xaml.
    /// </summary>
    public partial class ServerDiagnosticsView : UserControl, IView, IUIContextAware
    {
        public ServerDiagnosticsView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource entry already exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Skipped when DataContext is null or another type.
            if (DataContext is ServerDiagnosticsViewModel viewModel)
            {
                viewModel.ReloadSavedServerSettings();
                await viewModel.RefreshServerReachabilityAsync();
            }
        }
    }
}

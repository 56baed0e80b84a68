/*
 * User control for the Leap devices diagnostics content that keeps its UIContext in its own
 * resource dictionary and exposes DataContext through IView.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public partial class DiagnosticsLeapDevicesContentView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Stores UIContext before InitializeComponent so the "UIContext" resource already exists
        /// when the markup loads.
        /// </summary>
        public DiagnosticsLeapDevicesContentView(UIContext uiContext)
        {            
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        object IView.DataContext
        {
            get => this.DataContext;
            set => this.DataContext = value;
        }
    }
}

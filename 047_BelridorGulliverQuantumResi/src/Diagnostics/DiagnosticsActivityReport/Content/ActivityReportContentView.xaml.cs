/*
 * Activity report view that keeps its UIContext in its own resources and exposes its DataContext
 * through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content
{
    public partial class ActivityReportContentView : UserControl, IView, IUIContextAware
    {
        public ActivityReportContentView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource already exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            // Reads back from resources, giving null if the entry is missing or is not a
            // UIContext.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
        object IView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }
    }
}

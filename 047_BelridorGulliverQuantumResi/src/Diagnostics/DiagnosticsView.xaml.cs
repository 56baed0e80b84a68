/*
 * Code-behind for the diagnostics view: stores the given UIContext in the control's resources
 * under "UIContext" before loading the markup, and routes IView.DataContext to the WPF
 * DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;
public partial class DiagnosticsView : UserControl, IView, IUIContextAware
{
    public DiagnosticsView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
    }

    public UIContext? UIContext
    {
        get { return this.Resources["UIContext"] as UIContext; }
        private set { this.Resources["UIContext"] = value; }
    }

    object IView.DataContext { get => DataContext; set => DataContext = value; }
}

/*
 * Code-behind for the processor diagnostics view: the constructor stores the UIContext in the
 * control's resources under "UIContext" before loading the markup, and IView.DataContext forwards
 * to the WPF DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;
public partial class DiagnosticsProcessorView : UserControl, IView, IUIContextAware
{
    public DiagnosticsProcessorView(UIContext uiContext)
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

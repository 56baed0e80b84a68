/*
 * Code-behind for the diagnostics device content view. It keeps its UI context in the view
 * resources under the key "UIContext", and it exposes DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

/// <summary>
/// Interaction logic for DiagnosticDeviceContentView.xaml.
/// </summary>
public partial class DiagnosticDeviceContentView : UserControl, IUIContextAware, IView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnosticDeviceContentView"/> class.
    /// </summary>
    /// <param name="uiContext">UI context.</param>
    public DiagnosticDeviceContentView(UIContext uiContext)
    {
        // Stored before InitializeComponent, so markup that looks up the "UIContext" resource
        // finds it during loading.
        UIContext = uiContext;

        InitializeComponent();
    }

    /// <summary>
    /// Gets the UI context stored in the view resources.
    /// </summary>
    public UIContext UIContext
    {
        get { return Resources["UIContext"] as UIContext; }

        private set { Resources["UIContext"] = value; }
    }

    /// <summary>
    /// The explicit IView implementation forwards to the control's own DataContext, so setting it
    /// through the interface sets the binding source.
    /// </summary>
    object IView.DataContext
    {
        get { return base.DataContext; }

        set { base.DataContext = value; }
    }
}

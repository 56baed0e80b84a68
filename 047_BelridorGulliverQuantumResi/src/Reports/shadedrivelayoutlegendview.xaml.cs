/*
 * Code-behind for the legend view, whose XAML lists the view model's LegendCollection in an
 * ItemsControl. The constructor loads the XAML, then keeps the given UI context in the control's
 * resources.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for ShadeDriveLayoutLegendView.xaml
/// </summary>
public partial class ShadeDriveLayoutLegendView : System.Windows.Controls.UserControl, IView
{
    public ShadeDriveLayoutLegendView(UIContext uiContext)
    {
        InitializeComponent();

        UIContext = uiContext;
    }

    /// <summary>
    /// UIContext property.
    /// </summary>
    public UIContext UIContext
    {
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }
}

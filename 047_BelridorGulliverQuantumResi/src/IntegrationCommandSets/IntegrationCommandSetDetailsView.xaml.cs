/*
 * Holds the given UIContext in the control's resources under "UIContext", set before
 * InitializeComponent so the markup can resolve it. It exposes DataContext through IView so
 * callers can assign the view model without the concrete control type.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets;

/// <summary>
/// Interaction logic for IntegrationCommandSetDetailsView.xaml
/// </summary>
public partial class IntegrationCommandSetDetailsView : UserControl, IView, IUIContextAware
{
    public IntegrationCommandSetDetailsView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
    }

    public UIContext UIContext
    {
        get
        {
            // The as cast gives null rather than throwing when the resource is absent or of
            // another type.
            return Resources["UIContext"] as UIContext;
        }
        private set
        {
            Resources["UIContext"] = value;
        }
    }

    object IView.DataContext
    {
        get { return DataContext; }
        set { DataContext = value; }
    }
}

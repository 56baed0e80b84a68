/*
 * Hosts the large-size title-block page, whose XAML provides the legend canvas and page-number
 * panels. The constructor builds the XAML tree and then stores the UIContext among the control's
 * resources.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for DSizeTitleBlockContentView.xaml
/// </summary>
public partial class DSizeTitleBlockContentView : UserControl, IView, IUIContextAware
{
    public DSizeTitleBlockContentView(UIContext uiContext)
    {
        this.InitializeComponent();

        this.UIContext = uiContext;
    }

    public UIContext UIContext
    {
        // The value lives in Resources under "UIContext". The getter returns null if that entry is
        // absent or holds another type.
        get => this.Resources["UIContext"] as UIContext;

        private set => this.Resources["UIContext"] = value;
    }

    object IView.DataContext
    {
        get => this.DataContext;
        set => this.DataContext = value;
    }
}

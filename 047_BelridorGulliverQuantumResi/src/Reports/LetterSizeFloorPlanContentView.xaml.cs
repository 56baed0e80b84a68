/*
 * Hosts the letter-size floor-plan page, which holds a placeholder panel and a legend canvas. The
 * constructor builds the XAML tree and then stores the UIContext among the control's resources.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for LetterSizeFloorPlanContentView.xaml
/// </summary>
public partial class LetterSizeFloorPlanContentView : UserControl, IView, IUIContextAware
{
    public LetterSizeFloorPlanContentView(UIContext uiContext)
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

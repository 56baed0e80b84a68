/*
 * Code-behind for the shade panel list view; like the area search box view, it keeps the UIContext
 * given to its constructor in the control's resources under the "UIContext" key.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// Interaction logic for FloorPlanShadePanelContentView.xaml
/// </summary>
public partial class FloorPlanShadePanelContentView:UserControl,IView
{
    public FloorPlanShadePanelContentView(UIContext uiContext)
    {
        InitializeComponent();

        UIContext = uiContext;
    }

    public UIContext UIContext
    {
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }
}

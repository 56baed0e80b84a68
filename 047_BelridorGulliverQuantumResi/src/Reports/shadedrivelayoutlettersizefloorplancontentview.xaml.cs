/*
 * Code-behind for the letter-size floor-plan content view. The constructor loads the XAML, then
 * stores the given UI context in the control's resources, where the property reads it back.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for ShadeDriveLayoutLetterSizeFloorPlanContentView.xaml
/// </summary>
public partial class ShadeDriveLayoutLetterSizeFloorPlanContentView : System.Windows.Controls.UserControl, IView
{
    public ShadeDriveLayoutLetterSizeFloorPlanContentView(UIContext uiContext)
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

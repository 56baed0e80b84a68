/*
 * Code-behind for the D-size title-block content view. The constructor loads the XAML, then stores
 * the given UI context in the control's resources, where the property reads it back.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for ShadeDriveLayoutDSizeTitleBlockContentView.xaml
/// </summary>
public partial class ShadeDriveLayoutDSizeTitleBlockContentView : System.Windows.Controls.UserControl, IView
{
    public ShadeDriveLayoutDSizeTitleBlockContentView(UIContext uiContext)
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

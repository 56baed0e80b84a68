/*
 * Code-behind for a WPF user control implementing IView; the constructor stores the given
 * UIContext in the control's resources under "UIContext", where the UIContext property reads it
 * back.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common;

/// <summary>
/// Interaction logic for IconsAvailableForEngravingButtonControl.xaml
/// </summary>
public partial class IconsAvailableForEngravingButtonControl : IView
{
    public IconsAvailableForEngravingButtonControl(UIContext uiContext)
    {
        InitializeComponent();

        UIContext = uiContext;
    }

    public UIContext UIContext
    {
        get
        {
            return Resources["UIContext"] as UIContext;
        }

        private set
        {
            Resources["UIContext"] = value;
        }
    }
}

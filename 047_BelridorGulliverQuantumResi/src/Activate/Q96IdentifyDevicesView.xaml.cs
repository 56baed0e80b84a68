/*
 * Code-behind that keeps the given UI context in the control's resources and maps
 * IView.DataContext onto the WPF DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate;

public partial class Q96IdentifyDevicesView : UserControl, IView, IUIContextAware
{
    public Q96IdentifyDevicesView(UIContext uiContext)
    {
        // Stored before InitializeComponent so markup referring to the UIContext resource finds it
        // while loading.
        UIContext = uiContext;

        InitializeComponent();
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

    object IView.DataContext
    {
        get
        {
            return base.DataContext;
        }
        set
        {
            base.DataContext = value;
        }
    }
}

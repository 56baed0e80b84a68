/*
 * Code-behind that keeps the given UIContext in the control's own Resources under the key
 * "UIContext", writing it there before the markup is loaded.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate;

/// <summary>
///     Interaction logic for ActivateOblaniaDevicesLeftView.xaml
/// </summary>
public partial class ActivateOblaniaDevicesLeftView : IView, IUIContextAware
{
    /// <summary>
    ///     Initializes a new instance of the ActivateOblaniaDevicesLeftView class.
    /// </summary>
    public ActivateOblaniaDevicesLeftView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
    }

    public UIContext UIContext
    {
        // The as cast yields null when the entry is absent or holds another type.
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }
}

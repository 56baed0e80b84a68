/*
 * Code-behind for the channel selection view: it stores the given UIContext in the control's
 * resources under "UIContext", and does so before the XAML is loaded.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

public partial class ChannelView : IView, IUIContextAware
{
    public ChannelView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
    }

    public UIContext UIContext
    {
        get => Resources["UIContext"] as UIContext;
        set => Resources["UIContext"] = value;
    }
}

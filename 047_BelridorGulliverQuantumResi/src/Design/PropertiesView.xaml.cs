/*
 * WPF user control for the properties panel. The UIContext passed in is stored in the control's
 * resources under the key "UIContext" before InitializeComponent runs. IView.DataContext passes
 * straight through to the WPF DataContext.
 */
using System;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design;

public partial class PropertiesView : UserControl, IView, IUIContextAware
{
    public PropertiesView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the Context.
    /// </summary>
    Object IView.DataContext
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
    /// <summary>
    /// Gets or sets the UI context.
    /// </summary>
    /// <value>The UI context.</value>
    public UIContext UIContext
    {
        get
        {
            // Returns null when the resource is missing or is not a UIContext.
            return Resources["UIContext"] as UIContext;
        }
        private set
        {
            this.Resources["UIContext"] = value;
        }
    }
}

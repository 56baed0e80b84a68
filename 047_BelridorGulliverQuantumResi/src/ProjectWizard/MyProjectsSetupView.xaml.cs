/*
 * Code-behind for the setup page: it keeps the supplied UIContext in the control's resource
 * dictionary under the key "UIContext" and routes IView.DataContext to the control's own
 * DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public partial class MyProjectsSetupView : IView, IUIContextAware
{
    public MyProjectsSetupView(UIContext uiContext)
    {
        // The context is stored before InitializeComponent, so the resource entry already exists
        // while the XAML loads.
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
            this.Resources["UIContext"] = value;
        }
    }

    #region IView Members
    object IView.DataContext
    {
        get
        {
            return this.DataContext;
        }
        set
        {
            this.DataContext = value;
        }
    }
    #endregion  //IView Members
}

/*
 * Hosts the calendar view. The UIContext is kept in the control's resources under "UIContext" and
 * is set before InitializeComponent so that it is in place when the markup loads;
 * IView.DataContext passes through to the base DataContext.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;
namespace Belridor.Gulliver.QuantumResi.Programming;
public partial class CalendarMainView : UserControl, IView, IUIContextAware
{
    #region Constructor
    public CalendarMainView(UIContext uiContext) { UIContext = uiContext; InitializeComponent();}
    #endregion
    #region Properties
    public UIContext UIContext
    {
        get { return Resources["UIContext"] as UIContext; }
        private set { Resources["UIContext"] = value; }
    }

    object IView.DataContext
    {
        get { return base.DataContext; }
        set { base.DataContext = value; }
    }
    #endregion
}

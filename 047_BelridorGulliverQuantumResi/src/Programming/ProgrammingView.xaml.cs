/*
 * Hosts the programming screen. The constructor stores the UIContext in Resources under
 * "UIContext" before InitializeComponent, so the value is already there when the markup loads.
 * IView.DataContext forwards to the control's own DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class ProgrammingView : UserControl, IView, IUIContextAware
    {
        public ProgrammingView(UIContext uiContext)
        {
            UIContext = uiContext;

            InitializeComponent();
        }

        public UIContext? UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}

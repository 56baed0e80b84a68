/*
 * Code-behind for a user control that keeps its UIContext in its resource dictionary and exposes
 * its DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public sealed partial class SecurityModeDetailView : UserControl, IView, IUIContextAware
    {
        public SecurityModeDetailView(UIContext uiContext)
        {
            // The context is stored in Resources before InitializeComponent loads the markup.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            // The as cast returns null if the resource is missing or is not a UIContext.
            get { return base.Resources["UIContext"] as UIContext; }
            private set { base.Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            // The explicit IView implementation forwards to the control's own DataContext.
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}

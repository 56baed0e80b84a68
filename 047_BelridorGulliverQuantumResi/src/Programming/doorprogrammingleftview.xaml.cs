/*
 * Code-behind for the door-programming left view, which takes its UIContext at construction and
 * keeps it as the "UIContext" entry in the control's own resource dictionary instead of a field.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DoorProgrammingLeftView.xaml
    /// </summary>
    public partial class DoorProgrammingLeftView : UserControl, IView, IUIContextAware
    {
        public DoorProgrammingLeftView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so the "UIContext" resource already
            // exists while the XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        public UIContext UIContext
        {
            get
            {
                return (UIContext)this.Resources["UIContext"];
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}

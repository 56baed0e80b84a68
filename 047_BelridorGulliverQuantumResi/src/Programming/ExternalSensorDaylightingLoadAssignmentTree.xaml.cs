/*
 * Hosts the tree used to assign loads to external daylighting sensors, together with the UI
 * context it was built for.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;
namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ExternalSensorDaylightingLoadAssignmentTree.xaml
    /// </summary>
    public partial class ExternalSensorDaylightingLoadAssignmentTree : UserControl, IView, IUIContextAware
    {
        public ExternalSensorDaylightingLoadAssignmentTree(UIContext uiContext)
        {
            // Storing the context first makes the "UIContext" resource available to anything
            // resolved during InitializeComponent.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        public UIContext UIContext
        {
            get
            {
                // The property is backed by the control's resource dictionary, so XAML can reach
                // the same object by key. It reads null if the entry is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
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
                this.DataContext = value as object;
            }
        }
        #endregion
    }
}

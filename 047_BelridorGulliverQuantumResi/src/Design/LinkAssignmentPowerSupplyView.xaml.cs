/*
 * Code-behind for the power-supply popup view. It stores the given UI context in its resources and
 * exposes DataContext through IView so the framework can attach a view model.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LinkAssignmentPowerSupplyView.xaml
    /// </summary>
    public partial class LinkAssignmentPowerSupplyView : UserControl, IView
    {
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        public LinkAssignmentPowerSupplyView(UIContext uiContext)
        {
            // The context is placed in the resources before InitializeComponent, so the resource
            // entry already exists while the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}

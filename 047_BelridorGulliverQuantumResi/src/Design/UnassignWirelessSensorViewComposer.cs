/*
 * Composes the unassign popup: the view model goes to the base ViewComposer, and the view is
 * resolved by type through the service locator rather than constructed directly.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
   public class UnassignWirelessSensorViewComposer : ViewComposer
    {
       public UnassignWirelessSensorViewComposer(UnassignWirelessSensorViewModel unassignWirelessSensorViewModel)
            : base(unassignWirelessSensorViewModel)
        { }

        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(UnassignWirelessSensorView));
        }
    }
}

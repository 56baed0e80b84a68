/*
 * Pairs a ZonesViewModel with its screen. The model goes to the base ViewComposer, and CreateView
 * gets a ZonesView from ServiceLocator by ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ZonesViewComposer : ViewComposer
    {
        public ZonesViewComposer(ZonesViewModel zonesViewModel)
            : base(zonesViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ZonesView), ViewName);
        }
    }
}

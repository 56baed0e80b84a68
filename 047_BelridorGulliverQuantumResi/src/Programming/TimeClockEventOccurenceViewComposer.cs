/*
 * Supplies the time clock event occurrence view, bound to its view model through the base
 * ViewComposer. It is marked with two product types through ValidProductTypes.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRAFourChannel, ProductType.QsWireless })]
    public class TimeClockEventOccurenceViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeClockEventOccurenceViewComposer"/> class.
        /// </summary>
        /// <param name="timeClockEventOccurenceViewModel">The time clock event occurence view model.</param>
        public TimeClockEventOccurenceViewComposer(TimeClockEventOccurenceViewModel timeClockEventOccurenceViewModel)
            : base(timeClockEventOccurenceViewModel)
        {
        }

        protected override IView CreateView()
        {
            // The view is resolved by type from the ServiceLocator instead of being constructed
            // here, so its UIContext constructor argument comes from that container.
            return ServiceLocator.GetView(typeof(TimeClockEventOccurenceView));
        }
    }
}

/*
 * Supplies the shade schedule view to the region that ShadeDetailViewComposer assigns it, by
 * fetching the view from the service locator under its ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Composes the Shade Schedule View.
    /// </summary>
    public class ShadeScheduleViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes an instance of <see cref="ShadeScheduleViewComposer"/>.
        /// </summary>
        public ShadeScheduleViewComposer(ShadeScheduleViewModel ShadeScheduleViewModel) : base(ShadeScheduleViewModel)
        {
        }

        protected override IView CreateView()
        {
            // ViewName must be set before the view is created, as ShadeDetailViewComposer does
            // with "ShadeScheduleView".
            return ServiceLocator.GetView(typeof(ShadeScheduleView), ViewName);
        }
    }
}

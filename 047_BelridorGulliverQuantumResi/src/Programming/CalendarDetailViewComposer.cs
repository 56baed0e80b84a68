/*
 * Builds the calendar detail view by asking the service locator for a CalendarDetailView, while
 * the base composer receives the view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CalendarDetailViewComposer : ViewComposer
    {
        public CalendarDetailViewComposer(CalendarDetailViewModel calendarDetailViewModel) : base(calendarDetailViewModel) { }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(CalendarDetailView));
        }
    }
}

/*
 * Connects CalendarLeftNavViewModel to the framework's view composition. The constructor passes
 * the view model to the ViewComposer base, and CreateView asks the ServiceLocator to resolve a
 * CalendarLeftNavView by type instead of creating one directly.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
/// <summary>
    /// Class that represents the CalendarLeftNav ViewComposer
    /// </summary>
    public class CalendarLeftNavViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the CalendarLeftNavViewComposer class.
        /// </summary>
        /// <param name="calendarLeftNavViewModel">The CalendarLeftNavViewModel</param>
        public CalendarLeftNavViewComposer(CalendarLeftNavViewModel calendarLeftNavViewModel)
            : base(calendarLeftNavViewModel)
        {
        }

        /// <summary>
        /// Creates and returns the view for the current view model in the specified UIContext
        /// </summary>
        /// <returns>The IView</returns>
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(CalendarLeftNavView));
        }
    }
}

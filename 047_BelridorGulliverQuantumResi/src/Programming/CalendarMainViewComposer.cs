/*
 * Builds the calendar view around the main view model and places the left-navigation and detail
 * composers into the regions named CalendarLeftNavRegion and CalendarDetailRegion.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

using Belridor.Gulliver.ModelViews;
namespace Belridor.Gulliver.QuantumResi.Programming;
public class CalendarMainViewComposer : CompositeViewComposer<CalendarMainView>
{
    #region Constructor

    public CalendarMainViewComposer(CalendarMainViewModel calendarMainViewModel, CalendarLeftNavViewComposer calendarLeftNavViewComposer, CalendarDetailViewComposer calendarDetailViewComposer) : base(calendarMainViewModel)
    {
        AddViewComposerToRegion("CalendarLeftNavRegion", calendarLeftNavViewComposer);
        AddViewComposerToRegion("CalendarDetailRegion", calendarDetailViewComposer);
    }
    #endregion
}

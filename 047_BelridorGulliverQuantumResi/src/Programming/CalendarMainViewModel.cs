/*
 * Keeps the time clock shown by the calendar popup and closes that popup on request. It listens
 * for object-selected events that carry a TimeClockModelView, stores that time clock and raises
 * TimeClock so bindings refresh; the close command dismisses the popup registered under
 * HWQSCalendarViewKey.
 */
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming;
public class CalendarMainViewModel : ViewModelBase
{
    public ICommand CloseTimeClockCalendarViewCommand { get; private set; }
    private TimeClockModelView timeClock;
    public TimeClockModelView TimeClock
    {
        get
        {
            return timeClock;
        }
        private set
        {
            timeClock = value;
            OnPropertyChanged("TimeClock");
        }
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        CloseTimeClockCalendarViewCommand = new DelegateCommand<object>(CloseTimeClockCalendarView);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // The filter passes only time-clock payloads to the handler, so any other selection leaves
        // TimeClock unchanged; the handler checks the type again before casting.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(SetCurrentTimeClock, args => args.Data is TimeClockModelView);
    }

    private void CloseTimeClockCalendarView(object parameter) => ClosePopupView("HWQSCalendarViewKey");

    private void SetCurrentTimeClock(UIEventArgs args) { if (args.Data is TimeClockModelView) TimeClock = (TimeClockModelView)args.Data; }
}

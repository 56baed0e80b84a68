/*
 * Routed event data for UserSelectedMonthChanged, carrying the previously chosen date as OldMonth
 * and the newly chosen one as NewMonth; both are full dates, not first-of-month values.
 */
using System;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class UserSelectedMonthChangedEventArgs : RoutedEventArgs
    {
        public DateTime OldMonth { get; private set; }
        public DateTime NewMonth { get; private set; }

        public UserSelectedMonthChangedEventArgs(DateTime oldMonth, DateTime newMonth, RoutedEvent routedEvent):
            base(routedEvent)
        {
            OldMonth = oldMonth;
            NewMonth = newMonth;
        }
    }
}

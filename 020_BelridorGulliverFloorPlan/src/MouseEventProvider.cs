/*
 * Turns a WPF element's mouse presses into Reactive Extensions streams that report double clicks,
 * every left press at once, or left presses held back past the double-click window so that pairs
 * forming a double click are dropped. On the delayed path, a shared list stores each press
 * position, loses a pair on each double click, and is read from the front when a single click is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan
{
    public class MouseEventProvider : Singleton<MouseEventProvider>
    {
        /// <summary>
        /// A press within this many milliseconds of the previous one completes a double click.
        /// </summary>
        private const int MouseDoubleClickInterval = 250;

        private MouseEventProvider()
        {

        }

        public IDisposable SubscribeForMouseDoubleClick(UIElement element, Action<object, MouseButtonEventArgs> action)
        {
            // Skip(1) drops the first press, because its interval is measured from subscription;
            // Take(1) plus Repeat restarts after each double click, so a triple click reports only
            // once.
            return Observable.Repeat(Observable.Take(Observable.Where(Observable.Skip(Observable.TimeInterval(
                                        Observable.FromEventPattern<MouseButtonEventArgs>(element, "MouseDown")), 1),
                (interval) =>
                {
                    return interval.Interval <= TimeSpan.FromMilliseconds(MouseDoubleClickInterval);
                }), 1)).Subscribe((x) =>
                {
                    action.Invoke(x.Value.Sender, x.Value.EventArgs);
                });
        }

        public IDisposable SubscribeForMouseSoftSingleClick(UIElement element, Action<object, MouseButtonEventArgs> action)
        {
            return Observable.FromEventPattern<MouseButtonEventArgs>(element, "MouseLeftButtonDown")
                .Subscribe((x) =>
                {
                    action.Invoke(x.Sender, x.EventArgs);
                });
        }

        public IDisposable SubscribeForMouseSingleClick(UIElement element, Action<object, MouseButtonEventArgs> action, System.Windows.Threading.Dispatcher dispatcher)
        {
            // Positions in press order, shared by the subscriptions below.
            List<Point> locationList = new List<Point>();

            var singleClick = Observable.FromEventPattern<MouseButtonEventArgs>(element, "MouseLeftButtonDown");

            IDisposable positionSubscription = singleClick.Subscribe((x) =>
            {
                locationList.Add(x.EventArgs.GetPosition(element));
            });

            IObservable<System.Reactive.TimeInterval<System.Reactive.EventPattern<MouseButtonEventArgs>>> doubleClick =
                Observable.Repeat(Observable.Take(Observable.Where(Observable.Skip(Observable.TimeInterval(singleClick), 1),
                    (interval) =>
                        {
                            return interval.Interval <= TimeSpan.FromMilliseconds(MouseDoubleClickInterval);
                        }), 1));

            IDisposable doubleClickSubscription = doubleClick.Subscribe((x) =>
            {
                if (locationList.Count >= 2)
                {
                    // Removes the double click's two presses so that no later single click uses
                    // them.
                    locationList.RemoveRange(locationList.Count - 2, 2);
                }
                else
                {
                    locationList.Clear();
                }
            });

            // Each press reappears 251 ms later, one past the window, unless a double click ends
            // the inner sequence first and discards it; Repeat then resubscribes. Example: presses
            // at 0 and 180 ms give a double click at 180 and no single click, while a lone press
            // at 0 arrives at 251.
            IDisposable delayedSubscription = Observable.Repeat(Observable.TakeUntil(Observable.Delay(singleClick, TimeSpan.FromMilliseconds(MouseDoubleClickInterval + 1)), doubleClick))
                .Subscribe((x) =>
                {
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        Point position = new Point();
                        if (locationList.Count > 0)
                        {
                            // Takes the oldest recorded press, so the callback sees where the
                            // click landed rather than where the pointer is now.
                            position = locationList.FirstOrDefault();
                            locationList.RemoveAt(0);
                        }
                        else
                        {
                            position = x.EventArgs.GetPosition(element);
                        }

                        action.Invoke(x.Sender, new DerivedMouseButtonEventArgs(x.EventArgs.MouseDevice, x.EventArgs.Timestamp, MouseButton.Left, position));
                    }), System.Windows.Threading.DispatcherPriority.Render);
                });

            return new CompositeDisposable(positionSubscription, doubleClickSubscription, delayedSubscription);
        }
    }

    public class DerivedMouseButtonEventArgs : MouseButtonEventArgs
    {
        public Point InitialPosition { get; private set; }

        public DerivedMouseButtonEventArgs(MouseDevice mouse, int timestamp, MouseButton button, Point initialPosition) : base(mouse, timestamp, button)
        {
            InitialPosition = initialPosition;
        }
    }

    public class DerivedMouseEventArgs : MouseEventArgs
    {
        public Point InitialPosition { get; private set; }

        public DerivedMouseEventArgs(MouseDevice mouse, int timestamp, Point initialPosition) : base(mouse, timestamp)
        {
            InitialPosition = initialPosition;
        }
    }
}

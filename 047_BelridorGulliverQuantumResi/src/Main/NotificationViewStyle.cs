/*
 * Holds the notification modal's width, height and resizable flag in one lazily created shared
 * instance. Change notifications let bindings follow new values. The view model sets Height before
 * each modal is shown, and PopupGridHeight is derived from Height.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Provides control over modal size in the NofificationView
    /// </summary>
    public class NotificationViewStyle : INotificationViewStyle, INotifyPropertyChanged
    {
        private  bool resizeable;


        private static INotificationViewStyle instance;
        private static readonly object syncLock = new object();

        private NotificationViewStyle() { }

        public static INotificationViewStyle Instance
        {
            get
            {
                // Double-checked locking: the lock is taken only while no instance exists, and the
                // second check stops two threads from both creating one.
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null) { instance = new NotificationViewStyle(); }
                    }
                }
                return instance;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Default width in device-independent units. Nothing shown here changes it.
        /// </summary>
        private double width = 600;
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Width"));
                }
            }
        }

        private double height = 250;
        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
                // PopupGridHeight is computed from Height, so it is announced here as well. For
                // example, a height of 500 gives 475.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Height"));
                    PropertyChanged(this, new PropertyChangedEventArgs("PopupGridHeight"));
                }
            }
        }

        public double PopupGridHeight => Height - 25;

        public bool Resizeable
        {
            get
            {
                return resizeable;
            }
            set
            {
                resizeable = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Resizeable"));
                }
            }
        }
    }
}

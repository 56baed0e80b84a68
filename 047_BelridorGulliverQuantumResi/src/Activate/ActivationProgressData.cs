/*
 * Holds the counters of an activation run and raises PropertyChanged so bound progress displays
 * update. TotalNumberOfActivatedDevices has no field; it is computed as passed plus failed, so the
 * passed and failed setters also raise its notification. The setters notify only when the value
 * actually changes. The three-value constructor writes the fields directly and raises nothing.
 * Instances reach listeners inside ActivationProgressEventArgs.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Data used for indicating activation progress.
    /// </summary>
    public class ActivationProgressData : INotifyPropertyChanged
    {
        private int totalNumberOfInactiveDevices;
        private int numberOfPassedDevices;
        private int numberOfFailedDevices;
        private bool isWaitingForResponse;
        public bool IsWaitingForResponse
        {
            get
            {
                return isWaitingForResponse;
            }

            set
            {
                // Setting the same value raises no notification.
                if ( value != isWaitingForResponse )
                {
                    isWaitingForResponse = value;

                    OnPropertyChanged( "IsWaitingForResponse" );
                }
            }
        }
        /// <summary>
        /// Get/Set value of total number of inactive devices
        /// </summary>
        public int TotalNumberOfInactiveDevices
        {
            get
            {
                return totalNumberOfInactiveDevices;
            }

            set
            {
                if ( value != totalNumberOfInactiveDevices )
                {
                    totalNumberOfInactiveDevices = value;

                    OnPropertyChanged( "TotalNumberOfInactiveDevices" );
                }
            }
        }

        /// <summary>
        /// Get/Set value of number of passed devices.
        /// </summary>
        public int NumberOfPassedDevices
        {
            get
            {
                return numberOfPassedDevices;
            }

            set
            {
                if ( value != numberOfPassedDevices )
                {
                    numberOfPassedDevices = value;

                    // Bindings on TotalNumberOfInactiveDevices are told to refresh as well,
                    // although its field is not changed here.
                    OnPropertyChanged( "TotalNumberOfInactiveDevices" );

                    OnPropertyChanged( "NumberOfPassedDevices" );
                    // The derived total depends on the passed count, so it is announced here too.
                    OnPropertyChanged( "TotalNumberOfActivatedDevices" );
                }
            }
        }

        /// <summary>
        /// Get/Set value of number of failed devices.
        /// </summary>
        public int NumberOfFailedDevices
        {
            get
            {
                return numberOfFailedDevices;
            }

            set
            {
                if ( value != numberOfFailedDevices )
                {
                    numberOfFailedDevices = value;

                    OnPropertyChanged( "TotalNumberOfInactiveDevices" );

                    OnPropertyChanged( "NumberOfFailedDevices" );
                    // Same pattern as the passed setter: the derived total changes with the failed
                    // count.
                    OnPropertyChanged( "TotalNumberOfActivatedDevices" );
                }
            }
        }

        /// <summary>
        /// Get value of total number of activated devices.
        /// </summary> 
        public int TotalNumberOfActivatedDevices
        {
            get
            {
                // For example, 7 passed and 2 failed gives 9; nothing here keeps this at or below
                // TotalNumberOfInactiveDevices.
                return NumberOfPassedDevices + NumberOfFailedDevices;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ActivationProgressData() { }

        /// <summary>
        /// Constructor takes all fields.
        /// </summary>
        public ActivationProgressData( int totalNumberOfInactiveDevices, int numberOfPassedDevices, int numberOfFailedDevices ) : this()
        {
            // Fields are assigned directly, so no PropertyChanged is raised; a new instance has no
            // subscribers at that point.
            this.totalNumberOfInactiveDevices = totalNumberOfInactiveDevices;

            this.numberOfFailedDevices = numberOfFailedDevices;
            this.numberOfPassedDevices = numberOfPassedDevices;
        }

        /// <summary>
        /// Implementation of virtual OnPropertyChanged function. Notifies whenever properties are changed like increment in number of activated devices.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        public virtual void OnPropertyChanged( string propertyName )
        {
            // The null check avoids an exception when nothing has subscribed.
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

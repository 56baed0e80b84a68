/*
 * One progress entry for a transfer, made of a time stamp, text, a progress value and a task
 * status. Each property raises PropertyChanged when it changes, so a bound list can refresh in
 * place. The constructors chain from the most specific to the parameterless one, which fills in
 * the defaults first.
 */
using System;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// A progress message during the transfer
    /// </summary>
    public class TransferMessage : System.ComponentModel.INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Events/Methods
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion // INotifyPropertyChanged Events/Methods

        #region Properties
        /// <summary>
        /// When a transfer progress message is generated.
        /// </summary>
        public string TimeStamp
        {
            get { return this.timeStamp;}
            set
            {
                // The event fires only on a real change, so assigning the same value again is
                // silent.
                if (this.timeStamp != value)
                {
                    this.timeStamp = value;
                    this.OnPropertyChanged("TimeStamp");
                }
            }
        }

        /// <summary>
        /// The transfer progress message.
        /// </summary>
        public string Message
        {
            get {return this.message;}
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    this.OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// The transfer progress indicator.
        /// </summary>
        public double ProgressBarValue
        {
            get { return this.progressBarValue; }
            set
            {
                // Uses exact double comparison, so any difference, however small, raises the
                // event.
                if (this.progressBarValue != value)
                {
                    this.progressBarValue = value;
                    this.OnPropertyChanged("ProgressBarValue");
                }
            }
        }

        /// <summary>
        /// The progress bar's status when the message is shown
        /// </summary>
        public TransferTaskStatus TaskStatus
        {
            get { return this.taskStatus; }
            set
            {
                if (this.taskStatus != value)
                {
                    this.taskStatus = value;
                    this.OnPropertyChanged("TaskStatus");
                }
            }
        }

        #endregion // Properties

        #region Fields

        /// <summary>
        /// These start as empty strings rather than null, so the default constructor leaves Message
        /// empty.
        /// </summary>
        private string timeStamp = string.Empty;
        private string message = string.Empty;
        private double progressBarValue;
        private TransferTaskStatus taskStatus;

        #endregion // Fields
        #region Constructor
        public TransferMessage()
        {
            // Local time of construction, formatted as a long time string; the three-argument
            // constructor overwrites it.
            this.timeStamp = DateTime.Now.ToLongTimeString();
            this.taskStatus = TransferTaskStatus.Unknown;
        }

        /// <summary>
        /// The fields are set directly, so construction raises no PropertyChanged events.
        /// </summary>
        public TransferMessage(string message, double progressBarValue): this()
        {
            this.message = message;
            this.progressBarValue = progressBarValue;
        }

        /// <summary>
        /// Runs this(message, progressBarValue), and through it the parameterless constructor,
        /// first; it then replaces the generated time stamp with the given one.
        /// </summary>
        public TransferMessage(string timeStamp, string message, double progressBarValue) : this(message, progressBarValue)
        {
            this.timeStamp = timeStamp;
        }

        #endregion
    }
}

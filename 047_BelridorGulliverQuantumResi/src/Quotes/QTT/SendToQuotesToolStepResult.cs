/*
 * Holds the observable outcome of one send-to-quotes step: a fixed SendToQuotesToolStep plus a
 * TaskStatus and a Message. Each of these raises PropertyChanged with its own property name only
 * when the new value differs from the stored one, so bindings refresh only on real changes.
 * ResetTaskStatus returns both to Unknown and an empty string through the setters, so it notifies
 * only for the values that actually change.
 */
namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    using System.ComponentModel;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.QuantumResi.Common;

    /// <summary>
    /// SendToQuotesToolSTepResult class
    /// </summary>
    public class SendToQuotesToolStepResult : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendToQuotesToolStepResult" /> class.
        /// </summary>
        /// <param name="sendToQuotesToolStep">SendToQuotesToolStep</param>
        public SendToQuotesToolStepResult(SendToQuotesToolStep sendToQuotesToolStep)
        {
            // The step is fixed at construction; its private setter is not used again in this
            // class, and setting it raises no change notification.
            this.SendToQuotesToolStep = sendToQuotesToolStep;
        }

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the SendToQuotesToolStep.
        /// </summary>
        public SendToQuotesToolStep SendToQuotesToolStep { get; private set; }

        /// <summary>
        /// Gets or sets the task status
        /// </summary>
        public ActivityTaskStatus TaskStatus
        {
            get
            {
                return this.taskStatus;
            }

            set
            {
                // Assigning the current status again leaves the field unchanged and raises
                // nothing.
                if (this.taskStatus != value)
                {
                    this.taskStatus = value;
                    this.OnPropertyChanged("TaskStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets the task message
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                // String comparison is by value, so setting the same text raises nothing, while
                // null and an empty string count as different.
                if (this.message != value)
                {
                    this.message = value;
                    this.OnPropertyChanged("Message");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reset the task status
        /// </summary>
        public void ResetTaskStatus()
        {
            this.TaskStatus = ActivityTaskStatus.Unknown;
            this.Message = string.Empty;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call does nothing when no handler is attached.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Private storage for TaskStatus
        /// </summary>
        private ActivityTaskStatus taskStatus = default;

        /// <summary>
        /// Private storage for message
        /// </summary>
        private string message = string.Empty;
        #endregion
    }
}

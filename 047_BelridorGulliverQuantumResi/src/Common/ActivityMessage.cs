/*
 * One line of an activity log (transfer, firmware upgrade, addressing, database merge): its text, the time it was
 * logged as shown, the progress reached and the task's status. The log views bind to it, so a change is notified.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ActivityMessage : INotifyPropertyChanged
    {
        private string message;
        private string timeStamp;
        private double progressBarValue;
        private ActivityTaskStatus taskStatus;

        public ActivityMessage(string message)
        {
            this.message = message;
        }

        public ActivityMessage(string message, double progressBarValue) : this(message)
        {
            this.progressBarValue = progressBarValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Message { get => message; set => Set(ref message, value); }

        public string TimeStamp { get => timeStamp; set => Set(ref timeStamp, value); }

        public double ProgressBarValue { get => progressBarValue; set => Set(ref progressBarValue, value); }

        public ActivityTaskStatus TaskStatus { get => taskStatus; set => Set(ref taskStatus, value); }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

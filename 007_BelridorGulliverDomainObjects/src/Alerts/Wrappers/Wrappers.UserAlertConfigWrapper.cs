/*
 * Holds one user's enable state and notification frequency for one alert type inside an area's
 * config wrapper, plus whether the user may access that area. The public setters push a change
 * into the stored configuration through the container's AddUser or RemoveUser. The internal Set
 * methods with shouldUpdateDOs false change only the in-memory value, which the container wrappers
 * use while propagating so they don't re-enter themselves. Every real change raises
 * PropertyChanged.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.Alerts.Wrappers
{
    public class UserFrequencyWrapper : INotifyPropertyChanged
    {
        internal const UserNotificationFrequency DefaultFrequency = UserNotificationFrequency.Normal;
        /// <summary>
        /// true is checked, false unchecked, and null mixed across child areas.
        /// </summary>
        private bool? state;
        private User user;
        private UserNotificationFrequency frequency = UserNotificationFrequency.Normal;
        private AreaAlertConfigWrapper containerAreaAlertConfigWrapper;
        private AlertTypes alertType;
        private UserAccessStatus status;

        /// <summary>
        /// Access is decided once, here, from whether the user can access the container's area;
        /// later changes go through UserAccess.
        /// </summary>
        public UserFrequencyWrapper(User user, AreaAlertConfigWrapper containerWrapper, AlertTypes alert, UserNotificationFrequency freq, bool? state)
        {
            this.user = user;
            this.containerAreaAlertConfigWrapper = containerWrapper;
            this.state = state;
            this.frequency = freq;
            this.alertType = alert;

            if (!user.CanAccessArea(containerWrapper.AssociatedArea))
            {
                this.status = UserAccessStatus.Invalid;
            }
            else
            {
                this.status = UserAccessStatus.Valid;
            }
        }

        /// <summary>
        /// New entries start unchecked with the default frequency.
        /// </summary>
        public UserFrequencyWrapper(User user, AreaAlertConfigWrapper containerWrapper, AlertTypes alertType) : this(user, containerWrapper, alertType, DefaultFrequency, false)
        {
        }

        public bool? CheckboxState
        {
            get
            {
                return this.state;
            }
            set
            {
                SetCheckboxState(value, true);
            }
        }

        /// <summary>
        /// Does nothing when the value is unchanged. With shouldUpdateDOs, true calls AddUser with
        /// no frequency and false calls RemoveUser, both as primary calls and before the local
        /// value changes; null makes no container call. Turning the state off also resets the
        /// frequency to the default without updating stored data.
        /// </summary>
        internal void SetCheckboxState(bool? value, bool shouldUpdateDOs)
        {
            if (this.CheckboxState != value)
            {
                if (shouldUpdateDOs)
                {
                    if (value == true)
                    {
                        ContainerAreaAlertConfigWrapper.AddUser(alertType, user, null, true);
                    }
                    else if (value == false)
                    {
                        ContainerAreaAlertConfigWrapper.RemoveUser(alertType, user, true);
                    }
                }

                this.state = value;

                if (value == false)
                {
                    SetFrequency(DefaultFrequency, false);
                }

                OnPropertyChanged("CheckboxState");
            }
        }

        public UserNotificationFrequency NotificationFrequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                SetFrequency(value, true);
            }
        }

        /// <summary>
        /// Unchecked entries return null, so aggregation ignores the frequencies of disabled areas;
        /// mixed and checked entries report their frequency.
        /// </summary>
        internal UserNotificationFrequency? NotificationFrequencyNullable
        {
            get
            {
                if (this.CheckboxState == null || this.CheckboxState == true)
                {
                    return this.NotificationFrequency;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// With shouldUpdateDOs, the new frequency goes through the container's AddUser, the same
        /// route as enabling the user.
        /// </summary>
        internal void SetFrequency(UserNotificationFrequency newFrequency, bool shouldUpdateDOs)
        {
            if (this.NotificationFrequency != newFrequency)
            {
                if (shouldUpdateDOs)
                {
                    ContainerAreaAlertConfigWrapper.AddUser(alertType, user, newFrequency, true);
                }
                this.frequency = newFrequency;
                OnPropertyChanged("NotificationFrequency");
            }
        }

        public User User
        {
            get
            {
                return this.user;
            }
        }

        internal AreaAlertConfigWrapper ContainerAreaAlertConfigWrapper
        {
            get
            {
                return containerAreaAlertConfigWrapper;
            }
        }

        public AlertTypes AlertType
        {
            get
            {
                return alertType;
            }
        }

        /// <summary>
        /// The container is notified only when the status actually changes.
        /// </summary>
        public UserAccessStatus UserAccess
        {
            get
            {
                return this.status;
            }
            set
            {
                if (!this.status.Equals(value))
                {
                    this.status = value;
                    containerAreaAlertConfigWrapper.OnUserConfigWrapperUpdated();
                }
            }
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            var stateOnToXMLString = "Mixed"; //When State of a UserFrequencyWrapper is Null(ie. means child has a Mixed enable state).
            if (this.CheckboxState != null)
            {
                stateOnToXMLString = this.CheckboxState.Value.ToString();
            }

            stringBuilder.Append("[" + this.User.Name + ", Freq = " + this.NotificationFrequency + ", Enabled = " + stateOnToXMLString + " , " + this.ContainerAreaAlertConfigWrapper.ToString() + "]");

            return stringBuilder.ToString();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public enum UserAccessStatus
        {
            Valid = 0,
            Invalid = 1
        }
    }
}

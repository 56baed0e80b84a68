/*
 * Holds a report parameter entry that pairs a numeric owner ID with a name and a tri-state enabled
 * flag. It tells listeners through PropertyChanged when that flag changes, so bound views can
 * refresh.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class NameParameterItemForReport: INotifyPropertyChanged
    {
        public NameParameterItemForReport(uint ownerID, string name)
        {
            OwnerID = ownerID;
            Name = name;
        }

        public uint OwnerID { get; set; }

        private bool? isEnabled;
        public bool? IsEnabled
        {
            get => isEnabled;

            set
            {
                // The event is raised only on a real change, so assigning the current value,
                // including null over null, stays silent; OwnerID and Name never notify.
                if (isEnabled != value)
                {
                    isEnabled = value;

                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// 实现属性值变化的事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}

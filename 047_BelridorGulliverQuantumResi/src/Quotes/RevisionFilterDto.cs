/*
 * Wraps one quote revision for a filter list. It copies the revision's identifiers, status, type
 * and name from OqtQuoteRevisionData and adds an IsIncluded flag.
 */
using Belridor.Gulliver.TelsaTra;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    public class RevisionFilterDto : INotifyPropertyChanged
    {
        private bool isIncluded;

        /// <summary>
        /// Only IsIncluded raises PropertyChanged, and it does so on every set, even when the value
        /// has not changed. The other properties are plain values copied once.
        /// </summary>
        public bool IsIncluded
        {
            get { return isIncluded; }
            set
            {
                isIncluded = value;
                OnPropertyChanged(nameof(IsIncluded));
            }
        }

        public string RevisionId { get; set; }
        public int RevisionRID { get; set; }

        public OrderStatus Status { get; set; }

        public RevisionType RevisionType { get; set; }

        public string RevisionName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public RevisionFilterDto(OqtQuoteRevisionData revisionData)
        {
            // Every revision starts excluded. This set runs before anyone can subscribe, so its
            // change event reaches no listener.
            IsIncluded = false;
            RevisionId = revisionData.RevisionId;
            RevisionRID = revisionData.RevisionRID;
            Status = revisionData.Status;
            RevisionType = revisionData.RevisionType;
            RevisionName = revisionData.RevisionName;
        }
    }
}

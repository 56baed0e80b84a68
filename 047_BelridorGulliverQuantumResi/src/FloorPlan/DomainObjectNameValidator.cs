/*
 * Written here (not in the first commit): the name of a new floor as the floor-plan left view edits
 * it, written from FloorPlanLeftViewModel. A name is checked with 007's NameValidationHelper when
 * set; a refused name throws its PreValidationException (the binding shows it) and the last name
 * that passed stays in LastValidFloorName, which the floor is created with.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class DomainObjectNameValidator : INotifyPropertyChanged
    {
        private string floorName;

        public DomainObjectNameValidator(string floorName)
        {
            this.floorName = floorName;
            LastValidFloorName = floorName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string FloorName
        {
            get { return floorName; }
            set
            {
                floorName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FloorName)));
                NameValidationHelper.ValidateName(value ?? string.Empty);
                LastValidFloorName = value;
            }
        }

        public string LastValidFloorName { get; private set; }
    }
}

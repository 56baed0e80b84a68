/*
 * Holds the zoning selection state shared through a single instance: the floor plan's zones, the
 * selected zonables, the selected control type, the chosen zone, the canvas in use, and flags for
 * user input and success. Zones and SelectedZonables raise PropertyChanged on every assignment.
 * SelectedZoneControlType raises it only when the value changes, and the remaining properties
 * raise nothing. CleanUp resets the selection state between zoning actions. Listeners can ask for
 * the zone selection popup to be closed through CloseZoneSelectionPopup.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// This is a singleton class which  maintains the  user's zone preferences
    /// Stores the data required for zone selection
    /// </summary>
    public class ZoningPreferences : Singleton<ZoningPreferences>, INotifyPropertyChanged
    {
        #region Member variables

        /// <summary>
        /// A variable that holds all the zones that are available in the current floor plan
        /// </summary>
        private IEnumerable<Zone> zones;

        /// <summary>
        /// A variable that holds all the zonables that are part of the Zoning 
        /// </summary>
        private IEnumerable<IZonable> selectedZonables;

        /// <summary>
        /// A variable that holds the base shape type selected in the current floor plan
        /// </summary>
        private ControlType selectedZoneControlType;

        #endregion

        #region Constructor

        /// <summary>
        /// The singleton constructor
        /// </summary>
        private ZoningPreferences()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raises a notification on every set, even when the same collection is assigned again.
        /// CleanUp does not reset it.
        /// </summary>
        public IEnumerable<Zone> Zones
        {
            get
            {
                return zones;
            }
            set
            {
                zones = value;
                OnPropertyChanged("Zones");
            }
        }

        /// <summary>
        /// Raises a notification on every set. CleanUp sets it to an empty list rather than null.
        /// </summary>
        public IEnumerable<IZonable> SelectedZonables
        {
            get { return selectedZonables; }
            set
            {
                selectedZonables = value;
                OnPropertyChanged("SelectedZonables");
            }
        }

        /// <summary>
        /// The equality check means that assigning the current value raises no notification.
        /// </summary>
        public ControlType SelectedZoneControlType
        {
            get
            {
                return selectedZoneControlType;
            }
            set
            {
                if (selectedZoneControlType != value)
                {
                    this.selectedZoneControlType = value;
                    OnPropertyChanged("SelectedZoneControlType");
                }
            }
        }

        /// <summary>
        /// A plain auto-property: changes to it raise no PropertyChanged.
        /// </summary>
        public Zone SelectedZone { get; set; }

        /// <summary>
        /// Indicates if the zone is created by actual user input or by system
        /// </summary>
        public bool IsInUserInputMode { get; set; }

        /// <summary>
        /// The drawing canvas that gets used for the zoning
        /// </summary>
        public DrawingCanvas Canvas { get; set; }

        /// <summary>
        /// Raises no notification; it is reset to false by CleanUp.
        /// </summary>
        public bool IsActionSucessful { get; set; }

        #endregion

        #region Events
        public event System.Action CloseZoneSelectionPopup;
        /// <summary>
        /// Invokes the event only when there are subscribers, so raising it with none attached does
        /// nothing.
        /// </summary>
        public void RaiseCloseZoneSelectionPopupEvent()
        {
            if (this.CloseZoneSelectionPopup != null)
            {
                this.CloseZoneSelectionPopup();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to reset the Zoning Preferences info
        /// </summary>
        public void CleanUp()
        {
            // The reset goes through the property setters, so SelectedZonables always notifies,
            // while SelectedZoneControlType notifies only if it was not already NONE. Zones is
            // left unchanged.
            SelectedZonables = new List<IZonable>();
            SelectedZoneControlType = ControlType.None;
            SelectedZone = null;
            IsInUserInputMode = false;
            Canvas = null;
            IsActionSucessful = false;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A method to raise the property notification changed event
        /// </summary>
        /// <param name="propertyName">Indicates the actual changed property</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Notifies only when there are subscribers; with none, a property change has no
            // further effect.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

/*
 * Drives the zone selection popup through the shared ZoningPreferences singleton. The selected
 * zone, the control type and the devices being zoned all live there, and this class only reads and
 * writes them. The XAML shows SelectedZoneTypes as clickable tiles, and their command raises the
 * singleton's close request. The constructor subscribes to the singleton's PropertyChanged and
 * OnDispose unsubscribes, so the view model must be disposed to stop handling its changes.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ZoneSelectionPopupViewModel : ViewModelBase
    {
        public ZoneSelectionPopupViewModel()
        {
            Singleton<ZoningPreferences>.Instance.PropertyChanged += ZoningPreferences_PropertyChanged;
        }

        public IEnumerable<Zone> Zones
        {
            get
            {
                // The list is re-sorted with AlphaNumericStringComparer on every read, so each
                // rebind gets a fresh ordered sequence.
                return Singleton<ZoningPreferences>.Instance.Zones.OrderBy((Zone zone) => { return zone.Name; }, new AlphaNumericStringComparer());
            }

        }

        public bool IsMultiZoneControlTypeSelected
        {
            get
            {
                // Counts the distinct control types among the selected devices' zones. For
                // example, devices in zones of two different types give a count of 2 and return
                // true.
                if (SelectedZoneTypes.Count() > 1)
                {
                    return true;
                }

                return false;
            }
        }


        public Zone SelectedZone
        {
            get { return Singleton<ZoningPreferences>.Instance.SelectedZone; }
            set { Singleton<ZoningPreferences>.Instance.SelectedZone = value; }
        }

        public ControlType SelectedZoneControlType
        {
            get { return Singleton<ZoningPreferences>.Instance.SelectedZoneControlType; }
            set
            {
                Singleton<ZoningPreferences>.Instance.SelectedZoneControlType = value;
                // Zones is notified so the bound list re-reads the singleton after the control
                // type changes.
                OnPropertyChanged(nameof(Zones));
            }
        }

        /// <summary>
        /// Sorted list of zone control types for devices selected
        /// </summary>
        public IEnumerable<ControlType> SelectedZoneTypes
        {
            get
            {
                // Devices without an associated zone are skipped. The remaining zones' control
                // types are deduplicated and then ordered by ControlTypeSortOrder, highest first.
                return Singleton<ZoningPreferences>.Instance.SelectedZonables
                                                           .Where((IZonable swl) => (swl.AssociatedZone != null))
                                                           .Select((IZonable swl) => (swl.AssociatedZone.ControlType))
                                                           .Distinct()
                                                           .OrderByDescending((ControlType controlType) => controlType.ControlTypeSortOrder());
            }
        }

        public ICommand OnZoneSelection
        {
            get;
            private set;
        }

        public ICommand NewZoneSelectionCommand
        {
            get;
            private set;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.OnZoneSelection = new DelegateCommand<object>(this.OnZoneSelectionChange);
            NewZoneSelectionCommand = new DelegateCommand<object>(OnNewZoneSelection);
        }

        protected override void OnDispose()
        {
            Singleton<ZoningPreferences>.Instance.PropertyChanged -= ZoningPreferences_PropertyChanged;
            base.OnDispose();
        }

        private void OnZoneSelectionChange(object parameter)
        {
            // The clicked control type passed as the parameter is not read; the popup closes
            // through the singleton's event.
            Singleton<ZoningPreferences>.Instance.RaiseCloseZoneSelectionPopupEvent();
        }

        private void ZoningPreferences_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Zones")
            {
                this.OnPropertyChanged("Zones");
                // This writes null into the shared preferences, so the cleared selection is seen
                // beyond this view model.
                this.SelectedZone = null;
                this.OnPropertyChanged(nameof(SelectedZone));

            }
        }
        private void OnNewZoneSelection(object obj)
        {
            // Clears the shared selected zone, then closes the popup the same way as picking a
            // control type.
            SelectedZone = null;
            OnZoneSelectionChange(obj);
        }
    }
}

/*
 * Tracks which device the notes panel shows and whether notes apply to it, driven by
 * ObjectSelectedEvent. An enclosure selected in the equipment location properties context maps to
 * its first device. Other accepted selections become SelectedDevice directly. Setting
 * SelectedDevice recomputes NotesSupported, and both properties raise change notifications only
 * when their value actually changes.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ControlStationNotesViewModel : ViewModelBase
    {
        private DomainObjectModelViewBase selectedDevice;
        private bool notesSupported;

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Once subscribed, every ObjectSelectedEvent reaches OnObjectSelected, which ignores
            // selections it does not recognise and leaves SelectedDevice unchanged.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            if (args.UIContext == QuantumResiUIContext.EquipmentLocationProperties && args.Data is EnclosureModelView)
            {
                OnEquipmentSelected(args.Data as EnclosureModelView);
            }
            else if (args.UIContext == QuantumResiUIContext.DeviceLocationProperties && args.Data is ControlStationDeviceModelView || args.Data is SensorModelView || args.Data is SensorGroupModelView)
            {
                // Because && binds tighter than ||, sensors and sensor groups are accepted from
                // any UI context, while control station devices need the device location
                // properties context.
                OnDeviceSelected(args);
            }

        }

        private void OnDeviceSelected(UIEventArgs args)
        {
            SelectedDevice = args.Data as DomainObjectModelViewBase;

        }

        private void OnEquipmentSelected(EnclosureModelView enclosure)
        {
                // The enclosure itself is never stored; its first device, if any, becomes the selection.
                SelectedDevice = enclosure.DeviceModelViewCollection.Count > 0 ? enclosure.DeviceModelViewCollection[0] : null;
        }

        public DomainObjectModelViewBase SelectedDevice
        {
            get { return selectedDevice; }
            set
            {
                if (selectedDevice != value)
                {
                    selectedDevice = value;
                    // A null selection gives false. A SensorGroupModelView can be selected but is
                    // not listed here, so it gives false too.
                    NotesSupported = selectedDevice is ControlStationDeviceModelView || selectedDevice is Belridor.Gulliver.ModelViews.EnclosureDeviceModelView
                                     || selectedDevice is SensorModelView;
                    RaisePropertyChangedEvent("SelectedDevice");
                }
            }
        }

        public bool NotesSupported
        {
            get { return notesSupported; }
            private set
            {
                if (notesSupported != value)
                {
                    notesSupported = value;
                    RaisePropertyChangedEvent("NotesSupported");
                }
            }
        }
    }
}

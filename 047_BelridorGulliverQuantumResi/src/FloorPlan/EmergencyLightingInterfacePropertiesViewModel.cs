/*
 * Supplies the emergency lighting interface popup. It waits for an OpenCanvasShapePopup event that
 * names this view and carries a GraphicalEnclosure, then takes that shape's Enclosure as
 * SelectedDevice. The name edits the Enclosure directly, while the fire-alarm flag lives on the
 * sensor of the enclosure's first device.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Input;


namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class EmergencyLightingInterfacePropertiesViewModel : ViewModelBase
    {
        public ICommand DoneCommand { get; private set; }
        private Enclosure selectedDevice;
        public string DeviceName
        {
            get
            {
                if(SelectedDevice!=null)
                    return SelectedDevice.Name;
                return string.Empty;
            }
            set
            {
                SelectedDevice.Name = value;
                OnPropertyChanged("DeviceName");
            }
        }
        public Enclosure SelectedDevice
        {
            get { return selectedDevice; }
            set
            {
                selectedDevice = value;
                // An empty property name tells WPF that every property changed, so name and
                // fire-alarm bindings all refresh for the new device.
                OnPropertyChanged("");
            }
        }
        public bool IsFireAlarmInterface
        {
            // Reads only the first enclosure device's sensor, and reports false while no device is
            // selected.
            get { return selectedDevice != null && selectedDevice.GetEnclosureDevices()[0].Sensor.IsSensorFireAlarmInterface(); }

            set
            {
                selectedDevice.GetEnclosureDevices()[0].Sensor.IsFireAlarmInterface = value;
                // After an explicit edit, the project-level preference is cleared to null.
                Project.Fetch().IsFireAlarmInterfacePreferenceValue = null;
                OnPropertyChanged("IsFireAlarmInterface");
            }
        }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DoneCommand = new DelegateCommand<object>(OnDone);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEditEmergencyLightingInterface, QuantumResiUICommunicationType.OpenCanvasShapePopup, args => ShouldSubscribeOpenCanvasShapePopup(args), false);

        }
        private bool ShouldSubscribeOpenCanvasShapePopup(UICommunicationEventArgs args)
        {
            // Members are resolved at runtime, so a payload without ViewName or Data makes the
            // runtime binder throw.
            dynamic data = args.Data;
            if (data != null && data.ViewName == "EmergencyLightingInterfacePropertiesView" && data.Data is GraphicalEnclosure)
                return true;
            else return false;
        }
        private void OnEditEmergencyLightingInterface(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            GraphicalEnclosure selectedShapeDomainObject = data.Data as GraphicalEnclosure;
            if (selectedShapeDomainObject != null)
            {
                SelectedDevice = selectedShapeDomainObject.AssociatedDomainObject;
            }
        }
        private void OnDone(object parameter)
        {
            // The view name matches the string used by the subscription filter.
            ClosePopupView("EmergencyLightingInterfacePropertiesView");
        }

    }
}

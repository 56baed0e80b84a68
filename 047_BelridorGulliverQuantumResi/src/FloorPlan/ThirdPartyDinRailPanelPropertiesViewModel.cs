/*
 * Backs a popup that edits a third-party DIN-rail enclosure's name, model number and description.
 * It listens for the open-canvas-shape-popup UI event, and a filter lets through only requests
 * that name this view and carry a GraphicalEnclosure. The handler takes the enclosure's domain
 * object and assigns it to SelectedDevice, which raises change notifications for all three edited
 * properties. Model number and description are read from the enclosure's associated template,
 * while the setters write named properties on the enclosure itself. Done makes that template the
 * shared floor-plan selection before it closes the popup.
 */
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ThirdPartyDinRailPanelPropertiesViewModel : ViewModelBase
    {
        private Enclosure selectedDevice;
        public ICommand DoneCommand { get; private set; }

        public string ModelNumber
        {
            // The value is read through the associated template, while the setter writes a named
            // property on the enclosure itself.
            get { return selectedDevice.AssociatedTemplate.GetProperty<string>(Parameter.ModelNumber); }
            set
            {
                if (selectedDevice != null)
                {
                    selectedDevice.SetProperty("ThirdPartyPanelModelNumber", value);
                    OnPropertyChanged(nameof(ModelNumber));
                    // Description is also notified, so bound views re-read it after the model
                    // number changes.
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        public string Description
        {
            get { return selectedDevice.AssociatedTemplate.GetProperty<string>(Parameter.Description); }
            set
            {
                selectedDevice.SetProperty("ThirdPartyPanelDescription", value);
                OnPropertyChanged(nameof(Description));
            }
        }

        public string DeviceName
        {
            get { return selectedDevice.Name; }
            set
            {
                selectedDevice.Name = value;
                OnPropertyChanged(nameof(DeviceName));
            }
        }

        public Enclosure SelectedDevice
        {
            get { return selectedDevice; }
            set
            {
                // Each of the three edited properties is notified, so an open popup refreshes to
                // show the newly assigned enclosure.
                selectedDevice = value;
                OnPropertyChanged(nameof(DeviceName));
                OnPropertyChanged(nameof(ModelNumber));
                OnPropertyChanged(nameof(Description));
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
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnThirdPartyDinRailPanelShapeAdded,
                (UICommunicationType)QuantumResiUICommunicationType.OpenCanvasShapePopup,
                args => ShouldSubscribeOpenCanvasShapePopup(args), false);
        }

        private bool ShouldSubscribeOpenCanvasShapePopup(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            // The payload is read dynamically and must expose ViewName and Data members. This
            // check is the only thing that keeps other popups' open requests away from the
            // handler.
            if ((data != null) && (data.ViewName == "ThirdPartyDinRailPanelPropertiesView") && (data.Data is GraphicalEnclosure))
            {
                    return true;
            }
            return false;
        }

        private void OnThirdPartyDinRailPanelShapeAdded(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            GraphicalEnclosure graphicalEnclosure = data.Data as GraphicalEnclosure;
            if (graphicalEnclosure != null)
            {
                SelectedDevice = graphicalEnclosure.AssociatedDomainObject;
            }
        }

        private void OnDone(object parameter)
        {
            if (SelectedDevice != null)
            {
                // The shared selection is assigned only when it differs, so no change is raised
                // for the template it already holds.
                if (FloorPlanViewCommonData.GetInstance().SelectedTemplate != SelectedDevice.AssociatedTemplate)
                {
                    FloorPlanViewCommonData.GetInstance().SelectedTemplate = SelectedDevice.AssociatedTemplate;
                }
            }
            // The popup closes whether or not a device was ever assigned.
            ClosePopupView(nameof(ThirdPartyDinRailPanelPropertiesView));
        }
    }
}

/*
 * Device picker for the Applied view that lists all device models and toggles whether a selected
 * model is in the toolbox. Adding a model creates its template and marks the device as just added.
 * A second toggle deletes the template only while that mark holds, so devices already in the
 * toolbox before the picker opened are never removed here. Opening the picker from the canvas
 * resets the selection and the mark, and a finished view transition reapplies the search filter.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class CombinedDevicePickerViewModel : DevicePickerViewModel
    {
        protected override ModelInfoListType SelectedToolBoxType => ModelInfoListType.ControlStationDevices | ModelInfoListType.Sensors | ModelInfoListType.Equipment | ModelInfoListType.PlugInPowerSupply | ModelInfoListType.PowerSupplyPanel;
        protected override PreferenceEnumerations.ApplicationView SupportedView => PreferenceEnumerations.ApplicationView.Applied;

        protected override void AddRemoveDevice(IDeviceModel familyCategoryInfoModelView)
        {
            if (familyCategoryInfoModelView != null)
            {
                if (!DeviceTemplateFactory.Instance.DoesTemplateExists(familyCategoryInfoModelView.ModelInfo))
                {
                    DeviceTemplateFactory.Instance.GetTemplate(familyCategoryInfoModelView.ModelInfo, true);
                    // The flag is set before the notifications below so bound properties read the
                    // updated state.
                    isDeviceSelectedIsJustAddedInToolbox = true;
                    RaisePropertyChangeEventsForToolbox();
                }
                else
                {
                    // When the template exists but the device was not just added, nothing changes.
                    if (IsDeviceJustAdded)
                    {
                        DeviceTemplateFactory.Instance.GetTemplate(familyCategoryInfoModelView.ModelInfo, false).Delete();
                        RaisePropertyChangeEventsForToolbox();
                    }
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCanvasEditToolBoxStart, QuantumResiUICommunicationType.OpenDevicePickerForCanvasView);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewTransitionComplete, QuantumResiUICommunicationType.ViewTransitionComplete);
        }

        private void OnViewTransitionComplete(UICommunicationEventArgs eventArgs)
        {
            // The filter is reapplied only in the Applied view and only after the picker has been
            // initialized.
            if (ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.Applied && isDevicePickerInitialized)
            {
                UpdateFilterSelectedValue(SearchQuery);
            }
        }

        private void OnCanvasEditToolBoxStart(UICommunicationEventArgs eventArgs)
        {
            // The selection is cleared and the picker initialized first; only then is the
            // just-added flag reset and the bound properties refreshed.
            SelectDeviceBucket(null);
            InitializeDevicePicker();
            isDeviceSelectedIsJustAddedInToolbox = false;
            RaisePropertyChangeEventsForToolbox();
        }

        private void RaisePropertyChangeEventsForToolbox()
        {
            // These names must match bound properties whose values depend on what the toolbox
            // holds.
            RaisePropertyChangedEvent("IsDeviceJustAdded");
            RaisePropertyChangedEvent("IsObsoleteTextVisible");
            RaisePropertyChangedEvent("IsDeviceAlreadyAddedInToolbox");
            RaisePropertyChangedEvent("IsDeviceAddedInSelectedBucket");
        }
    }
}

/*
 * Lets the user edit a custom control device placed on a floor plan. The popup opens on an
 * OpenCanvasShapePopup UI communication event whose payload names this view and carries a
 * GraphicalControlStation. The handler then takes the station's domain ControlStation and the
 * template of its first device, and raises change notifications for every bound property. Name,
 * model number and description are written through SetProperty on the station or its first device,
 * while colour and image type are set directly on the template. Save makes that template the floor
 * plan's selected template and closes the popup.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Parameter = Belridor.Gulliver.DomainObjects.Parameter;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditCustomDevicePropertiesViewModel : UIFramework.WpfCore.ViewModelBase
    {
        private ControlStation selectedCustomDevice;
        /// <summary>
        /// Template of the station's first device, which every getter except DeviceName reads, so
        /// the open handler must set it before bindings read those properties.
        /// </summary>
        private CustomControlDeviceTemplate customControlDeviceTemplate;
        private string selectedColorOption = string.Empty;

        public ICommand SaveCommand { get; private set; }

        public string ModelNumber
        {
            get
            {
                return customControlDeviceTemplate.GetProperty<string>(Parameter.ModelNumber);
            }
            set
            {
                // Until a station is chosen, the written value is dropped without effect.
                if (SelectedCustomDevice != null)
                {
                    SelectedCustomDevice.ObservableControlStationDevices[0].SetProperty(Parameter.CustomDeviceModelNumber.ToString(), value);
                    // Re-read after the write so later reads use the template the device now
                    // refers to, then all five bound properties are refreshed, not only this one.
                    customControlDeviceTemplate = (CustomControlDeviceTemplate)SelectedCustomDevice.ObservableControlStationDevices[0].AssociatedTemplate;
                    RaisePropertyChanges();
                }
            }
        }


        public string Description
        {
            get
            {
                return customControlDeviceTemplate.GetProperty<string>(Parameter.Description);
            }
            set
            {
                selectedCustomDevice.ObservableControlStationDevices[0].SetProperty(Parameter.CustomDeviceDescription.ToString(), value);
                OnPropertyChanged("Description");
            }
        }

        public string DeviceName
        {
            get
            {
                return selectedCustomDevice.Name;
            }
            set
            {
                selectedCustomDevice.SetProperty(Parameter.Name.ToString(), value);
                OnPropertyChanged("DeviceName");
            }
        }

        public ControlStation SelectedCustomDevice
        {
            get { return selectedCustomDevice; }
            set
            {
                selectedCustomDevice = value;
                RaisePropertyChanges();
            }
        }

        /// <summary>
        /// Rebuilt on every read from the controller's custom control colours, ordered by SortOrder
        /// and upper-cased.
        /// </summary>
        public List<string> AllColorOptions =>
            Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().Instance.CustomControlColorInfos
            .OrderBy(item => item.SortOrder)
            .Select(colorInfo => colorInfo.ModelColor.ToUpper())
            .ToList();

        public string SelectedColorOption
        {
            get
            {
                return this.customControlDeviceTemplate.ShapeColor;
            }
            set
            {
                // Change is raised only when the colour actually differs from the template's
                // current one.
                if (customControlDeviceTemplate.ShapeColor != value)
                {
                    customControlDeviceTemplate.ShapeColor = value;
                    OnPropertyChanged("SelectedColorOption");
                }
            }
        }

        public ControlCustomImageType SelectedCustomControlImageType
        {
            get
            {
                return this.customControlDeviceTemplate.ImageType;
            }
            set
            {
                if (customControlDeviceTemplate.ImageType != value)
                {
                    customControlDeviceTemplate.ImageType = value;
                    OnPropertyChanged("SelectedCustomControlImageType");
                }
            }
        }

        public List<ControlCustomImageType> AllValidCustomImagesForCustomDevices
        {
            get
            {
                // Every enum value that passes IsValidImageTypeForCustomDevice, as a new list on
                // each read.
                return new List<ControlCustomImageType>(Enum.GetValues(typeof(ControlCustomImageType)).OfType<ControlCustomImageType>().Where(x => x.IsValidImageTypeForCustomDevice()));
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenEditCustomDevicePropertiesWithPopup, (UICommunicationType)QuantumResiUICommunicationType.OpenCanvasShapePopup, ShouldSubscribeOpenCanvasShapePopup, false);
        }

        private bool ShouldSubscribeOpenCanvasShapePopup(UICommunicationEventArgs args)
        {
            // Members are bound at runtime; the null test short-circuits, so a null payload
            // returns false before ViewName is touched.
            dynamic data = args.Data;
            return data != null && data.ViewName == "EditCustomDevicePropertiesView" && data.Data is GraphicalControlStation;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.SaveCommand = new DelegateCommand<object>(OnDone);
        }

        private void OnOpenEditCustomDevicePropertiesWithPopup(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            var graphicalControlStation = data.Data as GraphicalControlStation;
            if (graphicalControlStation != null)
            {
                // The field is set directly rather than through SelectedCustomDevice, whose setter
                // would raise notifications while the template still belonged to the previous
                // device.
                selectedCustomDevice = graphicalControlStation.AssociatedDomainObject;
                // Uses only the first device; the cast throws unless its template is a
                // CustomControlDeviceTemplate.
                customControlDeviceTemplate = (CustomControlDeviceTemplate)selectedCustomDevice.ObservableControlStationDevices[0].AssociatedTemplate;
                RaisePropertyChanges();
            }
        }

        private void RaisePropertyChanges()
        {
            // Lists every property whose value depends on the station or its template, so one call
            // refreshes the whole popup.
            OnPropertyChanged("DeviceName");
            OnPropertyChanged("ModelNumber");
            OnPropertyChanged("Description");
            OnPropertyChanged("SelectedColorOption");
            OnPropertyChanged("SelectedCustomControlImageType");
        }

        private void OnDone(object parameter)
        {
            // The shared selection is assigned only when it holds a different template.
            if (FloorPlanViewCommonData.GetInstance().SelectedTemplate != customControlDeviceTemplate)
            {
                FloorPlanViewCommonData.GetInstance().SelectedTemplate = customControlDeviceTemplate;
            }
            // Uses the same view name that ShouldSubscribeOpenCanvasShapePopup matches when
            // opening.
            ClosePopupView("EditCustomDevicePropertiesView");
        }
    }
}

/*
 * Backs a popup that edits a thermostat control station. It acts only on an OpenCanvasShapePopup
 * UI event whose payload names EditControlStationPropertiesView and carries a
 * GraphicalControlStation, and it takes that shape's associated ControlStation. It exposes the
 * station's first device's control type and fan-coil controller for binding, and its setters write
 * straight through to that device. Done re-announces the properties, drops the station and closes
 * the popup, so a station is held only between an open event and Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditControlStationPropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until an open event arrives and again after Done.
        /// </summary>
        private ControlStation selectedControlStation;

        public ControlStation SelectedControlStation
        {
            get { return selectedControlStation; }
        }

        /// <summary>
        /// Only the station's first device is consulted, and with no station this reports false.
        /// </summary>
        public Boolean IsPalladiomThermostat
        {
            get
            {
                if (selectedControlStation != null)
                {
                    return ((DomainDeviceBase)selectedControlStation.GetControlStationDevices()[0]).IsPalladiomThermostat;
                }
                return false;
            }
        }

        /// <summary>
        /// Projects the first device's available controller models to their types, giving the
        /// choices for SelectedFanCoilUnitController; with no station it returns an empty list
        /// rather than null.
        /// </summary>
        public List<FanCoilUnitControllerType> AvailableFanCoilUnitControllers
        {
            get
            {
                if (selectedControlStation != null)
                {
                    return selectedControlStation.ObservableControlStationDevices[0].AvailableFanCoilUnitControllers.Select(f => f.FanCoilUnitControllerInfo.FanCoilUnitControllerType).ToList();
                }
                return new List<FanCoilUnitControllerType>();
            }
        }

        public PalladiomThermostatControlType? SelectedControlType
        {
            // The null-conditional yields null when no station is loaded.
            get { return selectedControlStation?.ObservableControlStationDevices[0].SelectedControlType; }
            set
            {
                if (selectedControlStation != null)
                {
                    // Equal values are skipped, so rebinding the same value never re-runs the
                    // device assignment.
                    if (selectedControlStation.ObservableControlStationDevices[0].SelectedControlType != value)
                    {
                        try
                        {
                            selectedControlStation.ObservableControlStationDevices[0].SelectedControlType = value;
                        }
                        catch (PreValidationException preValidationException)
                        {
                            // A PreValidationException from the device setter is shown as an error
                            // dialog instead of reaching the binding.
                            MessageDialogService.ShowError(preValidationException.Message);
                        }
                        finally
                        {
                            // Raised whether or not the assignment succeeded, so the bound control
                            // re-reads the value the device actually holds.
                            RaisePropertyChangedEventAsync("SelectedControlType");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps between the controller type shown in the view and the ModelInfo the device stores.
        /// </summary>
        public FanCoilUnitControllerType SelectedFanCoilUnitController
        {
            get { return selectedControlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController.FanCoilUnitControllerInfo.FanCoilUnitControllerType; }
            set
            {
                if (selectedControlStation != null)
                {
                    if (selectedControlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController.FanCoilUnitControllerInfo.FanCoilUnitControllerType != value)
                    {
                        // First throws InvalidOperationException when no available controller has
                        // the requested type, so the value must come from
                        // AvailableFanCoilUnitControllers.
                        ModelInfo fanCoilUnitControllerModel = selectedControlStation.ObservableControlStationDevices[0].AvailableFanCoilUnitControllers.First(f => f.FanCoilUnitControllerInfo.FanCoilUnitControllerType == value);
                        selectedControlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController = fanCoilUnitControllerModel;
                        OnPropertyChanged("SelectedFanCoilUnitController");
                    }
                }
            }
        }

        public ICommand DoneCommand { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only events passing ShouldSubscribeOpenCanvasShapePopup reach the handler, so other
            // popups opened through the same event type are ignored.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectThermostatOfReceptacleViewWithPopup, (UICommunicationType)QuantumResiUICommunicationType.OpenCanvasShapePopup, args => ShouldSubscribeOpenCanvasShapePopup(args));
        }

        private bool ShouldSubscribeOpenCanvasShapePopup(UICommunicationEventArgs args)
        {
            // The payload is read dynamically, so it must expose ViewName and Data members or the
            // runtime binder throws.
            dynamic data = args.Data;
            if (data != null && data.ViewName == "EditControlStationPropertiesView" && data.Data is GraphicalControlStation)
            {
                return true;
            }
            return false;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DoneCommand = new DelegateCommand<object>(OnDone);
        }

        private void OnSelectThermostatOfReceptacleViewWithPopup(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            GraphicalControlStation graphicalControlStation = data.Data as GraphicalControlStation;
            if (graphicalControlStation != null)
            {
                // The popup edits the domain object behind the canvas shape, so changes apply
                // directly to it.
                selectedControlStation = graphicalControlStation.AssociatedDomainObject;
                RaisePropertyChange();
            }
        }

        private void OnDone(Object parameter)
        {
            // Notifications go out while the station is still set, before it is cleared.
            RaisePropertyChange();
            selectedControlStation = null;
            ClosePopupView("EditControlStationPropertiesView");
            return;
        }

        /// <summary>
        /// Device-specific properties are announced only while a station is loaded, because the
        /// SelectedFanCoilUnitController getter dereferences the station without a check.
        /// </summary>
        private void RaisePropertyChange()
        {
            OnPropertyChanged("SelectedControlStation");
            OnPropertyChanged("IsPalladiomThermostat");
            if (selectedControlStation != null)
            {
                OnPropertyChanged("AvailableFanCoilUnitControllers");
                OnPropertyChanged("SelectedFanCoilUnitController");
                OnPropertyChanged("SelectedControlType");
            }
        }
    }
}

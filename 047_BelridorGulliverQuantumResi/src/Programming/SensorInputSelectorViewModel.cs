/*
 * Backs a panel that ties a chosen sensor input to its infrared connection settings: one lighting
 * control type and a response for each of two shade groups. A sensor arrives through an
 * ObjectSelectedEvent filtered to the Programming context, or through direct assignment to
 * SelectedSensor. The setter swaps the property-change listener to the new sensor, derives the
 * parent control station device, refreshes the bindings and republishes the selection. The three
 * control-type properties have no backing fields and read and write straight through to the
 * sensor's InfraredSensorConnectionModelView. The option lists are built on first read and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// As an IProgrammableButtonSelector, IsDeviceTypeSupported decides which device model views
    /// this selector accepts.
    /// </summary>
    public class SensorInputSelectorViewModel : ViewModelBase, IProgrammableButtonSelector
    {
        #region Private Fields
        /// <summary>
        /// While a sensor is held, it is listened to through AddPropertyChangeListener, so it must
        /// be unhooked before it is replaced.
        /// </summary>
        private SensorModelView selectedSensor;
        private ControlStationDisplayMode selectedDisplayMode;
        private List<ControlStationDisplayMode> controlStationDisplayModeList;
        private List<InfraredSensorConnectionLightingControlType> lightControlTypeList;
        private List<InfraredSensorConnectionShadeGroupControlType> shadeGroupOneControlTypeList;
        private List<InfraredSensorConnectionShadeGroupControlType> shadeGroupTwoControlTypeList;
        private bool isShowOnlyLightControlType;
        #endregion

        #region Public Properties

        // This exposes a command to open the IR Remote Input PDF.
        public ICommand OpenIRRemoteInputNumberHelpDocumentCommand { get; private set; }

        /// <summary>
        /// Yields null when no sensor is held; the three Selected...ControlType getters fall back
        /// to their enum default in that case.
        /// </summary>
        private InfraredSensorConnectionModelView InfraredSensorConnectionModelView
        {
            get
            {
                return (SelectedSensor == null) ? null : SelectedSensor.InfraredSensorConnectionModelView;
            }
        }

        public IEnumerable<ControlStationDisplayMode> DeviceDisplayModeList
        {
            get
            {
                // Built on first read and holding only IR. Setting SelectedDisplayMode here raises
                // PropertyChanged from inside this getter, so the first binding that reads the
                // list also initialises the selection.
                if (this.controlStationDisplayModeList == null)
                {
                    this.controlStationDisplayModeList = new List<ControlStationDisplayMode>();
                    this.controlStationDisplayModeList.Add(ControlStationDisplayMode.IR);

                    this.SelectedDisplayMode = this.controlStationDisplayModeList[0];
                }

                return this.controlStationDisplayModeList;
            }
        }

        public ControlStationDisplayMode SelectedDisplayMode
        {
            get
            {
                return this.selectedDisplayMode;
            }
            set
            {
                this.selectedDisplayMode = value;
                this.RaisePropertyChangedEvent("SelectedDisplayMode");
            }
        }

        public ControlStationDeviceModelView SelectedControlStationDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the Selected Sensor.
        /// </summary>
        public SensorModelView SelectedSensor
        {
            get
            {
                return this.selectedSensor;
            }
            set
            {
                // Reassigning the same sensor does nothing and publishes no events; this also ends
                // any re-entry from the selection event published below.
                if (this.selectedSensor != value)
                {
                    // The old listener is removed so that later changes on the old sensor stop
                    // triggering updates here. At this point the field still holds the old sensor,
                    // so the deselect event carries the old one.
                    if (this.selectedSensor != null)
                    {
                        this.RemovePropertyChangeListener(this.selectedSensor, SelectedSensor_PropertyChanged);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, SelectedSensor));
                    }

                    this.selectedSensor = value;

                    if (this.selectedSensor != null)
                    {
                        // The cast yields null when the parent is not a
                        // ControlStationDeviceModelView.
                        this.SelectedControlStationDevice = selectedSensor.ParentModelView as ControlStationDeviceModelView;
                        this.AddPropertyChangeListener(this.selectedSensor, SelectedSensor_PropertyChanged);
                    }
                    else
                    {
                        this.SelectedControlStationDevice = null;
                    }

                    this.RaisePropertyChangedEvent("SelectedSensor");
                    this.RaisePropertyChangedEvent("SelectedControlStationDevice");

                    // This must come after SelectedControlStationDevice is assigned, because the
                    // update reads it for IsShowOnlyLightControlType and the ballast rule.
                    UpdateOnSensorConnectionChange();

                    // Published even when the new value is null, so a deselection also reaches
                    // ObjectSelectedEvent subscribers, carrying null.
                    var mgs = new UIEventArgs(UIContext, this.SelectedSensor);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(mgs);
                    var evironmentArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.SelectSensorAtDeviceProgrammingScreen, this.SelectedSensor);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(evironmentArgs);
                }
            }
        }

        /// <summary>
        /// holds the selected lighting control type.
        /// </summary>
        public InfraredSensorConnectionLightingControlType SelectedLightingControlType
        {
            get
            {
                return (InfraredSensorConnectionModelView != null) ? 
                    InfraredSensorConnectionModelView.InfraredLightingControlType : 
                    default(InfraredSensorConnectionLightingControlType);
            }
            set
            {
                // The comparison is against the value stored on the connection model view.
                // IsSpecificZonesSelected is raised as well because it is derived from this value.
                if (value != InfraredSensorConnectionModelView.InfraredLightingControlType)
                {
                    InfraredSensorConnectionModelView.InfraredLightingControlType = value;

                    // The getter re-reads the value, so the event data is the value as it is now
                    // stored on the connection model view.
                    var lightingControlTypeUpdateArgs = new UIEventArgs(UIContext, SelectedLightingControlType);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(lightingControlTypeUpdateArgs);

                    RaisePropertyChangedEvent("SelectedLightingControlType");
                    RaisePropertyChangedEvent("IsSpecificZonesSelected");
                   
                }
            }
        }

        /// <summary>
        /// holds the selected Shade group one type.
        /// </summary>
        public InfraredSensorConnectionShadeGroupControlType SelectedShadeGroupOneControlType
        {
            get
            {
                return (InfraredSensorConnectionModelView != null) ? 
                    InfraredSensorConnectionModelView.InfraredShadeGroupOneControlType :
                    default(InfraredSensorConnectionShadeGroupControlType);
            }
            set
            {
                // Works like the lighting setter: it writes through, publishes the stored value
                // and notifies only when the value changes.
                if (InfraredSensorConnectionModelView.InfraredShadeGroupOneControlType != value)
                {
                    InfraredSensorConnectionModelView.InfraredShadeGroupOneControlType = value;

                    var shadeGroupOneControlType = new UIEventArgs(UIContext, SelectedShadeGroupOneControlType);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(shadeGroupOneControlType);

                    RaisePropertyChangedEvent("SelectedShadeGroupOneControlType");
                }
            }
        }

        /// <summary>
        /// holds the Selected Shade Group two type.
        /// </summary>
        public InfraredSensorConnectionShadeGroupControlType SelectedShadeGroupTwoControlType
        {
            get
            {
                return (InfraredSensorConnectionModelView != null) ? 
                    InfraredSensorConnectionModelView.InfraredShadeGroupTwoControlType :
                    default(InfraredSensorConnectionShadeGroupControlType);
            }
            set 
            {
                // Works the same way as the shade group one setter, but against the group two
                // value.
                if (InfraredSensorConnectionModelView.InfraredShadeGroupTwoControlType != value)
                {
                    InfraredSensorConnectionModelView.InfraredShadeGroupTwoControlType = value;

                    var shadeGroupTwoControlType = new UIEventArgs(UIContext, SelectedShadeGroupTwoControlType);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(shadeGroupTwoControlType);

                    RaisePropertyChangedEvent("SelectedShadeGroupTwoControlType");
                }
            }
        }


        /// <summary>
        /// This returns boolen value for type of infrared sensor control type.
        /// </summary>
        public bool IsSpecificZonesSelected
        {
            get 
            {
                // True only for LightingDeviceTypeSpecificZone; it follows every change made
                // through the SelectedLightingControlType setter.
                return (SelectedLightingControlType == InfraredSensorConnectionLightingControlType.LightingDeviceTypeSpecificZone);
            }
        }

        public IEnumerable LightControlTypeList
        {
            get 
            {
                // Built on first read with All Lighting first and Specific Zone second; the list
                // order is the order the options appear in the bound UI.
                if (lightControlTypeList == null)
                {
                    lightControlTypeList = new List<InfraredSensorConnectionLightingControlType>();
                    lightControlTypeList.Add(InfraredSensorConnectionLightingControlType.LightingDeviceTypeAllLighting);                    
                    lightControlTypeList.Add(InfraredSensorConnectionLightingControlType.LightingDeviceTypeSpecificZone);
                }

                return lightControlTypeList;
            }
        }

        public IEnumerable ShadeGroupOneControlTypeList
        {
            get
            {
                if (shadeGroupOneControlTypeList == null)
                {
                    // Each shade group list leads with its own group, then the other group, then
                    // no controls, so the two lists present opposite orders.
                    shadeGroupOneControlTypeList = new List<InfraredSensorConnectionShadeGroupControlType>();
                    shadeGroupOneControlTypeList.Add(InfraredSensorConnectionShadeGroupControlType.ShadeGroupControlTypeShadeGroupOne);
                    shadeGroupOneControlTypeList.Add(InfraredSensorConnectionShadeGroupControlType.ShadeGroupControlTypeShadeGroupTwo);
                    shadeGroupOneControlTypeList.Add(InfraredSensorConnectionShadeGroupControlType.ShadeGroupControlTypeNoControls);
                }

                return shadeGroupOneControlTypeList;
            }
        }

        public IEnumerable ShadeGroupTwoControlTypeList
        {
            get
            {
                if (shadeGroupTwoControlTypeList == null)
                {
                    shadeGroupTwoControlTypeList = new List<InfraredSensorConnectionShadeGroupControlType>();
                    shadeGroupTwoControlTypeList.Add(InfraredSensorConnectionShadeGroupControlType.ShadeGroupControlTypeShadeGroupTwo);
                    shadeGroupTwoControlTypeList.Add(InfraredSensorConnectionShadeGroupControlType.ShadeGroupControlTypeShadeGroupOne); 
                    shadeGroupTwoControlTypeList.Add(InfraredSensorConnectionShadeGroupControlType.ShadeGroupControlTypeNoControls);
                }

                return shadeGroupTwoControlTypeList;
            }
        }

        /// <summary>
        /// Gets or sets whether only Light Control Type to show in UI.
        /// </summary>
        public bool IsShowOnlyLightControlType
        {
            get { return isShowOnlyLightControlType; }
            set
            {
                // Notifies only on a real change. UpdateOnSensorConnectionChange assigns this on
                // every sensor change.
                if (isShowOnlyLightControlType != value)
                {
                    isShowOnlyLightControlType = value;
                    RaisePropertyChangedEvent("IsShowOnlyLightControlType");
                }
            }
        }
        #endregion

        /// <summary>
        /// OpenIRRemoteInputNumberHelpDocumentCommand is null until this override runs.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // This command handles opening the PDF.
            OpenIRRemoteInputNumberHelpDocumentCommand = new DelegateCommand<object>(OpenIRRemoteInputNumberHelpDocument);
        }

        #region Events Subscriber

        /// <summary>
        /// Subscribes to required events
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The select handler sees only Programming-context IProgrammableGroup data. The
            // deselect handler is further limited to times when a sensor is held.
            base.ConfigureEventSubscriptions();

            // Object select event handlers
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>((args => OnSelectDeviceModelView(args)),
                                                                    (args => args.UIContext == UIContext.Programming && args.Data is IProgrammableGroup),
                                                                    false);
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>((args => OnDeSelectDeviceModelView(args)),
                                                                      (args => args.UIContext == UIContext.Programming && args.Data is IProgrammableGroup && this.SelectedSensor != null),
                                                                      false);

            // Subscribe to the ActionSelectorChangedEvent
            this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);

        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// When the user switches to the ProgramDevices action, the held sensor is announced again
        /// so that ObjectSelectedEvent subscribers see it once more; with no sensor held, nothing
        /// is published.
        /// </summary>
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (eventArgs.Data == ProgramAction.ProgramDevices)
            {
                if (SelectedSensor != null)
                {
                    var bis = new UIEventArgs(UIContext, SelectedSensor);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(bis);
                }
            }
        }

        private void OnSelectDeviceModelView(UIEventArgs args)
        {
            // Other IProgrammableGroup objects pass the subscription filter but are ignored here,
            // so the current selection stays.
            SensorModelView deviceModelView = args.Data as SensorModelView;
            if (deviceModelView != null)
            {
                this.SelectedSensor = deviceModelView;
            }
        }

        private void OnDeSelectDeviceModelView(UIEventArgs args)
        {
            // The comparison is by reference because args.Data is typed as object, so only the
            // exact held sensor instance clears the selection.
            if (args.Data == this.SelectedSensor)
            {
                this.SelectedSensor = null;
            }
        }

        // This opens the Remote Input Numbers PDF file.
        private void OpenIRRemoteInputNumberHelpDocument(object nullParameter)
        {
            // The file name is joined to the configured read-only files folder.
            string pdfFilePath = System.IO.Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles,
                                                        "IRRemotes_InputNumbers.pdf");

            QuantumResiUtilities.LaunchSelectedFile(pdfFilePath, true);
        }
        private void SelectedSensor_PropertyChanged(PropertyChangeEventArgs e)
        {
            var propertyName = e.Value.PropertyName;

            // A change of assignment triggers the full update. A change of IR assignment only
            // refreshes the three control-type bindings.
            if (propertyName == "SensorConnectionAssignedTo")
            {
                UpdateOnSensorConnectionChange();
            }
            else if (propertyName == "IsIRSensorConnectionAssignedTo")
            {
                ShadegroupLightingControlPropertyChanged();
            }
        }
        #endregion

        private void UpdateOnSensorConnectionChange()
        {
            // Raising these makes the bindings re-read through the possibly changed connection
            // model view.
            ShadegroupLightingControlPropertyChanged();
            // True when the device is a PICO or a PowPak495, and false when no device is known.
            // For example, a PICO parent gives true.
            IsShowOnlyLightControlType = this.SelectedControlStationDevice != null && 
                (this.SelectedControlStationDevice.IsPICO || this.SelectedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowPak495);

            // This can overwrite the lighting type; that setter then publishes its own event.
            SetLightingControlTypeWhenSensorOnBallast();

            // The connection model view is published even when it is null, for example when there
            // is no sensor.
            var infraredModelViewSelectedArgs = new UIEventArgs(UIContext, this.InfraredSensorConnectionModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(infraredModelViewSelectedArgs);
        }

        private void ShadegroupLightingControlPropertyChanged()
        {
            RaisePropertyChangedEvent("SelectedLightingControlType");
            RaisePropertyChangedEvent("SelectedShadeGroupOneControlType");
            RaisePropertyChangedEvent("SelectedShadeGroupTwoControlType");
        }

        private void SetLightingControlTypeWhenSensorOnBallast()
        {
            // Applies only when the sensor is connected to a digital ballast interface. The
            // connection model view derives the type from the device, and the setter's equality
            // check suppresses events when the type is unchanged.
            if (this.SelectedSensor != null && this.SelectedSensor.IsIRSensorConnectedToDigitalBallastInterface)
            {
                this.SelectedLightingControlType = InfraredSensorConnectionModelView.GetLightingControlTypeIfSensorConnectionOnBallast(this.SelectedControlStationDevice);
            }
        }

        public bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel)
        {
            // Accepts only SensorModelView instances whose IsProgrammableDevice is true; any other
            // model view, or null, gives false.
            SensorModelView sensor = deviceModel as SensorModelView;
            return sensor != null && sensor.IsProgrammableDevice;
        }
    }
}

/*
 * Presents one smart lamp to the WPF UI by wrapping its SmartLamp domain object and adding
 * view-only state (activation, connection, firmware, diagnostics and link status) that change
 * notifications can bind to. InitializeMyself runs first: it looks up the emitter,
 * emitter-properties and link-node model views through ModelViewCache and subscribes to the link
 * node's changes. From then on, DomainObject_PropertyChanged turns fixture and serial-number
 * changes on the lamp into UI notifications, a recomputed DeviceStatus and an updated
 * activated-device count on the assigned link. Fixture, lamp-type and activation commands are
 * passed straight to the domain object.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Encapsulates all of th properties and method needed to support the SmartLamp views in the UI.
    /// </summary>
    public class SmartLampModelView : AssignableObjectModelViewBase, IControllable, IParentModelViewType<AreaModelView, Area>, IPegasusFirmwareUpgradableObject
    {
        /// <summary>
        /// Backing fields for view-side state that lives only in this model view and is not written
        /// to the SmartLamp; each setter below raises a change notification when the value is
        /// replaced.
        /// </summary>
        private DeviceActivationStates deviceStatus;
        private DeviceConnectionStates connectionState;
        private string firmwareHref;
        private FirmwareContent firmwareContent;
        private List<FirmwareContent> externalFirmwareContent;
        private DeviceFirmwareStatusEnum deviceFirmwareStatus;
        private DeviceFirmwareUpgradeType deviceFirmwareUpgradeType;
        private Dictionary<string, DeviceFirmwareUpgradeType> deviceExternalFirmwareUpgradeType;
        private DeviceDiagnosticsStatusEnum deviceDiagnosticsStatus;
        private CcxLinkStatus ccxLinkStatus;
        private bool wasActivated;


        /// <summary>
        /// Gets the underlying <see cref="SmartLamp"/> instance.
        /// </summary>
        public SmartLamp SmartLamp
        {
            get
            {
                return (SmartLamp)base.DomainObject;
            }
        }

        /// <summary>
        /// Gets the Emitter for the Smart Lamp.
        /// </summary>
        public EmitterModelView EmitterModelView { get; private set; }

        /// <summary>
        /// Gets the DeviceEmitterProperties for the Smart Lamp.
        /// </summary>
        public DeviceEmitterPropertiesModelView DeviceEmitterPropertiesModelView { get; private set; }

        /// <summary>
        /// Gets the LinkNode for the Smart Lamp.
        /// </summary>
        public PegasusLinkNodeModelView LinkNodeModelView { get; private set; }

        /// <summary>
        /// Resolved on every read, so it follows the lamp's current EmitterController and is null
        /// whenever the lamp has none.
        /// </summary>
        public EmitterControllerModelView EmitterControllerModelView
        {
            get
            {
                return SmartLamp.EmitterController == null ? null : ModelViewCache.GetModelView<EmitterControllerModelView>(SmartLamp.EmitterController);
            }
        }

        /// <summary>
        /// Returns the lamp's own link node; IsAssignedToLink and the link-count update in
        /// DomainObject_PropertyChanged both go through this node.
        /// </summary>
        public PegasusLinkNodeModelView LinkNodeResponsibleForLinkAssignment
        {
            get
            {
                return this.LinkNodeModelView;
            }
        }

        /// <summary>
        /// Gets the PegasusLinkNode associated with the Smart Lamp.
        /// </summary>
        public PegasusLinkNodeModelView PegasusLinkNode
        {
            get { return this.LinkNodeModelView; }
        }

        /// <summary>
        /// Gets if the SmartLamp is linked
        /// </summary>
        public bool IsAssignedToLink
        {
            get
            {
                // True only when the link node exists and has a link; a lamp with no link node
                // counts as unlinked rather than throwing.
                return (LinkNodeResponsibleForLinkAssignment != null && LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != null);
            }
        }

        /// <summary>
        /// Gets the assigned <see cref="FixtureModelView"/> .
        /// </summary>
        public FixtureModelView AssignedFixtureModelView
        {
            get
            {
                FixtureModelView fixtureModelView = null;
                if (SmartLamp.AssignedFixture != null)
                {
                    fixtureModelView = ModelViewCache.GetModelView<FixtureModelView>(SmartLamp.AssignedFixture);
                }
                return fixtureModelView;
            }
        }

        /// <summary>
        /// Gets the assigned <see cref="ProcessorModelView"/> for this object.
        /// </summary>
        public ProcessorModelView ControllingProcessor
        {
            get
            {
                ProcessorModelView processModelView = null;
                if (SmartLamp.ControllingProcessor != null)
                {
                    processModelView = ModelViewCache.GetModelView<ProcessorModelView>(SmartLamp.ControllingProcessor);
                }
                return processModelView;
            }
        }

        /// <summary>
        /// Gets if this object is activated
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return SmartLamp.IsActivated;
            }
        }

        /// <summary>
        /// Gets the Serial Number of the Smart Lamp.
        /// </summary>
        public uint SerialNumber
        {
            get { return SmartLamp.SerialNumber; }
            // Writes go straight to the domain object and raise no notification from this model
            // view.
            set { SmartLamp.SerialNumber = value; }
        }

        /// <summary>
        /// Serial Number state, allows us to differentiate if the device is scanned or manually entered with serial number.
        /// </summary>
        public SerialNumberState SerialNumberState
        {
            get { return SmartLamp.SerialNumberState; }
            // Private, so activation state can only change through ActivateDevice; the comparison
            // skips writing a value the lamp already holds.
            private set
            {
                if (SmartLamp.SerialNumberState != value)
                {
                    SmartLamp.SerialNumberState = value;
                }
            }
        }

        /// <summary>
        /// Device status are the states of an device based on the components 
        /// </summary>
        public DeviceActivationStates DeviceStatus
        {
            get { return deviceStatus; }
            set
            {
                if (value != deviceStatus)
                {
                    deviceStatus = value;
                    OnPropertyChanged(nameof(this.DeviceStatus));
                }
            }
        }

        /// <summary>
        /// Exposes the lamp itself through the activation interface.
        /// </summary>
        public IActivatableObject ActivatableDevice
        {
            get
            {
                return (SmartLamp);
            }
        }

        /// <summary>
        /// Connection state is the status of the status of the communication of the device with gulliver.
        /// </summary>
        public DeviceConnectionStates ConnectionState
        {
            get { return connectionState; }
            set
            {
                if (connectionState != value)
                {
                    connectionState = value;
                    OnPropertyChanged(nameof(this.ConnectionState));
                }
            }
        }

        /// <summary>
        /// Gets the total wattage of the assigned fixture including the load boost.
        /// </summary>
        public uint TotalWattage
        {
            // Multiplies the fixture wattage by the load type's boost and rounds to a whole watt
            // with Math.Round's default to-even rounding, e.g. 90 W with a boost of 1.25 gives
            // 112.5, which becomes 112. Reading it needs an assigned fixture, since
            // AssignedFixtureModelView is dereferenced directly.
            get { return (uint)Math.Round(this.AssignedFixtureModelView.FixtureWattage * this.AssignedFixtureModelView.LoadType.GetLoadBoost()); }
        }

        /// <summary>
        /// Determines whether the Activation is supported
        /// </summary>
        public bool IsActivationSupported => true;

        /// <summary>
        /// Read only property to return the DeviceClass Type
        /// </summary>
        public Infrastructure.DomainObjectFramework.DeviceClass DeviceClassType => SmartLamp.SmartLampInfo.DeviceClassType;

        /// <summary>
        /// Gets or sets the latest firmware href content.
        /// </summary>
        public string FirmwareHref
        {
            get => firmwareHref;
            set
            {
                if (firmwareHref != value)
                {
                    firmwareHref = value;
                    OnPropertyChanged(nameof(this.FirmwareHref));
                }
            }
        }

        /// <summary>
        /// To get firmwareContent mapped with device
        /// </summary>
        public FirmwareContent FirmwareContent
        {
            get { return firmwareContent; }
            set
            {
                if (firmwareContent != value)
                {
                    firmwareContent = value;
                    OnPropertyChanged(nameof(this.FirmwareContent));
                }
            }
        }
        /// <summary>
        /// To get external firmware files details.
        /// </summary>
        public List<FirmwareContent> ExternalFirmwareContent
        {
            get { return externalFirmwareContent; }
            set
            {
                if (externalFirmwareContent != value)
                {
                    externalFirmwareContent = value;
                    OnPropertyChanged(nameof(this.ExternalFirmwareContent));
                }
            }
        }
        /// <summary>
        /// This implementation is device firmware upgarde status for ummp, system and audio based devices.
        /// for device cards, main device firmware status and extrernal device firmware status separately managaged.
        /// </summary>
        public DeviceFirmwareStatusEnum DeviceFirmwareStatus
        {
            get { return deviceFirmwareStatus; }
            set
            {
                if (deviceFirmwareStatus != value)
                {
                    deviceFirmwareStatus = value;
                    OnPropertyChanged(nameof(this.DeviceFirmwareStatus));
                }
            }
        }

        /// <summary>
        /// This is to get perticular device firmware upgrade type based on the upgarde type.
        /// </summary>
        public DeviceFirmwareUpgradeType DeviceFirmwareUpgradeType
        {
            get { return deviceFirmwareUpgradeType; }
            set
            {
                if (deviceFirmwareUpgradeType != value)
                {
                    deviceFirmwareUpgradeType = value;
                    OnPropertyChanged(nameof(this.DeviceFirmwareUpgradeType));
                }
            }
        }

        /// <summary>
        /// This implementation is for external device firmware upgrde type. example: Connected Button, Speaker.
        /// key: This is the device name and value is upgrade type enen.
        /// </summary>
        public Dictionary<string, DeviceFirmwareUpgradeType> DeviceExternalFirmwareUpgradeType
        {
            get { return deviceExternalFirmwareUpgradeType; }
            set
            {
                if (deviceExternalFirmwareUpgradeType != value)
                {
                    deviceExternalFirmwareUpgradeType = value;
                    OnPropertyChanged(nameof(this.DeviceExternalFirmwareUpgradeType));
                }
            }
        }

        /// <summary>
        /// Gets or sets the device diagnostics status.
        /// </summary>
        public DeviceDiagnosticsStatusEnum DeviceDiagnosticsStatus
        {
            get { return deviceDiagnosticsStatus; }
            set
            {
                if (deviceDiagnosticsStatus != value)
                {
                    deviceDiagnosticsStatus = value;
                    OnPropertyChanged(nameof(this.DeviceDiagnosticsStatus));
                }
            }
        }

        /// <summary>
        /// Gets if Device Diagnostics reports that a firmware update is required or the firmware is up to date
        /// </summary>
        public bool IsResponding => this.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.FirmwareUpdateRequired || this.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.FirmwareUpToDate;

        /// <summary>
        /// Gets and Sets Ccx Device Link Status
        /// </summary>
        public CcxLinkStatus CcxLinkStatus
        {
            get => ccxLinkStatus;
            set
            {
                // Unlike the other setters here, this one raises the notification on every
                // assignment, even when the value is unchanged.
                ccxLinkStatus = value;
                OnPropertyChanged(nameof(CcxLinkStatus));
            }
        }

        /// <summary>
        /// Gets if the device is Emergency
        /// </summary>
        public bool IsEmergency => SmartLamp.IsEmergency;        

        /// <summary>
        /// Runs once the domain object is attached; a deleted lamp skips all of the set-up below,
        /// so its child model views stay null and no link-node handler is attached.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            if (!SmartLamp.IsDeleted)
            {
                // Records the current ControlType as the previous one before the child model views
                // are resolved.
                this.PreviousControlType = ControlType;

                this.EmitterModelView = ModelViewCache.GetModelView<EmitterModelView>(this.SmartLamp.Emitter);
                this.DeviceEmitterPropertiesModelView = ModelViewCache.GetModelView<DeviceEmitterPropertiesModelView>(this.SmartLamp.DeviceEmitterProperties);
                this.LinkNodeModelView = ModelViewCache.GetModelView<PegasusLinkNodeModelView>(this.SmartLamp.LinkNode);
                this.wasActivated = IsActivated;

                // Only the activated case is set here; otherwise DeviceStatus keeps its default
                // until a serial-number change recomputes it.
                if (IsActivated)
                {
                    this.DeviceStatus = DeviceActivationStates.Good;
                }

                if (LinkNodeModelView != null)
                {
                    // Removing the handler before adding it keeps a single subscription, even if
                    // initialization runs more than once for the same node.
                    this.LinkNodeModelView.PropertyChanged -= LinkNodeModelView_PropertyChanged;
                    this.LinkNodeModelView.PropertyChanged += LinkNodeModelView_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Relays domain changes to properties computed in this class after the base class has
        /// handled them.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(SmartLamp.AssignedFixture):
                    // Both depend on the fixture, so each must be re-announced for bindings to
                    // re-read them.
                    this.OnPropertyChanged(nameof(AssignedFixtureModelView));
                    this.OnPropertyChanged(nameof(TotalWattage));
                    break;
                case nameof(SmartLamp.SerialNumberState):
                    // IsActivated comes from the lamp, and activation is driven by the
                    // serial-number state, so a change to that state also refreshes activation.
                    this.OnPropertyChanged(nameof(IsActivated));
                    this.DeviceStatus = IsActivated ? DeviceActivationStates.Good : DeviceActivationStates.None;
                    bool activationChanged = this.wasActivated != IsActivated;
                    this.wasActivated = IsActivated;
                    if (activationChanged && this.LinkNodeModelView != null && this.LinkNodeModelView.LinkAssignedTo != null)
                    {
                        // Adds 1 to the link's activated-device count when the recomputed status
                        // is Good and subtracts 1 when it is None. Example: deactivating a lamp on
                        // a link that counts 3 leaves it at 2.
                        this.LinkNodeModelView.LinkAssignedTo.UpdateActivatedDevicesCount(this.DeviceStatus == DeviceActivationStates.None ?
                                                         -1 : 1);
                    }
                    break;
                default:
                    break;
            }
        }
        public void AssignFixture(FixtureModelView newFixture)
        {
            // The null-conditional passes a null fixture through when newFixture is null.
            SmartLamp.AssignFixture(newFixture?.Fixture);
        }

        public void ChangeLampType(FixtureModelView newFixture)
        {
            SmartLamp.ChangeLampType(newFixture?.Fixture);
        }

        /// <summary>
        /// Unlike the fixture overload, this dereferences the group directly, so newFixtureGroup
        /// must not be null.
        /// </summary>
        public void ChangeLampType(FixtureGroupModelView newFixtureGroup)
        {
            SmartLamp.ChangeLampType(newFixtureGroup.FixtureGroup);
        }

        /// <summary>
        /// Activate the SmartLamp
        /// </summary>
        public void ActivateDevice()
        {
            // Activation consists only of marking the serial number as verified, the state the
            // lamp's IsActivated reads. The lamp reports that change, and the SerialNumberState case
            // above then updates DeviceStatus and the link count.
            this.SerialNumberState = Belridor.Gulliver.DomainObjects.SerialNumberState.Verified;
        }

        /// <summary>
        /// Deactivate the SmartLamp
        /// </summary>
        public void DeactivateDevice(DateTime? timeOfDeactivation = null)
        {
            // Passing no time leaves timeOfDeactivation null for the domain object to handle.
            SmartLamp.DeactivateDevice(timeOfDeactivation);
        }

        public void DeactivateSerialNumberOnUnassignment()
        {
            // Same as calling DeactivateDevice with no time.
            this.DeactivateDevice();
        }

        private void LinkNodeModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Matches the name as a string literal, so it only works while the link node raises
            // exactly "LinkAssignedTo".
            if (e.PropertyName == "LinkAssignedTo")
            {
                OnPropertyChanged(nameof(IsAssignedToLink));
            }
        }
    }
}

/*
 * Wraps an enclosure domain object for WPF binding. Most read-only properties forward to the
 * Enclosure (the DeviceGroup cast to Enclosure), to its ModelInfo, or to the first entry of
 * DeviceModelViewCollection. Power panel setters route through UpdatePowerPanelModelSolution with
 * the new and current values. Child collections such as PoE switches, the link-type filtered
 * processors and input sensor connections are built on first read and then kept in fields, so
 * later reads return the same instance. Firmware upgrade and DALI extraction selections raise
 * change notification and then push the value to the parent area and to child processors, and
 * AssignedTo builds a link assignment summary from the contained devices.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents an Enclosure model view that provides WPF bindable properties and hierarchical 
    /// structure of Processors, QSEs, and their selectable child elements.
    /// </summary>
    [BelridorLogging]
    public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private ProcessorModelViewCollection processorModelViewCollection;
        private PanelComponentModelViewCollection panelComponentModelViewCollection;
        /// <summary>
        /// Created on first read of ProcessorModelViewCollectionFilteredOnLinkType and returned
        /// unchanged by later reads.
        /// </summary>
        private ObservableFilteredCollection<ProcessorModelView> processorModelViewCollectionFilteredOnLinkType;
        /// <summary>
        /// Created on first read of PoESwitchModelViewCollection from the enclosure's observable
        /// PoE switches.
        /// </summary>
        private PoESwitchModelViewCollection poESwitchModelViewCollection;
        /// <summary>
        /// Filled by AllChildPoEPortModelViewCollection only while it is null, either with the
        /// first switch's port collection or with an empty list.
        /// </summary>
        private IEnumerable<PoEPortModelView> poEPortModelViewCollection;

        private SortableObservableCollection<EnclosureAssignment> enclosureAssignmentCollection;
        /// <summary>
        /// Filled by CreateInputSensorConnections when InputSensorConnections is read while this
        /// field is still null.
        /// </summary>
        private SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>> inputSensorConnections;
        /// <summary>
        /// Returned by BallastSensorConnections only when Accessors contains no
        /// BallastInputAccessor.
        /// </summary>
        private ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>> ballastSensorConnections;
        private String panelID = String.Empty;
        private int numberOfAssignedDevices;
        private int numberOfActivatedDevices;
        private int numberOfAssignedBallasts;
        private int numberOfActivatedBallasts;

        private int numberOfSensorsAssignedOnQSM;
        private int numberOfSensorsActivatedOnQSM;

        /// <summary>
        /// Changing it through NotInDatabaseDevicesCount raises notification for
        /// NumberOfDeviceFailure rather than under its own name.
        /// </summary>
        private int notInDatabaseDevicesCount;
        private uint numberOfDeviceFailure;
        /// <summary>
        /// Nullable, and the setter compares with !=, so null, true and false are three distinct
        /// values; a change between any two of them notifies and propagates.
        /// </summary>
        private bool? isFirmwareUpgradeRequested;
        private bool? isDeviceFirmwareUpgradeRequested;
        /// <summary>
        /// When it holds a BallastInputAccessor, BallastSensorConnections reads from it instead of
        /// from the first ballast accessor.
        /// </summary>
        private InputOutputAccessor selectedAccessor;
        private object selectedInputOutputOption;
        private ThirdPartyDeviceModelView thirdPartyDevice;
        private bool hasWireLandingBoard;
        private bool hasDinRailPowerSupply;
        private bool showAllModules;

        /// <summary>
        /// No setup is done here; the lazily built collections stay null until their properties are
        /// first read.
        /// </summary>
        public EnclosureModelView()
        {
        }

        /// <summary>
        /// Yields true as soon as one assignment has a zone whose load type is LED or auto-detect.
        /// Assignments without a zone are skipped, and an empty collection yields false.
        /// </summary>
        public override bool DoesAutoDetectOrLEDLoadTypeExist
        {
            get
            {
                return this.EnclosureAssignmentCollection.Any(enclosureAssignment => enclosureAssignment.AssociatedZone != null &&
                        enclosureAssignment.AssociatedZone.LoadType.IsLEDOrAutoDetectLoadType());
            }
        }

        /// <summary>
        /// This function returns all enclosure device that should be displayed as Enclosure child links
        /// </summary>
        public List<DeviceModelViewBase> FilteredDeviceModelViewCollection
        {
            get
            {
                // Keeps only EnclosureDeviceModelView entries with device info whose type is one
                // of the listed gateway or power supply types, then sorts them by Position
                // ascending. The null test on EnclosureDeviceInfo runs before the type tests, so
                // those tests never read a missing info. A new list is built on every read.
                return DeviceModelViewCollection.Where(device => device is EnclosureDeviceModelView && device.EnclosureDeviceInfo != null && (
                device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EcoSystemGateway
                || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DIN
                || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSPS
                || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DMXPS
                || device.EnclosureDeviceInfo.EnclosureDeviceType.IsClearConnectGateway())).OrderBy(device => ((EnclosureDeviceModelView)device as EnclosureDeviceModelView).Position).ToList();
            }
        }
        #region Constants
        /// <summary>
        /// Used as the start argument of Enumerable.Range in CircuitSelectorsForGenericPanel.
        /// </summary>
        private const Int32 MinRangeOfCircuitSelectorsForGenericPanel = 1;
        /// <summary>
        /// Passed as the count argument of Enumerable.Range. Starting at 1 it yields 1 through 6,
        /// so the largest value equals this constant only because the start is 1.
        /// </summary>
        private const Int32 MaxRangeOfCircuitSelectorsForGenericPanel = 6;
        /// <summary>
        /// This and the next constant are the selector counts removed from the list offered for
        /// GP_LP panels.
        /// </summary>
        private const Int32 NumberFour = 4;
        private const Int32 NumberFive = 5;
        private PMSServerInfo selectedPMSServer;
        private List<PMSServerInfo> availablePMSModels;
        private IPanelComponentModelView selectedComponent;
        private List<VoltageTypes> availableAlternateWiringVoltages;
        /// <summary>
        /// 2473 is Gulliver Belridor LQSE0To10V modelinfo Id, this is mainly used
        /// to pass this number to EngraveBuilder.
        /// </summary>
        public const UInt32 LQSE0To10VModelInfoID = 2473;
        private bool isAnyESNDALiAssignedOnLink;
        /// <summary>
        /// The property setter does not write this field itself; it hands the value to the two
        /// SetIsSelectedForExtractingDaliParameter methods.
        /// </summary>
        private bool? isSelectedForDaliParameterExtraction;
        private ListCollectionView qsPanelGroupedAvailableComponent;
        #endregion

        /// <summary>
        /// Gets or sets a flag indicating whether any ESN DALI device
        /// is assigned on the link.
        /// </summary>
        public bool IsAnyESNDALIAssignedOnLink
        {
            get
            {
                return isAnyESNDALiAssignedOnLink;
            }
            set
            {
                // Only a real change notifies and refreshes. The field is set before
                // RefreshESNDALIDeviceStateForParent runs, so anything the refresh reads from this
                // property already sees the new value.
                if (value != isAnyESNDALiAssignedOnLink)
                {
                    this.isAnyESNDALiAssignedOnLink = value;
                    this.OnPropertyChanged("IsAnyESNDALIAssignedOnLink");
                    this.RefreshESNDALIDeviceStateForParent();
                }
            }
        }
        /// <summary>
        /// Gets/Sets a flag to indicate whether a DALi device needs to be extracted.
        /// </summary>
        public bool? IsSelectedForExtractingDaliParameter
        {
            get
            {
                return isSelectedForDaliParameterExtraction;
            }
            set
            {
                // A null from the binding becomes false, so both the child and parent updates
                // receive only true or false.
                if (value == null)
                {
                    value = false;
                }

                // Children are updated first, then the parent. No equality check guards these
                // calls, so assigning the current value still runs both updates.
                SetIsSelectedForExtractingDaliParameterForChild(value);
                SetIsSelectedForExtractingDaliParameterForParent(value);
            }
        }

        /// <summary>
        /// Determines whether "Light" or "IR" sensor can be assigned.
        /// </summary>
        public bool CanAssignLightOrIRSensor
        {
            get
            {
                // IR is checked first, and Light only when IR cannot be assigned.
                return this.CanAssignSensor(SensorTypes.Infrared) || this.CanAssignSensor(SensorTypes.LightLevel);
            }
        }
        /// <summary>
        /// Gets the Enclosure domain object.
        /// </summary>
        internal Enclosure Enclosure
        {
            get
            {
                // DeviceGroup is cast directly, so a device group that is not an Enclosure throws
                // InvalidCastException here; every Enclosure-based property in this class goes
                // through this cast.
                return (Enclosure)DeviceGroup;
            }
        }

        public EnclosureType EnclosureType
        {
            get
            {
                // Reads through DomainObject rather than the Enclosure property, and casts it to
                // Enclosure the same way.
                return ((Enclosure)this.DomainObject).ModelInfo.EnclosureInfo.EnclosureType;
            }
        }
        #region Area Controller Wire Harness Specific
        /// <summary>
        /// Determines whether wire harness is supported for this Area Controller.
        /// </summary>
        public bool IsWireHarnessSupported
        {
            get
            {
                // Wire harness is offered unless the model matches one of the five listed panel
                // kinds; a single match makes the result false.
                return !(this.ModelInfo.IsMyRoomDinRailPanel()
                  || this.ModelInfo.IsAFCIDinRailPanel()
                  || this.ModelInfo.IsDRPResi()
                  || this.ModelInfo.IsSubPlatePanel()
                  || this.ModelInfo.IsLiteTouchDPMSubplate());
            }
        }

        /// <summary>
        /// Determines whether wire harness is supported for this Area Controller.
        /// </summary>
        public bool IsDPMWireHarnessSupported
        {
            get
            {
                return this.Enclosure.IsDPMWireHarnessSupported;
            }
        }
        #endregion

        /// <summary>
        /// Wrapper for ModelInfo.IsAFCIDinRailPanel.
        /// </summary>
        public bool IsAFCIDinRailPanel
        {
            get
            {
                return this.ModelInfo.IsAFCIDinRailPanel();
            }
        }

        /// <summary>
        /// Wrapper for ModelInfo.IsEcoSystem.
        /// </summary>
        public bool IsEcoSystem
        {
            get
            {
                return this.Enclosure.IsEcoSystem;
            }
        }

        /// <summary>
        /// Wrapper for ModelInfo.IsQed.
        /// </summary>
        public bool IsQed
        {
            get
            {
                return this.Enclosure.IsQed;
            }
        }

        /// <summary>
        /// Gets the appearance for the gateway model
        /// </summary>
        public Enum ModelAppearance
        {
            get
            {
                return (Enum)this.Enclosure.ModelInfo.ModelAppearance;
            }
        }

        #region Third Party Device Properties
        /// <summary>
        /// Determines whether the enclosure is having at least one ThirdPartyDevice.
        /// </summary>
        public bool IsThirdPartyDevice
        {
            get
            {
                // True when at least one ThirdPartyDeviceModelView has the ThirdPartyDIN device
                // type.
                return DeviceModelViewCollection.Count(device => device is ThirdPartyDeviceModelView && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyDIN) > 0;
            }
        }
        #endregion
        #region Device Specific Properties
        /// <summary>
        /// Determines whether the Dev panel has DIN rail Power supply
        /// </summary>
        public bool HasDinRailPowerSupply
        {
            get
            {
                return this.hasDinRailPowerSupply;
            }
            set
            {
                if (value != this.hasDinRailPowerSupply)
                {
                    this.hasDinRailPowerSupply = value;
                    this.OnPropertyChanged(nameof(this.HasDinRailPowerSupply));
                }
            }
        }

        /// <summary>
        /// Determines whether Dev panel has a wire landing board
        /// </summary>
        public bool HasWireLandingBoard
        {
            get
            {
                return this.hasWireLandingBoard;
            }
            set
            {
                if (value != this.hasWireLandingBoard)
                {
                    this.hasWireLandingBoard = value;
                    this.OnPropertyChanged(nameof(this.HasWireLandingBoard));
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets a display-appropriate full description for the enclosure.
        /// </summary>
        public override String Description
        {
            get
            {
                // Three hardware enclosure types take the hardware model solution's description.
                // Power panels and GPPanelLP build a power panel description. Every other type
                // uses the enclosure's own description. The tests run in this order, so a type
                // matching both groups would get the hardware description.
                if (this.Enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HWI_PHM_2UE ||
                    this.Enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HWI_PH_4SPE
                    || this.Enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HWQSW_I4SPE)
                {
                    return HardwareModelSolution.Description;
                }
                else if (this.Enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel() ||
                   this.EnclosureType == EnclosureType.GPPanelLP
                    )
                    {
                    // Passes the current UI culture, so the text follows the language selected for
                    // the interface.
                    return this.Enclosure.GetPowerPanelDescription(this.Enclosure.ModelInfo.EnclosureInfo.EnclosureType, I18NManager.CurrentUICulture);
                }
                else
                    return this.Enclosure.Description;
            }
        }

        /// <summary>
        /// Gets the value for Power Panel comments
        /// </summary>
        public String Comments
        {
            get
            {
                // Getter and setter use different objects: the value is read from
                // PowerPanelModelSolution but written to the Enclosure through SetProperty under
                // the name "Comments".
                return PowerPanelModelSolution.Comments;
            }

            set
            {
                // Comparing with the current value skips the SetProperty call when the text is
                // unchanged.
                if (this.Comments != value)
                {
                    this.Enclosure.SetProperty("Comments", value);
                }
            }
        }

        /// <summary>
        /// Gets the enclosure feed size
        /// </summary>
        public Int32 FeedSize
        {
            get
            {
                return PowerPanelModelSolution.FeedSize;
            }
            set
            {
                if (this.FeedSize != value)
                {
                    // The arguments carry the property kind, the new value and the value currently
                    // held by the power panel solution, in that order.
                    this.UpdatePowerPanelModelSolution(
                        new PowerPanelPropertyChangeArguments(PowerPanelProperty.FeedSize, value, PowerPanelModelSolution.FeedSize));
                }
            }
        }

        /// <summary>
        /// Gets the value for AIC Rating of the power panel
        /// </summary>
        public Int32 AICRating
        {
            get
            {
                return PowerPanelModelSolution.AICRating;
            }
            set
            {
                if (this.AICRating != value)
                {
                    // Same pattern as FeedSize, tagged PowerPanelProperty.AICRating; SCCR below follows
                    // it too.
                    this.UpdatePowerPanelModelSolution(
                        new PowerPanelPropertyChangeArguments(PowerPanelProperty.AICRating, value, PowerPanelModelSolution.AICRating));
                }
            }
        }

        /// <summary>
        /// Gets the value for Short Circuit Current Rating (SCCR) of the power panel
        /// </summary>
        public Int32 SCCR
        {
            get
            {
                return PowerPanelModelSolution.SCCR;
            }
            set
            {
                if (this.SCCR != value)
                {
                    this.UpdatePowerPanelModelSolution(
                        new PowerPanelPropertyChangeArguments(PowerPanelProperty.SCCR, value, PowerPanelModelSolution.SCCR));
                }
            }
        }


        /// <summary>
        /// Gets the value for Number of Circuit Selectors of the Power Panel
        /// </summary>
        public Int32 NumberOfCircuitSelectors
        {
            get
            {
                // Unlike the other ratings, the count is read from the Enclosure, and the old
                // value passed to the update also comes from the Enclosure rather than the power
                // panel solution.
                return this.Enclosure.NumberOfCircuitSelectors;
            }

            set
            {
                if (this.NumberOfCircuitSelectors != value)
                {
                    UpdatePowerPanelModelSolution(
                        new PowerPanelPropertyChangeArguments(PowerPanelProperty.NumberOfCircuitSelectors, value, this.Enclosure.NumberOfCircuitSelectors));
                }
            }
        }


        /// <summary>
        /// Gets the collection of connections (Input -> Sensor) for QSHW-INI
        /// </summary>
        public SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>> InputSensorConnections
        {
            get
            {
                // A null field means the collection has not been built yet, so it is created once
                // on first read.
                if (this.inputSensorConnections == null)
                {
                    CreateInputSensorConnections();
                }

                return this.inputSensorConnections;
            }
        }

        /// <summary>
        /// Gets the collection of connections (ballast ports -> Sensor)
        /// </summary>
        public ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>> BallastSensorConnections
        {
            get
            {
                // If any ballast input accessor exists, the connections come from the selected
                // accessor when it is one, otherwise from the first in Accessors order. The view's
                // own ballastSensorConnections field is used only when there is none.
                var ballastInputAccessorsList = Accessors.OfType<BallastInputAccessor>().ToList();
                return ballastInputAccessorsList.Count > 0
                    ? ((selectedAccessor is BallastInputAccessor) ? (BallastInputAccessor)selectedAccessor : Accessors.OfType<BallastInputAccessor>().ToList()[0]).BallastSensorConnections : this.ballastSensorConnections;
            }
        }

        /// <summary>
        /// Gets the numbers of circuit selectors available for a generic panel.
        /// </summary>
        public ReadOnlyCollection<int> CircuitSelectorsForGenericPanel
        {
            get
            {
                // GP_LP panels get the range without 4 and 5, which is 1, 2, 3, 6. Every other
                // panel type gets 1 through 6, as in the line below.
                if (PanelType == PanelType.GP_LP)
                {
                    return Enumerable.Range(MinRangeOfCircuitSelectorsForGenericPanel, MaxRangeOfCircuitSelectorsForGenericPanel).
                        Where(circuitSelector => !circuitSelector.Equals(NumberFour)
                        && !circuitSelector.Equals(NumberFive)).ToList().AsReadOnly();
                }

                return Enumerable.Range(MinRangeOfCircuitSelectorsForGenericPanel, MaxRangeOfCircuitSelectorsForGenericPanel).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Modular panel
        /// </summary>
        public Boolean IsModularPanel
        {
            get
            {
                return this.Enclosure.IsModularPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is LP Dimming Panel.
        /// </summary>
        public Boolean IsLPDimmingPanel
        {
            get
            {
                return this.Enclosure.IsLPDimmingPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Spec Grade Panel
        /// </summary>
        public Boolean IsSpecGradePanel
        {
            get
            {
                return this.Enclosure.IsSpecGradePanel;
            }
        }
        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type XP Panel
        /// </summary>
        public Boolean IsXPPanel
        {
            get
            {
                return this.Enclosure.IsXPPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Legacy XP Panel
        /// </summary>
        public Boolean IsLegacyXPPanel
        {
            get
            {
                return this.Enclosure.IsLegacyXPPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Legacy Panel
        /// </summary>
        public Boolean IsLegacyPanel
        {
            get
            {
                return this.Enclosure.IsLegacyPanel;
            }
        }
        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Generic Panel
        /// </summary>
        public Boolean IsGPPanel
        {
            get
            {
                return this.Enclosure.IsGPPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type High Voltage Legacy Panel
        /// </summary>
        public Boolean IsHighVoltageLegacyPanel
        {
            get
            {
                return this.Enclosure.IsHighVoltageLegacyPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type QS DIN Rail Panel
        /// </summary>
        public Boolean IsQSDinRailPanel
        {
            get
            {
                return this.Enclosure.IsQSDinRailPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Low Voltage Dim Panel.
        /// </summary>
        public Boolean IsLVDinRailPanel
        {
            get
            {
                return this.Enclosure.IsLVDinRailPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Processor.
        /// </summary>
        public Boolean IsProcessor
        {
            get
            {
                return this.Enclosure.IsProcessor;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Legacy Generic Panel
        /// </summary>
        public Boolean IsLegacyGPPanel
        {
            get
            {
                return this.Enclosure.IsLegacyGPPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Legacy Lighting Panel
        /// </summary>
        public Boolean IsLegacyLPPanel
        {
            get
            {
                return this.Enclosure.IsLegacyLPPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type Generic Panel
        /// </summary>
        public Boolean IsGenericPanel
        {
            get
            {
                return this.Enclosure.IsGenericPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether interface to legacy panel is supported
        /// </summary>
        public Boolean IsInterfaceForLegacyPanelSupported
        {
            get
            {
                // Returns the same value as IsLegacyPanel; legacy interface support is taken to be
                // exactly the legacy panel flag.
                return this.Enclosure.IsLegacyPanel;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the enclosure is of type TVM panel
        /// </summary>
        public Boolean IsTVMSupported
        {
            get
            {
                return this.Enclosure.IsTVMSupported;
            }
        }

        /// <summary>
        /// Gets the ModelInfo
        /// </summary>
        public ModelInfo ModelInfo
        {
            get
            {
                return this.Enclosure.ModelInfo;
            }
        }

        /// <summary>
        /// Gets the EnclosureDevicePositionInfos
        /// </summary>
        public ReadOnlyCollection<EnclosureDevicePositionInfo> EnclosureDevicePositionInfos
        {
            get
            {
                return this.Enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos;
            }
        }

        /// <summary>
        /// Gets the EnclosureDeviceInfo
        /// </summary>
        public EnclosureDeviceInfo EnclosureDeviceInfo
        {
            get
            {
                return this.Enclosure.ModelInfo.EnclosureDeviceInfo;
            }
        }

        /// <summary>
        /// Gets the Enclosure RuntimeDomainObject
        /// </summary>
        internal EnclosureRuntimeDomainObject EnclosureRuntimeDomainObject
        {
            get
            {
                // Direct cast of RuntimeDomainObject, so it throws if that object is of another
                // runtime type.
                return (EnclosureRuntimeDomainObject)this.RuntimeDomainObject;
            }
        }

        /// <summary>
        /// Gets the NotInDatabaseDevicesCount
        /// </summary>
        internal int NotInDatabaseDevicesCount
        {
            get
            {
                return this.notInDatabaseDevicesCount;
            }

            set
            {
                if (value != this.notInDatabaseDevicesCount)
                {
                    this.notInDatabaseDevicesCount = value;
                    // Bindings on NumberOfDeviceFailure are told to re-read when this count
                    // changes; no notification is raised under this property's own name.
                    this.OnPropertyChanged("NumberOfDeviceFailure");
                }
            }
        }

        public bool HasDMXDevice
        {
            get
            {
                // Devices without device info are skipped; one DMXPS device is enough to return
                // true.
                return DeviceModelViewCollection.Count(device => device.EnclosureDeviceInfo!= null && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DMXPS) > 0;
            }
        }

        /// <summary>
        /// Gets the maximum number of devices that can be assigned to link 
        /// </summary>
        public int MaximumZoneCountOnEachLoop
        {
            get
            {
                var devices = this.Enclosure.GetEnclosureDevices();
                // The limit comes from the first enclosure device only, so the enclosure must
                // contain at least one device.
                return devices[0].GetMaximumZoneCountOnEachLoop();
            }
        }

        /// <summary>
        /// Get value indicating whether all contained DeviceModelViews are assigned to Link.
        /// </summary>
        public bool AreAllContainedDevicesAssigned
        {
            get
            {
                // A device needs an assignment if it can be assigned to a link, or, in a
                // stand-alone product, if it has power supply outputs. The result is false as soon
                // as one such device has an empty AssignedTo, and true for an empty collection.
                return !this.DeviceModelViewCollection.Any(device => ((device.CanBeAssignedToLink ||
                    (device.PowerSupplyOutputModelViewCollection.Count != 0 &&
                    GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())) && String.IsNullOrEmpty(device.AssignedTo)));
            }
        }

        /// <summary>
        /// Gets a string indicating device names assigned to enclosure.
        /// </summary>
        public String AssignedTo
        {
            get
            {
                String assignedTo = String.Empty;
                // Looked up before the branches, but used only when the enclosure is not
                // HWQSW_I2SPE.
                EnclosureDeviceModelView designatedDevice = this.GetGPCardOrCircuitSelector();

                if (EnclosureType == EnclosureType.HWQSW_I2SPE)
                {
                    // HWQSW_I2SPE enclosures take the assignment of their first HWQS_WSBFPE
                    // device, so such a device must be present.
                    assignedTo = (this.deviceModelViewCollection.Where(eDevice => eDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HWQS_WSBFPE).
                        FirstOrDefault() as EnclosureDeviceModelView).AssignedTo;
                }
                else if (designatedDevice != null)
                {
                    assignedTo = designatedDevice.AssignedTo;
                }
                    
                else if (EnclosureType == EnclosureType.GPPanelLP || EnclosureType == EnclosureType.LightingPanel  || EnclosureType == EnclosureType.HWLP_PP)
                {
                    // Lighting and generic panels combine the text of every link-assignable device
                    // in Position order, one block per device. Both the sort key and the loop
                    // variable cast every entry to EnclosureDeviceModelView.
                    foreach (EnclosureDeviceModelView device in this.DeviceModelViewCollection.OrderBy(device => ((EnclosureDeviceModelView)device).Position))
                    {
                        if (device.CanBeAssignedToLink)
                        {
                            String deviceAssignments = device.AssignedTo;
                            if (!String.IsNullOrEmpty(deviceAssignments))
                            {
                                // Add "PS" number as prefix for multiple device assignment
                                
                                if (this.DeviceModelViewCollection.Count > 1)
                                {
                                    // With more than one device, the first line gets a position
                                    // prefix unless the position is zero or the device is one of
                                    // the two hardwired supplies. For example, Position 2 with
                                    // "Link A" gives "2. Link A".
                                    if (device.Position > 0 &&
                                        device.EnclosureDeviceType !=
                                        EnclosureDeviceType.HardwiredPowerSupply3Amp24V &&
                                        device.EnclosureDeviceType !=
                                        EnclosureDeviceType.HardwiredPowerSupply5Amp)
                                    {
                                        deviceAssignments = $"{device.Position}. {deviceAssignments}";
                                    }

                                    // The replace runs even when the first line was not prefixed.
                                    // For example, a hardwired supply at Position 3 with "A\nB"
                                    // becomes "A\n3. B", and Position 2 with "X\nY" becomes "2.
                                    // X\n2. Y".
                                    deviceAssignments = deviceAssignments.Replace("\n",
                                        $"\n{device.Position}. ");
                                }

                                // The first non-empty block starts the result, and later blocks
                                // are appended after a newline.
                                if (String.IsNullOrEmpty(assignedTo))
                                {
                                    assignedTo = deviceAssignments;
                                }
                                else
                                {
                                    assignedTo = $"{assignedTo}\n{deviceAssignments}";
                                }
                            }
                        }
                    }
                }
                else if (deviceModelViewCollection.FirstOrDefault() is EnclosureDeviceModelView designatedDeviceModelView)
                {
                    // Other enclosure types show the first device's assignment when that device is
                    // an EnclosureDeviceModelView; otherwise the result stays the empty string set
                    // at the start.
                    assignedTo = designatedDeviceModelView.AssignedTo;
                }
                
                return assignedTo;
            }
        }

        /// <summary>
        /// Gets flag indicating whether Enclosure Model View is assignable.
        /// </summary>
        public Boolean IsAssignable
        {
            get
            {
                // Processors are never assignable. Otherwise the enclosure is assignable if any
                // device is, or if the first enclosure device's type requires a power supply link
                // association. The Count test keeps the index from running on an empty list.
                return this.IsProcessor == false &&
                                        (this.DeviceModelViewCollection.Any(device => device.IsAssignable) ||
                                        ((this.Enclosure.ObservableEnclosureDevices.Count > 0) &&
                                            this.Enclosure.ObservableEnclosureDevices[0].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.RequiresPowerSupplyLinkAssociation()));
            }
        }

        /// <summary>
        /// Gets a flag indicating whether LUTENX Enclosure Lighting Interface is assigned.  
        /// </summary>
        public Boolean IsTelneriaEliAssigned
        {
            get
            {
                return this.Enclosure.IsTelneriaEliAssigned;
            }
        }

        /// <summary>
        /// Gets a flag identifying whether the enclosure has been assigned a LUTENX emergency fixture
        /// </summary>
        public Boolean HasAWNEmergencyFixture
        {
            get
            {
                return this.Enclosure.HasAWNEmergencyFixture;
            }
        }

        /// <summary>
        /// Gets a flag to indicate whether the QS Processor is connected to the Emergency port.
        /// </summary>
        public Boolean IsProcessorConnectedToEmergencyPort
        {
            get
            {
                return this.Enclosure.IsProcessorConnectedToEmergencyPort;
            }
        }


        #region PropertyView
        /// <summary>
        /// Gets the icon to be represented in WPF-based UI.
        /// </summary>
        public override Uri Icon
        {
            get
            {

                // A new Uri is created on every read.
                return new Uri("/Resources/Images/EnclosureIcon.jpg", UriKind.RelativeOrAbsolute);
            }
        }
        #endregion 
        #region Icon Properties
        /// <summary>
        /// Returns ture if enclosure type is power over ethernet supported and not a Qs Processor
        /// </summary>
        public override bool CanAssignOnPoE
        {
            get
            {
                // PoE assignment requires a PoE-capable enclosure type. A QS DIN rail panel with
                // no PoE switches of its own is allowed only when one of its processors is itself
                // PoE-capable. Any other supported type, or a DIN rail panel that has switches, is
                // allowed outright.
                if (EnclosureType.IsPowerOverEthernetSupported())
                {
                    if (EnclosureType.IsQSDinRailPanel() && this.PoESwitchModelViewCollection.Any() == false)
                    {
                        return this.ProcessorModelViewCollection.Any(proc => proc.EnclosureType.IsPowerOverEthernetSupported());
                    }

                    return true;
                }

                return false;
            }
        }
        #endregion

        #region DRP & IQFC Firmware Specific
        /// <summary>
        /// Gets/Sets the flag indicating whether the enclosure is selected for firmware upgrade or not.
        /// </summary>
        public Boolean? IsFirmwareUpgradeRequested
        {
            get
            {
                return this.isFirmwareUpgradeRequested;
            }

            set
            {
                // Propagation runs only on change: the parent area is updated first, then child
                // processors receive the same value, including null.
                if (this.isFirmwareUpgradeRequested != value)
                {
                    this.isFirmwareUpgradeRequested = value;
                    this.OnPropertyChanged("IsFirmwareUpgradeRequested");
                    UpdateParentAreaFirmwareUpgradeChecked(value);
                    UpdateFirmwareUpgradeCheckedForChildProcessors(value);
                }
            }
        }
        /// <summary>
        /// Gets/Sets the flag indicating whether the device is selected for firmware upgrade or not.
        /// </summary>
        public Boolean? IsDeviceFirmwareUpgradeRequested
        {
            get
            {
                return this.isDeviceFirmwareUpgradeRequested;
            }

            set
            {
                if (this.isDeviceFirmwareUpgradeRequested != value)
                {
                    // Same order as IsFirmwareUpgradeRequested, but with its own field and its own
                    // parent and child update methods, so the device-level selection is held apart
                    // from the enclosure-level one.
                    this.isDeviceFirmwareUpgradeRequested = value;
                    this.OnPropertyChanged("IsDeviceFirmwareUpgradeRequested");
                    UpdateParentAreaDeviceFirmwareUpgradeChecked(value);
                    UpdateDeviceFirmwareUpgradeCheckedForChildProcessors(value);
                }
            }
        }
        #endregion

        #region QSFPS 
       
        /// <summary>
        ///Gets or sets Number of Child links
        /// </summary>
        public Int32 NumberOfChildLinks
        {
            get
            {
                // Reads the link count from the properties of the first device, so the enclosure
                // must contain at least one device.
                return this.DeviceModelViewCollection[0].PropertiesModelView.NumberOfLinks;
            }

            set
            {
                if (this.NumberOfChildLinks != value)
                {
                    // No value is stored here. A changing event carrying the old and new counts
                    // goes to handlers, then a changed notification is queued at Render priority
                    // so bindings re-read the count afterwards.
                    BelridorPropertyChangingEventArgs eventArgs = new BelridorPropertyChangingEventArgs("NumberOfChildLinks", this.NumberOfChildLinks, value);
                    OnPropertyChanging(eventArgs);
                    RaisePropertyChangedEventAsync("NumberOfChildLinks", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public bool IsJBoxModel
        {
            get
            {
                return this.DeviceModelViewCollection[0].EnclosureDeviceInfo.IsJBoxModel;
            }
            set
            {
                // The assigned value is not used: any assignment calls SelectAlternateQSMModel on
                // the first device's properties and then notifies.
                this.DeviceModelViewCollection[0].PropertiesModelView.SelectAlternateQSMModel();
                this.OnPropertyChanged("IsJBoxModel");
            }
        }

        public bool IsGettingPowerFromDeviceSpecificPluginPowerSupply
        {
            get
            {
                return this.DeviceModelViewCollection[0].IsGettingPowerFromDeviceSpecificPluginPowerSupply;
            }
            set
            {
                // The value goes to IncludePluginPowerSupply, while the getter reads the state
                // back from the first device, so the bound value always reflects that device.
                this.IncludePluginPowerSupply(value);
                this.OnPropertyChanged("IsGettingPowerFromDeviceSpecificPluginPowerSupply");

            }
        }
       
        #endregion

        #region ESN

        /// <summary>
        /// Gets a flag the stiindicating whether the ESN of at least one device <br /> 
        /// contained in this MV supports interface.
        /// </summary>
        public Boolean IsESNSupportsInterface
        {
            get
            {
                // Only EnclosureDeviceModelView entries with device info are considered; one
                // supporting device is enough.
                return this.DeviceModelViewCollection.OfType<EnclosureDeviceModelView>()
                    .Any(device => device.EnclosureDeviceInfo != null && device.IsESNSupportsInterface);
            }
        }
        #endregion

        /// <summary>
        /// Gets or Sets a flag indicating whether to show all modules or not.
        /// </summary>
        ///<remarks>
        /// This property has been added for TQSG. WARNING: Please cross check with all component's to not to break thermal QS.
        ///</remarks>
        public Boolean ShowAllModules
        {
            get
            {
                return this.showAllModules;
            }
            set
            {
                if (this.showAllModules != value)
                {
                    this.showAllModules = value;
                    this.RaisePropertyChangedEvent("ShowAllModules");
                }
            }
        }
        public VoltageTypes AlternateWiringVoltage
        {
            get { return this.Enclosure.AlternateWiringVoltage; }
            set
            {
                // Only a different voltage is written to the Enclosure; this view raises no change
                // notification for it.
                if (this.Enclosure.AlternateWiringVoltage != value)
                {
                    this.Enclosure.AlternateWiringVoltage = value;
                }
            }
        }

        public ListCollectionView DomesticAthenaDinPanelComponents
        {
            get
            {
                // A new grouped view is built on every read from the enclosure's panel components
                // and grouped by ModuleType. The second argument names the view by joining the
                // class and property names.
                return new ObservableListCollectionView(DomesticAthenaPanelHelper.GetObservablePanelComponentCollection(this.Enclosure).ToList(), nameof(EnclosureModelView) + "_" + nameof(DomesticAthenaDinPanelComponents))
                {
                    GroupDescriptions = { new PropertyGroupDescription("ModuleType") }
                };
            }
        }


        public override IEnumerable<IPoEPortConnectableModelView> PoEConnectableModelViews
        {
            get
            {
                // Only processors that implement IPoEPortConnectableModelView are returned, as a
                // new list made at read time.
                return this.ProcessorModelViewCollection.OfType<IPoEPortConnectableModelView>().ToList();
            }
        }

        /// <summary>
        /// gets the collection of Power over Etherent switches which contain the POE ports as their child model views
        /// </summary>
        public PoESwitchModelViewCollection PoESwitchModelViewCollection
        {
            get
            {
                if (this.poESwitchModelViewCollection == null)
                {
                    // The switch collection is built over the enclosure's observable switches and
                    // is given this view.
                    this.poESwitchModelViewCollection = new PoESwitchModelViewCollection(this.Enclosure.ObservablePoESwitches, this);
                }
                return this.poESwitchModelViewCollection;
            }
        }

        /// <summary>
        /// The processors of the enclosure, built on first read over its observable processors and
        /// followed by ProcessorModelViewCollection_CollectionChanged.
        /// </summary>
        public ProcessorModelViewCollection ProcessorModelViewCollection
        {
            get
            {
                if (this.processorModelViewCollection == null)
                {
                    this.processorModelViewCollection = new ProcessorModelViewCollection(this.Enclosure.ObservableProcessors, this);
                    this.processorModelViewCollection.CollectionChanged += ProcessorModelViewCollection_CollectionChanged;
                }
                return this.processorModelViewCollection;
            }
        }

        /// <summary>
        /// The panel components of the enclosure, built on first read over its observable
        /// components and followed by PanelComponentModelViewCollection_CollectionChanged.
        /// </summary>
        public PanelComponentModelViewCollection PanelComponentModelViewCollection
        {
            get
            {
                if (this.panelComponentModelViewCollection == null)
                {
                    this.panelComponentModelViewCollection = new PanelComponentModelViewCollection(this.Enclosure.ObservablePanelComponents, this);
                    this.panelComponentModelViewCollection.CollectionChanged += PanelComponentModelViewCollection_CollectionChanged;
                }
                return this.panelComponentModelViewCollection;
            }
        }

        /// <summary>
        /// gets all child poePortModelviews by expanding PoESwicth Modelview Collection
        /// </summary>
        public override IEnumerable<PoEPortModelView> AllChildPoEPortModelViewCollection
        {
            get
            {
                if (this.poEPortModelViewCollection == null)
                {
                    //since we support only one poe filter on the poEPortModelViewCollection
                    if (this.PoESwitchModelViewCollection.Any())
                    {
                        // With several switches, ports of the second and later switches are not
                        // part of this collection.
                        this.poEPortModelViewCollection = this.PoESwitchModelViewCollection[0].PoEPortModelViewCollection;
                    }
                    else
                    {
                        // Once the empty list is stored, this getter returns it on later reads
                        // rather than checking the switches again.
                        this.poEPortModelViewCollection = new List<PoEPortModelView>();
                    }
                }

                return this.poEPortModelViewCollection;
            }
        }

        /// <summary>
        /// Gets a collection of ProcessorModelView filtered on the ProcessorLinkType
        /// </summary>
        public ObservableFilteredCollection<ProcessorModelView> ProcessorModelViewCollectionFilteredOnLinkType
        {
            get
            {
                if (processorModelViewCollectionFilteredOnLinkType == null)
                {
                    // The filter keeps processors that have at least one entry in
                    // LinkNodeMVCollectionFilteredOnLinkType. The last argument is the name given
                    // to the filtered collection.
                    processorModelViewCollectionFilteredOnLinkType = new ObservableFilteredCollection<ProcessorModelView>(DomainModelViewCollectionFilter, ProcessorModelViewCollection, "LinkNodeMVCollectionFilteredOnLinkType");
                }

                return processorModelViewCollectionFilteredOnLinkType;
            }
        }

        /// <summary>
        /// obsever filter created to filter the processors with atleast one linkNode which repreents the links of DaliProcessorLink
        /// </summary>
        /// <param name="processorModelView"></param>
        /// <returns></returns>
        private bool DomainModelViewCollectionFilter(object processorModelView)
        {
            bool flag = false;

            // Casts without a type test, so the filtered source must contain only
            // ProcessorModelView items.
            if (((ProcessorModelView)processorModelView).LinkNodeMVCollectionFilteredOnLinkType.Any())
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// Gets the lnet model
        /// </summary>
        public BelridorConnectBridgeModelView ConnectBridgeModelView
        {
            get
            {
                // Returns null when the enclosure has no connect bridge. Otherwise it returns the
                // view held by ModelViewCache for that bridge, so repeated reads go through the
                // cache.
                return this.Enclosure.ConnectBridge != null ? ModelViewCache.GetModelView<BelridorConnectBridgeModelView>(((IDomainObject)this.Enclosure.ConnectBridge)) : null;
            }
        }
    }
}

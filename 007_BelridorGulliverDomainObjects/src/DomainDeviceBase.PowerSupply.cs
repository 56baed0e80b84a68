/*
 * Defines the shared base for installed physical devices, combining model-info lookups with lazily
 * fetched child lists to answer power, compatibility, engraving and addressing questions. Power
 * figures are summed across the device's power supply outputs, which are fetched on first read and
 * cached, while the device's own capacity comes from its model info's power supply data.
 * Compatible models are drawn from switchleg load interface results, which UpdateInterfacePrivate
 * builds on first access and which are then filtered by user channel and by the project's model
 * filter. Button kit model numbers are put together from the button kit's base number, a color
 * abbreviation and an engraving suffix, and a final Palladiom stand-alone step replaces any
 * earlier result. Property addresses on RF links are rebuilt from scratch: every map is first
 * unassigned, then numbered in switchleg controller, zone control UI and scene controller order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using BleapShadeAssociation = Belridor.Gulliver.DomainObjects.RemoteAreaDomainObjectAssociation;

namespace Belridor.Gulliver.DomainObjects
{
    #region Using Directives


    #endregion

    /// <summary>
    /// All owned link enabled strategically interconnected physical devices must inherit from this
    /// class. Examples include keypads, sensors, shades and thermostats Objects of this type denote
    /// physical hardware devices that are assigned to floorplan and populate project inventory
    /// List.
    /// Additionally, Objects of this type provide an inherent mechanism to support retrieving and
    /// working with all control(s) on the device in an abstract fashion.
    /// </summary>
    /// <remarks>This class is a dual parent class. It also assumes a distinctive child role.</remarks>
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IBelridorCloudSyncable, IMyProjectSyncable,
        IAssociationObject<DomainDeviceBase, PowerSupplyOutput>
    {
        #region Properties

        #region Public Properties

        /// <summary>
        /// Gets the parent power supply output this device is assigned to
        /// </summary>
        /// <value> The parent power supply output. </value>
        public PowerSupplyOutput PowerSupplyOutputAssignedTo
        {
            // Returns the lazily loaded reference as it is, so it is null while the device is not
            // assigned to an output; IsDeviceDrawingPowerFromPowerSupplyingTLink checks for that
            // null before it reaches the output's parent.
            get
            {
                return LazyLoadedPowerSupplyOutputAssignedTo;
            }
        }

        /// <summary>
        /// This property returns the total power closure defined in the device information.
        /// </summary>
        public int TotalPowerSupply
        {
            get
            {
                // Capacity comes only from the model info, not from the assigned outputs; a model
                // with no PowerSupplyInfo reports 0, the same fallback
                // TotalPowerSupplyWithoutShade uses.
                PowerSupplyInfo powerSupplyInfo = ModelInfo.PowerSupplyInfo;
                if (powerSupplyInfo != null)
                {
                    return powerSupplyInfo.TotalPowerSupply;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// This property returns the remaining power supply available on the device
        /// This will return the remaining power which is zero or a non negative power which is actually available on this device
        /// If the remaining power is negative, it will be reported as zero
        /// </summary>
        public virtual double RemainingPowerSupply
        {
            get
            {
                // Adds up each output's own remaining figure, and the sum itself is not clamped
                // here. Example: outputs reporting 12 and 3.5 give 15.5, and a device with no
                // outputs gives 0.
                double remainingSupply = 0;
                foreach (PowerSupplyOutput powerSupplyOutput in this.ChildPowerSupplyOutputs)
                {
                    remainingSupply += powerSupplyOutput.RemainingPowerSupply;
                }

                return remainingSupply;
            }
        }

        /// <summary>
        /// This property returns the total power used by switchleg interfaces or other equipments which are getting power from this device
        /// </summary>
        public double TotalUsedPowerSupply
        {
            get
            {
                // Sums used power across every output, whatever is drawing from it; with no
                // outputs the result is 0.
                double totalSupply = 0;
                foreach (PowerSupplyOutput powerSupplyOutput in this.ChildPowerSupplyOutputs)
                {
                    totalSupply += powerSupplyOutput.TotalUsedPowerSupply;
                }

                return totalSupply;
            }
        }

        /// <summary>
        /// Gets the total used power supply without shade.
        /// </summary>
        public double TotalUsedPowerSupplyWithoutShade
        {
            get
            {
                double totalSupply = 0;
                // A whole output is skipped if any device on it is a shade, so non-shade devices
                // that share that output are left out too. Example: output A with only keypads
                // using 20 and output B with a shade and a keypad using 30 give 20.
                foreach (PowerSupplyOutput powerSupplyOutput in this.ChildPowerSupplyOutputs)
                {
                    if (!powerSupplyOutput.ObservableAssignedPowerDrawnDevices.Any(s => s.DeviceFamilyType == DeviceFamily.Shade))
                    {
                        totalSupply += powerSupplyOutput.TotalUsedPowerSupply;
                    }
                }
                return totalSupply;
            }
        }

        /// <summary>
        /// Gets the total power supply without shade.
        /// </summary>
        public int TotalPowerSupplyWithoutShade
        {
            get
            {
                int totalSupplyWithOutShade = 0;
                // Uses the opposite test to TotalUsedPowerSupplyWithoutShade: only outputs that
                // carry at least one shade are counted, and their used power is taken off the
                // model's total capacity below.
                foreach (PowerSupplyOutput powerSupplyOutput in this.ChildPowerSupplyOutputs)
                {
                    if (powerSupplyOutput.ObservableAssignedPowerDrawnDevices.Any(s => s.DeviceFamilyType == DeviceFamily.Shade))
                    {
                        // Each output's value is truncated to int before it is added, so fractions
                        // are dropped per output: two shade outputs using 10.9 each add 20, not
                        // 21.
                        totalSupplyWithOutShade += (int)powerSupplyOutput.TotalUsedPowerSupply;
                    }
                }
                PowerSupplyInfo powerSupplyInfo = ModelInfo.PowerSupplyInfo;
                if (powerSupplyInfo != null)
                {
                    // Example: capacity 100 with shade outputs adding up to 37 returns 63; nothing
                    // clamps the result, so it goes negative when shade usage is larger than
                    // capacity.
                    return powerSupplyInfo.TotalPowerSupply - totalSupplyWithOutShade;
                }
                else
                {
                    // Without PowerSupplyInfo the answer is 0 even when shade outputs exist, which
                    // matches TotalPowerSupply.
                    return 0;
                }
            }
        }

        /// <summary>
        /// The list of switch leg controllers on this device... the list is a contents list i.e. calling add/remove on it has no effect -
        /// the list returned is detached from the real data and is used for read-only purposes only
        /// </summary>
        protected PowerSupplyOutputList ChildPowerSupplyOutputs
        {
            get
            {
                // The list is created and fetched on the first read only; later reads reuse it,
                // and every power total in this class loops over it.
                if (childPowerSupplyOutputs == null)
                {
                    childPowerSupplyOutputs = new PowerSupplyOutputList(this, "ChildPowerSupplyOutputs");
                    childPowerSupplyOutputs.Fetch();
                }

                return childPowerSupplyOutputs;
            }
        }

        /// <summary>
        /// Gets the child power supply link associations.
        /// </summary>
        /// <value>The child power supply link associations.</value>
        private PowerSupplyLinkAssociationList ChildPowerSupplyLinkAssociations
        {
            get
            {
                // Created and fetched once on first access; GetChildPowerSupplyLinkAssociations
                // and ObservablePowerSupplyLinkAssociations both read through it, so they share
                // that one fetch.
                if (childPowerSupplyLinkAssociations == null)
                {
                    childPowerSupplyLinkAssociations = new PowerSupplyLinkAssociationList(this, "ChildPowerSupplyLinkAssociations");
                    childPowerSupplyLinkAssociations.Fetch();
                }

                return childPowerSupplyLinkAssociations;
            }
        }

        /// <summary>
        /// Gets the child power supply link associations.
        /// </summary>
        public ReadOnlyCollection<PowerSupplyLinkAssociation> GetChildPowerSupplyLinkAssociations()
        {
            // Hands out the list's contents as a ReadOnlyCollection, which offers no add or
            // remove.
            return ChildPowerSupplyLinkAssociations.GetContents();
        }

        /// <summary>
        /// Observable list of power supply link association
        /// </summary>
        public BelridorObservableReadOnlyCollection<PowerSupplyLinkAssociation> ObservablePowerSupplyLinkAssociations
        {
            get
            {
                // Gives the observable form of the same contents that
                // GetChildPowerSupplyLinkAssociations returns, for callers that follow changes.
                return ChildPowerSupplyLinkAssociations.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the compatible model info.
        /// <remarks>
        /// <para> For device-only MWS-s, the set doesn't exist - returns empty list </para>
        /// <para> For RF link - return only the
        /// list of devices without flagging for engraving such as standard device or when flagged
        /// for engraving, if engraving is available. </para> 
        /// <para> For non RF link - Based on the set, return matching
        /// models. Models with power closure must be matched only if a corresponding power supply
        /// is available. DWS-s must be matched with a validation - return the DWS only if it is
        /// compatible at current location on the communication link. </para>
        /// </remarks>
        /// </summary>
        /// <value> The compatible model infos. </value>
        public ReadOnlyCollection<ModelInfo> CompatibleModelInfos
        {
            get
            {
                // Results go through three steps: skip a device model that has already been
                // collected, require the result's load interface, if it has one, to be allowed for
                // the user channel, then require the device model to be allowed for the user
                // channel and accepted by the project's model filter.
                List<ModelInfo> tempCompatibleModelInfos = new List<ModelInfo>();

                // Reading SingleSWLCLoadInterfaceResults may run UpdateInterfacePrivate on first
                // access; with no results the project is never fetched and an empty collection is
                // returned.
                if (this.SingleSWLCLoadInterfaceResults.Count > 0)
                {
                    Project project = Project.Fetch();
                    foreach (SingleSwitchlegLoadInterfaceCalculationResult result in this.SingleSWLCLoadInterfaceResults)
                    {
                        // The duplicate check comes before the filters, so a device model rejected
                        // for one result can still be added by a later result whose load interface
                        // passes. Example: results (M, disallowed interface) then (M, no
                        // interface) add M once, from the second result.
                        if (!tempCompatibleModelInfos.Contains(result.DeviceModelInfo))
                        {
                            if (result.LoadInterfaceModelInfo == null || result.LoadInterfaceModelInfo.IsModelInfoAllowedForUserChannel())
                            {
                                if (result.DeviceModelInfo.IsModelInfoAllowedForUserChannel() && project.IsModelFiltered(result.DeviceModelInfo))
                                {
                                    tempCompatibleModelInfos.Add(result.DeviceModelInfo);
                                }
                            }
                        }
                    }
                }

                return tempCompatibleModelInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// All single switchleg results in the device including obsolete devices
        /// </summary>
        public ReadOnlyCollection<ModelInfo> CompatibleModelInfosWithObsolete
        {
            get
            {
                List<ModelInfo> tempCompatibleModelInfos = new List<ModelInfo>();
                // Applies the same filtering as CompatibleModelInfos, but over results that
                // include obsolete devices; here the project is fetched up front even when there
                // are no results.
                Project project = Project.Fetch();
                foreach (SingleSwitchlegLoadInterfaceCalculationResult result in GetSingleSwitchLegLoadInterfaceResultsWithObsolete())
                {

                    if (!tempCompatibleModelInfos.Contains(result.DeviceModelInfo))
                    {
                        if (result.LoadInterfaceModelInfo == null || result.LoadInterfaceModelInfo.IsModelInfoAllowedForUserChannel())
                        {
                            if (result.DeviceModelInfo.IsModelInfoAllowedForUserChannel() && project.IsModelFiltered(result.DeviceModelInfo))
                            {
                                tempCompatibleModelInfos.Add(result.DeviceModelInfo);
                            }
                        }
                    }
                }

                return tempCompatibleModelInfos.AsReadOnly();
            }
        }

        #region Engraving Properties

        /// <summary>
        /// Gets a value indicating whether engraving is supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if engraving is supported; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsEngravingSupported
        {
            get
            {
                // Base devices report no engraving support; subclasses override this, and
                // GetButtonKitModelNumber adds its generic engraving suffix only when this is
                // true.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device can be ordered for engraving.
        /// </summary>
        /// <value>
        /// <c>true</c> if this device can be ordered for engraving; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CanDeviceBeOrderedForEngraving
        {
            get
            {
                // Defaults to false for the base device; subclasses decide for themselves.
                return false;
            }
        }

        #endregion Engraving Properties

        /// <summary>
        /// Determines whether any non-smart non-emergency load is assigned to the device
        /// </summary>
        /// <value>
        /// 	<c>true</c> if any non-smart non-emergency load assigned; otherwise, <c>false</c>.
        /// </value>
        public bool IsAnyNonSmartNonEmergencyLoadAssigned
        {
            get
            {
                // Scans the locally assigned switch legs. A smart load never counts here, whatever
                // its emergency mode, and a device with no legs gives false.
                return GetLocallyAssignedSwitchLegs().Any(p => !p.IsSmartLoad && !p.EmergencyModeType.IsEmergencyModeType());
            }
        }

        /// <summary>
        /// Determines whether any non-smart emergency load is assigned to the device
        /// </summary>
        /// <value>
        /// 	<c>true</c> if any non-smart emergency load assigned; otherwise, <c>false</c>.
        /// </value>
        public bool IsAnyNonSmartEmergencyLoadAssigned
        {
            get
            {
                // Mirrors the non-emergency check: it looks for non-smart legs whose emergency
                // mode type counts as emergency.
                return GetLocallyAssignedSwitchLegs().Any(p => !p.IsSmartLoad && p.EmergencyModeType.IsEmergencyModeType());
            }
        }

        /// <summary>
        /// Determines whether the any emergency load is assigned to the device
        /// </summary>
        /// <value>
        /// 	<c>true</c> if any emergency load assigned; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsAnyEmergencyLoadAssigned
        {
            get
            {
                // Unlike the two non-smart checks, smart loads are included; any leg with an
                // emergency mode type makes this true.
                return GetLocallyAssignedSwitchLegs().Any(load => load.EmergencyModeType.IsEmergencyModeType());
            }
        }

        /// <summary>
        /// This is the list of SwitchLegCalculationResults for the configuration on this device. There should be a single result for
        /// each interface option supported by this device.
        /// </summary>
        protected List<SingleSwitchlegLoadInterfaceCalculationResult> SingleSWLCLoadInterfaceResults
        {
            get
            {
                // The field is set before UpdateInterfacePrivate runs, so a read of this property
                // during that call gets the same list instead of starting another update; the list
                // is rebuilt only while the field is null.
                if(singleSWLCLoadInterfaceResults == null)
                {
                    singleSWLCLoadInterfaceResults = new List<SingleSwitchlegLoadInterfaceCalculationResult>();
                    this.UpdateInterfacePrivate();
                }

                return singleSWLCLoadInterfaceResults;
            }             
        }

        /// <summary>
        ///  This is the combined results for Dictionary<Usage for SWLC, Result of multi switchleg evaluation>
        /// </summary>
        protected Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> MultiSWLCLoadInterfaceResult
        {
            get 
            {
                // Follows the same first-access pattern as SingleSWLCLoadInterfaceResults: the
                // dictionary is assigned empty first, then UpdateInterfacePrivate fills it.
                if(multiSWLCLoadInterfaceResult == null)
                {
                    multiSWLCLoadInterfaceResult = new Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>>();
                    UpdateInterfacePrivate();
                }

                return multiSWLCLoadInterfaceResult;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the check power limits for load interface.
        /// </summary>
        /// <value>
        /// <c>true</c> if the check power limits for load interface; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CheckPowerLimitsForLoadInterface
        {
            get
            {
                // Power limits are checked by default; subclasses can override this to return
                // false.
                return true;
            }
        }

        /// <summary>
        /// Gets the full model number of the device.
        /// </summary>
        public string BelridorModelNumber
        {
            get
            {
                // Computed by GetFullBelridorModelNumber on every read, not cached;
                // GetButtonKitModelNumber uses it for engravable devices without a button kit and
                // for some RF Dart keypads.
                return GetFullBelridorModelNumber();
            }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the available options of this device.
        /// </summary>
        /// <value>The child available options.</value>
        internal AvailableOptionList ChildAvailableOptions
        {
            get
            {
                // Created and fetched on first access, then reused.
                if(childAvailableOptions == null)
                {
                    childAvailableOptions = new AvailableOptionList(this, "ChildAvailableOptions");
                    childAvailableOptions.Fetch();
                }

                return childAvailableOptions;
            }
        }

        /// <summary>
        /// Determines whether the device is a device specific plugin power supply.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is device specific plugin power supply]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceSpecificPluginPowerSupply
        {
            get
            {
                // True only for a model that has power supply data which cannot be assigned to all
                // devices; a model without PowerSupplyInfo gives false.
                return ModelInfo.PowerSupplyInfo != null && ModelInfo.PowerSupplyInfo.CanBeAssignedToAllDevices == false;
            }
        }

        /// <summary>
        /// Tells whether the output this device draws power from belongs to a device whose
        /// enclosure type supports TLink on its power supply outputs.
        /// </summary>
        public bool IsDeviceDrawingPowerFromPowerSupplyingTLink
        {
            get
            {
                bool isDeviceDrawingPowerFromPowerSupplyingTLink = false;
                // An unassigned device always gives false; otherwise the answer depends only on
                // the parent device's EnclosureDeviceInfo, which must exist and report TLink
                // support.
                if (this.PowerSupplyOutputAssignedTo != null)
                {
                    var assignedParentObj = this.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
                    isDeviceDrawingPowerFromPowerSupplyingTLink = assignedParentObj.ModelInfo.EnclosureDeviceInfo != null && 
                                               assignedParentObj.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDeviceSupportTLinkOnPowerSupplyOutputs();
                }
                return isDeviceDrawingPowerFromPowerSupplyingTLink;
            }
        }

        /// <summary>
        /// Get all device specific plugin power supplies available for device. 
        /// This property should return power supplies that can't be assigned to all devices.
        /// </summary>
        /// <value>
        /// Collection of all device specific plugin power supply ModelInfos
        /// </value>
        public ReadOnlyCollection<ModelInfo> DeviceSpecificPluginPowerSupplies
        {
            get
            {
                // Computed once from the project's transformer plug at the time of the first read
                // and reused while the field stays set; each read wraps the cached list in a new
                // read-only view.
                if (deviceSpecificPluginPowerSupplies == null)
                {
                    TransformerType transformerTypeForProject = Project.Fetch().TransformerPlug;
                    deviceSpecificPluginPowerSupplies = ModelInfo.GetDeviceSpecificPluginPowerSupplies(transformerTypeForProject);
                }

                return deviceSpecificPluginPowerSupplies.AsReadOnly();
            }
        }

        /// <summary>
        /// This property retrieves whether the device impelments the backlight support based on model info
        /// </summary>
        public bool CanChangeBacklightAtButtonLevel
        {
            get
            {
                // Delegates to GetCanChangeBacklightAtButtonLevel on every read; nothing is
                // cached.
                return GetCanChangeBacklightAtButtonLevel();
            }
        }

        /// <summary>
        /// This property retrieves whether the backlight brightness level can be set
        /// </summary>
        public bool CanBacklightBrightnessBeChanged
        {
            get
            {
                // Delegates to GetCanChangeBacklightLevel on every read.
                return GetCanChangeBacklightLevel();
            }
        }

        /// <summary>
        /// Gets or sets the Order the device needs to be placed on the communication link
        /// </summary>
        public int OrderOnCommunicationLink
        {
            get
            {
                return orderOnCommunicationLink;
            }

            // Writes go through SetProperty, keyed by the property name, instead of assigning the
            // backing field directly; the getter reads the field.
            set
            {
                SetProperty("OrderOnCommunicationLink", value);
            }
        }

        /// <summary>
        /// Gets or sets the power assignment group number.
        /// </summary>
        /// <value>The power assignment group number.</value>
        public int PowerAssignmentGroupNumber
        {
            get
            {
                return this.powerAssignmentGroupNumber;
            }

            // Like OrderOnCommunicationLink, the value is written through SetProperty, not
            // straight into the field.
            set
            {
                this.SetProperty("PowerAssignmentGroupNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the backlight level.
        /// </summary>
        /// <value>The backlight level.</value>
        public int BacklightLevel
        {
            get
            {
                return backlightLevel;
            }
            // Written through SetProperty, keyed by the property name, like the other settable
            // properties here.
            set
            {
                this.SetProperty("BacklightLevel", value);
            }
        }

        /// <summary>
        /// This property gets the device color property of the device. 
        /// Interface change as we support not only control Station device but also ekwb
        /// </summary>
        /// <value>The device color info.</value>
        public ColorInfo DeviceColorInfo
        {
            get
            {
                // Only a ControlStationDevice has a color here; every other device gets null, so
                // code that reads Abbreviation from it needs a control station device.
                return (this as ControlStationDevice)!=null ? ((ControlStationDevice)this).DeviceColor : null;
            }
        }

        /// <summary>
        /// This property returns buttonkitinfo of the keypad device
        /// </summary>
        public ButtonKitInfo ButtonKitInfo
        {
            get
            {
                // Null when the model has no ControlStationDeviceInfo, which sends
                // GetButtonKitModelNumber to its branch for devices without a kit.
                return this.ModelInfo.ControlStationDeviceInfo != null ? this.ModelInfo.ControlStationDeviceInfo.ButtonKitInfo : null;
            }
        }

        /// <summary>
        /// This property returns button kit model number for the device
        /// For 4BEs/5BEs, it will return null if there is no Engravable buttonkit associated
        /// </summary>
        public string ButtonKitModelNumber
        {
            get
            {
                // Devices that are not control station devices get an empty string; control
                // station devices pass their own IsEngraved flag.
                string modelNumber = string.Empty;
                ControlStationDevice csd = this as ControlStationDevice;
                if(csd != null)
                {
                   modelNumber = this.GetButtonKitModelNumber(csd.IsEngraved);
                }

                return modelNumber;
            }
        }

        /// <summary>
        ///This method returns button kit model number for the device based on isEngraved property
        /// For 4BEs/5BEs, it will return null if there is no Engravable buttonkit associated
        /// </summary>
        public string GetButtonKitModelNumber(bool isEngraved)
        {
            // Starts as an empty string, which is also the result for a device that has no button
            // kit, is not four-button engravable and is not a Palladiom keypad with stand-alone
            // engraving.
            string modelNumber = string.Empty;
            ControlStationDevice controlStationDevice = this as ControlStationDevice;
            // A custom QS keypad that has its own button kit number returns that number unchanged
            // and skips all color, engraving and Palladiom handling.
            if (controlStationDevice != null && controlStationDevice.IsCustomQSKeypad &&
                !string.IsNullOrEmpty(controlStationDevice.CustomButtonKitModelNumber))
            {
                return controlStationDevice.CustomButtonKitModelNumber;
            }

            if (this.ButtonKitInfo != null)
            {
                // Holds the engraving suffix chosen below, leading dash included; it stays empty
                // when no branch sets it, and only the Palladiom-finish and default branches use
                // it.
                string backToEngraveBaseValue = string.Empty;

                // For Potntiometers, there is no "-NGR" at the end of button Kit Model Number
                if (controlStationDevice != null &&
                    (controlStationDevice.DeviceClassType == DeviceClassType.QuantumRemote ||
                    controlStationDevice.DeviceClassType == DeviceClassType.QuantumDimmerRemote ||
                    controlStationDevice.DeviceClassType == DeviceClassType.QuantumSwitchRemote ||
                    controlStationDevice.DeviceClassType == DeviceClassType.SwitchPRORemote ||
                    controlStationDevice.DeviceClassType == DeviceClassType.DimmerPRORemote))
                {
                    // For these remote classes the suffix comes from the applied engraving code,
                    // not from isEngraved, and is left out when the code is NotDefined.
                    if (controlStationDevice.AppliedEngravingCode != EngravingCodeType.NotDefined)
                    {
                        backToEngraveBaseValue = "-" + controlStationDevice.AppliedEngravingCode.ToString();
                    }
                }
                else if (controlStationDevice != null && controlStationDevice.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                        this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.DWCA)
                {
                    // The DWCA family, judged by the first family category only, builds a colored
                    // model number and returns at once, so the Palladiom stand-alone step at the
                    // end never runs for it.
                    string modelnumberWithDWCA = this.ButtonKitInfo.ModelInfo.GetBelridorModelNumberWithColor(controlStationDevice.DeviceColorInfo.Abbreviation);
                    if (isEngraved)
                    {
                        // The engraving text is looked up through BelridorI18NReader, not written
                        // into the code.
                        modelnumberWithDWCA = modelnumberWithDWCA + "-" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ENGRAVE_BASE_TEXT);
                    }

                    // TWQS-9055
                    return modelnumberWithDWCA;
                }
                else if (this.IsEngravingSupported && isEngraved)
                {
                    // In the generic case the engraving suffix is added only when the device
                    // supports engraving and the caller asks for an engraved kit.
                    backToEngraveBaseValue = "-" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ENGRAVE_BASE_TEXT);
                }

                // A device with the Palladiom finish that is not itself a Palladiom keypad takes
                // the abbreviation of this model's default color, not the device color. Example:
                // button kit base B, default color abbreviation C and suffix S give B-C-S.
                if (controlStationDevice != null && controlStationDevice.ColorFinish == ColorFinish.Palladiom && !controlStationDevice.IsPalladiomKeypad)
                {
                    modelNumber = string.Concat(
                        this.ButtonKitInfo.ModelInfo.BelridorModelNumberBase, 
                        "-",
                        this.ModelInfo.DefaultColorInfo(DomainUtilityFunctions.GetDefaultColorInfoId()).Abbreviation, 
                        backToEngraveBaseValue);
                }
                else if (controlStationDevice != null && controlStationDevice.ModelInfo.ControlStationDeviceInfo != null && 
                         controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported())
                {
                    // Devices that support multiple button kits leave the whole number to
                    // FaceplateCalculator, which gets isEngraved and the button color; the suffix
                    // built above is not used.
                    modelNumber = FaceplateCalculator.GetButtonKitModelNumber(controlStationDevice.FaceplateSystemInfo, this.ButtonKitInfo, isEngraved, controlStationDevice.ButtonColor);
                }
                else if (controlStationDevice != null && (controlStationDevice.ModelInfo.IsRFDartKeypad() || controlStationDevice.IsViertiKeypad))
                {
                    // RF Dart keypads in Quantum or stand-alone QS products take the device's full
                    // model number; RF Dart keypads in other products, and every Vierti keypad,
                    // take the bare button kit base with no color or suffix.
                    if (controlStationDevice.ModelInfo.IsRFDartKeypad() && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS())
                    {
                        // TWQS-12715 - while updating the belridor model numbers, allow to add device colour
                        modelNumber = BelridorModelNumber;
                    }
                    else
                    {
                        // TWQS-10572: There is no dot anymore in the model number of DART STANDARD,
                        // and DART ADORNEDs have standard colors and no finish, so no dot.
                        // The device colors are still importantly applied to their respective ButtonKits.
                        modelNumber = this.ButtonKitInfo.ModelInfo.BelridorModelNumberBase;
                    }
                }
                else
                {
                    // Default branch: the button kit base, a dash, the device color abbreviation,
                    // then any suffix. Example: base B and color C, with engraving supported and
                    // requested, give B-C-E, where E is the engrave text from the string table.
                    modelNumber = this.ButtonKitInfo.ModelInfo.BelridorModelNumberBase + "-" + 
                        this.DeviceColorInfo.Abbreviation + backToEngraveBaseValue;
                }
            }
            else if (this.ModelInfo.Is4ButtonEngravable)
            {
                // With no button kit, a four-button engravable model uses the full device model
                // number as its kit number.
                modelNumber = this.BelridorModelNumber;
            }

            // Runs after every branch above except the early returns and replaces their result, so
            // a Palladiom keypad ordered with stand-alone engraving is always rebuilt here, even
            // when it has no button kit.
            if (controlStationDevice != null && controlStationDevice.IsPalladiomKeypad && 
                controlStationDevice.GetEngravingOrderStyle() == EngravingOrderStyle.StandAloneEngraving)
            {
                var controlStation = controlStationDevice.BelridorParent as ControlStation;
                // Starts from the base number of the Standard available option; a keypad that is
                // the only device in its parent control station uses its own model base instead.
                modelNumber = this.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.Standard).BelridorModelNumberBase;
                if(controlStation != null)
                {
                    if(controlStation.ObservableControlStationDevices.Count == 1) 
                        modelNumber = this.ModelInfo.BelridorModelNumberBase;
                }
                // The color abbreviation is appended before FaceplateCalculator adds the engraving
                // suffix, and engraving is always requested here, whatever isEngraved says.
                modelNumber = FaceplateCalculator.AppendEngravingSuffixForPalladiomModels(true, modelNumber + "-" + this.DeviceColorInfo.Abbreviation);
            }
            return modelNumber;
        }

        /// <summary>
        /// This property gets the first button which supports backlight level change...
        /// is wrapper to multibutton for the extension methods
        /// </summary>
        public KeypadButton FirstKeypadButtonWithBacklightLevelChangeSupport
        {
            get
            {
                // Buttons whose brightness capability is unknown (null) count as unsupported; the
                // result is null when no button qualifies.
                return this.ChildButtons.FirstOrDefault(p => p.CanBacklightBrightnessBeChanged.GetValueOrDefault(false));
            }
        }

        /// <summary>
        /// Gets the list of Related BACNet Assignable Object Types. Each of this list should have
        /// a Sip BACNet Object Type Info List
        /// </summary>
        public override ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects
        {
            get
            {
                // A new list is built on every read, so each caller gets its own collection.
                return new List<ObjectType>
                {
                    ObjectType.SwitchLegController,
                    ObjectType.ZoneControlUI,
                    ObjectType.Pegasus1WayRFLink,
                    ObjectType.PowerSupplyLinkAssociation,
                    ObjectType.InfraredSignalLight
                }.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the flag if the device is a homeowner kit
        /// </summary>
        public bool IsHomeownerKeypad
        {
            get
            {
                // Only the first family category is checked; a model with no categories is never a
                // homeowner keypad.
                return this.ModelInfo.FamilyCategoryInfoList.Count > 0 && this.ModelInfo.FamilyCategoryInfoList[0].FamilyType.Equals(FamilyType.HO);
            }
        }

        /// <summary>
        /// This predicate accepts a device class type as a single argument and
        /// returns a boolean value which if true indicates that the sends out activations- false
        /// otherwise.
        /// </summary>
        /// <remarks>Devices could be either control stations or sensor devices - virtual property to determine correct
        /// answer</remarks>
        public virtual bool IsActivationSupported
        {
            get
            {
                // Homeowner keypads send no activations; subclasses can override this.
                return !this.IsHomeownerKeypad;
            }
        }

        /// <summary>
        /// Determines Is palladiom thermostat
        /// </summary>
        public bool IsPalladiomThermostat
        {
            get
            {
                // Covers every Palladiom thermostat class, as the extension method decides,
                // whereas the two properties below each test for one exact class.
                return DeviceClassType.IsDeviceClassForPalladiomThermostat();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is myroom palladiom thermostat.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is myroom palladiom thermostat; otherwise, <c>false</c>.
        /// </value>
        public bool IsMyRoomPalladiomThermostat
        {
            get
            {
                return DeviceClassType == DeviceClassType.MyRoomPalladiomThermostat;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is HWQS palladiom thermostat.
        /// </summary>
        public bool IsHWQSPalladiomThermostat
        {
            get
            {
                return DeviceClassType == DeviceClassType.HWQSPalladiomThermostat;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is QS motorized shade power supply.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is QS motorized shade power supply; otherwise, <c>false</c>.
        /// </value>
        public bool IsQSShadePowerSupply
        {
            get
            {
                // Matches one exact enclosure device type; models without EnclosureDeviceInfo give
                // false.
                return ModelInfo.EnclosureDeviceInfo != null && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS2AAOB;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Cellular Shade Power Supply.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is CellularShade Power Supply; otherwise, <c>false</c>.
        /// </value>
        public bool IsCellularShadePowerSupply
        {
            get
            {
                // Uses the IsCellularPowerSupply extension on the enclosure type rather than
                // comparing against one exact type; models without EnclosureDeviceInfo give false.
                return ModelInfo.EnclosureDeviceInfo != null && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsCellularPowerSupply();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance of device is ESN module
        /// present in DINRailPanel MLC.
        /// </summary>
        public bool IsESNModuleOfDinRailPanel
        {
            get
            {
                // Short-circuit order matters: the EnclosureDevice cast is evaluated only when the
                // parent is an Enclosure that is a DIN rail panel.
                return (BelridorParent is Enclosure) && (BelridorParent as Enclosure).IsDinRailPanel
                    && (this as EnclosureDevice).EnclosureDeviceType.IsESNModuleForQSPanel();
            }
        }


        /// <summary>
        /// Lists the model's optional models that the project's model filter accepts, keeping the
        /// original option entries in the model info's order.
        /// </summary>
        public ReadOnlyCollection<AvailableOptionalModelInfo> AvailableOptionalModelInfoListFiltered
        {
            get
            {
                List<AvailableOptionalModelInfo> availableOptOfModelInfoFiltered = new List<AvailableOptionalModelInfo>();

                if (ModelInfo != null)
                {
                    Project project = Project.Fetch();
                    foreach (AvailableOptionalModelInfo item in ModelInfo.AvailableOptionalModelInfoList)
                    {
                        // Each option is resolved to its ModelInfo by id because the project
                        // filter works on ModelInfo; a device without ModelInfo gets an empty
                        // result.
                        ModelInfo temp = ModelInfo.Fetch(item.AvailableOptionalModelInfoId);
                        if (project.IsModelFiltered(temp))
                        {
                            availableOptOfModelInfoFiltered.Add(item);
                        }
                    }
                }

                return availableOptOfModelInfoFiltered.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is function template supported.
        /// </summary>
        public bool IsFunctionTemplateSupported
        {
            get
            {
                // True when any button group of the model has at least one allowable stand-alone
                // QS template for the model's device class; a model with no button groups gives
                // false.
                return DoesDeviceSupportsFunctionTemplates(this.ModelInfo);
            }
        }

        /// <summary>
        /// Determines whether device is emergency controller.
        /// </summary>
        public bool IsEmergencyController
        {
            get
            {
                return this.isEmergencyController;
            }

            set
            {
                // Assigning the current value skips SetProperty entirely.
                if (this.isEmergencyController != value)
                {
                    this.SetProperty("IsEmergencyController", value);
                }
            }
        }

        /// <summary>
        /// Determines whether assignment warning for remote area is enabled
        /// </summary>
        public bool IsAssignmentWarningEnabled
        {
            get
            {
                // The flag is kept on every remote area association, so the device reports true if
                // any association has it on, and false when there are none. The |= operator does
                // not short-circuit, so every association is asked.
                bool isOverwriteWarningEnabled = false;

                // This property is set to on or off for all remote area devices, so returns true if any one of the device has this property test as on
                foreach (BleapShadeAssociation remoteAreaDeviceAssociation in this.ChildRemoteAreaAssociationList)
                {
                    isOverwriteWarningEnabled |= remoteAreaDeviceAssociation.GetAssignmentWarningsStatus();
                }

                return isOverwriteWarningEnabled;
            }
        }

        /// <summary>
        /// GS-11569: Adding one more GUID for backward compatibality. This info will be
        /// read from Mapping.xml file
        /// </summary>
        public Guid Guid
        {
            // Returns the stored guid field; nothing here creates or changes it.
            get { return this.guid; }
        }

        /// <summary>
        /// Gets the bleap link node.
        /// </summary>
        /// <value>The bleap link node.</value>
        public PegasusLinkNode BleapLinkNode
        {
            get
            {
                // Picks the first PegasusLinkNode among the observable link nodes, or null when
                // there is none.
                return ObservableLinkNodes.OfType<PegasusLinkNode>().FirstOrDefault();
            }
        }

        #region IActivatableObject Implementation

        /// <summary>
        /// Gets the form factor.
        /// </summary>
        public virtual DeviceFormFactor FormFactor
        {
            get
            {
                // Base devices report no form factor; subclasses override this.
                return DeviceFormFactor.None;
            }
        }
        #endregion IActivatableObject Implementation

        /// <summary>
        /// Returns a value indicating whether an empty device feed is allowed to be created for
        /// this device.
        /// </summary>
        public virtual bool IsEmptyFeedAllowed
        {
            get
            {
                // The device class decides this through IsEmptyFeedAllowed; subclasses can
                // override it.
                return DeviceClassType.IsEmptyFeedAllowed();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is configurable product.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is configurable product;otherwise, <c>false</c>.
        /// </value>
        public bool IsConfigurableProduct
        {
            get { return this.ModelInfo.IsConfigurableProduct; }
        }

        /// <summary>
        /// Gets the Configurable product family
        /// </summary>
        public ConfigurableProductFamily ConfigurableProductFamily
        {
            get
            {
                return this.ModelInfo.ConfigurableProductFamily;
            }
        }

        /// <summary>
        /// Gets IProductConfigurationInformation
        /// </summary>
        public IProductConfigurationInformation ConfigurationInformation
        {
            get
            {
                // The null-conditional access gives null when there is no configuration child.
                return this.configurationInformationSingleChild?.Value;
            }
        }

        #endregion

        #endregion Properties

        #region Interface Implementation

        /// <summary>
        /// This method checks to see if the device supports Function templates.
        /// </summary>
        /// <param name="modelInfo">Model info of the device</param>
        /// <returns>true if the button groups of the device support Function Templates, false otherwise.</returns>
        private bool DoesDeviceSupportsFunctionTemplates(ModelInfo modelInfo)
        {
            // Checks the button groups in turn and stops at the first one that has any allowable
            // template for the model's device class.
            return modelInfo.ButtonGroupInfoList.Any(buttonGroupInfo => buttonGroupInfo
                    .GetAllowableStandAloneQSTemplateInfos(modelInfo?.GetDeviceClass()).Any());
        }

        /// <summary>
        /// Determines whether serial number calculation is required for the device.
        /// </summary>
        /// <returns>Returns true if serial number calculation is required for the device, else false</returns>
        public virtual bool IsSerialNumberCalculationRequired()
        {
            // Base devices never need serial number calculation; subclasses override this.
            return false;
        }

        #endregion Interface Implementation

        #region Follow Through Method

        /// <summary>
        /// A local property updating in the domain project without a default visual graphical
        /// object updates graphical information
        /// </summary>
        /// <param name="powerSupplyDevice"> </param>
        /// <param name="isPoweredByUpdated"> </param>
        internal void UpdateGraphicalPowerInformations(DomainDeviceBase powerSupplyDevice = null, bool isPoweredByUpdated = false)
        {
            // Refreshes in a fixed order: the device's own graphic, its parent area's remote
            // devices, the connection owner of its communication link, then the power supply
            // device's graphic.
            if(this.DefaultAssignedGraphicalObject != null)
            {
                this.DefaultAssignedGraphicalObject.UpdateGraphicalPowerInformationInternal(isPoweredByUpdated);
            }

            // The parent area is found through the ancestor chain, and RefreshRemoteDevices is
            // called on it with no check, so this step assumes the device sits under an Area.
            Area parentArea = this.GetAncestorObject(ObjectType.Area) as Area;
            parentArea.RefreshRemoteDevices();

            GraphicalDomainObjectBase visualObjectToRefresh = null;
            // Ownerless link types have no connection owner to refresh and are skipped; the
            // graphic refreshed here is kept so it is not updated twice.
            if(this.LinkToCommunicationsMasterDevice != null && !this.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsOwnerLess())
            {
                visualObjectToRefresh = this.LinkToCommunicationsMasterDevice.ConnectionOwner.GetAssignedGraphicalObject();
                if(visualObjectToRefresh != null)
                {
                    visualObjectToRefresh.UpdateGraphicalPowerInformationInternal(isPoweredByUpdated);
                }
            }

            // The power supply device's graphic is skipped when it is the same object already
            // refreshed as the link's connection owner, so each graphic is updated once per call;
            // the default null powerSupplyDevice skips this step.
            if(powerSupplyDevice != null && powerSupplyDevice.DefaultAssignedGraphicalObject != null && 
               powerSupplyDevice.DefaultAssignedGraphicalObject != visualObjectToRefresh)
            {
                powerSupplyDevice.DefaultAssignedGraphicalObject.UpdateGraphicalPowerInformationInternal(isPoweredByUpdated);
            }
        }

        /// <summary>
        /// Calculates the total utilized wattage including total wattage of SLCs attached to the  power boosters
        /// </summary>
        public uint GetTotalUtilizedWattage()
        {
            // Adds wattage per switchleg controller; a controller with no assigned switch leg, or
            // one that is a DRP module CCO assignment, adds nothing.
            uint totalWattage = 0;
            foreach (SwitchLegController SWLC in this.ObservableSwitchLegControllers)
            {
                if (SWLC.AssignedSwitchLeg != null && !SWLC.IsDRPModuleCCOAssignment)
                {
                    // Boosters outside the panel are counted by their own power draw times the
                    // chain length, and smart loads are not left out on this path; every other
                    // controller adds the switch leg's wattage only for non-smart loads.
                    if (SWLC.PowerBoosterModelInfo != null && !SWLC.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType.IsContainedInPanel())
                    {
                        // For power boosters like HQLI 16A PB
                        // whose wattage capacity is defined in ampere, need to map wattage based on voltage
                        // select fixture in 1A line to get capacity in watts for assigned voltage
                        VoltageTypes fixtureVoltage = SWLC.AssignedSwitchLeg.ChildFixtureAssignments[0].AssignedFixture.Voltage;
                        // The voltage comes from the first fixture assignment, so the switch leg
                        // must have at least one. Example: chain count 2 and a draw of 1920.5 W
                        // give 3841, truncated to a uint.
                        totalWattage += (uint)(SWLC.PowerBoosterChainCount * GetPowerDrawnIfInterfaceAdded(fixtureVoltage, SWLC));

                        // A 12V power supply booster also adds the switch leg's own wattage on top
                        // of the booster draw.
                        if (SWLC.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.SC0_12V1_PowerSupply)
                        {
                            // For Device assignment with specific power supplies, power supply will be treated as another switchleg and wattage calculation will happen accordingly
                            totalWattage += SWLC.AssignedSwitchLeg.TotalWattage;
                        }
                    }
                    else if (!SWLC.AssignedSwitchLeg.IsSmartLoad)
                    {
                        totalWattage += SWLC.AssignedSwitchLeg.TotalWattage;
                    }
                }
            }
            return totalWattage;
        }

        /// <summary>
        /// This method is to check if the device is lockable or not.
        /// </summary>
        /// <returns>Returns true if the atleast one device info is lockable, otherwise returns false</returns>
        public bool IsLockable()
        {
            // Delegates to the model info, passing the object type and whether this is a control
            // station device.
            return this.ModelInfo.IsDeviceLockable(this.ObjectType, this is ControlStationDevice);
        }

        #endregion

        /// <summary>
        /// This method will get the power closure of the slc when boosted with higher power
        /// </summary>
        /// <param name="voltageType">currently configured voltage on the switchleg</param>
        /// <param name="slc">slc which needs to be calculated with higher power</param>
        public double GetPowerDrawnIfInterfaceAdded(VoltageTypes voltageType, SwitchLegController slc)
        {
            // The starting value is always overwritten by one of the two branches below.
            double powerDrawn = double.MinValue;

            // The load type is taken from the switch leg's zone; for ElectronicMagnetic zones the
            // switch leg's own load type is used instead when asking the booster's load interface
            // for watts.
            LoadType loadType= slc.AssignedSwitchLeg.AssociatedZone.LoadType;
            if(loadType == LoadType.ElectronicMagnetic)
            {
                powerDrawn = slc.PowerBoosterModelInfo.LoadInterfaceInfo.GetPowerDraw(voltageType, slc.AssignedSwitchLeg.LoadType, PowerUnitType.Watts).Value;
            }
            else
            {
                powerDrawn = slc.PowerBoosterModelInfo.LoadInterfaceInfo.GetPowerDraw(voltageType, loadType, PowerUnitType.Watts).Value;
            }
            return powerDrawn;
        }

        /// <summary>
        /// Un assign Short form Address map from the link and then clear 
        /// </summary>
        private void UnassignShortFormPropertyAddressMap()
        {
            // Maps are only detached from their links; they stay in
            // ChildShortFormPropertyAddressMaps so RefreshDevicePropertyAddressesOnAssignedLink
            // can assign them again.
            foreach (ShortFormPropertyAddressMap map in this.ChildShortFormPropertyAddressMaps)
            {
                if (map.LinkAssignedTo != null)
                {
                    map.LinkAssignedTo.UnassignShortFormPropertyAddressMap(map);
                }
            }
        }

        /// <summary>
        /// This method assigns the device address map to the assigned link's property address
        /// </summary>
        internal void RefreshDevicePropertyAddressesOnAssignedLink()
        {
            // Only RF links with at least one address map are handled; with any other link the
            // existing assignments are left as they are.
            Link assignedLink = LinkToCommunicationsMasterDevice;

            if (this.ChildShortFormPropertyAddressMaps.Count > 0 
                && assignedLink != null 
                && assignedLink.IsRFLink)
            {
                // Addresses restart at 1 once every map has been detached, so numbering depends
                // only on the current order of controllers, zone UIs and the scene controller;
                // each AssignNextPropertyAddress call returns the counter for the next map.
                int assignPropertyAddress = 1;
                //assign property address for compoent owners in enclosures
                UnassignShortFormPropertyAddressMap();
                foreach (var slc in this.ChildSwitchLegControllers)
                {
                    // Only controllers with an assigned switch leg get addresses; a map whose
                    // reference component matches no assigned component stays unassigned after the
                    // refresh.
                    if (slc.AssignedSwitchLeg != null)
                    {
                        foreach (ShortFormPropertyAddressMap map in this.ChildShortFormPropertyAddressMaps)
                        {
                            // A component can match several maps, and each takes the next address
                            // in map-list order. Example: a controller matching two maps gives the
                            // first map 1 and the second the value AssignNextPropertyAddress
                            // returned.
                            if (slc.CalculateComponentNumber() == map.ShortFormPropertyAddressMapInfo.ReferenceComponentNumber)
                            {
                                assignPropertyAddress = AssignNextPropertyAddress(assignedLink, assignPropertyAddress, map);
                            }
                        }
                    }
                }
                foreach (var zoneControlUI in this.ChildZoneControlUIs)
                {
                    // Zone control UIs come after all switchleg controllers and count only when a
                    // zone is assigned.
                    if (zoneControlUI.AssignedZone != null)
                    {
                        foreach (ShortFormPropertyAddressMap map in this.ChildShortFormPropertyAddressMaps)
                        {
                            if (zoneControlUI.CalculateComponentNumber() == map.ShortFormPropertyAddressMapInfo.ReferenceComponentNumber)
                            {
                                assignPropertyAddress = AssignNextPropertyAddress(assignedLink, assignPropertyAddress, map);
                            }
                        }
                    }
                }
                // The scene controller's maps are matched by its ComponentNumber and are handled
                // last.
                if (this.SceneController != null)
                {
                    foreach (var map in ChildShortFormPropertyAddressMaps)
                    {
                        if (map.ShortFormPropertyAddressMapInfo.ReferenceComponentNumber == this.SceneController.ComponentNumber)
                        {
                            assignPropertyAddress = AssignNextPropertyAddress(assignedLink, assignPropertyAddress, map);
                        }
                    }
                }
            }
        }
    }
}

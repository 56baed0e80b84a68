/*
 * Wraps an enclosure-mounted device for the UI. It exposes its properties, builds choice lists and
 * sensor counts, and passes commands on to the domain object and its runtime object. Most getters
 * read straight through EnclosureDevice, which is DomainObject cast to EnclosureDevice, or compute
 * from collections on the base class. A few results are cached in fields: the sensor collection,
 * the emitter controller collection, the power packs and the accessors. Only the accessor cache is
 * ever cleared, by UpdateAccessors. The power pack list, SelectedPowerSupply and
 * ChangeAssignedPowerSupplyOfEmergencyDevice all read and write the first entry of
 * AvailableOptionModelViewCollection, so that entry holds the power supply choice.
 * InitializeMyself must run before the parent's property change events are relayed, and every
 * refresh method activates the runtime before touching the runtime domain object.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Acts both as the child view of an EnclosureModelView over an Enclosure and as a panel
    /// component view, so ParentModelView is expected to be an EnclosureModelView throughout.
    /// </summary>
    public class EnclosureDeviceModelView : DeviceModelViewBase, IParentModelViewType<EnclosureModelView, Enclosure>, IPanelComponentModelView
    {
        /// <summary>
        /// The display string used for a null value.
        /// </summary>
        internal const string NullValueDisplayString = "None";

        /// <summary>
        /// The available power packs
        /// </summary>
        ReadOnlyCollection<PowerPacksInfoModelView> availablePowerPacks;

        /// <summary>
        /// The accessors
        /// </summary>
        private IList<InputOutputAccessor> accessors;

        /// <summary>
        /// Filled on first read of SensorModelViewCollection and never reset in this class, so
        /// every later read returns the same instance.
        /// </summary>
        private SensorModelViewCollection sensorModelViewCollection;
        /// <summary>
        /// Gets the sensor model view collection.
        /// </summary>
        /// <value>The sensor model view collection.</value>
        public override SensorModelViewCollection SensorModelViewCollection
        {
            get
            {
                // The collection is created over EnclosureDevice.ObservableSensors rather than
                // over a copy, so it follows that observable source after creation instead of
                // holding a snapshot.
                if (this.sensorModelViewCollection == null)
                {
                    // Passing this as the second argument makes this device the owner of the
                    // created collection.
                    this.sensorModelViewCollection = new SensorModelViewCollection(
                            EnclosureDevice.ObservableSensors, this);
                }
                return sensorModelViewCollection;
            }
        }

        /// <summary>
        /// The emitter controller model views
        /// </summary>
        EmitterControllerModelViewCollection emitterControllerModelViews;

        /// <summary>
        /// Gets the emitter controller model views.
        /// </summary>
        /// <value>The emitter controller model views.</value>
        public EmitterControllerModelViewCollection EmitterControllerModelViews
        {
            get
            {
                // Lazily created over ObservableEmitterControllers in the same way as the sensor
                // collection; once built, the field is never cleared, so the instance lives as
                // long as this view.
                if (this.emitterControllerModelViews == null)
                {
                    this.emitterControllerModelViews = new EmitterControllerModelViewCollection(
                        EnclosureDevice.ObservableEmitterControllers, this);
                }

                return this.emitterControllerModelViews;
            }
        }

        /// <summary>
        /// Gets the assigned emitters.
        /// </summary>
        public ReadOnlyCollection<EmitterModelView> GetAssignedEmitters()
        {
            // A new list is built on every call, so the result is a snapshot; each emitter goes
            // through ModelViewCache so that repeated calls hand back the same model view for the
            // same emitter.
            List<EmitterModelView> emitterModelViewList = new List<EmitterModelView>();
            foreach (Emitter emitter in EnclosureDevice.GetAssignedEmitters())
            {
                emitterModelViewList.Add(ModelViewCache.GetModelView<EmitterModelView>(emitter));
            }

            return emitterModelViewList.AsReadOnly();
        }

        /// <summary>
        /// Returns true if device has TVM Kit
        /// </summary>
        public bool IsTVMKit
        {
            get
            {
                return EnclosureDevice.IsTVMKit;
            }
        }

        /// <summary>
        /// Return true if enclosure device type is VCRX
        /// </summary>
        public bool IsVCRXDevice
        {
            get
            {
                return this.EnclosureDevice.IsVCRX;
            }
        }

        /// <summary>
        /// Is LUTEIPetal.
        /// </summary>
        public bool IsDfcDali
        {
            get
            {
                // True for either of two device classes, LUTEIPetal or DFC_DALI; every other class
                // gives false.
                return this.DeviceClassType == DeviceClass.LUTEIPetal ||
                    this.DeviceClassType == DeviceClass.DfcDali;
            }
        }

        public bool IsDMXOutputLink
        {
            get
            {
                // Reads LinkType directly off LinkNodeToCommunicationsMasterDevice, so that link
                // node must be non-null whenever this property is read.
                return this.LinkNodeToCommunicationsMasterDevice.LinkType == LinkType.DMXOutput;
            }
        }

        /// <summary>
        /// Gets the enclosure device.
        /// </summary>
        /// <value>The enclosure device.</value>
        public EnclosureDevice EnclosureDevice
        {
            get
            {
                // A hard cast: it throws InvalidCastException if the domain object is some other
                // type, unlike ParentPanel below, which uses as.
                return (EnclosureDevice)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets the Parent PanelModelView.
        /// </summary>
        public EnclosureModelView EnclosureModelView
        {
            get
            {
                // Hard cast of the parent; ParentPanel returns the same object but yields null
                // instead of throwing when the parent is of another type.
                return (EnclosureModelView)this.ParentModelView;
            }
        }

        /// <summary>
        /// Gets the component enclosure device type.
        /// </summary>
        public EnclosureDeviceType EnclosureDeviceType
        {
            get
            {
                return this.EnclosureDeviceInfo.EnclosureDeviceType;
            }
        }


        /// <summary>
        /// Get or sets the position.
        /// </summary>
        public uint Position
        {
            get
            {
                // Reads and writes go through Device cast to EnclosureDevice, which is the same
                // object that EnclosureDevice returns from DomainObject.
                return ((EnclosureDevice)this.Device).Position;
            }

            set
            {
                ((EnclosureDevice)this.Device).Position = value;
            }
        }

        /// <summary>
        /// Gets the component model info.
        /// </summary>
        public ModelInfo ComponentModelInfo
        {
            get
            {
                // Comes from the domain object's ComponentModelInfo, which is a separate value
                // from the ModelInfo used by the other checks in this class.
                return ((EnclosureDevice)this.Device).ComponentModelInfo;
            }
        }

        /// <summary>
        /// Gets Parent panel
        /// </summary>
        public EnclosureModelView ParentPanel
        {
            get
            {
                // Uses as, so callers must handle a null result when the parent is not an
                // EnclosureModelView.
                return this.ParentModelView as EnclosureModelView;
            }
        }

        /// <summary>
        /// Gets Enclosure Device Runtime Domain Object
        /// </summary>
        private EnclosureDeviceRuntimeDomainObject EnclosureDeviceRuntimeDomainObject
        {
            get
            {
                // Cast from the base RuntimeDomainObject; the refresh methods call ActivateRuntime
                // before using it.
                return (EnclosureDeviceRuntimeDomainObject)this.RuntimeDomainObject;
            }
        }

        /// <summary>
        /// Gets the enclosure device state.
        /// </summary>
        public BitArray ProcessorDeviceComponentState
        {
            get
            {
                // Reading this does not activate the runtime; the bits are whatever the last
                // GetDeviceComponentState or refresh call left on the runtime object.
                return this.EnclosureDeviceRuntimeDomainObject.ProcessorDeviceComponentState;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is PWX24VShade shade plugIn.
        /// </summary>
        /// <value><c>true</c> if this instance is powerSupply plugIn45VSHADE; otherwise, <c>false</c>.</value>
        public bool IsPowerSupplyDeviceProvidingPowerToShade
        {
            get
            {
                // Nested conditional: without PowerSupplyInfo the answer is false. A
                // Pwx24VShade_PlugIn is true outright. Any other supply is true when at least one
                // of its outputs has a power-drawn device in the Shade family. Example: an 80V
                // supply with two outputs, one feeding a shade, gives true.
                return this.ModelInfo.PowerSupplyInfo != null ? this.EnclosureDeviceType == EnclosureDeviceType.Pwx24VShade_PlugIn ? true 
                    : this.PowerSupplyOutputModelViewCollection.SelectMany(p => p.AssignedPowerDrawnDevices).Where(p => p.DeviceFamilyType == DeviceFamily.Shade).Count() > 0
                    : false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is plug in pw32v.
        /// </summary>
        /// <value><c>true</c> if this instance is plug in pw32v; otherwise, <c>false</c>.</value>
        public bool IsPluginPowerSupplyAvailableForShades
        {
            get
            {
                // Needs PowerSupplyInfo. Both 24V plug-in types qualify unconditionally. The two
                // 80V types qualify only if output 0 has no power-drawn devices or its first one
                // is a shade. Those 80V types index output [0], so they need at least one output.
                // Example: an 80V plug-in whose first output starts with a non-shade device gives
                // false.
                return this.ModelInfo.PowerSupplyInfo != null && (this.EnclosureDeviceType == EnclosureDeviceType.Pwx24VShade_PlugIn
                    || this.EnclosureDeviceType == EnclosureDeviceType.Pwx24V6A_PlugIn 
                    || ((this.EnclosureDeviceType == EnclosureDeviceType.Pwx80VShade_PlugIn || this.EnclosureDeviceType == EnclosureDeviceType.Pwx80V4A_PlugIn)
                      && (this.PowerSupplyOutputModelViewCollection[0].AssignedPowerDrawnDevices.Count == 0 || this.PowerSupplyOutputModelViewCollection[0].AssignedPowerDrawnDevices[0].IsShade)));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is plug in power supply].
        /// </summary>
        /// <value><c>true</c> if [is plug in power supply]; otherwise, <c>false</c>.</value>
        public bool IsPluginPowerSupply
        {
            get
            {
                // Checks only these two 80V plug-in types; it is independent of PowerSupplyInfo
                // and of what the outputs feed.
                return this.EnclosureDeviceType == EnclosureDeviceType.Pwx80VShade_PlugIn || this.EnclosureDeviceType == EnclosureDeviceType.Pwx80V8_PlugIn;
            }
        }

        /// <summary>
        /// Gets or sets the selectedinput FeedType from RFicio.
        /// </summary>
        /// <value><c>SelectedFeedType</c>.</value>
        public FeedType SelectedFeedType
        {
            get
            {
                // Reads and writes pass straight to the domain object; any notification comes from
                // its own property change path.
                return this.EnclosureDevice.SelectedFeedType;
            }

            set
            {
                this.EnclosureDevice.SelectedFeedType = value;
            }
        }

        /// <summary>
        /// Is device has multiFeed Harness.
        /// </summary>
        public bool HasMultiFeedHarness
        {
            get
            {
                return this.EnclosureDevice.HasMultiFeedHarness;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is din rail power supply part of din rail panel].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is din rail power supply part of din rail panel]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDinRailPowerSupplyPartOfDinRailPanel
        {
            get
            {
                // Only DIN rail power supplies can qualify, and only when the parent is an
                // EnclosureModelView that is a QS or LV DIN rail panel; every other case falls
                // through to false.
                if (this.EnclosureDeviceType.IsDinRailPowerSupply())
                {
                    EnclosureModelView parentEnclosure = this.ParentModelView as EnclosureModelView;
                    if (parentEnclosure != null)
                    {
                        return parentEnclosure.IsQSDinRailPanel || parentEnclosure.IsLVDinRailPanel;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the available power packs.
        /// </summary>
        /// <value>The available power packs.</value>
        public ReadOnlyCollection<PowerPacksInfoModelView> AvailablePowerPacks
        {
            get
            {
                // Built once, and only when the filtered option list is non-empty; otherwise it
                // stays null and the build is attempted again on the next read.
                if (availablePowerPacks == null && this.AvailableOptionalModelInfoListFiltered.Count > 0)
                {
                    List<PowerPacksInfoModelView> powerPackInfo = new List<PowerPacksInfoModelView>();
                    // The list order is fixed: Auto first, then one entry per filtered option,
                    // then None last.
                    powerPackInfo.Add(new PowerPacksInfoModelView(null, PowerSupplyType.Auto));

                    foreach (var optionalModelInfo in this.AvailableOptionalModelInfoListFiltered)
                    {
                        powerPackInfo.Add(new PowerPacksInfoModelView(optionalModelInfo
                            , PowerSupplyType.PowerSupply));
                    }

                    powerPackInfo.Add(new PowerPacksInfoModelView(null, PowerSupplyType.None));

                    // IsAuto is read with .Value, so it must hold a value. This block only matters
                    // for a concrete (non-Auto) choice that has model info.
                    if (this.AvailableOptionModelViewCollection[0].IsAuto.Value ||
                        this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo != null)
                    {
                        // If the current concrete choice is missing from the filtered options, it
                        // is inserted at index 1 so the selection lookup can still find it.
                        // Example: filtered ids A and B with current id C gives Auto, C, A, B,
                        // None.
                        if (!this.AvailableOptionModelViewCollection[0].IsAuto.Value && (!powerPackInfo.Any(p => p.PowerSupply != null && p.PowerSupply.AvailableOptionalModelInfoId
                            == this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id)))
                        {
                            powerPackInfo.Insert(1, new PowerPacksInfoModelView(new AvailableOptionalModelInfo(
                                   AvailableOptionalModelType.ShadeDrawingPowerSupply
                                   , this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id,
                                   0), PowerSupplyType.PowerSupply));
                        }
                    }

                    // Cached in the field and not cleared anywhere in this class, so later changes
                    // to the filtered options do not rebuild the list.
                    availablePowerPacks = powerPackInfo.AsReadOnly();
                }

                return availablePowerPacks;
            }
        }

        /// <summary>
        /// Gets or sets the selected power supply.
        /// </summary>
        public PowerPacksInfoModelView SelectedPowerSupply
        {
            get
            {
                // Returns null whenever there is no power pack list, which happens when the
                // filtered option list is empty.
                if (AvailablePowerPacks == null)
                {
                    return null;
                }

                // The first option entry picks the item. Not Auto with no model info maps to None.
                // Auto maps to Auto. Otherwise the item with the matching option id is chosen.
                // Single requires exactly one match, or it throws.
                if (!this.AvailableOptionModelViewCollection[0].IsAuto.Value &&
                    this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo == null)
                {
                    return AvailablePowerPacks.Single(p => p.PowerSupplyType == PowerSupplyType.None);
                }

                if (this.AvailableOptionModelViewCollection[0].IsAuto.Value)
                {
                    return AvailablePowerPacks.Single(p => p.PowerSupplyType == PowerSupplyType.Auto);
                }

                // The matching entry is normally present because AvailablePowerPacks inserts the
                // current concrete choice when the filtered list lacks it.
                return AvailablePowerPacks.Single(p => p.PowerSupply != null && p.PowerSupply.AvailableOptionalModelInfoId
                    == this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id);
            }

            set
            {
                // A null value is ignored and raises no change notification.
                if (value != null)
                {
                    // The first option entry is updated before SelectedPowerSupply is raised, so
                    // listeners that re-read the getter see the new choice.
                    ChangeAssignedPowerSupplyOfEmergencyDevice(value);
                    this.RaisePropertyChangedEvent("SelectedPowerSupply");
                }
            }
        }

        /// <summary>
        /// Gets the text describing what this device is assigned to.
        /// </summary>
        public override string AssignedTo
        {
            get
            {
                // Stays empty when none of the branches below applies, so callers get an empty
                // string rather than null in that case.
                string linkAssigned = "";

                LinkNode linkNode = this.LinkNodeToCommunicationsMasterDevice;

                // The link-based branches need three things: a link node to the communications
                // master, a link it is assigned to, and a link node on the master.
                if (linkNode != null && linkNode.LinkAssignedTo != null && this.LinkNodeOnCommunicationsMasterDevice != null)
                {
                    // A device assigned on a Palladiom thermostat shows only the parent's path
                    // with its display name, without a link number.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && ThirdPartyDeviceModelView.IsDeviceAssignedOnPalladiomThermostat(this))
                    {

                        // The parent cast to ProjectDomainObjectBase is one level up, unlike the
                        // wireless and default branches, which use the grandparent.
                        linkAssigned = ((ProjectDomainObjectBase)LinkNodeOnCommunicationsMasterDevice.BelridorParent).Path.FullPathWithoutRootAreaWithDisplayName;
                    }
                    else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || this.LinkNodeOnCommunicationsMasterDevice.IsAssignedToLV16())
                    {
                        //Unlike 3 or FC, we need to show area path and zone no other than ESN-ESN (aka 24/8 switch type links)

                        linkAssigned = string.Format(CultureInfo.CurrentCulture,
                            "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.ColonSeparator) + "{1}",
                            ((ProjectDomainObjectBase)LinkNodeOnCommunicationsMasterDevice.BelridorParent).Path.FullPathWithoutRootAreaWithDisplayName, linkNode.LinkAssignedTo.GetLinkNumber());
                    }
                    else if (linkNode.LinkAssignedTo.LinkInfo.LinkType.IsWirelessLinkConnection())
                    {
                        // Wireless link connections show only the grandparent's path, with no link
                        // number.
                        linkAssigned = ((ProjectDomainObjectBase)LinkNodeOnCommunicationsMasterDevice.BelridorParent.BelridorParent).Path.FullPathWithoutRootArea;
                    }
                    else
                    {
                        // TELNERIA-EL1 THERMO SEL_INT must not display link information in Assigned to column.
                        // TELNERIA-EL1 THERMO SEL_EXT must not display link number in Assigned to column.
                        if (this.ModelInfo.EnclosureDeviceInfo != null
                            && (this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TELNERIA_EL1_Thermo_SEL_INT
                                    || this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TELNERIA_EL1_Thermo_SEL_EXT))
                        {
                            // The owner node is taken from the link assigned to the first link
                            // node model view, not from linkNode above; its parent is cast with as
                            // and then used directly.
                            string ownerLinkType;
                            LinkNode ownerLinkNode = LinkNodeModelViewCollection[0].LinkAssignedTo.Link.GetOwnerLinkNode();
                            DomainDeviceBase ownerDevice = ownerLinkNode.BelridorParent as DomainDeviceBase;

                            // For a TELNERIA ESN thermo select owner, the text after the first hyphen
                            // is used, trimmed. Example: "ABC - East" gives "East"; a name without
                            // a hyphen is used whole.
                            if (ownerDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TELNERIA_ESN_Thermo_SEL)
                            {
                                // Follow thermo select naming convention
                                ownerLinkType = ownerDevice.DisplayName;
                                int hyphenLocation = ownerLinkType.IndexOf("-");
                                if (hyphenLocation > -1)
                                {
                                    ownerLinkType = ownerLinkType.Substring(hyphenLocation + 1).Trim();
                                }
                            }
                            else
                            {
                                // Other then TELNERIA ESN Thermo Sel owners show link number.
                                int linkNumber = ownerDevice.ObservableLinkNodes.IndexOf(ownerLinkNode);
                                // IndexOf gives the zero-based position of the owner node among
                                // the owner's link nodes (-1 if absent), and that number fills the
                                // localized LinkNumber text.
                                ownerLinkType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LinkNumber, new object[] { linkNumber });
                            }

                            // Result is the grandparent path, then the localized separator, then
                            // the owner text chosen above.
                            linkAssigned = string.Format(CultureInfo.CurrentCulture,
                                "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.ColonSeparator) + "{1}",
                                ((ProjectDomainObjectBase)LinkNodeOnCommunicationsMasterDevice.BelridorParent.BelridorParent).Path.FullPathWithoutRootArea, ownerLinkType);
                        }
                        else
                        {
                            // Default case: the grandparent path, the separator and the assigned
                            // link number.
                            linkAssigned = string.Format(CultureInfo.CurrentCulture,
                                "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.ColonSeparator) + "{1}",
                                ((ProjectDomainObjectBase)LinkNodeOnCommunicationsMasterDevice.BelridorParent.BelridorParent).Path.FullPathWithoutRootArea, linkNode.LinkAssignedTo.GetLinkNumber());

                            // Shade power supply must show sensor name, if any, in assigned to.
                            if (this.EnclosureDeviceType == EnclosureDeviceType.Pwx80V8Shade_PlugIn
                                && this.SensorModelView != null
                                && !String.IsNullOrEmpty(this.SensorModelView.AssignedTo))
                            {
                                // For a Pwx80V8Shade_PlugIn with a non-empty sensor assignment,
                                // the sensor text is appended on a second line after the link
                                // text.
                                linkAssigned = string.Format(CultureInfo.CurrentCulture,
                                    "{0}\n{1}", linkAssigned, this.SensorModelView.AssignedTo);
                            }
                        }
                    }
                }
                else if (linkNode != null && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.LinkInfo.LinkType == LinkType.TimeClockLinkOutput)
                {
                    // 3 series has timeclock and ESN switch link
                    linkAssigned = string.Format("{0}-{1}", VisualIdManager.GetManager().GetString(I18NStringKey.MainRepeaterMyRoomHardwareTimeClock), linkNode.LinkAssignedTo.Name);
                }
                else if (linkNode != null && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.LinkInfo.LinkType == LinkType.OutputControlLink)
                {
                    // 3 series has zonal 8 switch
                    linkAssigned = string.Format("{0}-{1}", VisualIdManager.GetManager().GetString(I18NStringKey.ZonalEightSwitchText), linkNode.LinkAssignedTo.AssociatedArea.FullPath + PathProvider.Separator + linkNode.LinkAssignedTo.Name);
                }
                else if (this.SensorModelView != null)
                {
                    // Reached only when no link-node branch matched; the sensor view's own
                    // AssignedTo text is returned unchanged.
                    linkAssigned = this.SensorModelView.AssignedTo;
                }
                else if (this.PowerSupplyLinkAssociationModelViewCollection.Count > 0)
                {
                    // Only the first power supply link association is examined; any further
                    // associations never affect the text.
                    PowerSupplyLinkAssociation powerSupplyLinkAssociation = this.PowerSupplyLinkAssociationModelViewCollection[0].PowerSupplyLinkAssociation;
                    if (powerSupplyLinkAssociation != null && powerSupplyLinkAssociation.LinkAssignedTo != null && powerSupplyLinkAssociation.LinkAssignedTo.GetOwnerLinkNode() != null)
                    {
                        // An LV16 owner uses the owner's parent path with display name. Other
                        // owners use the grandparent path without display name. Both are followed
                        // by the separator and link number.
                        if (powerSupplyLinkAssociation.LinkAssignedTo.GetOwnerLinkNode().IsAssignedToLV16())
                        {
                            linkAssigned = string.Format(CultureInfo.CurrentCulture,
                            "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.ColonSeparator) + "{1}",
                            ((ProjectDomainObjectBase)powerSupplyLinkAssociation.LinkAssignedTo.GetOwnerLinkNode().BelridorParent).Path.FullPathWithoutRootAreaWithDisplayName, powerSupplyLinkAssociation.LinkAssignedTo.GetLinkNumber());
                        }
                        else
                        {
                            linkAssigned = string.Format(CultureInfo.CurrentCulture,
                            "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.ColonSeparator) + "{1}",
                            ((ProjectDomainObjectBase)powerSupplyLinkAssociation.LinkAssignedTo.GetOwnerLinkNode().BelridorParent.BelridorParent).Path.FullPathWithoutRootArea, powerSupplyLinkAssociation.LinkAssignedTo.GetLinkNumber());
                        }
                    }
                    else if (powerSupplyLinkAssociation != null && powerSupplyLinkAssociation.LinkAssignedTo != null && powerSupplyLinkAssociation.LinkAssignedTo.LinkInfo.LinkType == LinkType.TimeClockLinkOutput)
                    {
                        // 3 series has timeclock and ESN switch link
                        linkAssigned = string.Format("{0}-{1}", VisualIdManager.GetManager().GetString(I18NStringKey.MainRepeaterMyRoomHardwareTimeClock), powerSupplyLinkAssociation.LinkAssignedTo.Name);
                    }
                    else if (powerSupplyLinkAssociation != null && powerSupplyLinkAssociation.LinkAssignedTo != null && powerSupplyLinkAssociation.LinkAssignedTo.LinkInfo.LinkType == LinkType.OutputControlLink)
                    {
                        // 3 series has zonal 8 switch
                        linkAssigned = string.Format("{0}-{1}", VisualIdManager.GetManager().GetString(I18NStringKey.ZonalEightSwitchText), powerSupplyLinkAssociation.LinkAssignedTo.Name);
                    }
                }

                // Returns whichever text the first matching branch produced, or the empty string
                // if none matched.
                return linkAssigned;
            }
        }


        /// <summary>
        /// Gets the Wireless sensor list assigned to enclosure device regardless of if it is on QSM or not.
        /// </summary>        
        public List<SensorModelView> WirelessSensorsList
        {
            get
            {
                // Two sources, tried in order. If any device-sensor associations exist, their
                // sensors are used, skipping null or deleted ones. Only when there are none are
                // the sensor connections walked instead.
                if (this.DeviceSensorAssociationModelViewCollection.Count != 0)
                {
                    return
                        this.DeviceSensorAssociationModelViewCollection.Where(
                            p => p.AssociatedSensor != null && !p.AssociatedSensor.IsDeleted).Select(
                            p => p.AssociatedSensor).ToList();
                }
                else
                {
                    List<SensorModelView> wirelessSensors = new List<SensorModelView>();

                    foreach (SensorConnectionModelViewBase sensorInnerItem in this.SensorConnectionModelViewCollection)
                    {
                        if (sensorInnerItem.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
                        {
                            // Only the first association of each connection is tested for being
                            // wireless; if it passes, the parents of all that connection's
                            // associations are added without checking each one.
                            if (((SensorModelView)sensorInnerItem.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView).IsWirelessSensor())
                            {
                                wirelessSensors.AddRange(sensorInnerItem.SensorSensorConnectionAssociationModelViewCollection.Select(p => (SensorModelView)p.ParentModelView));
                            }
                        }
                    }

                    // A new list is returned each time, so every count property below rebuilds it
                    // on each read.
                    return wirelessSensors;
                }              
            }
        }

        /// <summary>
        /// Gets the sensor assigned on qsm count.
        /// </summary>
        public int SensorAssignedOnQSMCount
        {
            get
            {
                // Counts wireless sensors whose QSM class is OCCUPANCY_SENSOR, rebuilding
                // WirelessSensorsList on each read.
                return this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType == QSMAssignedDeviceClassType.OCCUPANCY_SENSOR).Count();
            }
        }

        /// <summary>
        /// Gets the pico assigned on qsm count.
        /// </summary>
        public int PicoAssignedOnQSMCount
        {
            get
            {
                // Same counting as above, but for the PICO_LITE class.
                return ( this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType == QSMAssignedDeviceClassType.PICO_LITE).Count());
               
            }
        }

        /// <summary>
        /// Gets the shadow sensors assigned on qsm count.
        /// </summary>
        public int DaylightRFSensorsAssignedOnQSMCount
        {
            get
            {
                // Counts every sensor whose QSM class falls in the daylight or shadow group,
                // rather than matching one class.
                return this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType.IsDaylightOrShadowSensorType()).Count();
            }
        }

        /// <summary>
        /// Gets the activated sensor assigned on qsm count.
        /// </summary>
        public int ActivatedSensorAssignedOnQSMCount
        {
            get
            {
                // Like SensorAssignedOnQSMCount, but only sensors that are activated are counted;
                // RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged notifies this one.
                return this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType == QSMAssignedDeviceClassType.OCCUPANCY_SENSOR && p.IsActivated).Count();
            }
        }

        /// <summary>
        /// Gets the activated pico assigned on qsm count.
        /// </summary>
        public int ActivatedPicoAssignedOnQSMCount
        {
            get
            {
                // Activated PICO_LITE sensors only; always at most PicoAssignedOnQSMCount, since
                // it filters the same list more strictly.
                return
                  this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType == QSMAssignedDeviceClassType.PICO_LITE && p.IsActivated).Count();
            }
        }

        /// <summary>
        /// Gets the activated Daylight or shadow sensors assigned on qsm count.
        /// </summary>
        public int ActivatedDaylightRFSensorsAssignedOnQSMCount
        {
            get
            {
                // Activated daylight or shadow sensors only.
                return this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType.IsDaylightOrShadowSensorType() && p.IsActivated).Count();
            }
        }


        /// <summary>
        /// Gets the number of assigned switch leg controllers.
        /// </summary>
        public uint NumberOfAssignedSwitchLegControllers
        {
            get
            {
                return EnclosureDevice.NumberOfAssignedSwitchLegControllers; 
            }
        }

        /// <summary>
        /// Gets the first switchleg assigned.
        /// </summary>
        /// <value>The assigned switch leg.</value>
        public SwitchLegModelView AssignedSwitchLegForBallast
        {
            get
            {
                // The first assigned switch leg, or null when none is assigned.
                return AssignedSwitchLegs.FirstOrDefault();               
            }
        }

        /// <summary>
        /// Gets the circuit selctor index.
        /// </summary>
        /// <value>The circuit selector index.</value>
        public int CircuitSelectorIndex
        {
            get
            {
                // One-based position of this device in the parent's power panel link list.
                // Example: third in the list gives 3. When absent, IndexOf returns -1 and the
                // result is 0.
                return ((EnclosureModelView)this.ParentModelView).LinkAssignableDevicesOnPowerPanelLink.IndexOf(
                    this) + 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is quantum processor.
        /// </summary>
        /// <value><c>true</c> if this instance is quantum processor; otherwise, <c>false</c>.</value>
        public bool IsQuantumProcessor
        {
            get
            {
                // Because && binds tighter than ||, this reads as (ModelInfo is set and has
                // ProcessorInfo) or (EnclosureInfo is set and its type is a MyRoom processor).
                return (this.ModelInfo != null && this.ModelInfo.ProcessorInfo != null || this.ModelInfo.EnclosureInfo != null &&
                        this.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor());
            }
        }           
        
        /// <summary>
        /// Gets a value indicating whether ESN Supports Interface.
        /// </summary>
        public bool IsESNSupportsInterface
        {
            get
            {
                // Two checks in turn: the enclosure device type list first, then, only if that
                // failed, the device class list for generic devices; true if either matches.
                bool isSupportedType = false;
                switch (this.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.TwoPoleRelay:
                    case EnclosureDeviceType.LayoutController:
                    case EnclosureDeviceType.LowVoltageRelay:
                    case EnclosureDeviceType.TWO_POLE_SWITCH_LINK_RELAY_ECO_ADPT:
                    case EnclosureDeviceType.Esn20ALowVoltageRelay:
                    case EnclosureDeviceType.AirConditioner24V2A:
                    case EnclosureDeviceType.AirConditioner120V2A:
                    case EnclosureDeviceType.ASCII_CAM_LVLty_SW_LNK_ECO_ADAPTER_:
                        {
                            isSupportedType = true;
                            break;
                        }
                }
                // for generic devices
                if(!isSupportedType)
                {
                    // Reached only when the enclosure device type did not match, so a device
                    // qualifies through either its type or its class.
                    switch (this.DeviceClassType)
                    {
                        case DeviceClass.LUTIGSM:
                        case DeviceClass.LUTIECO:
                        case DeviceClass.LUTEIRFC_53:
                        case DeviceClass.LUTELI:
                        case DeviceClass.LUTEIPWX24H_PAD_STEP:
                        case DeviceClass.LUTEIPWX24H_PAD_TRIAC:
                        case DeviceClass.LUTEIPWX24H_SHD_TRIAC:
                        case DeviceClass.LUTEIPWX24L_PAD_TRIAC:
                        case DeviceClass.LUTEIPWX24L_SHD_TRIAC:
                        case DeviceClass.LUTEIPWX24H_PAD:
                        case DeviceClass.LUTEIPWX24L_PAD:
                            {
                                isSupportedType = true;
                                break;
                            }
                    }
                }

                return isSupportedType;

            }
        }

        /// <summary>
        /// Gets the accessors.
        /// </summary>
        /// <value>The accessors.</value>
        public IList<InputOutputAccessor> Accessors
        {
            get
            {
                // Provided by the AccessorsProvider singleton on first read and kept until
                // UpdateAccessors clears the field.
                if (accessors == null)
                {
                    accessors = Singleton<AccessorsProvider>.Instance.ProvideAccessors(this);
                }

                return accessors;
            }
        }

        internal override void UpdateAccessors()
        {
            // The base update runs first; clearing the field afterwards makes the next Accessors
            // read ask the provider again.
            base.UpdateAccessors();
            accessors = null;
        }

        /// <summary>
        /// Obtains all valid enclosure assignment collection
        /// </summary>
        public ObservableCollection<EnclosureAssignment> EnclosureAssignments
        {
            get
            {
                // Returns a new snapshot on each read. It keeps the parent's LinkToLink
                // assignments whose link owner node belongs to this device, and Device assignments
                // whose target belongs to it. Other group types are dropped.
                return new ObservableCollection<EnclosureAssignment>(((EnclosureModelView)this.ParentModelView).EnclosureAssignmentCollection.Where(ea => 
                        (ea.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.LinkToLink ? ea.LinkModelView.OwnerLinkNode.ParentModelView.Equals(this)
                        : ((ea.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.Device) ? ea.Assignment.ParentModelView.Equals(this)
                            : false))));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is my room power supply.
        /// </summary>
        /// <value><c>true</c> if this instance is my room power supply; otherwise, <c>false</c>.</value>
        public bool IsMyRoomPowerSupply
        {
            get
            {
                // The parent is cast with as, and it is used only after the power supply type
                // check passes, through && short-circuiting. It also needs an MYR_PPM_4_SLOT
                // enclosure.
                Enclosure parentEnclosure = EnclosureDevice.BelridorParent as Enclosure;
                return EnclosureDevice.EnclosureDeviceType.IsMyRoomPowerSupply() && parentEnclosure.ModelInfo.EnclosureInfo != null && parentEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.MYR_PPM_4_SLOT;
            }
        }

        /// <summary>
        /// Gets available accessories
        /// </summary>
        /// <value>The available accessories.</value>
        public List<KeyValuePair<string, ModelInfo>> AvailableAccessories
        {
            get
            {
                // Every accessory keeps its place in the list. A null entry is keyed by
                // NullValueDisplayString, and the others by their model number base.
                List<KeyValuePair<string, ModelInfo>> availableAccessories = new List<KeyValuePair<string, ModelInfo>>();
                foreach (ModelInfo modelInfo in EnclosureDevice.AvailableAccessories)
                {
                    availableAccessories.Add(new KeyValuePair<string, ModelInfo>(modelInfo != null ? modelInfo.BelridorModelNumberBase : NullValueDisplayString, modelInfo));
                }

                return availableAccessories;
            }
        }

        /// <summary>
        /// Returns the different Accessories
        /// </summary>
        /// <value>
        /// 	ModelInfo of the accessory
        /// </value>
        /// <remarks>
        /// 	Set Null if for selecting none at the end of the list. Refer AccessoryAssignmentData Class and ChangeInProperty methods.
        /// </remarks>
        public ModelInfo SelectedAccessoryModelInfo
        {
            get
            {
                // Only the first available option of the device is read; when the device has none,
                // the result is null.
                AvailableOption availableOption = EnclosureDevice.GetAvailableOptions().FirstOrDefault();
                if (availableOption == null)
                {
                    return null;
                }
                return availableOption.AvailableOptionalModelInfo;
            }

            set
            {
                // The current value is compared first, so setting the same value neither writes to
                // the domain object nor raises a notification.
                if (SelectedAccessoryModelInfo != value)
                {
                    // Written through SetPropertyInternal under the name "SelectedAccessory", then
                    // re-announced under this property's own name.
                    EnclosureDevice.SetPropertyInternal("SelectedAccessory", value);
                    OnPropertyChanged("SelectedAccessoryModelInfo");
                }
            }
        }

        /// <summary>
        /// Gets all the assigned zoneables
        /// </summary>
        public ReadOnlyCollection<IZonable> AssignedZonables
        {
            get
            {
                return EnclosureDevice.GetAssignedZonables();
            }
        }

        /// <summary>
        /// Returns the assigned zonablemodelviews
        /// </summary>
        public ReadOnlyCollection<IZonableModelView> GetAssignedZonables()
        {          
            // Only switch legs and emitters are mapped to model views; any other zonable type is
            // skipped silently.
            List<IZonableModelView> zoneableModelViewList = new List<IZonableModelView>();
            foreach (IZonable zoneable in this.AssignedZonables)
            {
                if (zoneable is SwitchLeg)
                {
                    zoneableModelViewList.Add(ModelViewCache.GetModelView<SwitchLegModelView>(zoneable));
                }
                else if (zoneable is Emitter)
                {
                    zoneableModelViewList.Add(ModelViewCache.GetModelView<EmitterModelView>(zoneable));
                }
            }
            // A new read-only list on each call, so the caller gets a snapshot.
            return zoneableModelViewList.AsReadOnly();
        }

        /// <summary>
        /// Initializes myself.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The base initialization runs first, because the steps below read EnclosureModelView,
            // EnclosureDevice and HasIntegrationId. The subscription that follows relays the
            // parent's property changes to this device.
            base.InitializeMyself(domainObject);
            // Subscribe event to update assignments on parent change
            this.EnclosureModelView.PropertyChanged += new PropertyChangedEventHandler(this.EnclosureModelView_PropertyChanged);
            // SensorModelView is set only here in this class, so it stays null for a device that
            // had no sensor at initialization.
            if (this.EnclosureDevice.Sensor != null)
            {
                this.SensorModelView = Belridor.Gulliver.ModelViews.SensorModelView.GetSensorModelViewFromCache(this.EnclosureDevice.Sensor);
            }

            // Adds this device to the area's integration ID count. DomainObject_PropertyChanged
            // later adjusts it by +1 or -1, keeping the count matched to HasIntegrationId.
            if (HasIntegrationId == true)
            {
                AreaModelView.UpdateIntegrationIDDeviceCount(1, this);
            }
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return "EnclosureDeviceMV: " + Name;
        }

        /// <summary>
        /// Gets Sensor Model View
        /// </summary>
        public SensorBaseModelView SensorModelView
        {
            // Assignable only from inside this class; the AssignedTo getter and the sensor
            // handling read it after initialization.
            get; private set;
        }

        /// <summary>
        /// Updates PropertiesModelView when DomainObject_PropertyChanged is invoked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, and only then the device-specific cases below.
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "HasIntegrationId":
                    // The new HasIntegrationId value decides the direction: true adds one to the
                    // area count, false removes one.
                    AreaModelView.UpdateIntegrationIDDeviceCount(HasIntegrationId ? 1 : -1, this);
                    break;
                case "ModelInfo":
                    // A model change rebuilds the properties' model collection. When the parent
                    // already has its device collection, it also refreshes the parent's accessors
                    // and sensor connections, the same steps ChangeModelInfo takes.
                    PropertiesModelView.UpdateModelCollection();
                    if (this.EnclosureModelView.DeviceModelViewCollection != null)
                    {
                        this.EnclosureModelView.UpdateAccessors();
                        this.EnclosureModelView.BuildInputSensorConnections();
                    }
                    break;
            }
        }

        /// <summary>
        /// Determines whether [can add to parent list].
        /// </summary>
        protected override bool CanAddToParentList()
        {
            // Devices join the parent list only when the parent is a modular panel.
            return (this.EnclosureModelView.IsModularPanel);
        }

        #region HandlePropertyChangedAndSaveChangesCancelled

        /// <summary>
        /// Handles parents color change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arg.</param>
        protected void EnclosureModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A color change on the parent panel is re-raised here as ColorInfo and
            // BelridorModelNumber, so bindings on this device re-read both.
            if (e.PropertyName == "ColorInfo")
            {
                OnPropertyChanged("ColorInfo");
                OnPropertyChanged("BelridorModelNumber");
            }
            else if (e.PropertyName == "AssignedZonesChanged")
            {
                // The assigned zones are recomputed only when a first link node exists and is
                // assigned to a link.
                if (this.LinkNodeModelViewCollection.Count > 0 && this.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
                {
                    // recalculate once Assigned zones moved from DeviceAreaAssociation to Link
                    this.LinkNodeModelViewCollection[0].LinkAssignedTo.ReCalculateAssignedZones();
                }
            }
            else if (e.PropertyName == "BelridorParent")
            {
                // A parent move changes the path text, so FullPathWithoutAreaWithAngleSeparator is
                // re-announced.
                OnPropertyChanged("FullPathWithoutAreaWithAngleSeparator");
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the state of the device.
        /// </summary>
        public void RefreshDeviceState(CancellationToken cancellationToken = default)
        {
            // ActivateRuntime must come first, because the runtime domain object is used right
            // after it.
            this.ActivateRuntime();
            this.EnclosureDeviceRuntimeDomainObject.RefreshDeviceState(cancellationToken);
        }

        /// <summary>
        /// Refreshes the state of the device without ballasts.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            // Same order as RefreshDeviceState, but the runtime object skips the ballasts.
            ActivateRuntime();
            EnclosureDeviceRuntimeDomainObject.RefreshDeviceStateWithoutBallasts(cancellationToken);
        }

        /// <summary>
        /// Refreshes the Ballast state.
        /// </summary>
        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            // Activates the runtime, then refreshes only the ballast state.
            ActivateRuntime();
            EnclosureDeviceRuntimeDomainObject.RefreshBallastState(cancellationToken);
        }

        /// <summary>
        /// Refresh Device FirmwareStatus
        /// </summary>
        public void RefreshDeviceFirmwareStatus(CancellationToken cancellationToken = default)
        {
            // Activates the runtime, then asks the runtime object for the device firmware status;
            // the token is passed through.
            this.ActivateRuntime();
            this.EnclosureDeviceRuntimeDomainObject.RefreshDeviceFirmwareStatus(cancellationToken);
        }

        /// <summary>
        /// Gets a read-only collection of <c>LinkNode</c>s contained by this <c>Device</c>.
        /// </summary>
        public ReadOnlyCollection<LinkNode> LinkNodes
        {
            get
            {
                // Read directly from the device on each access, with no caching here.
                return this.Device.GetLinkNodes();
            }
        }

        /// <summary>
        /// Gets the device emitter properties model view.
        /// </summary>
        public DeviceEmitterPropertiesModelView DeviceEmitterPropertiesModelView
        {
            get
            {
                // Returns null when the device has no emitter properties; otherwise the cached
                // model view for them.
                if (this.EnclosureDevice.DeviceEmitterProperties == null)
                {
                    return null;
                }

                return ModelViewCache.GetModelView<DeviceEmitterPropertiesModelView>(this.EnclosureDevice.DeviceEmitterProperties);
            }
        }

        /// <summary>
        /// Gets a collection of all the Links with Digital Links assigned in this device
        /// </summary>
        public IEnumerable<Link> DigitalLinks
        {
            get
            {
                return Device.GetDigitalLinks();
            }
        }

        /// <summary>
        /// Refreshes the device component state.
        /// </summary>
        public void GetDeviceComponentState(CancellationToken cancellationToken = default)
        {
            // Activates the runtime and fetches the component state that
            // ProcessorDeviceComponentState then exposes.
            ActivateRuntime();
            EnclosureDeviceRuntimeDomainObject.GetDeviceComponentState(cancellationToken);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has assigned sensors.
        /// </summary>
        public bool HasAssignedWirelessSensors
        {
            get
            {
                return EnclosureDevice.HasAssignedWirelessSensors;
            }
        }

        /// <summary>
        /// Deactivates the activated wireless sensors.
        /// </summary>
        public void DeactivateWirelessSensors()
        {
            // WirelessSensorsList is built once for this loop. Each activated sensor is
            // deactivated with this device passed as the argument.
            foreach (var sensor in this.WirelessSensorsList.Where(sensor => sensor.IsActivated))
            {
                sensor.DeactivateDevice(this);
            }
        }

        /// <summary>
        /// Determines whether this instance has activated sensor.
        /// </summary>
        public bool HasActivatedWirelessSensor
        {
            get
            {
                return EnclosureDevice.HasActivatedWirelessSensor;
            }
        }

        /// <summary>
        /// Gets the assigned sensor count.
        /// </summary>
        public int GetAssignedSensorCount(QSMAssignedDeviceClassType objQSMAssignedDeviceClassType, SensorMountingType sensorMountingType)
        {
            int sensorCount = 0;

            // SensorMountingType.None means no mounting filter. Any other value also requires
            // matching mounting info, and sensors lacking FirstSensorInfo are then excluded.
            if (sensorMountingType != SensorMountingType.None)
            {
                sensorCount = this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType == objQSMAssignedDeviceClassType &&
               p.ModelInfo.FirstSensorInfo != null && p.ModelInfo.FirstSensorInfo.SensorMountingType == sensorMountingType).Count();
            }
            else
            {
                sensorCount = this.WirelessSensorsList.Where(p => p.QSMAssignedDeviceClassType == objQSMAssignedDeviceClassType).Count();
            }

            return sensorCount;
        }

        /// <summary>
        /// Gets the assigned sensor count.
        /// </summary>
        public int GetAssignedSensorCount(QSMAssignedDeviceClassType objQSMAssignedDeviceClassType)
        {
            // Counts by QSM class only, by passing SensorMountingType.None to the two-argument
            // overload.
            return GetAssignedSensorCount(objQSMAssignedDeviceClassType, SensorMountingType.None);
        }

        /// <summary>
        /// Gets the model info to use when auto is selected.
        /// </summary>
        private ModelInfo GetModelInfoIfAutoIsSelected()
        {
            // Null when link loads are assigned. Otherwise it takes the single filtered option
            // whose model supports the project's most common voltage, if the sensor has
            // associations and needs a power pack. No match gives null, and more than one makes
            // SingleOrDefault throw.
            ModelInfo modelInfo = null;

            if (this.AssignedLinkLoadCount > 0)
            {
                modelInfo = null;
            }
            else if (this.EnclosureDevice.Sensor != null && this.EnclosureDevice.Sensor.GetAssignedDeviceSensorAssociation().Count > 0 && IsPowerPackRequired())
            {
                if (this.AvailableOptionalModelInfoListFiltered.SingleOrDefault(p =>
                    InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(p.AvailableOptionalModelInfoId).VoltageTypeList
                        .Contains(Project.Fetch().MostCommonVoltage)) is InfoObjects.ModelInfo.AvailableOptionalModelInfo availableOptionalModelInfo)
                {
                    modelInfo = InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfo.AvailableOptionalModelInfoId);
                }
            }

            return modelInfo;
        }

        /// <summary>
        /// Determines whether [is power pack required] [the specified enclosure device].
        /// </summary>
        public bool IsPowerPackRequired()
        {
            // True unless some associated device does not need a power pack. Parents that are not
            // devices are ignored, and an empty association list gives true. Sensor must be
            // non-null here.
            foreach (DeviceSensorAssociation item in this.EnclosureDevice.Sensor.GetAssignedDeviceSensorAssociation())
            {
                DomainDeviceBase device = item.BelridorParent as DomainDeviceBase;
                if (device != null && !device.DeviceFamilyType.IsPowerPackRequiredForLUTELI())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Changes the assigned power supply of emergency device.
        /// </summary>
        /// <param name="powerPacksInfoModelView">The power packs information model view.</param>
        private void ChangeAssignedPowerSupplyOfEmergencyDevice(PowerPacksInfoModelView powerPacksInfoModelView)
        {
            // Maps the picked entry onto the first option. PowerSupply sets the model looked up by
            // id, with IsAuto false. None clears the model, with IsAuto false. Auto computes the
            // model and sets IsAuto true.
            switch (powerPacksInfoModelView.PowerSupplyType)
            {
                case PowerSupplyType.PowerSupply:
                    {
                        // The model info is set before IsAuto in every case, so code reacting to
                        // IsAuto sees the updated model.
                        this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo = InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(powerPacksInfoModelView.PowerSupply.AvailableOptionalModelInfoId);
                        this.AvailableOptionModelViewCollection[0].IsAuto = false;
                        break;
                    }

                case PowerSupplyType.None:
                    {
                        this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo = null;
                        this.AvailableOptionModelViewCollection[0].IsAuto = false;
                        break;
                    }

                case PowerSupplyType.Auto:
                    {
                        // GetModelInfoIfAutoIsSelected may return null, so choosing Auto can leave
                        // the model empty while IsAuto is true.
                        this.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo = GetModelInfoIfAutoIsSelected();
                        this.AvailableOptionModelViewCollection[0].IsAuto = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Updates the ballast interface for device.
        /// </summary>
        /// <param name="zone">The zone to which the ballast is connected.</param>
        /// <param name="model">The model.</param>
        public void UpdateBallastInterfaceForDevice(ZoneModelView zone, ModelInfo model)
        {
            // A null zone is ignored; otherwise the update goes to the zone's domain object.
            if (zone != null)
            {
                this.EnclosureDevice.UpdateBallastInterfaceForDevice(zone.Zone, model);
            }
        }

        /// <summary>
        ///   Raises the property change fired when associated sensor changed.
        /// </summary>
        internal virtual void RaisePropertyChangeFiredWhenAssociatedSensorChanged()
        {
            // Announces the sensor list and both groups of counts, then the parent's
            // IsTelneriaEliAssigned, because a sensor change affects all of them.
            this.OnPropertyChanged("WirelessSensorsList");
            this.RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged();
            this.RaisePropertyChangeFiredWhenSensorCollectionAssignedOnQSMIsChanged();
            EnclosureModelView.OnPropertyChanged("IsTelneriaEliAssigned");
        }

        /// <summary>
        /// Raises the property change when sensor activation status is changed.
        /// </summary>
        internal void RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged()
        {
            // Only the counts of activated sensors depend on activation status, so only those
            // three are raised.
            this.OnPropertyChanged("ActivatedSensorAssignedOnQSMCount");
            this.OnPropertyChanged("ActivatedPicoAssignedOnQSMCount");
            this.OnPropertyChanged("ActivatedDaylightRFSensorsAssignedOnQSMCount");      
        }

        /// <summary>
        /// Raises the property change when sensor collection assignedon QSM is changed.
        /// </summary>
        internal void RaisePropertyChangeFiredWhenSensorCollectionAssignedOnQSMIsChanged()
        {
            // These three totals ignore activation status; they change when the set of assigned
            // sensors changes.
            this.OnPropertyChanged("SensorAssignedOnQSMCount");
            this.OnPropertyChanged("PicoAssignedOnQSMCount");
            this.OnPropertyChanged("DaylightRFSensorsAssignedOnQSMCount");
        }

        /// <summary>
        /// Updates the ballast interface for device.
        /// </summary>
        /// <param name="outputNumber">Output of the power supply</param>
        /// <param name="deviceModelInfo">ModelInfo of the Device</param>
        /// <param name="loadInterface">ModelInfo of loadInterface</param>
        /// <param name="loadInterfaceQty">Quantity of load interface</param>
        public void UpdateLoadInterfaceForDevice(uint outputNumber, ModelInfo deviceModelInfo, ModelInfo loadInterface, int loadInterfaceQty)
        {
            // The domain object is updated first, so TotalTVMOnPanel already includes the new load
            // interface in the check below.
            this.EnclosureDevice.UpdateLoadInterfaceForDevice(outputNumber, deviceModelInfo, loadInterface, loadInterfaceQty);

            // Only for lock proc and quantum only
            EnclosureModelView parentPanel = (EnclosureModelView)this.ParentModelView;
            // When a power panel solution exists and its TVM count differs from the panel total,
            // the count is set to the total. Example: solution 2 and total 3 gives a count of 3.
            if (parentPanel.PowerPanelModelSolution != null && parentPanel.PowerPanelModelSolution.TVMModuleCount != parentPanel.TotalTVMOnPanel)
            {
                parentPanel.TVMModuleCount = (int)parentPanel.TotalTVMOnPanel;
            }
        }

        /// <summary>
        /// Changes the model info.
        /// </summary>
        /// <param name="newModelInfo">The new model info.</param>
        public void ChangeModelInfo(ModelInfo newModelInfo)
        {
            // DeviceType is read after the change, so the new model decides whether the shade
            // plug-in deactivation below applies.
            Device.ChangeModelInfo(newModelInfo);

            if ((EnclosureDeviceType)DeviceType == EnclosureDeviceType.Pwx24VShadePlugInWithAuFn ||
                (EnclosureDeviceType)DeviceType == EnclosureDeviceType.Pwx24v2AShadePlugIn ||
                (EnclosureDeviceType)DeviceType == EnclosureDeviceType.Pwx24v2AShadePlugInWithAu ||
                (EnclosureDeviceType)DeviceType == EnclosureDeviceType.Pwx24VShadePlugIn ||
                (EnclosureDeviceType)DeviceType == EnclosureDeviceType.Pwx24VShadePlugInWithAu)
            {
                DeactivateDevice();
            }

            // Accessors and sensor connections are rebuilt only once the parent's device
            // collection exists.
            if (this.EnclosureModelView.DeviceModelViewCollection != null)
            {
                this.EnclosureModelView.UpdateAccessors();
                this.EnclosureModelView.BuildInputSensorConnections();
            }
        }

        /// <summary>
        /// Changes the model info with a preserved link
        /// </summary>
        /// <param name="newModelInfo">The new model info</param>
        /// <param name="linkToBePreserved">The link to be preserved</param>
        public void ChangeModelInfo(ModelInfo newModelInfo, LinkModelView linkToBePreserved)
        {
            // linkToBePreserved is used directly and must be non-null; its Link is passed so the
            // domain object keeps that link across the model change.
            Device.ChangeModelInfo(newModelInfo, linkToBePreserved.Link);
            if (this.EnclosureModelView.DeviceModelViewCollection != null)
            {
                // For ESN classes and the logic controller and IEC data types, the parent's
                // ESN/Eco enclosure assignments are refreshed before the accessors and sensor
                // connections are rebuilt.
                if (this.DeviceClassType == DeviceClass.LUTESN || this.DeviceClassType == DeviceClass.LLESN
                    || this.EnclosureDeviceType == EnclosureDeviceType.LogicController || this.EnclosureDeviceType == EnclosureDeviceType.IecData 
                    || this.EnclosureDeviceType == EnclosureDeviceType.IecDataPowerMirror || this.EnclosureDeviceType == EnclosureDeviceType.IecDataPowerAdder
                    || this.EnclosureDeviceType == EnclosureDeviceType.IecDataModulePlanel)
                {
                    this.EnclosureModelView.RefreshEnclosureAssignmentForESNEco();
                }

                this.EnclosureModelView.UpdateAccessors();
                this.EnclosureModelView.BuildInputSensorConnections();
            }
        }

        /// <summary>
        /// Determines whether this instance is auto added.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is auto added; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAutoAdded
        {
            get
            {
                // False whenever the parent's domain object is not an Enclosure; otherwise the
                // enclosure's auto-added flag decides.
                if (!(ParentModelView.DomainObject is Enclosure))
                {
                    return false;
                }
                return (ParentModelView.DomainObject as Enclosure).IsAutoAddedWithLoad;
            }
        }
    }
}

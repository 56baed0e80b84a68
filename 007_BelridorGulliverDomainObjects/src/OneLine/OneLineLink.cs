/*
 * Turns one communication link of the project into the items a one-line diagram draws.
 * CreateOneLineLink selects the nodes to show: either the devices on the link, or its visible
 * TLink nodes plus the nodes fed by any power supply panel on them. It numbers those nodes and
 * hands each one to AddItemToList. AddItemToList picks the diagram item type, merges keypad
 * devices into shared control station items and sets the power flow direction through
 * SetPowerDirectionForOneLineDevice. After placement, remote zones are bound to the placed
 * devices, and zones with no match are passed up to the root. The dummy-link helpers build
 * placeholder links for equipment that sits on no link.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

#endregion

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	/// <summary>
	/// Represents the Link domain object in 
	/// the view only taking the domain information that is
	/// necessary to be displayed on the one line diagram.
	/// </summary>
	public class OneLineLink : IOneLineLink
	{
		/// <summary>
		/// Starts true, so a link that never runs VerifyAllShadeAssignedToPowerSupply reports that
		/// everything is assigned. Dummy links are built that way.
		/// </summary>
		private bool isAllShadeAssignedToPowerSupply = true;

		/// <summary>
		/// (From information layer) List of the Association of each Remote zone and its device.
		/// </summary>
		public ThreadSafeDictionary<IOneLineZone, uint> OneLineRemoteZoneAssociationList = new ThreadSafeDictionary<IOneLineZone, uint>();

		#region FIELDS

		/// <summary>
		/// Cache behind LinkNumber. The empty string means "not yet computed". Root-area links get
		/// a value straight from CreateOneLineLink. Processor links compute it lazily on first
		/// read.
		/// </summary>
		private string linkNumber = string.Empty;
		#endregion

		#region CONSTRUCTOR

		/// <summary>
		/// Initializes a new instance of the <see cref="OneLineLink"/> class.
		/// </summary>
		/// <param name="parentItem">The one line diagram parent.</param>
		private OneLineLink(IOneLineItem parentItem)
		{
			// The constructor is private, so instances come only from CreateOneLineLink and the
			// two dummy-link helpers. CreateOneLineLink later overwrites both counts, while dummy
			// links keep them at zero.
			this.IsDummyLink = false;
			this.Parent = parentItem;
			this.QSDevicesOnLink = 0;
            this.RFShadeCountOnLink = 0;
        }
		#endregion

		#region STATIC METHODS

		/// <summary>
		/// This function returns one line link description for base link type.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		private static string GetNumericBaseLinkDescription(int index)
		{
			// Maps positions 0 to 3 to dynamic-text arguments 1 to 4, which gives a one-based
			// label: index 2 formats with argument 3. Any other index leaves the result empty,
			// including the -1 that IndexOnParent returns when the link is not yet in its parent's
			// list.
			string linkDescription = string.Empty;
			switch (index)
			{
				case 0:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.DynamicText, ReportUtilities.ReportCultureInfo, 1);
					break;
				case 1:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.DynamicText, ReportUtilities.ReportCultureInfo, 2);
					break;
				case 2:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.DynamicText, ReportUtilities.ReportCultureInfo, 3);
					break;
				case 3:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.DynamicText, ReportUtilities.ReportCultureInfo, 4);
					break;
			}

			return linkDescription;
		}

		/// <summary>
		/// Covers the same four positions as the numeric version, but each position uses its own
		/// fixed localized designation key instead of a formatted number. Indexes outside 0 to 3
		/// give an empty string.
		/// </summary>
		private static string GetAlphabeticLinkDescription(int index)
		{
			string linkDescription = String.Empty;
			switch (index)
			{
				case 0:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.GrafikEyeOneLineDesignation, ReportUtilities.ReportCultureInfo);
					break;
				case 1:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.GrafikEyeTwoLineDesignation, ReportUtilities.ReportCultureInfo);
					break;
				case 2:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.GrafikEyeThreeLineDesignation, ReportUtilities.ReportCultureInfo);
					break;
				case 3:
					linkDescription = VisualIdManager.GetManager().GetString(I18NStringKey.GrafikEyeFourLineDesignation, ReportUtilities.ReportCultureInfo);
					break;
			}
			return linkDescription;
		}
		#endregion

		#region METHODS

		/// <summary>
		/// This method returns the link number of a link.
		/// </summary>
		/// <returns></returns>
		private string GetLinkNumber()
		{
			// Processor
			IOneLineProcessor oneLineParent = Parent as IOneLineProcessor;
			// Only a processor parent produces a label here. A root-area parent or any other
			// parent gives an empty string, which is why CreateOneLineLink sets LinkNumber
			// directly for root-area links.
			string strLinkDescription = String.Empty;
			if (oneLineParent != null)
			{
				// The processor's enclosure type decides the style: one enclosure type gets the
				// lettered designations and every other type gets numbered ones.
				if(oneLineParent.EnclosureType==EnclosureType.PCEditSupportedGrafikEye)
				{
					strLinkDescription = GetAlphabeticLinkDescription(IndexOnParent);
				}
				else
				{
					strLinkDescription = GetNumericBaseLinkDescription(IndexOnParent);
				}
				
			}
			return strLinkDescription;
		}
		#endregion

		#region PROPERTIES

		/// <summary>
		/// Gets the type of the link.
		/// </summary>
		/// <value>The type of the link.</value>
		public LinkType LinkType { get; private set; }

		/// <summary>
		/// Gets the name of the link.
		/// </summary>
		/// <value>The name of the link.</value>
		public string LinkNumber
		{
			get
			{
				// Emptiness is the "not computed" marker, so an empty result (no processor parent,
				// or an index outside 0 to 3) is recomputed on every read. The result depends on
				// IndexOnParent at the moment of reading. A read made before the link is in its
				// processor's Links list gets -1 and an empty label, and the next read tries
				// again.
				if (string.IsNullOrEmpty(linkNumber))
				{
					this.linkNumber = GetLinkNumber();
				}
				return this.linkNumber;
			}
			private set
			{
				linkNumber = value;
			}
		}
		/// <summary>
		/// Gets the devices assigned to this link.
		/// </summary>
		/// <value>The devices.</value>
		public ReadOnlyCollection<IOneLineItem> Devices { get; private set; }

		/// <summary>
		/// Gets the QS device count on this link
		/// </summary>
		/// <value>The QS device count on link</value>
		public int QSDevicesOnLink { get; private set; }

        /// <summary>
        /// Gets the RF shade count on this link
        /// </summary>
        public int RFShadeCountOnLink { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this link has any power supply exceeded limit.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this link has any power supply exceeded limit; otherwise, <c>false</c>.
        /// </value>
        public bool IsAnyPowerSupplyExceededLimit { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this link contains device not assigned to power supply.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this link contains device not assigned to power supply; otherwise, <c>false</c>.
		/// </value>
		public bool ContainsDeviceNotAssignedToPowerSupply { get; private set; }

		/// <summary>
		/// Gets the parent of the OneLine domain object. 
		/// The parent could be a link, processor or a root.
		/// </summary>
		/// <value>The parent of the OneLine domain object.</value>
        public IOneLineItem Parent { get; private set; }

		/// <summary>
		/// Gets a value indicating whether all shades are assigned to power supply.
		/// </summary>
		/// <value>
		/// <c>true</c> if all shades are assigned to power supply; otherwise, <c>false</c>.
		/// </value>
		public bool IsAllShadeAssignedToPowerSupply
		{
			get { return isAllShadeAssignedToPowerSupply; }
			private set { isAllShadeAssignedToPowerSupply = value; }

		}

		/// <summary>
		/// Gets a value indicating whether this instance is dummy link.
		/// </summary>
		/// <value>
		///  <c>true</c> if it is dummy link; otherwise, <c>false</c>.
		/// </value>
		public bool IsDummyLink { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this link requires a TTap link.
		/// </summary>
		/// <value>
		/// <c>true</c> if requires TTap; otherwise, <c>false</c>.
		/// </value>
		public bool RequiresTTapLink { get; private set; }
		/// <summary>
		/// Gets the index of this link on its immediate parent.
		/// </summary>
		public int IndexOnParent
		{
			get
			{
				// The parent is a processor
				if (Parent is IOneLineProcessor)
				{
					// IndexOf uses the link's position in the processor's Links list. It is -1
					// while the link has not been added to that list.
					return ((IOneLineProcessor)Parent).Links.IndexOf(this);
				}

				// The link is directly on the processor system
				if (Parent is OneLineRootAreaParent)
				{
					// For a link placed directly under the processor system, the position comes
					// from the root's OneLineLinks list instead.
					return ((OneLineRootAreaParent)Parent).OneLineLinks.IndexOf(this);
				}

				// Any other parent type is reported as position 0. GetLinkNumber never reaches
				// this case, because it only formats labels for processor parents.
				return 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this link is shade power link.
		/// </summary>
		/// <value><c>true</c> if this instance is shade power link; otherwise, <c>false</c>.</value>
		public bool IsShadePowerLink { get; private set; }
		#endregion

		#region INTERFACE METHODS

		/// <summary>
		/// Adds the remote zone to association list.
		/// </summary>
		/// <param name="key">The zone.</param>
		/// <param name="value">The id of the device the zone belongs to.</param>
		public void AddRemoteZoneToAssociationList(IOneLineZone key, uint value)
		{
			// Each zone is stored with the id of the device it belongs to.
			// AddReferenceOfDevicesToRemoteZones resolves these pairs against Devices once
			// placement ends, then empties the list.
			OneLineRemoteZoneAssociationList.Add(key, value);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Returns true when the device should be hidden from the report. A null device, or one
		/// DeviceSupportedInReport rejects, is always hidden. Device prototypes get two further
		/// checks. Power supply panels defer to ShouldPowerSupplyPanelFilteredOut. In a 120V QS DIN
		/// rail panel, only the last QS-panel power supply is kept. Every other supported device is
		/// shown.
		/// </summary>
		public static bool ShouldDeviceFilteredOut(ILinkAssignable device)
		{
			bool shouldDeviceFilteredOut = false;
			if( device == null || !DeviceSupportedInReport( device ) )
			{
				shouldDeviceFilteredOut = true;
			}
			else if( device.ObjectType == ObjectType.DevicePrototype )
            {
                // The enclosure-device cast can fail for a prototype that is not an enclosure
                // device. The null test then sends it to the model-info check in the next branch.
                var enclosureDevice = device as EnclosureDevice;

                if (enclosureDevice != null && 
                    enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerSupplyPanel)
                {
                   shouldDeviceFilteredOut = ShouldPowerSupplyPanelFilteredOut(enclosureDevice);
                }
                else if (device.ModelInfo.IsPowerSupplyForQSPanel())
                {
                    var enclosure = device.BelridorParent as Enclosure;
                    if (enclosure != null && enclosure.Is120VQSDinRailPanel)
                    {
                        // Picks the last device in the enclosure's list that is a QS-panel power
                        // supply and keeps only that one. With three supplies A, B and C in order,
                        // A and B are filtered out and C stays, so the panel is drawn once.
                        shouldDeviceFilteredOut = !enclosure.ObservableEnclosureDevices.Last(ed => ed.ModelInfo.IsPowerSupplyForQSPanel()).Equals(device);
                    }
                }
			}

			return shouldDeviceFilteredOut;
		}

        /// <summary>
        /// Returns true to keep the device. A control station device that has a Sensor is hidden
        /// only when the report setting hides wireless sensors and the link is a wireless
        /// connection. CreateOneLineLink sets LinkType before the deferred query that calls this
        /// method runs, so the link-type test sees the real type.
        /// </summary>
        private static bool FilterWirelessSensorDevices(ILinkAssignable device, OneLineLink oneLineLink)
        {
            var isDeviceVisible = true;

            if( !OneLineUtils.IsWirelessSensorsVisibleInReport() &&
                oneLineLink != null &&
                oneLineLink.LinkType.IsWirelessLinkConnection()) 
            { 
                var deviceWithSensor = device as ControlStationDevice;
                if (deviceWithSensor != null && deviceWithSensor.Sensor != null)
                {
                    isDeviceVisible = false; 
                }
            }

            return isDeviceVisible;
        }

        /// <summary>
        /// Decides whether a device type can appear in the report at all. The branches are tried in
        /// order and the first matching branch decides. Control station devices are checked by
        /// device type, then by family. Enclosure devices are checked by the kind of parent
        /// enclosure: XP or LP panels, wireless shades, thermostats and generic panels. Anything
        /// left falls through to a list of enclosure device types. A device that matches none of
        /// these is not supported.
        /// </summary>
        private static bool DeviceSupportedInReport(ILinkAssignable device)
		{
			bool deviceFound = false;
			var parentEnclosure = device.BelridorParent as Enclosure;

			if ( device.ModelInfo.ControlStationDeviceInfo != null )
			{
				switch ( device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType )
				{
					case ControlStationDeviceType.Maestro:
						// This device type counts only when its device class is not the standalone
						// kind. Standalone units of that type are drawn on dummy links instead.
						deviceFound = !OneLineUtils.IsStandAloneMaestroDevice( device.ModelInfo.ControlStationDeviceInfo.DeviceClassType );
						break;
					case ControlStationDeviceType.StandalonePowerPackDuplex:
					case ControlStationDeviceType.StandalonePowerPackSimplex:
					case ControlStationDeviceType.OccupancySensorSingleChannel:
					case ControlStationDeviceType.OccupancySensorDualChannel:
					case ControlStationDeviceType.DmxInput:
					case ControlStationDeviceType.PowerPackSwitchedEntertainment:
					case ControlStationDeviceType.PowPakFluorescentDimmingController:
					case ControlStationDeviceType.PowPakFluorescentDimmingControllerEV:
						
					case ControlStationDeviceType.FcbiEcoofluorSwitchedTripBulbXWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXDaliWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXZeroTen:

					case ControlStationDeviceType.ZoomBox:

					case ControlStationDeviceType.DivaNova1ButtonDimmerSwitch:
					case ControlStationDeviceType.DivaNova2ButtonDimmerSwitch:
					case ControlStationDeviceType.DivaNovaTtapDimmerSwitch:

					case ControlStationDeviceType.SmartBridgeProControlStation2SceneDualPushbuttonInlineDimmer:

					case ControlStationDeviceType.ViveCCI3WSwitch:
					case ControlStationDeviceType.ViveCCI4WSwitch:
					case ControlStationDeviceType.ViveCCI10VOccuPhotoSensor:

					case ControlStationDeviceType.LcdNoDisplayBezel:
						deviceFound = true;
						break;
					default:
						deviceFound = false;
						break;
				}

				// A control station type not in the list above gets a second chance through its
				// device family. Two of the families accept every type except the single-button
				// smart station type.
				if( !deviceFound )
				{
                    switch ( device.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType )
                    {
                        case DeviceFamily.GrafikEye:                        
                        case DeviceFamily.RadioRa:
                        case DeviceFamily.HomeWorks:
                        case DeviceFamily.Radio360:
                            deviceFound = true;
                            break;
                        case DeviceFamily.Energi:
                        case DeviceFamily.SeeTouch:
                            deviceFound = ( device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.SeeTouchSmart1Button );                            
                            break;
                        default:
                            deviceFound = false;
                            break;
                    }
				}
			}

			else if ( parentEnclosure?.ModelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.XPPanel || parentEnclosure?.ModelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.LPPanel )
			{
				deviceFound = true;
			}
			else if ( ( device as EnclosureDevice ) != null && ( device as EnclosureDevice ).IsWirelessShadeDevice() )
			{
				// A wireless shade is shown on the link only while it has no power supply output.
				// Shades that are assigned to an output are counted in RFShadeCountOnLink instead.
				deviceFound = ( device as EnclosureDevice ).PowerSupplyOutputAssignedTo == null;
			}
			else if ( ( parentEnclosure != null && parentEnclosure.ModelInfo.IsTwoThirtyVoltsThermostat ) ||
				( ( parentEnclosure != null && parentEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ThermostatZoneControllerFourPowSupply ) && ( ( device as EnclosureDevice).Position == 1) ) )
			{
				deviceFound = true;
			}
            else if( parentEnclosure != null && parentEnclosure.IsGenericPanel && device.ModelInfo.EnclosureDeviceInfo != null )
            {
                // In a generic panel, a 120V QS or ESP 120V power supply is kept when it sits at
                // Position 1 of a PanelType.Grover panel. Otherwise, an N1202 back-box or ESP 120V
                // supply is kept only when the link node it owns is of type NWKDraw. Any other
                // device in a generic panel is unsupported.
                if( ( device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSPowerSupply120V ||
                      device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESP120VPowerSupplyPanel ) &&
                    parentEnclosure.PowerPanelModelSolution.PanelType == PanelType.Grover &&
                    ( ( device as EnclosureDevice ).Position == 1 ) )
                {
                    deviceFound = true;
                }
                else if ( device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.N1202BackBox120VPowerSupply ||
                          device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESP120VPowerSupplyPanel )
                {
                    // Only the link node marked as link owner is checked. A device with no owner
                    // node stays unsupported.
                    var linkNode = device.GetLinkNodes().FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
                    if ( linkNode!= null && linkNode.LinkType == LinkType.NWKDraw )
                    {
                        deviceFound = true;
                    }
                }
            }
            else if ( device.ModelInfo.EnclosureDeviceInfo != null )
            {
                // Enclosure devices outside the special enclosures above must appear in this list.
                // Any other enclosure device type, and any device with neither control station nor
                // enclosure device info, returns false.
                switch ( device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType )
                {
                    case EnclosureDeviceType.N1202BackBox120VPowerSupply:
                    case EnclosureDeviceType.NWKbusInterface:
                    case EnclosureDeviceType.ContactClosureInterface:
                    case EnclosureDeviceType.Insteon24ButtonKeypad:
                    case EnclosureDeviceType.PowerSupplyPanel:
                    case EnclosureDeviceType.VideomediaCommunicationsReceiver:
                    case EnclosureDeviceType.QsmWithNWKLink:
                    case EnclosureDeviceType.DMXUniverseHub:
                    case EnclosureDeviceType.DCInternalPowerSupply3A:
                    case EnclosureDeviceType.ESNProgrammingInterface:
                    case EnclosureDeviceType.EmergencyLightingInterface:
                    case EnclosureDeviceType.Aea120VPowerPack:
                    case EnclosureDeviceType.PowPakRelayOutput:
                    case EnclosureDeviceType.AtlasOfstad:
                    case EnclosureDeviceType.PowerPack3A:
                    case EnclosureDeviceType.Aea3A120V:
                    case EnclosureDeviceType.SmartBridgeProBusPowerStealingInterface:
                    case EnclosureDeviceType.PowPakZeroToTenOutputSwitchLeg1:
                    case EnclosureDeviceType.Aea3ALv0To10Output:
                    case EnclosureDeviceType.PowPakZeroToTenIntegrateControlInterface:
                    case EnclosureDeviceType.PowPakTrueSwitchedAndIc:
                    case EnclosureDeviceType.Aea6A120V:
                    case EnclosureDeviceType.PowPakEcSwitched:
                    case EnclosureDeviceType.Aea6AEc120V:
                    case EnclosureDeviceType.IntegratedController:
                    case EnclosureDeviceType.AtlasDaliPowPak:
                    case EnclosureDeviceType.PowPakECSwitchLeg1:
                    case EnclosureDeviceType.AtlasShadePower:
                    case EnclosureDeviceType.AtlasShadePowerInwall:
                    case EnclosureDeviceType.ESN:
                    case EnclosureDeviceType.ESNDaliControlInterface:
                    case EnclosureDeviceType.AtlasPowPak:
                    case EnclosureDeviceType.AtlasECPowPak:
                    case EnclosureDeviceType.AtlasECDaliPowPak:
                    case EnclosureDeviceType.IntegratedControlEV:
                    case EnclosureDeviceType.WirelessShadeControl:
                    case EnclosureDeviceType.AtlasZeroToTenNoNeutralPowPak:
                    case EnclosureDeviceType.AtlasECZeroToTenNoNeutralPowPak:
                    case EnclosureDeviceType.QSDinRail120VPowerSupply5A:
                    case EnclosureDeviceType.QSDinRail120VPowerSupply20A:
                    case EnclosureDeviceType.QSDinRail240VPowerSupply20A:
                    case EnclosureDeviceType.SmartBridgeProControlStation1ChannelForNWKBridge:
                    case EnclosureDeviceType.SmartBridgeProControlStation2ChannelForNWKBridge:
                    case EnclosureDeviceType.SmartBridgeProControlStation2IndependentChannelForNWKBridge:
                    case EnclosureDeviceType.ESNZeroToTenControlInterface:
                    case EnclosureDeviceType.AtlasZeroToTenPowPak:
                    case EnclosureDeviceType.AtlasECZeroToTenPowPak:
                    case EnclosureDeviceType.IntegratorControlInterface:
                    case EnclosureDeviceType.Repeater:
                    case EnclosureDeviceType.LuxNarrowBandInterface:
                    case EnclosureDeviceType.QSDinRailPowerSupply240V5A:
                    case EnclosureDeviceType.QSPowerSupplyPanelDinRail120V5A:
                    case EnclosureDeviceType.ThermostatInterface4Relay:
                    case EnclosureDeviceType.ESP120VPowerSupplyPanel:
                        deviceFound = true;
                        break;
                    default:
                        deviceFound = false;
                        break;
                }
            }

            return deviceFound;
		}

		/// <summary>
		/// A power supply panel is hidden only when none of its outputs has an assigned
		/// power-drawing device and its parent enclosure is the 0-10V 120V shade distribution panel
		/// type. A panel with at least one loaded output is always kept. An unloaded panel in any
		/// other enclosure type is also kept.
		/// </summary>
		private static bool ShouldPowerSupplyPanelFilteredOut( DomainDeviceBase device)
		{
			bool ShouldPowerSupplyPanelFilteredOut = false;
            
            if( !device.ObservablePowerSupplyOutputs.Any( p => p.ObservableAssignedPowerDrawnDevices.Count() > 0 ) )
			{
				ShouldPowerSupplyPanelFilteredOut = ( ( device.BelridorParent as Enclosure ).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ShadeDistributionPanel0To10V120V );
			}
			return ShouldPowerSupplyPanelFilteredOut;
		}

		/// <summary>
		/// Accepts either a device or a TLinkNode. For a node, it uses the node's associated
		/// device. It returns false when there is no device or no assigned output. Otherwise the
		/// assigned output decides whether it is a shade power connection. CreateOneLineLink uses
		/// the result both to leave such devices out of the main count and to place them
		/// indirectly.
		/// </summary>
		public static bool IsDrawingPowerFromShadePowerPanel( ProjectDomainObjectBase domainObject )
		{
			PowerSupplyOutput powerSuppyHavingDevicesWhoseTLinkNodeIsDomainObject = null;

			if ( domainObject is DomainDeviceBase )
			{
				powerSuppyHavingDevicesWhoseTLinkNodeIsDomainObject = ( domainObject as DomainDeviceBase ).PowerSupplyOutputAssignedTo;
			}
			else if ( domainObject is TLinkNode )
			{
				DomainDeviceBase device = ( domainObject as TLinkNode ).GetAssociatedDevice();
				powerSuppyHavingDevicesWhoseTLinkNodeIsDomainObject = device?.PowerSupplyOutputAssignedTo;
			}
			
			if ( powerSuppyHavingDevicesWhoseTLinkNodeIsDomainObject == null )
			{
				return false;
			}
			return powerSuppyHavingDevicesWhoseTLinkNodeIsDomainObject.IsConnectionShadePowerSupplyOrSupplyingPowerToShade();
		}

		/// <summary>
		/// This method returns false if this TLink can be filtered out
		/// </summary>
		/// <returns></returns>
		internal static bool FilterOutUnpoweredShade( TLinkNode tLinkNode )
		{
			// Returns true when the node is null or has no child TLinks. Otherwise it returns true
			// only if the node's first child TLink holds at least one non-null node whose device
			// ShouldDeviceFilteredOut keeps. A TTap whose children are all hidden therefore
			// returns false, and the node selection in CreateOneLineLink drops it.
			bool canTheTLinkBeFilteredOut = true;

			if( tLinkNode != null && tLinkNode.ObservableChildTLinks.Count > 0 )
			{
				//There would only be one TLinkNode in each TLink of TTap, so Index 0
				canTheTLinkBeFilteredOut = tLinkNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Any( childLinkNode => childLinkNode != null && !ShouldDeviceFilteredOut( childLinkNode.GetAssociatedDevice() ) );
			}
			return canTheTLinkBeFilteredOut;
		}

		/// <summary>
		/// Creates the one line link.
		/// </summary>
		/// <param name="domainLink">The domain link.</param>
		/// <returns></returns>
		public static IOneLineLink CreateOneLineLink( Link domainLink, IOneLineItem parentItem )
		{
			// Builds the link in a fixed order. It copies the link's identity, selects and counts
			// the nodes, then walks them in link order, giving each a number and a diagram item.
			// It then publishes Devices, and only after that resolves remote zones and sets the
			// summary flags, because zone resolution reads Devices.
			OneLineLink link = new OneLineLink( parentItem );
			List<IOneLineItem> tempDeviceList = new List<IOneLineItem>();
			link.IsShadePowerLink = domainLink.IsShadePowerLink;
			// A root-area link is labelled by counting the UnSwitched links already in the root's
			// OneLineLinks and adding one. With two there, the dynamic text is formatted with 3.
			// Setting the label here means the lazy LinkNumber getter never recomputes it, unless
			// the text comes back empty.
			if( parentItem is OneLineRootAreaParent ) link.LinkNumber = VisualIdManager.GetManager().GetString( I18NStringKey.DynamicText, ReportUtilities.ReportCultureInfo, ( ( parentItem as OneLineRootAreaParent ).OneLineLinks.Count( linkToCheck => linkToCheck.LinkType == LinkType.UnSwitched ) + 1 ) );
			// Must be assigned before the deferred device query below is enumerated, because
			// FilterWirelessSensorDevices reads link.LinkType.
			link.LinkType = domainLink.LinkInfo.LinkType;

			// Keeps the nodes that sit directly on the link, before the nodes fed by power supply
			// panels are appended. It is used for the total count and to decide which device-less
			// nodes get a running number.
			IEnumerable<ProjectDomainObjectBase> nonTTapNodeOnLink = null;
			IEnumerable<ProjectDomainObjectBase> nodesOnLink = null;  //LinkNodes and the device on that linknode that can be considered for numbering
			int totalNumberOfDevicesAssignedOnLink = 0;

			if( domainLink.RequiresTTapLink ) //Deals with both Home works and RA2
			{
				// A visible node is kept if it is a TTap, meaning it has no device, and has at
				// least one shown child, or if its own device is shown. The query is deferred, so
				// the filters run again on every Count, Contains and foreach over it.
				nodesOnLink = ( domainLink.TLink.ObservableChildTLinkNodes.Where( tLinkNode =>
					tLinkNode.IsTLinkNodeVisible && //Only Visible TLinkNodes can actually qualify as an actual device
					( IsTTapLink( tLinkNode ) && FilterOutUnpoweredShade( tLinkNode ) || !ShouldDeviceFilteredOut( tLinkNode.GetAssociatedDevice() ) ) ).Cast<ProjectDomainObjectBase>() );
				//Concat the child devices to the list of devices whose TLinkNode is on the domainLink
				//And OneLine Diagram infromation is to be created
				nonTTapNodeOnLink = nodesOnLink;

				// Walks every child node, hidden ones included, looking for power supply panels. A
				// panel found directly, or as the single shown child of a TTap, has the nodes on
				// each of its outputs appended. Those devices are placed after the link's own
				// nodes.
				foreach( TLinkNode tLinkNode in domainLink.TLink.ObservableChildTLinkNodes )
				{
					DomainDeviceBase associatedDevice = tLinkNode.GetAssociatedDevice();

					// A TTap node with exactly one child TLink stands in for its device when
					// exactly one child node there is visible and either a TTap or shown. For
					// example, a TTap holding one keypad and one hidden device resolves to the
					// keypad.
					if( tLinkNode.GetAssociatedDevice() == null && tLinkNode.ObservableChildTLinks.Count == 1 )
					{
						var childDeviceNodes = tLinkNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Where( node => node.IsTLinkNodeVisible && ( IsTTapLink( node ) || !ShouldDeviceFilteredOut( node.GetAssociatedDevice() ) ) );
						if( childDeviceNodes.Count() == 1 )
						{
							associatedDevice = childDeviceNodes.First().GetAssociatedDevice();
						}
					}

					// The object cast makes the null test a plain reference comparison, which no
					// operator overload on the info type can change. Only devices whose DeviceType
					// is PowerSupplyPanel trigger the concatenation.
					if( associatedDevice != null && ( object ) associatedDevice.ModelInfo.EnclosureDeviceInfo != null &&
						( associatedDevice.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.PowerSupplyPanel ) )
					{
						TLinkNode tLinkNodeOfAssociatedDevice = TLinkNode.GetTLinkNodeOfDevice( associatedDevice, null );
						foreach( PowerSupplyOutput powSupplyOut in associatedDevice.ObservablePowerSupplyOutputs )
						{
							// Each output of the panel is matched to the child PowerSupplyTLink of
							// the panel's node that carries the same output Id.
							PowerSupplyTLink powerSupplyTLink = tLinkNodeOfAssociatedDevice.ObservableChildTLinks.First( tLink => ( ( tLink as PowerSupplyTLink ).PowerSupplyOutput.Id == powSupplyOut.Id ) ) as PowerSupplyTLink;
							// The appended nodes are filtered only by "TTap or device shown". They
							// are not included in nonTTapNodeOnLink, so they never add to the main
							// total.
							nodesOnLink = nodesOnLink.Concat( powerSupplyTLink.ObservableChildTLinkNodes.Where( childTLinkNode => ( IsTTapLink( childTLinkNode ) || !ShouldDeviceFilteredOut( childTLinkNode.Device ) ) ).Cast<ProjectDomainObjectBase>() );
						}
					}
				}

				// The total covers only the directly attached nodes, minus those that draw power
				// from a shade power panel. Those devices are numbered inside their own TTap
				// instead. Five direct nodes, two of them shade-powered, give a total of 3.
				totalNumberOfDevicesAssignedOnLink = nonTTapNodeOnLink.Count( device => !IsDrawingPowerFromShadePowerPanel( device ) );
			}
			else
			{
				// Without TTap, the domain devices themselves are the nodes. Each one must pass
				// the report filter and the wireless-sensor filter, and these devices later get
				// "-" as their device number.
				nodesOnLink = ( domainLink.DevicesOnLink.Where( device => !ShouldDeviceFilteredOut( device ) && FilterWirelessSensorDevices( device, link )) ).Cast<ProjectDomainObjectBase>();

				totalNumberOfDevicesAssignedOnLink = nodesOnLink.Count( device => !IsDrawingPowerFromShadePowerPanel( device ) );
			}


			// Running one-based counter for items placed directly on the main link. The second
			// variable carries the output id of the previous device into AddItemToList, and it is
			// 0 before the first device.
			int devicenNumberOnNWKLink = 0;
			PowerSupplyOutput powerSupplyOutputOfPreviousDevice = null;
            uint idOfPowerSupplyOutputOfPreviousDevice = 0;
			

			foreach( ProjectDomainObjectBase nodeOnLink in nodesOnLink )
			{
				ProjectDomainObjectBase projectDomainObjectToCreateOneLineDeviceFrom = null;
				TLinkNode tLinkNode = nodeOnLink as TLinkNode;
				DomainDeviceBase associatedDeviceOfTLinkNode = null;
				string deviceNumber = string.Empty;
				if( tLinkNode != null )
				{
					associatedDeviceOfTLinkNode = tLinkNode.GetAssociatedDevice();					
					// A node's label is "#" followed by its DeviceNumber. A TTap node borrows the
					// number of the first non-shade node in its first child TLink, so the TTap
					// shows the number of the device it holds.
					deviceNumber = $"#{tLinkNode.DeviceNumber}";

					if( IsTTapLink( tLinkNode ) )
					{
						deviceNumber = $"#{tLinkNode.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades[0].DeviceNumber}";
					}
				}
				else
				{
					associatedDeviceOfTLinkNode = nodeOnLink as DomainDeviceBase;
					deviceNumber = "-";
				}

				// Called once for each node that has a device, in link order. When it returns true
				// for the device's parent, the node is skipped entirely: no item is created, the
				// counter does not advance and the previous output id stays the same.
				bool isSelfInformationReceivedFromPanel = associatedDeviceOfTLinkNode != null && OneLineRootAreaParent.AddOrUpdatePanelCount( associatedDeviceOfTLinkNode.BelridorParent );

				if( isSelfInformationReceivedFromPanel == false )
				{
					bool placeIndirectlyOnLink = false;
					int currentFinalNumberOfDevicesAssignedOnLink = 0;
					int currentNumberOfDevicesAssignedOnLink = 0;
					
					if( associatedDeviceOfTLinkNode != null )
					{
						// A shade-powered device that has a TLinkNode is drawn beside its own TTap
						// rather than on the main run. Its position comes from its zero-based
						// index among the TTap's visible nodes, plus one. Being third of four
						// visible nodes gives position 3 of 4, which is classed as in the middle.
						if( IsDrawingPowerFromShadePowerPanel( associatedDeviceOfTLinkNode ) && TLinkNode.GetTLinkNodeOfDevice( associatedDeviceOfTLinkNode, null ) != null )
						{
							placeIndirectlyOnLink = true;
							if( powerSupplyOutputOfPreviousDevice != associatedDeviceOfTLinkNode.PowerSupplyOutputAssignedTo )
							{
								powerSupplyOutputOfPreviousDevice = associatedDeviceOfTLinkNode.PowerSupplyOutputAssignedTo;
							}
							TLinkNode tLinkNodeOfAssociatedDevice = TLinkNode.GetTLinkNodeOfDevice( associatedDeviceOfTLinkNode, null );
							TLink ttap = tLinkNodeOfAssociatedDevice.BelridorParent as TLink;
                            currentNumberOfDevicesAssignedOnLink = ttap.ObservableChildTLinkNodes.Where(node => node.IsTLinkNodeVisible).ToList().IndexOf(tLinkNodeOfAssociatedDevice);
                            currentFinalNumberOfDevicesAssignedOnLink = ttap.ObservableChildTLinkNodes.Where(node => node.IsTLinkNodeVisible).Count();
                            currentNumberOfDevicesAssignedOnLink++;//index is 0 based
						}
						else
						{
							// Pre-increment makes the first direct device number 1. With a total
							// of 3, the third device gets position 3 of 3 and is classed as last
							// on the link.
							currentNumberOfDevicesAssignedOnLink = ++devicenNumberOnNWKLink;                           
                            currentFinalNumberOfDevicesAssignedOnLink = totalNumberOfDevicesAssignedOnLink;
						}

						projectDomainObjectToCreateOneLineDeviceFrom = associatedDeviceOfTLinkNode;
					}
					else
					{
						// A node without a device is drawn from its first child TLink. Only a
						// direct node takes a running number. An appended power-supply node keeps
						// position 0 and is marked indirect, so with a non-zero total it is
						// classed as in the middle.
						projectDomainObjectToCreateOneLineDeviceFrom = ( nodeOnLink as TLinkNode ).ObservableChildTLinks[ 0 ];
						currentFinalNumberOfDevicesAssignedOnLink = totalNumberOfDevicesAssignedOnLink;

						if( nonTTapNodeOnLink.Contains( nodeOnLink ) )
						{
							currentNumberOfDevicesAssignedOnLink = ++devicenNumberOnNWKLink;
						}
						else
						{
							placeIndirectlyOnLink = true;
						}
					}

					// No items are added on TLink2Way links, so their Devices list stays empty.
					// Numbering and the previous-output id still advance as for any other link.
					if( link.LinkType != LinkType.TLink2Way )
					{
						// The item always starts without a parent TLink at this level. It receives
						// the output id of the previously handled device, not its own.
						AddItemToList( projectDomainObjectToCreateOneLineDeviceFrom, tempDeviceList, currentFinalNumberOfDevicesAssignedOnLink, currentNumberOfDevicesAssignedOnLink, link, placeIndirectlyOnLink , idOfPowerSupplyOutputOfPreviousDevice , null , deviceNumber );
						
					}
                 
                    // Updated only after AddItemToList, so the next device sees this one's output.
                    // A device without an output leaves the earlier id in place.
                    if (associatedDeviceOfTLinkNode != null && associatedDeviceOfTLinkNode.PowerSupplyOutputAssignedTo != null)
                    {
                        idOfPowerSupplyOutputOfPreviousDevice = associatedDeviceOfTLinkNode.PowerSupplyOutputAssignedTo.Id;
                    }
                    
				}

			}

			// Devices is published before AddReferenceOfDevicesToRemoteZones runs, because zone
			// resolution searches this list.
			link.Devices = tempDeviceList.AsReadOnly();
			link.IsAllShadeAssignedToPowerSupply = VerifyAllShadeAssignedToPowerSupply( domainLink );
			link.IsAnyPowerSupplyExceededLimit = domainLink.IsAnyPowerSupplyExceededLimit;
			// True as soon as one non-RF, power-drawing, non-processor device on the link has no
			// power supply output.
			link.ContainsDeviceNotAssignedToPowerSupply = DevicesNotAssignedToPowerSupply( domainLink ) > 0;
			link.AddReferenceOfDevicesToRemoteZones();
			link.QSDevicesOnLink = GetQSDeviceCount( domainLink );
			// Counts the wireless shades that have an output assigned. These are exactly the
			// shades DeviceSupportedInReport keeps off the drawn run.
			link.RFShadeCountOnLink = domainLink.DevicesOnLink.Count(device => device is EnclosureDevice dev && dev.IsWirelessShadeDevice() && dev.PowerSupplyOutputAssignedTo!=null);
			link.RequiresTTapLink = domainLink.RequiresTTapLink;

			return link;
		}

		/// <summary>
		/// For every link type except the one tested here, counts the devices on the link that
		/// DeviceNumberManager says need numbering. For that one type, it takes the link's own
		/// device count plus one, so 4 devices give 5.
		/// </summary>
		private static int GetQSDeviceCount( Link link )
		{
			int qsDeviceCount;
			if ( link.LinkInfo.LinkType != LinkType.HWQForVive )
			{
				qsDeviceCount = link.DevicesOnLink.OfType<DomainDeviceBase>().Where( device => DeviceNumberManager.IsDeviceNumberingRequiredForDevice( device ) ).Count();
			}
			else
			{
				qsDeviceCount = link.GetNumberOfDevicesOnViveLink() + 1;
			}
			return qsDeviceCount;
			
		}

		/// <summary>
		/// Determines whether [is T tap link] [the specified t link node].
		/// </summary>
		/// <param name="tLinkNode">The t link node.</param>
		/// <returns></returns>
		public static bool IsTTapLink( TLinkNode tLinkNode )
		{
			// Treats any node that has no associated device as a TTap, whether or not it actually
			// holds child TLinks.
			return ( tLinkNode.GetAssociatedDevice() == null );
		}

		/// <summary>
		/// Adds the reference of devices to remote zones.
		/// </summary>
		private void AddReferenceOfDevicesToRemoteZones()
		{
			// For each collected zone, looks for a placed item with the recorded device ID in the
			// flattened Devices. A match sets the zone's physical device. If there is no match, an
			// UnSwitched link hands the pair to its root parent and an NWKLink hands it to its
			// processor's system. For any other link type, or a missing parent, the pair is
			// dropped.
			foreach( IOneLineZone zoneInAssociationList in OneLineRemoteZoneAssociationList.Keys )
			{
				var physicalZoneUnderConsideration = zoneInAssociationList;
				uint parentDeviceOfZoneID = OneLineRemoteZoneAssociationList[zoneInAssociationList];
				// The flattening is rebuilt for each zone, so items nested inside TLinks are
				// searched as well.
				var parentDeviceOfZone = GetAllDevicesOnLink( Devices ).FirstOrDefault( deviceOnLink => deviceOnLink.ID == parentDeviceOfZoneID );
				if( parentDeviceOfZone != null )
				{
					physicalZoneUnderConsideration.ZonePhysicallyAssigneTo = parentDeviceOfZone;
				}
				else
				{
					OneLineRootAreaParent root = null;
					if( LinkType == LinkType.UnSwitched )
					{
						root = Parent as OneLineRootAreaParent;
					}
					else if( LinkType == LinkType.NWKLink )
					{
						var processor = Parent as OneLineProcessor;
						if( processor != null )
						{
							root = processor.ProcessorSystem;
						}
					}
					if( root != null )
					{
						root.OneLineRemoteZoneAssociationList.Add( physicalZoneUnderConsideration, parentDeviceOfZoneID );
					}
				}
			}
			// Emptied after the pass, so running it again cannot hand the same zones up twice.
			OneLineRemoteZoneAssociationList.Clear();
		}

		/// <summary>
		/// Gets the list of all devices on link.
		/// </summary>
		/// <param name="devices">The devices.</param>
		/// <returns></returns>
		public static ReadOnlyCollection<IOneLineItem> GetAllDevicesOnLink( ReadOnlyCollection<IOneLineItem> devices )
		{
			// Flattens depth-first and keeps order. Each TLink item is replaced by its
			// ChildTLinkNodes, recursively, and the TLink item itself is not included. For
			// example, [A, T(B, T2(C)), D] becomes [A, B, C, D].
			List<IOneLineItem> allDevicesOnLink = new List<IOneLineItem>();
			foreach( IOneLineItem device in devices )
			{
				if( device is IOneLineTLink )
				{
					allDevicesOnLink.AddRange( GetAllDevicesOnLink( ( ( IOneLineTLink ) device ).ChildTLinkNodes ) );
				}
				else
				{
					allDevicesOnLink.Add( device );
				}
			}
			return allDevicesOnLink.AsReadOnly();

		}

		/// <summary>
		/// Devices, within a link, which are consuming power from the link itself and are not
		/// assigned to any power supply.
		/// </summary>
		/// <param name="domainLink">The domain link.</param>
		/// <returns>The count of devices meeting the above criteria.</returns>
		private static int DevicesNotAssignedToPowerSupply( Link domainLink )
		{
			// Skips RF link nodes and nodes whose parent is not a device. The count then covers
			// devices that draw power from the link, are not processors and have no power supply
			// output.
			return domainLink.ObservableAssignedLinkNodes.Where( ln => !ln.IsRFLink )
			.Select( p => p.BelridorParent as DomainDeviceBase )
			.Where( p => p != null && p.PowerDrawFromLink > 0 && !p.IsProcessor && p.PowerSupplyOutputAssignedTo == null )
			.Count();
		}

		/// <summary>
		/// Gets the value if all shade is assigned to power supply.
		/// </summary>
		/// <param name="domainLink">The domain link.</param>
		/// <returns></returns>
		private static bool VerifyAllShadeAssignedToPowerSupply( Link domainLink )
		{
			// Scans the assigned link nodes and returns false at the first Dimmer or QSdimmer
			// enclosure device that has no power supply output. A link with no such devices, or no
			// nodes, returns true.
			bool allShadeAssignedToPowerSupply = true;
			foreach( LinkNode node in domainLink.ObservableAssignedLinkNodes )
			{
				if( node.BelridorParent is DomainDeviceBase )
				{
					DomainDeviceBase device = node.BelridorParent as DomainDeviceBase;
					if( device.ModelInfo.EnclosureDeviceInfo != null )
					{
						if( ( device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Dimmer ) || ( device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSdimmer ) )
						{
							if( device.PowerSupplyOutputAssignedTo == null )
							{
								allShadeAssignedToPowerSupply = false;
								break;
							}
						}
					}
				}
			}
			return allShadeAssignedToPowerSupply;
		}

		/// <summary>
		/// Creates the diagram item for one node. It classifies the position, unwraps a TTap that
		/// holds a single shown device, and picks an item type for a control station device, an
		/// enclosure device or a bare TLink. It may also add an item for the parent enclosure, and
		/// finally stamps the shared fields and power direction on the last item created. Items are
		/// added to the caller's list.
		/// </summary>
		internal static void AddItemToList( ProjectDomainObjectBase device, List<IOneLineItem> list, int countOfDevicesAssignedOnLink, int positionOnLink, IOneLineLink link , bool placeIndirectlyOnLink , uint powerSupplyOutputID, IOneLineTLink tLinkConnectedTo, string deviceNumber )
		{
			DevicePositionOnLink oneLinePositionOnLink;
			bool isSingleTTapDevice = false;
			// With count 1 and position 1, the device is the only one on the link. Position 1 of 3
			// is first, and 3 of 3 is last. Position 2 of 3 is in the middle, and so is position 0
			// whenever the count is not 0.
			if( positionOnLink == 1 && positionOnLink == countOfDevicesAssignedOnLink )
			{
				oneLinePositionOnLink = DevicePositionOnLink.OnlyDeviceOnLink;
			}
			else if( positionOnLink == 1 )
			{
				oneLinePositionOnLink = DevicePositionOnLink.FirstOnLink;
			}
			else if( positionOnLink == countOfDevicesAssignedOnLink )
			{
				oneLinePositionOnLink = DevicePositionOnLink.LastOnlink;
			}
			else
			{
				oneLinePositionOnLink = DevicePositionOnLink.InMiddleOnLink;
			}

			ControlStationDevice controlStationDevice = device as ControlStationDevice;

			EnclosureDevice enclosureDevice = device as EnclosureDevice;
			Enclosure enclosure = device.BelridorParent as Enclosure;
			TLink tLink = device as TLink;
			// When a TLink has exactly one shown child that has a device, the item is built from
			// that device and flagged as a single TTap device. The TLink remains the `device`
			// argument used later for power direction.
			if( tLink != null )
			{
				var visibleChildTLinkNodes = tLink.ObservableChildTLinkNodes.Where( nodeToPlace =>
						nodeToPlace.IsTLinkNodeVisible && //Only Visible TLinkNodes can actually qualify as an actual device
						( IsTTapLink( nodeToPlace ) || !ShouldDeviceFilteredOut( nodeToPlace.GetAssociatedDevice() ) ) );

				if (visibleChildTLinkNodes.Count() == 1 && visibleChildTLinkNodes.First().GetAssociatedDevice() != null)
				{
					isSingleTTapDevice = true;

					if (visibleChildTLinkNodes.First().GetAssociatedDevice() is ControlStationDevice)
					{
						controlStationDevice = visibleChildTLinkNodes.First().GetAssociatedDevice() as ControlStationDevice;
					}
					else if (visibleChildTLinkNodes.First().GetAssociatedDevice() is EnclosureDevice)
					{
						enclosureDevice = visibleChildTLinkNodes.First().GetAssociatedDevice() as EnclosureDevice;
						// The enclosure is re-read from the unwrapped device, so the panel switch
						// below uses the inner device's enclosure.
						enclosure = enclosureDevice.BelridorParent as Enclosure;
					}
					else if (visibleChildTLinkNodes.First().GetAssociatedDevice().BelridorParent is Enclosure)
					{
						enclosure = visibleChildTLinkNodes.First().GetAssociatedDevice().BelridorParent as Enclosure;
					}
				}
			}

			IOneLineDevice oneLineDevice = null;
			if( controlStationDevice != null )
			{
				// Two standalone power pack types and the DMX input get items of their own. The
				// listed station types, and the non-standalone class of the last type, are merged
				// into a shared control station item.
				switch( controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType )
				{
					case ControlStationDeviceType.DmxInput:
						oneLineDevice = new OneLineDMXInput( controlStationDevice, positionOnLink, oneLinePositionOnLink, link );
						list.Add( oneLineDevice );
						break;
					case ControlStationDeviceType.StandalonePowerPackDuplex:
						oneLineDevice = new OneLineStandalonePowerPack( controlStationDevice, OneLineItemType.PowPakPlugInDimmer, link );
						list.Add( oneLineDevice );
						break;
					case ControlStationDeviceType.StandalonePowerPackSimplex:
						oneLineDevice = new OneLineStandalonePowerPack( controlStationDevice, OneLineItemType.PowPakPlugInAppiance, link );
						list.Add( oneLineDevice );
						break;
					case ControlStationDeviceType.OccupancySensorSingleChannel:
					case ControlStationDeviceType.OccupancySensorDualChannel:
					case ControlStationDeviceType.PowerPackSwitchedEntertainment:                      
					case ControlStationDeviceType.PowPakFluorescentDimmingController:			
					case ControlStationDeviceType.PowPakFluorescentDimmingControllerEV:					
					case ControlStationDeviceType.FcbiEcoofluorSwitchedTripBulbXWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXDaliWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXZeroTen:
						
					case ControlStationDeviceType.DivaNova1ButtonDimmerSwitch:
					case ControlStationDeviceType.DivaNova2ButtonDimmerSwitch:
					case ControlStationDeviceType.DivaNovaTtapDimmerSwitch:						
					case ControlStationDeviceType.SmartBridgeProControlStation2SceneDualPushbuttonInlineDimmer:
					case ControlStationDeviceType.ViveCCI3WSwitch:
					case ControlStationDeviceType.ViveCCI4WSwitch:
					case ControlStationDeviceType.ViveCCI10VOccuPhotoSensor:					
					case ControlStationDeviceType.LcdNoDisplayBezel:
						oneLineDevice = CreateOneLineControlStation( device, list, positionOnLink, link, placeIndirectlyOnLink, oneLinePositionOnLink, isSingleTTapDevice, controlStationDevice, oneLineDevice );
						break;
					case ControlStationDeviceType.Maestro:
						if( !OneLineUtils.IsStandAloneMaestroDevice( controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType ) )
						{
							oneLineDevice = CreateOneLineControlStation( device, list, positionOnLink, link, placeIndirectlyOnLink, oneLinePositionOnLink, isSingleTTapDevice, controlStationDevice, oneLineDevice );
						}
						break;
				}

				// When the type switch produced nothing, the device family decides. One family
				// gets a dedicated item of its own, and the other listed families are merged into
				// a control station item. An unlisted family adds nothing.
				if( oneLineDevice == null )
				{
					switch( controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType )
					{
						case DeviceFamily.GrafikEye:
							oneLineDevice = new OneLineGrafikEye( controlStationDevice, positionOnLink, oneLinePositionOnLink, link );
							list.Add( oneLineDevice );
							break;
						case DeviceFamily.RadioRa:
						case DeviceFamily.HomeWorks:
						case DeviceFamily.Energi:
						case DeviceFamily.Radio360:
						case DeviceFamily.SeeTouch:
							oneLineDevice = CreateOneLineControlStation( device, list, positionOnLink, link, placeIndirectlyOnLink, oneLinePositionOnLink, isSingleTTapDevice, controlStationDevice, oneLineDevice );
							break;
					}
				}
            }
            else if (enclosureDevice != null)
            {
                // Devices inside a QS or LV DIN rail panel get no item of their own here, because
                // the panel switch below adds the panel item instead. A device with an
                // integrated-control switch leg always becomes an integrated controller, whatever
                // its type.
                if (enclosure == null || 
                    (!enclosure.IsQSDinRailPanel && !enclosure.IsLVDinRailPanel))
                {
                    if (enclosureDevice.GetAssignedSwitchLegs().Any(swl => swl.IsIntegratedControlSwitchleg))
                    {
                        list.Add(oneLineDevice = GetIntegratedController(enclosureDevice, link));
                    }
                    else
                    {
                    switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.ESN:
                        case EnclosureDeviceType.ESNDaliControlInterface:
                        case EnclosureDeviceType.AtlasPowPak:
                        case EnclosureDeviceType.AtlasECPowPak:
                        case EnclosureDeviceType.AtlasECDaliPowPak:
                        case EnclosureDeviceType.IntegratedControlEV:                     
                        case EnclosureDeviceType.WirelessShadeControl:
                        case EnclosureDeviceType.AtlasZeroToTenNoNeutralPowPak:
                        case EnclosureDeviceType.AtlasECZeroToTenNoNeutralPowPak:
                            oneLineDevice = new OneLineESN(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.QSDinRail120VPowerSupply5A:
                        case EnclosureDeviceType.QSDinRail120VPowerSupply20A:
                        case EnclosureDeviceType.QSDinRail240VPowerSupply20A:

                        case EnclosureDeviceType.SmartBridgeProControlStation1ChannelForNWKBridge:
                        case EnclosureDeviceType.SmartBridgeProControlStation2ChannelForNWKBridge:
                        case EnclosureDeviceType.SmartBridgeProControlStation2IndependentChannelForNWKBridge:
                        case EnclosureDeviceType.ESNZeroToTenControlInterface:
                        case EnclosureDeviceType.AtlasZeroToTenPowPak:
                        case EnclosureDeviceType.AtlasECZeroToTenPowPak:
                            oneLineDevice = new OneLineESNZeroToTenSwicthed(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.IntegratorControlInterface:
                        case EnclosureDeviceType.Repeater:
                        case EnclosureDeviceType.LuxNarrowBandInterface:
                            oneLineDevice = new OneLineQSM(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowerSupplyPanel:
                            oneLineDevice = new OneLineShadePowerPanel(enclosureDevice, positionOnLink, oneLinePositionOnLink, link, tLinkConnectedTo );
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.QSDinRailPowerSupply240V5A:
                        case EnclosureDeviceType.QSPowerSupplyPanelDinRail120V5A:
                            oneLineDevice = new OneLineDINRailPowerSupply(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.QsmWithNWKLink:
                            oneLineDevice = new OneLineDevice(OneLineItemType.Repeater, positionOnLink, oneLinePositionOnLink, enclosureDevice, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.VideomediaCommunicationsReceiver:
                            oneLineDevice = new OneLineDevice(OneLineItemType.VCRX, positionOnLink, oneLinePositionOnLink, enclosureDevice, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.DMXUniverseHub:
                            oneLineDevice = new OneLineDevice(OneLineItemType.DMX, positionOnLink, oneLinePositionOnLink, enclosureDevice, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.ThirdPartyHVACDevice:
                            oneLineDevice = new OneLineDevice(OneLineItemType.ThirdPartyHVACDevice, positionOnLink, oneLinePositionOnLink, enclosureDevice, link);
                            list.Add(oneLineDevice);
                            break;                        
                        case EnclosureDeviceType.ContactClosureInterface:
                        case EnclosureDeviceType.Insteon24ButtonKeypad:
                            oneLineDevice = new OneLineContactClosureInterface(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.NWKbusInterface:
                            oneLineDevice = new OneLineNWKDevice(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.DCInternalPowerSupply3A:
                            // The 3A internal supply is drawn only inside a legacy QS panel or a
                            // JBox panel, each with its own item type. In any other enclosure it
                            // adds nothing.
                            if (enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LegacyQSPanel)
                            {
                                oneLineDevice = new OneLinePlugInPowerSupply(OneLineItemType.QSPowerSupply, enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                                list.Add(oneLineDevice);
                            }
                            else if (enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.JBoxPanel)
                            {
                                oneLineDevice = new OneLinePlugInPowerSupply(OneLineItemType.JBoxPowerSupply, enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                                list.Add(oneLineDevice);
                            }
                            break;
                        case EnclosureDeviceType.ESNProgrammingInterface:
                            oneLineDevice = new OnelineESNProgrammingInterface(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;                        
                        case EnclosureDeviceType.EmergencyLightingInterface:
                            oneLineDevice = new OneLineEmergencyLightingInterfaceDevice(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.Aea120VPowerPack:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakCCO, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowerPack3A:
                        case EnclosureDeviceType.Aea3A120V:
                        case EnclosureDeviceType.SmartBridgeProBusPowerStealingInterface:
                        case EnclosureDeviceType.PowPakRelayOutput:
                        case EnclosureDeviceType.AtlasOfstad:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakRelay, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowPakZeroToTenOutputSwitchLeg1:
                        case EnclosureDeviceType.Aea3ALv0To10Output:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakZeroToTen, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowPakZeroToTenIntegrateControlInterface:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.ViveInlineDimmer, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowPakEcSwitched:
                        case EnclosureDeviceType.Aea6AEc120V:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakFCEco, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowPakTrueSwitchedAndIc:
                        case EnclosureDeviceType.Aea6A120V:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakFC, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.IntegratedController:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.IntegratedController, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.AtlasDaliPowPak:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakDali, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.PowPakECSwitchLeg1:
                            oneLineDevice = new OneLineStandalonePowerPack(enclosureDevice, OneLineItemType.PowPakEco, link);
                            list.Add(oneLineDevice);
                            break;
                        case EnclosureDeviceType.AtlasShadePower:
                        case EnclosureDeviceType.AtlasShadePowerInwall:
                            oneLineDevice = new OneLineWirelessShade(OneLineItemType.Shade, positionOnLink, oneLinePositionOnLink, enclosureDevice, link);
                            list.Add(oneLineDevice);
                            break;
                        default:
                            break;
                    }
                    }
                }
            }
            else
            {
                // A TLink that did not resolve to a single device becomes a TLink item. That item
                // is added to the list only when it has child nodes, but it still receives the
                // shared fields below.
                if (tLink != null && oneLineDevice == null && !isSingleTTapDevice)
                {
                    oneLineDevice = new OneLineTLink(tLink, link);
                    if ((oneLineDevice as IOneLineTLink).ChildTLinkNodes.Count > 0)
                    {
                        list.Add(oneLineDevice);
                    }
                }
            }

            // Runs for any device with an enclosure parent, even when an item was already created
            // above. Both items then sit in the list, and the shared fields below go to the panel
            // item, because it replaces oneLineDevice.
            bool filter = false;
            if(enclosure != null)
            {                
                switch( enclosure.ModelInfo.EnclosureInfo.EnclosureType )
				{
					case EnclosureType.ForwardPhaseControlFixturePanel:
                        // An LV DIN rail panel gets a QS DIN rail item. Any other panel of this
                        // type gets a high-voltage item only when it contains an ESP 120V power
                        // supply. Otherwise the filter is set and the shared fields are not
                        // written.
                        if( enclosure.IsLVDinRailPanel )
                        {
                            oneLineDevice = new OneLineQSDinRailPanel( enclosureDevice, positionOnLink, oneLinePositionOnLink, link );
                            list.Add( oneLineDevice );
                        }
                        else
                        {
                            if (enclosure.GetEnclosureDevices().Any(d => d.EnclosureDeviceType == EnclosureDeviceType.ESP120VPowerSupplyPanel))
                            {
                                oneLineDevice = new OneLineHighVoltageControlPanel(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                                list.Add(oneLineDevice);
                            }
                            else
                            {
                                filter = true;
                            }
                        }
						break;
					case EnclosureType.LvOn64Dual:
                        oneLineDevice = new OneLineGenericPanel( enclosureDevice, positionOnLink, oneLinePositionOnLink, link );
                        list.Add( oneLineDevice );
                        break;
                    case EnclosureType.QsDinRailPanelS:
					case EnclosureType.QsDinRailPanelM:
                    case EnclosureType.QSDinRailLV:
                    case EnclosureType.QSDinRailLVLCD:
                        oneLineDevice = new OneLineQSDinRailPanel(enclosureDevice, positionOnLink, oneLinePositionOnLink, link);
                        list.Add(oneLineDevice);
                        break;
                    case EnclosureType.XPPanel:
						oneLineDevice = new OneLineXPPanel( enclosureDevice, positionOnLink, oneLinePositionOnLink, link );
						list.Add( oneLineDevice );
						break;
					case EnclosureType.GeneralPurposePanel:
					case EnclosureType.ThermostatZoneControllerFourPowSupply:
						oneLineDevice = new OneLineGPPanel( enclosureDevice, positionOnLink, oneLinePositionOnLink, link );
						list.Add( oneLineDevice );
						break;					
					case EnclosureType.LPPanel:
						oneLineDevice = new OneLineLPPanel( enclosureDevice, positionOnLink, oneLinePositionOnLink, link );
						list.Add( oneLineDevice );
						break;
					default:
						break;
				}
			}

			// Stamps the last created item with its placement flag, parent TLink, device number
			// and single-TTap flag. Power direction is computed last because it reads
			// IsSingleTTapDevice.
			if( filter == false && oneLineDevice != null )
			{
				oneLineDevice.IsIndirectlyPlacedOnLink = placeIndirectlyOnLink;
				oneLineDevice.ParentTLink = tLinkConnectedTo;
				oneLineDevice.DeviceNumber = deviceNumber;
				oneLineDevice.IsSingleTTapDevice = isSingleTTapDevice;
				SetPowerDirectionForOneLineDevice( device, oneLineDevice );
			}
		}

		/// <summary>
		/// Sets the power direction for one line device.
		/// </summary>
		/// <param name="linkDevice">The link device.</param>
		/// <param name="oneLineDevice">The one line device.</param>
		private static void SetPowerDirectionForOneLineDevice( ProjectDomainObjectBase linkDevice, IOneLineDevice oneLineDevice )
		{
			// Defaults to Unknown. It finds the device's visible TLinkNode, or the node that
			// contains a TLink. The left neighbour is the previous node on the link, or, when
			// there is none, the grandparent node (a TTap hanging off the root). Power flowing
			// from the neighbour to the device means Right, and power flowing the other way means
			// Left.
			oneLineDevice.PowerDirectionInLink = PowerFlowDirection.Unknown;
			List<TLinkNode> listOfTLinkNodesOnLeft = null;
			List<TLinkNode> listOfTLinkNodesOnRight = null;
			TLinkNode tLinkNodeOfLinkDevice = null;

			if( linkDevice is DomainDeviceBase )
			{
				tLinkNodeOfLinkDevice = (linkDevice as DomainDeviceBase).GetVisibleTLinkNodeForDevice(null);
			}
			else if( linkDevice is TLink )
			{
                tLinkNodeOfLinkDevice = (linkDevice as TLink).BelridorParent as TLinkNode;
            }

			if( tLinkNodeOfLinkDevice != null )
			{
				TLinkNode leftTLinkNode = tLinkNodeOfLinkDevice.GetPreviousTLinkNodeOnLink();
                if (leftTLinkNode == null)
                {
                    //Check if the current TLink is TTap at TLinkOf RootComponent
                    leftTLinkNode = tLinkNodeOfLinkDevice.BelridorParent.BelridorParent as TLinkNode;
                }

                if (leftTLinkNode != null)
				{
					listOfTLinkNodesOnLeft = new List<TLinkNode>() { leftTLinkNode };
					listOfTLinkNodesOnRight = new List<TLinkNode>() { tLinkNodeOfLinkDevice };
				}
			}

			// Left is tested only when Right fails, so Right wins if power appears to flow both
			// ways. Without a node or a left neighbour, both lists stay null.
			if( PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom( listOfTLinkNodesOnLeft, listOfTLinkNodesOnRight ) )
			{
				oneLineDevice.PowerDirectionInLink = PowerFlowDirection.Right;
			}
			else if( PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom( listOfTLinkNodesOnRight, listOfTLinkNodesOnLeft ) )
			{
				oneLineDevice.PowerDirectionInLink = PowerFlowDirection.Left;
			}

			// For a single TTap device, a second direction is taken between the TTap's own node
			// and the inner device's visible node. It is stored separately, so the TTap and its
			// device each keep their own arrow.
			if( oneLineDevice.IsSingleTTapDevice )
			{
				listOfTLinkNodesOnLeft = listOfTLinkNodesOnRight;

				listOfTLinkNodesOnRight = new List<TLinkNode>() { ( ( linkDevice as TLink ).ChildTLinkNodesWithoutShades[ 0 ].GetAssociatedDevice() ).GetVisibleTLinkNodeForDevice(null) };

				if( PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom( listOfTLinkNodesOnLeft, listOfTLinkNodesOnRight ) )
				{
					oneLineDevice.PowerDirectionForSingleTTapDevice = PowerFlowDirection.Right;
				}
				else if( PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom( listOfTLinkNodesOnRight, listOfTLinkNodesOnLeft ) )
				{
					oneLineDevice.PowerDirectionForSingleTTapDevice = PowerFlowDirection.Left;
				}
			}
		}

		/// <summary>
		/// Gets the integrated controller.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="link">The link</param>
		/// <returns></returns>
		static OneLineStandalonePowerPack GetIntegratedController( DomainDeviceBase device, IOneLineLink link )
		{
			// Used wherever a device carries an integrated-control switch leg, both on real links
			// and on dummy links.
			return new OneLineStandalonePowerPack( device, OneLineItemType.IntegratedController, link );
		}

		/// <summary>
		/// Creates the one line control station.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="list">The list.</param>
		/// <param name="positionOnLink">The position on link.</param>
		/// <param name="link">The link.</param>
		/// <param name="placeIndirectlyOnLink">if set to <c>true</c> [place indirectly on link].</param>
		/// <param name="oneLinePositionOnLink">The one line position on link.</param>
		/// <param name="controlStationDevice">The control station device.</param>
		/// <param name="oneLineDevice">The one line device.</param>
		/// <returns></returns>
		static IOneLineDevice CreateOneLineControlStation( ProjectDomainObjectBase device, List<IOneLineItem> list, int positionOnLink, IOneLineLink link , bool placeIndirectlyOnLink , DevicePositionOnLink oneLinePositionOnLink, bool isSingleTTapDevice, ControlStationDevice controlStationDevice, IOneLineDevice oneLineDevice )
		{
			// Reuses an item already in the list that has the same control station ID when one of
			// three conditions holds. The device may be a standalone wireless, dimmer-switch or
			// switched-entertainment type. It may follow an active device that is its neighbour
			// both in the station and on the TLink, on the same output. Or both may sit on the
			// same communication link of the accepted link types. Otherwise a new station item is
			// created.
			ControlStation cs = ( controlStationDevice.BelridorParent as ControlStation );
			uint controlStationID = cs.Id;
			OneLineControlStation existingControlStation = null;

			foreach( var item in list )
			{
				bool shouldNotContinueFurther = false;
				if( item.ID == controlStationID )
				{
					foreach( IOneLineControlStationDevice itemControlStationDevice in ( item as OneLineControlStation ).ControlStationDevices )
					{
						if( controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneWirelessDevice() ||
						   	controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDivaNovaDimmerSwitch() ||
							controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowerPackSwitchedEntertainment )
						{
							existingControlStation = ( item as OneLineControlStation );
							shouldNotContinueFurther = true;
							break;
						}

						// Adjacency within the station is tested by index. An item entry at index
						// 0 (0 + 1 = 1) matches a considered device at index 1 in the domain
						// station. Single TTap devices never join an existing station through this
						// test.
						if( itemControlStationDevice.IsActive && !isSingleTTapDevice && ( ( item as OneLineControlStation ).ControlStationDevices.IndexOf( itemControlStationDevice ) + 1 == cs.ObservableControlStationDevices.IndexOf( controlStationDevice ) ) )
						{
							// Finds the domain device behind the existing entry by searching the
							// devices on this device's communication link by ID.
							DomainDeviceBase itemDevice = ( device as DomainDeviceBase ).LinkToCommunicationsMasterDevice.DevicesOnLink.OfType<DomainDeviceBase>().First( deviceOnLink => ( deviceOnLink.Id == itemControlStationDevice.ID ) );
							TLinkNode tLinkNodeOfExistingDevice = TLinkNode.GetTLinkNodeOfDevice( itemDevice, null );
							TLinkNode tLinkNodeOfConsideredDevice = TLinkNode.GetTLinkNodeOfDevice( controlStationDevice, null );
							if( tLinkNodeOfExistingDevice != null &&
								tLinkNodeOfConsideredDevice != null &&
								// Both nodes are at the same TLink
								( tLinkNodeOfExistingDevice.BelridorParent == tLinkNodeOfConsideredDevice.BelridorParent ) &&
								// Positions are adjacent
								( tLinkNodeOfExistingDevice.SortOrder + 1 == tLinkNodeOfConsideredDevice.SortOrder ) &&
								// Device after which it is being placed belongs to same power supply output
								( itemDevice.PowerSupplyOutputAssignedTo == controlStationDevice.PowerSupplyOutputAssignedTo ) )
							{
								existingControlStation = ( item as OneLineControlStation );
								shouldNotContinueFurther = true;
								break;
							}
							else if( controlStationDevice.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsHomeWorksQuantumOrPegasusLink() &&
									itemDevice.LinkToCommunicationsMasterDevice.Id == controlStationDevice.LinkToCommunicationsMasterDevice.Id )
							{
								existingControlStation = ( item as OneLineControlStation );
								shouldNotContinueFurther = true;
								break;
							}
						}
					}

					if( shouldNotContinueFurther ) break;
				}
			}
			// No matching item was found, so a new station item is created with this device's
			// position on the link and appended to the list.
			if( existingControlStation == null )
			{
				existingControlStation = (OneLineControlStation)OneLineControlStation.Create( cs, link, oneLinePositionOnLink );
				list.Add( existingControlStation );
			}


			// Locates this device's entry inside the chosen station item by ID.
			var currentDevice = existingControlStation.ControlStationDevices.Where( csd => csd.ID == controlStationDevice.Id ).FirstOrDefault();

			// For types other than the standalone ones, every entry in the station takes this
			// placement flag and this device's entry takes its link position. Standalone types
			// keep their existing link information.
			if( !
				( controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneWirelessDevice() ||
				controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDivaNovaDimmerSwitch() ||
				controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowerPackSwitchedEntertainment ) )
			{
				foreach( IOneLineControlStationDevice device1 in existingControlStation.ControlStationDevices )
				{
					device1.IsIndirectlyPlacedOnLink = placeIndirectlyOnLink;
				}

				currentDevice.UpdateLinkInfo( positionOnLink, oneLinePositionOnLink );
			}
			// Marks the entry as placed. Later devices of the same station test IsActive when they
			// look for an adjacent neighbour.
			currentDevice.IsActive = true;


			// Refreshes the station after its entries change, and the station item, not a
			// per-device item, becomes the result.
			existingControlStation.UpdateControlStation();
			oneLineDevice = existingControlStation;
			return oneLineDevice;
		}

		/// <summary>
		/// Creates the dummy link if not created and add.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="enclosure">The enclosure.</param>
		/// <param name="oneLineProcessorSystem"></param>
		/// <returns></returns>
		internal static OneLineLink CreateDummyLinkIfNotCreatedAndAddEnclosure( OneLineLink link, Enclosure enclosure, OneLineRootAreaParent oneLineProcessorSystem )
		{
			// With no link given, a new one is made with the processor system as parent. Otherwise
			// the existing items are copied first and the new item is appended. Devices is then
			// replaced by a new collection.
			List<IOneLineItem> tempDeviceList = new List<IOneLineItem>();
			if( link == null )
			{
				link = new OneLineLink(oneLineProcessorSystem);				
			}
			else
			{
				tempDeviceList.AddRange( link.Devices );
			}
			// The dummy flag is set even on a link that is passed in, and even when the enclosure
			// type adds no item.
			link.IsDummyLink = true;
			switch( enclosure.ModelInfo.EnclosureInfo.EnclosureType )			
			{
				// Only the 120V and 240V new QS panel types produce a panel item, placed as the
				// only device on the link. Any other enclosure type leaves the list unchanged.
				case EnclosureType.NewQSPanel120V:
				case EnclosureType.NewQSPanel240V: //DUMMY LINKS
					IOneLinePOEPanel oneLinePanel =
						new OneLinePOEPanel( enclosure, oneLineProcessorSystem, DevicePositionOnLink.OnlyDeviceOnLink, link );
					tempDeviceList.Add( oneLinePanel );
					break;
				default:
					break;
			}
			link.Devices = new ReadOnlyCollection<IOneLineItem>( tempDeviceList );
			return link;
		}

		/// <summary>
		/// Creates the dummy link if not created and add.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="device">The device.</param>
		/// <param name="oneLineProcessorSystem"></param>
		/// <returns></returns>
		internal static OneLineLink CreateDummyLinkIfNotCreatedAndAddDevice( OneLineLink link, DomainDeviceBase device, OneLineRootAreaParent oneLineProcessorSystem )
		{
			// Follows the same reuse-or-create pattern as the enclosure helper. A device type that
			// matches no case below is dropped silently, while the link is still flagged as dummy.
			List<IOneLineItem> tempDeviceList = new List<IOneLineItem>();
			if( link == null )
			{
				link = new OneLineLink(oneLineProcessorSystem);
			}
			else
			{
				tempDeviceList.AddRange( link.Devices );
			}
			link.IsDummyLink = true;
			IOneLineDevice oneLineDevice;

			if( device is ControlStationDevice )
			{
				switch( ( device as ControlStationDevice ).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType )
				{
						//StandAalone Devices
					case ControlStationDeviceType.StandalonePowerPackSimplex:
						oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakPlugInAppiance, link );
						tempDeviceList.Add( oneLineDevice );
						break;
					case ControlStationDeviceType.StandalonePowerPackDuplex:
						oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakPlugInDimmer, link );
						tempDeviceList.Add( oneLineDevice );
						break;
					case ControlStationDeviceType.AtlasStairwell:
						var oneLineStairwellFixture = new OneLineStairwellFixtureDevice( device, OneLineItemType.StairwellFixture, link );
						tempDeviceList.Add( oneLineStairwellFixture );
						break;
					case ControlStationDeviceType.OccupancySensorDualChannel:
					case ControlStationDeviceType.OccupancySensorSingleChannel:
					case ControlStationDeviceType.RemoteStation:
					case ControlStationDeviceType.PowerPackSwitchedEntertainment:
					case ControlStationDeviceType.WeWire:
					case ControlStationDeviceType.WirelessLed:
					case ControlStationDeviceType.UniversalNorthAmericaLedDriver:
					case ControlStationDeviceType.UniversalNorthAmericaLedDriverLowEnd:
					case ControlStationDeviceType.WhiterockVirtualDisplay:
					case ControlStationDeviceType.WhiterockTouchlink:
					case ControlStationDeviceType.ScenographLcd:
					case ControlStationDeviceType.WhiterockLedDriver:
					case ControlStationDeviceType.LutronicEyePro:
					case ControlStationDeviceType.WallBoxYPosError:
					case ControlStationDeviceType.WallBoxXPos:
					case ControlStationDeviceType.WallBoxXPosPalladiam:
					case ControlStationDeviceType.WallBoxYPos:
					case ControlStationDeviceType.WallBoxYTransverse:
					case ControlStationDeviceType.WallBoxThreePos:
					case ControlStationDeviceType.WallBoxThreeLowVoltageLed:
					case ControlStationDeviceType.SanyoProjectorInterface:
					case ControlStationDeviceType.WhiteRockReceiver:
					case ControlStationDeviceType.WallBoxFourPos:
					case ControlStationDeviceType.WallBoxFourPosTransverse:
					case ControlStationDeviceType.WallBoxFourLowVoltageLed:
					case ControlStationDeviceType.FcbiEcoofluorSwitchedTripBulbXWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXDaliWay:
					case ControlStationDeviceType.FcbiSfld6FluorescentSwitchedTripBulbXZeroTen:
					case ControlStationDeviceType.Maestro:
						// These types are drawn as a whole control station that is alone on the
						// link. Unlike the same type on a real link, the last case here includes
						// standalone device classes. Only the station's standalone entries are
						// then marked active.
						IOneLineControlStation existingControlStation = OneLineControlStation.Create( (device.BelridorParent as ControlStation), link, DevicePositionOnLink.OnlyDeviceOnLink );
						MarkEachStandAloneDeviceInControlStationAsActive( existingControlStation );
						tempDeviceList.Add( existingControlStation );
						break;
					case ControlStationDeviceType.PowPakHighPowerFluorescentDimmingPanel:
					case ControlStationDeviceType.PowPakMcNaughton347Or480VAcInput:
						oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowerPack, link );
						tempDeviceList.Add( oneLineDevice );
						break;
				}
			}
			else if( device is EnclosureDevice )
			{
				// An integrated-control switch leg takes precedence over the enclosure device
				// type, the same rule AddItemToList applies.
				if( ( device as EnclosureDevice ).GetAssignedSwitchLegs().Any( swl => swl.IsIntegratedControlSwitchleg ) )
				{
					tempDeviceList.Add( GetIntegratedController( device, link ) );
				}
				else
				{
					switch( ( device as EnclosureDevice ).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType )
					{
					    case EnclosureDeviceType.Aea120VPowerPack:
						    oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakCCO, link );
						    tempDeviceList.Add( oneLineDevice );
						    break;

						case EnclosureDeviceType.AtlasLvEc:
						case EnclosureDeviceType.PowPakECSwitchLeg1:
							oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakEco, link );
							tempDeviceList.Add( oneLineDevice );
							break;
						case EnclosureDeviceType.AtlasDaliPowPak:
							oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakDali, link );
							tempDeviceList.Add( oneLineDevice );
							break;
						case EnclosureDeviceType.PowPakZeroToTenOutputSwitchLeg1:
						case EnclosureDeviceType.Aea3ALv0To10Output:
							oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakZeroToTen, link );
							tempDeviceList.Add( oneLineDevice );
							break;
						case EnclosureDeviceType.PowPakRelayOutput:
						case EnclosureDeviceType.AtlasOfstad:
						case EnclosureDeviceType.PowerPack3A:
						case EnclosureDeviceType.Aea3A120V:
						case EnclosureDeviceType.SmartBridgeProBusPowerStealingInterface:
							oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakRelay, link );
							tempDeviceList.Add( oneLineDevice );
							break;
						case EnclosureDeviceType.PowPakZeroToTenIntegrateControlInterface:
							oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.ViveInlineDimmer, link );
							tempDeviceList.Add( oneLineDevice );
							break;
						case EnclosureDeviceType.PowPakTrueSwitchedAndIc:
						case EnclosureDeviceType.Aea6A120V:						
							var onelinePowPak = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakFC, link );
							tempDeviceList.Add( onelinePowPak );
							break;
						case EnclosureDeviceType.PowPakEcSwitched:
						case EnclosureDeviceType.Aea6AEc120V:
							var onelineEcFcPowpak = new OneLineStandalonePowerPack( device, OneLineItemType.PowPakFCEco, link );
							tempDeviceList.Add( onelineEcFcPowpak );
							break;
						case EnclosureDeviceType.IntegratedController:
							oneLineDevice = new OneLineStandalonePowerPack( device, OneLineItemType.IntegratedController, link );
							tempDeviceList.Add( oneLineDevice );
							break;
					    case EnclosureDeviceType.ShadePowerPanel:
						    // Panels and plug-in supplies on dummy links carry position 0 and are
						    // the only device on the link. A shade power panel also gets no parent
						    // TLink.
						    var shadepowerPanel = new OneLineShadePowerPanel(device as EnclosureDevice, 0, DevicePositionOnLink.OnlyDeviceOnLink, link, null);
						    tempDeviceList.Add( shadepowerPanel );
						    break;
                            case EnclosureDeviceType.QSPowerSupplyLV120V:
                            IOneLinePlugInPowerSupply oneLinePowerSupply3 = new OneLinePlugInPowerSupply(OneLineItemType.CellularPlugInPowerSupply, device as EnclosureDevice, 0, DevicePositionOnLink.OnlyDeviceOnLink, link);
                            tempDeviceList.Add(oneLinePowerSupply3);
                            break;
					}
				}
			}
			// Always a new collection, so callers holding the previous Devices keep the old
			// snapshot.
			link.Devices = new ReadOnlyCollection<IOneLineItem>( tempDeviceList );
			return link;
		}

		private static void MarkEachStandAloneDeviceInControlStationAsActive( IOneLineControlStation controlStation )
		{
			// The query is deferred and runs in the loop below. Only entries whose type and class
			// OneLineUtils treats as standalone are marked active, and the other entries keep
			// their current state.
			var devices = ( from device in controlStation.ControlStationDevices where OneLineUtils.IsStandAloneDevice( device.ControlStationDeviceType, device.DeviceClassType ) select device );

			foreach( var device in devices )
			{
				device.IsActive = true;
			}
		}
		#endregion

		private static readonly object Unassigned = new object();

	}//OneLineLink

}//namespace

/*
 * Turns a root area parent into the lists a one-line drawing reads, and the constructor fills them
 * in a fixed order: wiring links, processor panels, standalone stations and enclosure devices with
 * the computer systems and licences derived from them, then zone-to-device matching and a final
 * sort. The matching step searches the links and processors built by the earlier steps, so it has
 * to run after them. A static per-enclosure counter is shared with other code through
 * AddOrUpdatePanelCount and IsPanelAlreadyAdded. Panels that take two rack slots are drawn once,
 * and the counter tracks how often each one has been met. Licence and modem entries come from the
 * global licence manager and network provider, not from the domain passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.Reports.OneLine
{

	/// <summary>
	/// Root item of the one-line model; it is passed as the owner to every link and processor it
	/// creates.
	/// </summary>
	public class OneLineRootAreaParent : OneLineItem
	{

		#region Data
		/// <summary>
		/// Stores the list of OneLineStation that will be added to the report.Based on export settings
		/// </summary>
		private IList<IOneLineLink> oneLineLinks;

		/// <summary>
		/// Stores the list of RootAreaParent links that will be added to the report.Based on export settings
		/// </summary>
		private IList<IOneLineLink> oneLinePrimeLinks;

		/// <summary>
		/// Stores the list of Control Stations(not assigned to any stations) that will be added to the report. Naming is wrong as this list
		/// the list of stand alone CS and 3rd Party Panels now
		/// </summary>
		private IList<IOneLineControlStation> oneLineControlStationList;

		/// <summary>
		/// Stores the list of last devices
		/// </summary>
		private IList<IOneLineLink> oneLineLastDevicesLinkList;


		/// <summary>
		/// Stores the list of computer systems that needs to be drawn based on the licensed features 
		/// removed all the system architecture specific
		/// </summary>
		private IList<IOneLineComputerSystem> oneLineComputerSystemsList;


		/// <summary>
		/// Stores the list of ethernet devices that needs to be drawn based on the licensed features 
		/// </summary>
		private IList<IOneLineEthernetDevice> oneLineEthernetDeviceList;

		/// <summary>
		/// Maps each remote zone to the id of the device it is physically assigned to
		/// </summary>
		public ThreadSafeDictionary<IOneLineZone, uint> OneLineRemoteZoneAssociationList;
		#endregion Data

		#region Constructor

		/// <summary>
		/// Constructs a OneLineRootAreaParent based on the domain passed in.
		/// </summary>
		/// <param name="domain">The root area parent.</param>
		public OneLineRootAreaParent(IRootAreaParent domain) : base(OneLineItemType.domain, null)
		{
			// The panel counter is static, so counts from an earlier report would otherwise leak
			// into this one and hide panels on their first sighting.
			alreadyAddedPanels.Clear();
			//Populate oneLineLink List
			oneLineLinks = new List<IOneLineLink>();
			// Created empty here but replaced by a reordered list in PopulateOneLineLinkList.
			oneLinePrimeLinks = new List<IOneLineLink>();
			//Populate oneLine Ethernetdevice List
			oneLineEthernetDeviceList = new List<IOneLineEthernetDevice>();

			//Populate Control Staion list
			oneLineControlStationList = new List<IOneLineControlStation>();

			// Created empty here; nothing in this class adds to it, and the internal setter lets
			// assembly code replace it.
			OneLineEmergencyLightingInterfaces = new ThreadSafeDictionary<uint, IOneLineEmergencyLightingInterface>();

			//Populate OneLineRemoteZoneAssociationList
			OneLineRemoteZoneAssociationList = new ThreadSafeDictionary<IOneLineZone, uint>();

			// The link list must exist before AddDeviceReferenceToRemoteZone, which searches
			// OneLineLinks first.
			PopulateOneLineLinkList(domain);
			PopulateOneLineProcessorsList(domain);
			PopulateEnclosureDevicesList(domain);
			// Runs after processors and enclosure devices exist, because it falls back to each
			// processor's links.
			AddDeviceReferenceToRemoteZone();
			// PopulateEnclosureDevicesList rebuilds oneLineLastDevicesLinkList from scratch, so
			// this sort has to come after it.
			SortOneLineLastDevicesLink();
		}

		/// <summary>
		/// Reorders the standalone-device links so that room-typical items with an area multiplier
		/// above one come first, ordered by AreaId, and everything else follows.
		/// </summary>
		private void SortOneLineLastDevicesLink()
		{
			var sortedOneLineLastDevices = new List<IOneLineLink>();
			ICollection<KeyValuePair<IOneLineLink, IOneLineRoomTypicalItem>> unsortedDevices = OneLineLastDevicesLinkList.ToDictionary(item => item, item => item.Devices.FirstOrDefault() as IOneLineRoomTypicalItem);
			// The key is the link and the value is its first device viewed as a room-typical item,
			// so each link is sorted by that device's AreaId.
			unsortedDevices = unsortedDevices.OrderBy(pair => pair.Value.AreaId).ToList();
			// Example: devices in areas 7 (multiplier 4), 3 (multiplier 1) and 5 (multiplier 2)
			// give 5 and 7 here.
			sortedOneLineLastDevices.AddRange(unsortedDevices.Where(item => item.Value.AreaMultiplier > 1).Select(item => item.Key));
			// The rest keep their AreaId order, so the example ends as 5, 7, 3.
			sortedOneLineLastDevices.AddRange(unsortedDevices.Where(item => !sortedOneLineLastDevices.Contains(item.Key)).Select(item => item.Key));
			oneLineLastDevicesLinkList = sortedOneLineLastDevices;
		}

		/// <summary>
		/// Walks every leaf area and collects items that hang off no processor link: standalone
		/// control stations, PoE-only panels and single or third-party enclosure devices. PCs and
		/// servers are set aside for PopulateComputerSystems.
		/// </summary>
		private void PopulateEnclosureDevicesList(IRootAreaParent domain)
		{
			oneLineLastDevicesLinkList = new List<IOneLineLink>();
			var computerSystemsList = new List<DomainDeviceBase>();
			//The processors of the children areas do not represent their system architecture. 
			//We only need the enclosure list associated with them. Since every area will have a hidden processor every subSystem will be represented at least once
			foreach (var area in domain.RootArea.GetAllLeafAreas(false))
			{
				// A station is added only when it has at least one device, none of its devices can
				// be shown standalone, and at least one device counts as standalone.
				var controlStations = area.ObservableControlStations;
				foreach (var controlStation in controlStations)
				{
					//Didn't do if(controlStation.ObservableControlStationDevices.Count != 0) as we support 3+ panels concept
					//So control station can have devices and a panel at the same time. Drawing those stand alone
					if (controlStation.ObservableControlStationDevices.Count >= 1)
					{
						// This check and the one below must both pass before
						// AddStandaloneControlStation runs.
						if (!controlStation.ObservableControlStationDevices.Any(csd => csd.CanDeviceBeShownAsStandaloneInOneLine()))
						{
							// AddStandaloneControlStation draws only the first device that passes
							// this same test.
							if (controlStation.ObservableControlStationDevices.Any(device => device.IsStanaloneDevice()))
								AddStandaloneControlStation(controlStation);
						}
					}
				}

				var enclosures = area.ObservableEnclosures;
				foreach (var enclosure in enclosures)
				{
					// The branches are exclusive and tried in order, so a third-party panel
					// holding one unlinked device goes through the single-device branch below, not
					// the per-device loop.
					if (enclosure.IsPowerOverEthernetOnlyPanel && enclosure.ObservablePoESwitches.Count > 0)
					{
						// A PoE-only panel that has switches is drawn as a whole enclosure on its
						// own link.
						AddPOEOnlyPanel(enclosure);
					}
					else if (enclosure.ObservableEnclosureDevices.Count == 1 && !enclosure.GetLinksAssignedTo().Any())
					{
						// A single-device enclosure is drawn only when the enclosure itself has no
						// links assigned.
						CreateOneLineEnclosureDevice(enclosure.ObservableEnclosureDevices[0], computerSystemsList);
					}
					else if (enclosure.IsThirdPartyPanel)
					{
						// In a third-party panel, only devices with no assigned links are drawn.
						foreach (var device in enclosure.ObservableEnclosureDevices.Where(device => !device.GetLinksAssignedTo().Any()))
							CreateOneLineEnclosureDevice(device, computerSystemsList);
					}
				}
			}
			// Every entry in the list came from CreateOneLineEnclosureDevice, which adds only
			// EnclosureDevice instances, so the cast holds.
			PopulateComputerSystems(computerSystemsList.Cast<EnclosureDevice>());
		}

		/// <summary>
		/// Each standalone station gets a new dummy link (the null argument forces creation) that
		/// carries its first standalone device.
		/// </summary>
		private void AddStandaloneControlStation(ControlStation cs)
		{
			OneLineLink oneLineLink = null;
			oneLineLink = OneLineLink.CreateDummyLinkIfNotCreatedAndAddDevice(oneLineLink,
				cs.ObservableControlStationDevices.First(device => device.IsStanaloneDevice()), this);
			oneLineLastDevicesLinkList.Add(oneLineLink);
		}

		/// <summary>
		/// Same pattern as a standalone station, but the dummy link carries the whole enclosure.
		/// </summary>
		private void AddPOEOnlyPanel(Enclosure enclosure)
		{
			OneLineLink oneLineLink = null;
			oneLineLink = OneLineLink.CreateDummyLinkIfNotCreatedAndAddEnclosure(oneLineLink, enclosure, this);
			oneLineLastDevicesLinkList.Add(oneLineLink);
		}

		/// <summary>
		/// Sorts a device by enclosure device type. Controllers, gateways, preconfigured boxes,
		/// servers for the viewing software and generic devices get their own dummy link. PCs and
		/// servers are collected for later. Switches become ethernet device entries. Any other type
		/// is ignored.
		/// </summary>
		private void CreateOneLineEnclosureDevice(EnclosureDevice enclosureDevice, IList<DomainDeviceBase> computerSystemsList)
		{
			switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
			{
				case EnclosureDeviceType.PointOfSalePc:
				case EnclosureDeviceType.SystemController:
				case EnclosureDeviceType.OmniController:
				case EnclosureDeviceType.PreconfiguredDimmerBox:
				case EnclosureDeviceType.PreconfiguredSwitchBox:
				case EnclosureDeviceType.Device:
				case EnclosureDeviceType.VueServerDevice:
				case EnclosureDeviceType.VueServerHardware:
				case EnclosureDeviceType.GatewayHardware:
				case EnclosureDeviceType.GatewayDevice:
					OneLineLink oneLineLink = null;
					oneLineLink = OneLineLink.CreateDummyLinkIfNotCreatedAndAddDevice(oneLineLink, enclosureDevice, this);
					oneLineLastDevicesLinkList.Add(oneLineLink);
					break;
				// These are only gathered here, and PopulateComputerSystems turns them into
				// computer system entries after all areas have been walked.
				case EnclosureDeviceType.PCDesktop:
				case EnclosureDeviceType.Server:
				case EnclosureDeviceType.PMSServer:
					computerSystemsList.Add(enclosureDevice);
					break;
				// Only the display name is kept, and each switch becomes its own entry.
				case EnclosureDeviceType.EthernetSwitch:
				case EnclosureDeviceType.PoESwitch:
					var onelineEthernetdevice = new OneLineEthernetDevice(OneLineItemType.EthernetDevice, enclosureDevice.DisplayName);
					oneLineEthernetDeviceList.Add(onelineEthernetdevice);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Builds the computer system list from scratch. Entries appear in the order the Add
		/// methods are called, and that order is the drawing order.
		/// </summary>
		private void PopulateComputerSystems(IEnumerable<EnclosureDevice> computerSystemsList)
		{
			oneLineComputerSystemsList = new List<IOneLineComputerSystem>();

			//To maintain the same order of systems in the following methods do not change the calling order. Method calls are made based plt legacy order retained.
			
			// PC Graphics
			//This method call should come first
			AddQuantumSubsystem(computerSystemsList);

			// PAHER Specific
			AddMyRoomSubsystem(computerSystemsList);

			// Vue Specific
			AddViveSubsystem(computerSystemsList);

			// Enterprise Vue Specific
			AddLimelightSubsystem(computerSystemsList);
			
			// The LTE modem entry, when present, is always the last item in the list.
			AddLTEModem();
		}

		/// <summary>
		/// Adds one entry whose count is the licensed LTE modem count and whose text comes from
		/// PopulateLTEModemDescription.
		/// </summary>
		private void AddLTEModem()
		{
			// If an LTE modem is added to the project, retrieve the modem description and add it to the list of computer systems treated the same
			// as any other laptop & add it to the list of computer system to be shown in the export report and also the backing config file
			if (NetworkInformationProvider.HasLTEModem())
			{
				string modemDescription = PopulateLTEModemDescription();
				OneLineComputerSystem oneLineComputerSystem =
					new OneLineComputerSystem(OneLineItemType.AthenaNetwork, QuantumLicenseManager.Instance.LTEModemCount, modemDescription);
				oneLineComputerSystemsList.Add(oneLineComputerSystem);
			}
		}

		/// <summary>
		/// Get the modem description and the locations of the LTE modems
		/// </summary>
		/// <returns>string containing the modem description and location</returns>
		private string PopulateLTEModemDescription()
		{
			// The text starts with the first modem's model number and description, each on its own
			// line.
			StringBuilder modemDescription = new StringBuilder();
			var firstModem = QuantumLicenseManager.Instance.LTEModems.FirstOrDefault();
			modemDescription.Append(firstModem.BelridorModelNumber);
			modemDescription.Append(Environment.NewLine);
			modemDescription.Append(firstModem.ModelInfo.Description);

			// With the warning flag set, the text ends with the localized installation warning in
			// brackets, and the modem locations are left out.
			if (Project.Fetch().EnableWarningForLTEModem)
			{
				modemDescription.Append(Environment.NewLine);
				modemDescription.Append($"({VisualIdManager.GetManager().GetString(I18NStringKey.InstallationWarningsText)})");
				return modemDescription.ToString();
			}

			// Otherwise every modem's path, with the root area dropped, is added on a new line.
			foreach (var modem in QuantumLicenseManager.Instance.LTEModems)
			{
				modemDescription.Append(Environment.NewLine);
				modemDescription.Append(modem.Path.FullPathWithoutRootArea);
			}
			return modemDescription.ToString();
		}

		/// <summary>
		/// Adds the server, client-PC licence, mobile licence, desktop and laptop entries, in that
		/// order.
		/// </summary>
		private void AddQuantumSubsystem(IEnumerable<EnclosureDevice> computerSystemsList)
		{
			var serverDevice = computerSystemsList.FirstOrDefault(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Server);
			if (serverDevice != null)
			{
				var oneLineItemType = OneLineItemType.Server;
				// Only the first server is drawn. It becomes ServerWithDisplay when it is a tower,
				// or when it is rack-mounted with accessories included.
				var serverModelSolution = (ServerModelSolution)((Enclosure)serverDevice.BelridorParent).HardwareModelSolution;
				if ((serverModelSolution.ServerType == ServerType.RackMount && serverModelSolution.IncludeAccessories) ||
					serverModelSolution.ServerType == ServerType.Tower)
				{
					oneLineItemType = OneLineItemType.ServerWithDisplay;
				}
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(serverDevice, oneLineItemType));
			}

			// A masked test, so the licence counts as selected whatever other licence bits are
			// also set.
			if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.RepeaterSoftwareLicense) ==
				RentaTiawareLicenseType.RepeaterSoftwareLicense)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.GreenGlanceClientPC));
			}

			if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.MobileControl) == RentaTiawareLicenseType.MobileControl)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.MobileControlUserLicense, QuantumLicenseManager.Instance.MobileControlUserLicenses));
			}


			// Desktops and laptops share the PcDesktop type and are told apart by the desktop type
			// of the parent enclosure's hardware solution.
			var allDesktopAndLaptopDevices = computerSystemsList.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PCDesktop).ToList();
			// Example: three PcDesktop devices, one of them a laptop, give one Desktop entry
			// holding two devices and one Laptop entry holding one.
			var laptopPCsAsDesktopPCs = allDesktopAndLaptopDevices.Where(pcDesktop => ((DesktopModelSolution)((Enclosure)pcDesktop.BelridorParent).HardwareModelSolution).DesktopType == DesktopType.Laptop).ToList();
			var desktopPCs = allDesktopAndLaptopDevices.Except(laptopPCsAsDesktopPCs).ToList();

			if (desktopPCs.Count() > 0)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(desktopPCs, OneLineItemType.Desktop));
			}
			if (laptopPCsAsDesktopPCs.Count() > 0)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(laptopPCsAsDesktopPCs, OneLineItemType.Laptop));
			}

		}

		/// <summary>
		/// Adds the first PMS server and then the PMS, door-lock and HotSOS licence entries, each
		/// licence entry with a count of one.
		/// </summary>
		private void AddMyRoomSubsystem(IEnumerable<EnclosureDevice> computerSystemsList)
		{
			var pmsDevice = computerSystemsList.FirstOrDefault(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PMSServer);
			if (pmsDevice != null)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(pmsDevice, OneLineItemType.PMSServer));
			}

			// Adding PMS License
			if (QuantumLicenseManager.Instance.IsPMSLicensePresent)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.PMSLicense, 1));
			}

			//Adding Door Lock License
			if (QuantumLicenseManager.Instance.IsDoorLockLicenseEnabled && QuantumLicenseManager.Instance.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None)
			{
				// Only these three door-lock licence types add an entry; any other selected type
				// adds nothing.
				switch (QuantumLicenseManager.Instance.SelectedDoorLockLicenseType)
				{
					case RentaTiawareLicenseType.DoorLock_KabaSaflok:
						oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.DoorLockLicense_KabaSaflok, 1));
						break;
					case RentaTiawareLicenseType.DoorLock_Salto:
						oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.DoorLockLicense_Salto, 1));
						break;
					case RentaTiawareLicenseType.DoorLock_VingCard:
						oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.DoorLockLicense_VingCard, 1));
						break;
				}
			}

			// Adding HotSOS License
			// Hotsos License
			if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.HotSOS) == RentaTiawareLicenseType.HotSOS)
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.HotSOS, 1));
			}
		}

		/// <summary>
		/// Adds a mobile control licence entry when the provider reports that the network should
		/// appear in the report.
		/// </summary>
		private void AddViveSubsystem(IEnumerable<EnclosureDevice> computerSystemsList)
		{
			if (NetworkInformationProvider.IsViveVueNetworkShownInReport())
			{
				oneLineComputerSystemsList.Add(new OneLineComputerSystem(OneLineItemType.MobileControlUserLicense, QuantumLicenseManager.Instance.MobileControlUserLicenses));
			}
		}

		private void AddEnterpriseVueSubsystem(IEnumerable<EnclosureDevice> computerSystemsList)
		{
		}

		private void AddLimelightSubsystem(IEnumerable<EnclosureDevice> computerSystemsList)
		{
		}
		#endregion Constructor

		#region IOneLineRootAreaParent Members 

		/// <summary>
		/// Creates one processor entry per panel, taking panels from templated and non-templated
		/// areas.
		/// </summary>
		private void PopulateOneLineProcessorsList(IRootAreaParent domain)
		{
			OneLineProcessors = new List<IOneLineProcessor>();
			var rootArea = domain.RootArea;
			IOneLineProcessor oneLineProcessor = null;
			var leafAreas = rootArea.GetAllTemplatesAndNonTemplatedAreas();
			// OrderBy is stable, so the final order is by processor Position with ties kept in
			// area order. Distinct then keeps each enclosure once, at its first processor's place.
			foreach (Enclosure enclosure in leafAreas.SelectMany(area => area.GetAllProcessors())
									.OrderBy(processor => leafAreas.IndexOf((Area)processor.BelridorParent.BelridorParent))
									.OrderBy(processor => processor.Position)
									.Select(processor => processor.BelridorParent).Distinct())
			{
				// A third-party panel gets one entry per processor. Any other panel gets a single
				// entry for the whole enclosure.
				if (enclosure.IsThirdPartyPanel)
				{
					foreach (var processor in enclosure.ObservableProcessors)
					{
						oneLineProcessor = new OneLineProcessor(enclosure , this , processor);
						OneLineProcessors.Add(oneLineProcessor);
					}
				}
				else
				{
					// A two-slot panel that has already been counted is skipped, so it is drawn
					// only once.
					if (!AddOrUpdatePanelCount(enclosure))
					{
						oneLineProcessor = new OneLineProcessor(enclosure, this); 
						OneLineProcessors.Add(oneLineProcessor);
					}
				}
				
			}
		}

		/// <summary>
		/// To handle LVDin Panel because it occupied two rack slot
		/// Add the LVDIn Panels count to the dictionary for setting textblock "Belridor Repeater Panel (LVDIN-PHPNL1U #)" heading
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static bool AddOrUpdatePanelCount(DomainObjectBase parent)
		{
			// Returns true only for an LVDin rail panel seen before. Example: the first call for
			// enclosure 12 stores a count of 1 and returns false, and the second stores 2 and
			// returns true, after which IsPanelAlreadyAdded(12) is true. Any other input,
			// including null or a non-enclosure, returns false and is not counted.
			bool isAlreadyAdded = false;
			var enclosure = parent as Enclosure;
			if (enclosure != null && enclosure.IsLVDinRailPanel)
			{
				if (alreadyAddedPanels.ContainsKey(enclosure.Id))
				{
					alreadyAddedPanels[enclosure.Id] = alreadyAddedPanels[enclosure.Id] + 1;
					isAlreadyAdded = true;
				}
				else
				{
					alreadyAddedPanels.Add(enclosure.Id, 1);
				}
			}
			return isAlreadyAdded;
		}

		/// <summary>
		/// To handle LVDin Panel because it occupied two rack slot. To avoid redraw of heart bean
		/// </summary>
		/// <param name="parentId"></param>
		/// <returns></returns>
		public static bool IsPanelAlreadyAdded(uint parentId)
		{
			//Add only if second or subsequent panel is added. For first one alreadyAddedPanels dictionary will have count 1 for that panel

			return alreadyAddedPanels.ContainsKey(parentId) && alreadyAddedPanels[parentId] > 1;
		}

		

		/// <summary>
		/// Maps enclosure Id to the number of times the enclosure has been counted. It is shared by
		/// all instances and cleared in each constructor.
		/// </summary>
		private static Dictionary<uint, int> alreadyAddedPanels = new Dictionary<uint, int>();
		/// <summary>
		/// Only top-level links are used, meaning those with no owner link node.
		/// </summary>
		private void PopulateOneLineLinkList(IRootAreaParent domain)
		{
			//oneLineLinks has been used only while drawing the system architecture. 
			var links = domain.GetLinks().Where(l => l.GetOwnerLinkNode() == null);

			// Keeps creation order so that links which take no part in the sort can be appended in
			// their original sequence.
			var unSortedOneLineLinks = new List<IOneLineLink>();
			foreach (var clink in links)
			{
				var oneLineLink = OneLineLink.CreateOneLineLink(clink, this);
				unSortedOneLineLinks.Add(oneLineLink);
				// Prime-bus-prime links are also collected separately for OneLinePrimeLinks.
				if (oneLineLink.LinkType == LinkType.PrimeBusPrime)
				{
					this.oneLinePrimeLinks.Add(oneLineLink);
				}
			}
			var myRoomPrimeLinks = new List<IOneLineLink>();
			// Pairs each prime link with its first OneLineDevice. Links without one are dropped
			// from this pairing but kept by the next step.
			var tuppleList = oneLinePrimeLinks.Select(item => new Tuple<IOneLineLink, OneLineDevice>(item, item.Devices.OfType<OneLineDevice>().FirstOrDefault())).Where(tupple => tupple.Item2 != null).ToList();

			// Prime links whose device has an area multiplier above one come first, ordered by
			// AreaId.
			myRoomPrimeLinks.AddRange(tuppleList.Where(item => item.Item2.AreaMultiplier > 1).OrderBy(item => item.Item2.AreaId).Select(item => item.Item1));
			// The remaining prime links follow in their original order.
			myRoomPrimeLinks.AddRange(oneLinePrimeLinks.Where(item => !myRoomPrimeLinks.Contains(item)));
			oneLinePrimeLinks = myRoomPrimeLinks;

			// Same link-to-first-device pairing as in SortOneLineLastDevicesLink, with the device
			// viewed as a room-typical item.
			ICollection<KeyValuePair<IOneLineLink, IOneLineRoomTypicalItem>> unsortedDevices = unSortedOneLineLinks.ToDictionary(item => item, item => item.Devices.FirstOrDefault() as IOneLineRoomTypicalItem);
			var standaloneLinks = new List<IOneLineLink>();
			// Links whose first device is not a room-typical item are dropped from the sort, so
			// AreaId is read only from non-null items.
			unsortedDevices = unsortedDevices.Where(pair => pair.Value != null).OrderBy(pair => pair.Value.AreaId).ToList();
			// Final order: multiplied room links by AreaId, then control-bus links, then all other
			// links.
			standaloneLinks.AddRange(unsortedDevices.Where(item => item.Value.AreaMultiplier > 1).Select(item => item.Key));
			// The Contains check stops a control-bus link already placed by the first group from
			// being added twice.
			standaloneLinks.AddRange(unSortedOneLineLinks.Where(item => item.LinkType == LinkType.ControlBus && !standaloneLinks.Contains(item)));
			// Except adds every link not yet placed, in creation order.
			standaloneLinks.AddRange(unSortedOneLineLinks.Except(standaloneLinks));
			oneLineLinks = standaloneLinks;
		}





		public IList<IOneLineLink> OneLineLinks
		{
			get { return oneLineLinks; }
		}

		public IList<IOneLineLink> OneLinePrimeLinks
		{
			get { return oneLinePrimeLinks; }
		}

		/// <summary>
		/// Gets the control station list 
		/// </summary>
		public IList<IOneLineControlStation> OneLineControlStationList
		{
			get { return oneLineControlStationList; }
		}


		public IList<IOneLineLink> OneLineLastDevicesLinkList
		{
			get { return oneLineLastDevicesLinkList; }
		}

		public IList<IOneLineComputerSystem> OneLineComputerSystemsList
		{
			get { return oneLineComputerSystemsList; }
		}

		public IList<IOneLineEthernetDevice> OneLineEthernetDeviceList
		{
			get { return oneLineEthernetDeviceList; }
		}

		/// <summary>
		/// Set only by PopulateOneLineProcessorsList during construction.
		/// </summary>
		public IList<IOneLineProcessor> OneLineProcessors { get; private set; }

		/// <summary>
		/// Keyed by a uint id; this class itself only creates the empty dictionary.
		/// </summary>
		public ThreadSafeDictionary<uint, IOneLineEmergencyLightingInterface> OneLineEmergencyLightingInterfaces { get; internal set; }

		/// <summary>
		/// Appends to the list behind OneLineControlStationList. The list exists before any
		/// population step runs.
		/// </summary>
		internal void AddOneLineControlStation(IOneLineControlStation oneLineControlStation)
		{
			oneLineControlStationList.Add(oneLineControlStation);
		}

		#endregion IOneLineRootAreaParent Members 

		/// <summary>
		/// For each remote zone in the map, finds the drawn item whose ID equals the device id
		/// stored for that zone.
		/// </summary>
		private void AddDeviceReferenceToRemoteZone()
		{
			// Zones with no match anywhere are left unassigned.
			foreach (var oneLineRemoteZone in OneLineRemoteZoneAssociationList.Keys)
			{
				// Top-level links are searched first, and processor links only when nothing is
				// found there.
				if (!AddDeviceReferenceToRemoteZone(OneLineLinks.ToList(), oneLineRemoteZone))
				{
					// The first processor whose links produce a match ends the search for that
					// zone.
					foreach (var oneLineProcessor in OneLineProcessors)
					{
						if (AddDeviceReferenceToRemoteZone(oneLineProcessor.Links.ToList(), oneLineRemoteZone))
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns true and sets the zone's ZonePhysicallyAssigneTo when a match is found;
		/// otherwise the zone is left unchanged.
		/// </summary>
		private bool AddDeviceReferenceToRemoteZone(List<IOneLineLink> OneLineLinks, IOneLineZone key)
		{
			var oneLineRemoteZone = key;
			var parentDeviceIDOfZone = OneLineRemoteZoneAssociationList[key];
			bool foundMatchingDevice = false;
			// ForEach cannot break, so the flag makes the rest of the links return at once after
			// the first match.
			OneLineLinks.ForEach(link =>
			{
				if (foundMatchingDevice)
				{
					return;
				}

				// Searches every device on the link, as returned by GetAllDevicesOnLink, for one
				// whose ID equals the zone's stored device id.
				IOneLineItem oneLineDevice = OneLineLink.GetAllDevicesOnLink(link.Devices).FirstOrDefault(deviceOnLink => deviceOnLink.ID == parentDeviceIDOfZone);
				if (oneLineDevice == null)
				{
					// With no matching device, a processor that owns the link matches when one of
					// its ecosystem loops has that id, and the processor itself becomes the
					// target.
					var oneLineProcessor = link.Parent as IOneLineProcessor;
					if (oneLineProcessor != null)
					{
						if (oneLineProcessor.EcosystemLoops.Any(ecoLoop => ecoLoop.ID == parentDeviceIDOfZone))
						{
							oneLineDevice = oneLineProcessor;
						}
					}
				}
				// The first link that yields a match decides the assignment.
				if (oneLineDevice != null)
				{
					oneLineRemoteZone.ZonePhysicallyAssigneTo = oneLineDevice;
					foundMatchingDevice = true;
				}
			});
			return foundMatchingDevice;
		}
	}
}

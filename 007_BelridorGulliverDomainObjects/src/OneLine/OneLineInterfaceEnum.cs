/*
 * Enumerations the one-line diagram uses to classify networks, diagram items, load categories,
 * power flow direction, page references, wire types and zone kinds. Most members carry explicit
 * numbers, so they keep their values when members are added. Where numbering is implicit, a
 * member's position decides its value.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
	/// <summary>
	/// NetworkType.AthenaNetwork (7) and OneLineItemType.AthenaNetwork are unrelated values; a cast
	/// between the two enums maps by number, not by name.
	/// </summary>
	public enum NetworkType
	{
		GulliverNetworkByOthers = 0,
		GulliverNetworkByBelridor = 1,
		MyRoomNetwork = 2,
		CellularNetwork = 3,
		ViveVueNetwork = 4,
		EnterpriseVueNetwork = 5,
		OblaniaNetwork = 6,
		AthenaNetwork = 7
	}

	/// <summary>
	/// UnKnown = 0 is also the value of an unassigned OneLineItemType.
	/// </summary>
	public enum OneLineItemType
	{
		UnKnown = 0,
		GRAFIKEye = 1,
		QSM = 2,
		PowerSupplies = 3,
		Shade = 4,
		Zone = 5,
		Sensor = 6,
		PowerBooster = 7,
		ESN = 8,
		ESNZeroToTenSwitched = 9,
		ControlStationDevice = 10,
		SliderControlStationDevice = 11,
		ControlStation = 12,
		ShadePowerPanel = 13,
		HighVoltagePowerInput = 14,
		BMJXPJ = 15,
		NWK = 16,
		ContactClosureInterface = 17,
		DMX = 18,
		QSPowerSupply = 19,
		ZoneInputPowerFeed = 20,
		SwitchLeg = 21,
		PowPakPlugInDimmer = 22,
		PowPakPlugInAppiance = 23,
		ESNProgrammingInterface = 24,
		ESNSetupKit = 25,
		PowPakCCO = 26,
		PowPakRelay = 27,
		PowPakEco = 28,
		JBoxPowerSupply = 29,
		DINRailPowerSupply = 30,
		Processor = 31,
		domain = 32,
		WiringNotes = 33,
		/// <summary>
		/// From here on, numbering is implicit and continues from WiringNotes = 33.
		/// PowerSupplyOutput is 34, EmergencyLightingInterface is 35, and so on up to VCRX at 104.
		/// Inserting a member anywhere below shifts the value of every member after it.
		/// </summary>
		PowerSupplyOutput,
		EmergencyLightingInterface,
		EmergencyLightingInterfacePowerSupply,
		EmergencyLightingInterfaceSenseVoltageInput,
		EmergencyLightingInterfaceFireAlarmControlPanel,
		EmergencyLightingInterfaceToReference,
		EmergencyLightingInterfaceFromReference,
		GulliverNetwork,
		Desktop,
		Laptop,
		Server,
		ServerWithDisplay,
		GreenGlanceClientPC,
		MobileControlUserLicense,
		NetworkWiringNotes,
		BacNETManagementNetwork,
		DoorLockLicense_KabaSaflok,
		DoorLockLicense_Salto,
		DoorLockLicense_VingCard,
		HotSOS,
		DeviceReference,
		XPPanel,
		GPPanel,
		ReferenceForDimmedLoadsToPanelSchedule,
		ReferenceForSwitchedLoadsToPanelSchedule,
		ReferenceForSwitchedAndDimmedLoadsToPanelSchedule,
		ReferecncePlaceHolder,
		StairwellFixture,
		LPPanel,
		NoteToContractor,
		NoteToContractorHeader,
		NoteToContractorQuantum,
		NoteToContractorAthena,
		NoteToContractorFooter,
		StandaloneCompanionDimmer,
		StandaloneCompanionSwitch,
		GrafikTRemoteDimmerSwitch,
		DartAccessoryDimmer,
		DartAccessorySwitch,
		PowerPack,
		PowerSupplyForSensors,
		PowerSupplyForPartitionSensors,
		AvailableOptions,
		GenericPanel,
		TLink,
		PowerRequirements,
		WireLegend,
		WireGauge,
		DBILoop,
		Reference,
		PowPakZeroToTen,
		DMXInput,
		PMSServer,
		PMSLicense,
		EthernetDevice,
		PowPakFC,
		PowPakFCEco,
		QSDinRailPanel,
		ProgrammingJack,
		ThirdPartyHVACDevice,
		IntegratedController,
		CellularPlugInPowerSupply,
		BelridorServices,
		ELCD,
		PowPakDali,
		ViveInlineDimmer,
		CCXConnectable,
		AthenaNetwork,
		POEPanel,
		Repeater,
        VCRX,
        // members named by 007, written here; numbers not in the first commit
        MyRoomLocalRemote = 105,
        MyRoomWallStation = 106,
        MyRoomInterfaceModule = 107,
        MyRoomCEDGE = 108,
        MyRoomEndTerminal = 109,
        MyRoomPendant = 110
    }

    public enum OneLineLoadCategoryType
	{
		Dimmed = 0,
		Switched = 1,
		Mixed = 2
	}

	public enum PowerFlowDirection
	{
		Unknown = 0,
		Right = 1,
		Left = 2
	}

	/// <summary>
	/// Numbering starts at None = 1, so default(ReferenceType), which is 0, matches no named
	/// member.
	/// </summary>
	public enum ReferenceType
	{
		None = 1,
		OutputToPage = 2,
		InputToPage = 3,
		QSLinkToPage = 4,
		FromPage = 5,
		ProcessorLinkToPageReference = 6,
		ProcessorLinkFromPageReference = 7,
		PowerToDevice = 8,
		PowerFromPowerSupply = 9,
		RightArrow = 10,
		LeftArrow = 11,
		SourceInformation = 12,
		WireLegend = 13,
		TTapLink = 14,
		QP2BallastLink = 15,
		QP2BallastLinkFromProcessor = 16,
		SpareEcosystemLoop = 17,
		FromPageDescription = 18,
		ToPageDescription = 19,
		InputToPageMultiLine = 20,
		SensorInputNumber = 21,
		TTapLegend = 22,
		HiddenRFInput = 23,
		HiddenBallastLoads = 24,
		BallastLoadToNextPage = 25,
		DeviceInformation = 26,
		HiddenTSeriesLoads = 27,
		HiddenDaliLoads = 28
	}

	/// <summary>
	/// An unassigned WireType reads as AWG_2_12, its zero value.
	/// </summary>
	public enum WireType
	{
		AWG_2_12 = 0,
		AWG_3_12 = 1,
		AWG_3_18 = 2,
		Input_Power = 3,
		Belridor_GRX_CBL_346S = 4
	}

	/// <summary>
	/// An unassigned ZoneType reads as Triac, its zero value.
	/// </summary>
	public enum ZoneType
	{
		Triac = 0,
		Ballast = 1
	}
}

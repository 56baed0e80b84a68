/*
 * Defines FamilyGroupType, an int-backed enum of device family group codes, and tags each member
 * with an I18NInformation attribute that names an I18NStringId for its display text. The values
 * start at Unknown = 0 and count up implicitly to DimmerSwitch = 17. Fan is set to 19, so no
 * member has the value 18. From there the count runs one by one to myRoomProcessor = 123, and
 * explicit values take over at ThirdPartyDoorSensor = 124. Because most early codes are implicit,
 * inserting or reordering a member before 124 renumbers every later implicit member and makes
 * myRoomProcessor 124, a duplicate the compiler accepts without error. Several members share one
 * string id (Wired, PicoWired and GrafikTSlider all use WiredStringID), so display text does not
 * map back to a single member.
 */
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary />
    public enum FamilyGroupType
    {
        /// <summary />
        [I18NInformation(id = I18NStringId.UnknownStringID)] Unknown = 0,
        /// <summary />
        [I18NInformation(id = I18NStringId.System)] System,
        /// <summary />
        [I18NInformation(id = I18NStringId.NonRaiseLowerStringID)] NonRaiseLower,
        /// <summary />
        [I18NInformation(id = I18NStringId.RaiseLowerStringID)] RaiseLower,
        /// <summary />      
        [I18NInformation(id = I18NStringId.IrStringID)] IR,
        /// <summary />     
        [I18NInformation(id = I18NStringId.DualStringID)] Dual,
        /// <summary />
        [I18NInformation(id = I18NStringId.CompanionStringID)] Companion,
        /// <summary />      
        [I18NInformation(id = I18NStringId.WiredOnlyTriacStringID)] WiredOnlyTriac,
        /// <summary />
        [I18NInformation(id = I18NStringId.WiredOnlyEcoStringID)] WiredOnlyEco,
        /// <summary />
        [I18NInformation(id = I18NStringId.WiredOnlyDaliStringID)] WiredOnlyDali,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WirelessJTriacStringID)] WirelessJTriac,
        /// <summary />
        [I18NInformation(id = I18NStringId.WirelessJEcoStringID)] WirelessJEco,
        /// <summary />
        [I18NInformation(id = I18NStringId.SwitchStringID)] Switch,
        /// <summary />
        [I18NInformation(id = I18NStringId.ReceptacleStringID)] Receptacle,
        /// <summary />
        [I18NInformation(id = I18NStringId.JackStringID)] Jack,
        /// <summary />
        [I18NInformation(id = I18NStringId.WirelessKTriacStringID)] WirelessKTriac,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WirelessKDaliStringID)] WirelessKDali,
        /// <summary />       
        [I18NInformation(id = I18NStringId.DimmerSwitchStringID)] DimmerSwitch,
        /// <summary />       
        [I18NInformation(id = I18NStringId.FanStringID)] Fan = 19,
        /// <summary />      
        [I18NInformation(id = I18NStringId.TimerStringID)] Timer,
        /// <summary />       
        [I18NInformation(id = I18NStringId.MaestroOccupancyStringID)] MaestroOccupancy,
        /// <summary />        
        [I18NInformation(id = I18NStringId.MaestroVacancyStringID)] MaestroVacancy,
        /// <summary />       
        [I18NInformation(id = I18NStringId.DimmerStringID)] Dimmer,
        /// <summary />        
        [I18NInformation(id = I18NStringId.KeypadStringID)] Keypad,
        /// <summary />
        [I18NInformation(id = I18NStringId.SocketStringID)] Socket,
        /// <summary />
        [I18NInformation(id = I18NStringId.GpStringID)] GP,
        /// <summary />        
        [I18NInformation(id = I18NStringId.LpStringID)] LP,
        /// <summary />      
        [I18NInformation(id = I18NStringId.XpStringID)] XP,
        /// <summary />       
        [I18NInformation(id = I18NStringId.InterfaceStringID)] Interface,//10638
        /// <summary />      
        [I18NInformation(id = I18NStringId.RepeaterStringID)] Repeater,
        /// <summary />      
        [I18NInformation(id = I18NStringId.NoProcessorStringID)] NoProcessor,
        /// <summary />     
        [I18NInformation(id = I18NStringId.OneProcessorStringID)] OneProcessor,
        /// <summary />        
        [I18NInformation(id = I18NStringId.TwoProcessorStringID)] TwoProcessor,
        /// <summary />      
        [I18NInformation(id = I18NStringId.PowerSupplyStringID)] PowerSupply,
        /// <summary />
        [I18NInformation(id = I18NStringId.WirelessStringID)] Wireless,
        /// <summary />
        [I18NInformation(id = I18NStringId.WiredStringID)] Wired,//12665
        /// <summary />
        [I18NInformation(id = I18NStringId.PlugInStringID)] PlugIn,//12491
        /// <summary />
        [I18NInformation(id = I18NStringId.SixPortIrFrameSnapInStringID)] SixPortFrameSnapIn,
        /// <summary />       
        [I18NInformation(id = I18NStringId.BreakerStringID)] Breaker,
        /// <summary />       
        [I18NInformation(id = I18NStringId.ContractorMountStringID)] ContractorMount,
        /// <summary />       
        [I18NInformation(id = I18NStringId.DesignerStringID)] Designer,
        /// <summary />       
        [I18NInformation(id = I18NStringId.FeedThroughStringID)] FeedThrough,
        /// <summary />     
        [I18NInformation(id = I18NStringId.FilterChokeStringID)] FilterChoke,
        /// <summary />        
        [I18NInformation(id = I18NStringId.HpStringID)] HP,
        /// <summary />       
        [I18NInformation(id = I18NStringId.HidePickStringID)] HS,
        /// <summary />      
        [I18NInformation(id = I18NStringId.LowVoltageEnclosureStringID)]LowVoltageEnclosure,
        /// <summary />     
        [I18NInformation(id = I18NStringId.ModuleInterfaceStringID)] ModuleInterface,
        /// <summary />       
        [I18NInformation(id = I18NStringId.MotorControlStringID)] MotorControl,
        /// <summary />        
        [I18NInformation(id = I18NStringId.OneZoneDimmerStringID)] OneZoneDimmer,
        /// <summary />       
        [I18NInformation(id = I18NStringId.OneZoneFanDimmerStringID)] OneZoneDimmerOneZoneFan,
        /// <summary />     
        [I18NInformation(id = I18NStringId.OneZoneFanStringID)] OneZoneFan,
        /// <summary />      
        [I18NInformation(id = I18NStringId.OpeningStringID)] Opening,
        /// <summary />       
        [I18NInformation(id = I18NStringId.OtherStringID)] Other,
        /// <summary />     
        [I18NInformation(id = I18NStringId.PHPMStringID)] Phpm,
        /// <summary />      
        [I18NInformation(id = I18NStringId.PowerPackStringID)] PowerPack,
        /// <summary />     
        [I18NInformation(id = I18NStringId.ProcessorStringID)] Processor,
        /// <summary />     
        [I18NInformation(id = I18NStringId.ReplacementPlugStringID)] ReplacementPlug,
        /// <summary />       
        [I18NInformation(id = I18NStringId.RPMStringID)] Rpm,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WallMountStringID)] WallMount,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WireLandingBoardStringID)] WireLandingBoard,
        /// <summary />       
        [I18NInformation(id = I18NStringId.SeeTempKeypadStringId)] SeeTempKeypad,
        /// <summary />        
        [I18NInformation(id = I18NStringId.PhantomKeypadStringId)] PhantomKeypad,
        /// <summary />        
        [I18NInformation(id = I18NStringId.DynamicKeypadStringId)] DynamicKeypad,
        /// <summary />        
        [I18NInformation(id = I18NStringId.GrafikEyeQsWiredStringId)] GrafikEyeQSWired,
        /// <summary />       
        [I18NInformation(id = I18NStringId.GrafikEyeQsWirelessStringId)] GrafikEyeQSWireless,
        /// <summary />       
        [I18NInformation(id = I18NStringId.TableTopWorkstationInterfaceStringId)] TableTop,
        /// <summary />      
        [I18NInformation(id = I18NStringId.SwitchesOccupancyStringId)] SwitchesOccupancy,
        /// <summary />      
        [I18NInformation(id = I18NStringId.SeeTouchWiredStringId)] seeTouch,
        /// <summary />     
        [I18NInformation(id = I18NStringId.PicoStringId)] Pico,
        /// <summary />        
        [I18NInformation(id = I18NStringId.RemotePowerPanelStringID)] RemotePowerPanel,
        /// <summary />      
        [I18NInformation(id = I18NStringId.HomeSystemsStringID)] HomeSystems,
        /// <summary />        
        [I18NInformation(id = I18NStringId.BoosterInterfaceStringID)] BoosterInterface,
        /// <summary />       
        [I18NInformation(id = I18NStringId.SeeTouchRFNoInsertStringID)]seeTouchArchitecturalNoInsert,
        /// <summary />        
        [I18NInformation(id = I18NStringId.SeeTouchRFInsertStringID)] seeTouchArchitecturalInsert,
        /// <summary />        
        [I18NInformation(id = I18NStringId.SeeTouchDesignerWiredStringID)] seeTouchDesignerWired,
        /// <summary />        
        [I18NInformation(id = I18NStringId.SeeTouchDesignerRFStringID)] seeTouchDesignerRF,
        /// <summary />       
        [I18NInformation(id = I18NStringId.ArchitecturalReceptacleStringID)] ArchitecturalReceptacle,
        /// <summary />        
        [I18NInformation(id = I18NStringId.WallboxPowerModuleStringID)] WallboxPowerModule,
        /// <summary />        
        [I18NInformation(id = I18NStringId.MaestroStringID)] Maestro,
        /// <summary />        
        [I18NInformation(id = I18NStringId.ThirdPartyDeviceStringId)] ThirdPartyDevice,
        /// <summary />       
        [I18NInformation(id = I18NStringId.PowPackStringId)] PowPack,
        /// <summary />      
        [I18NInformation(id = I18NStringId.ThermostatStringId)] Thermostat,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WiredStringID)] PicoWired,
        /// <summary />      
        [I18NInformation(id = I18NStringId.PPPowerPanelStringId)] PPPowerPanel,
        /// <summary />        
        [I18NInformation(id = I18NStringId.G7000Id)] G7000,
        /// <summary />      
        [I18NInformation(id = I18NStringId.QuantumSelectStringID)] QuantumSelect,
        /// <summary />         
        [I18NInformation(id = I18NStringId.MaestroOccupancyVacancySensorStringID)] MaestroOccupancyVacancySensor,
        /// <summary />       
        [I18NInformation(id = I18NStringId.H48DimmerInterfaceStringId)] H48DimmerInterface,
        /// <summary />        
        [I18NInformation(id = I18NStringId.MaestroWiredDesignerStringId)] MaestroWiredDesigner,
        /// <summary />      
        [I18NInformation(id = I18NStringId.MaestroWiredArchitectureStringId)] MaestroWiredArchitecture,
        /// <summary />      
        [I18NInformation(id = I18NStringId.WirelessArchitecturalStringId)]  WirelessArchitectural,
        /// <summary />        
        [I18NInformation(id = I18NStringId.WirelessDesignerStringId)]  WirelessDesigner,
        /// <summary />        
        [I18NInformation(id = I18NStringId.SeeTouchRfArchitecturalId)] seeTouchArchitecturalRF,
        /// <summary />      
        [I18NInformation(id = I18NStringId.ArchitecturalWiredId)] ArchitecturalWired,
        /// <summary />        
        [I18NInformation(id = I18NStringId.LightManagementHubId)] LightManagementHub,
        /// <summary />         
        [I18NInformation(id = I18NStringId.SpecGradePanelStringID)] SpecGradePanel,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WirelessDimmersSwitchesId)] WirelessDimmersSwitches,
        /// <summary />      
        [I18NInformation(id = I18NStringId.Q96StringID)] Q96,
        /// <summary />        
        [I18NInformation(id = I18NStringId.QSSliderStringID)] QSSlider,
        /// <summary />     
        [I18NInformation(id = I18NStringId.HwiWallboxPowerModuleID)] HWIWallboxPowerModule,
        /// <summary />       
        [I18NInformation(id = I18NStringId.DinRailPanelId)] DinRailPanel,
         /// <summary />       
        [I18NInformation(id = I18NStringId.QuantumFrontendStringId)] QuantumFrontEnd,
        /// <summary />      
        [I18NInformation(id = I18NStringId.InternationalSeetouchBackboxStringID)] InternationalSeetouch,
        /// <summary />       
        [I18NInformation(id = I18NStringId.AccessoryDesignerStringID)] AccessoryDesigner,
       /// <summary />        
        [I18NInformation(id = I18NStringId.AccessoryArchitecturalStringID)] AccessoryArchitectural,
        /// <summary />       
        [I18NInformation(id = I18NStringId.TemporaryInterfaceStringID)] TemporaryInterface,
        /// <summary />        
        [I18NInformation(id = I18NStringId.PassiveInfraredOccVacSensorSwitchStringId)] PassiveInfraredOccVacSensorSwitch,
        /// <summary />        
        [I18NInformation(id = I18NStringId.DualTechOccVacSensorDualCircuitSwitchStringId)] DualTechOccVacSensorDualCircuitSwitch,
        /// <summary />        
        [I18NInformation(id = I18NStringId.DualTechOccVacSensorSwitchStringId)] DualTechOccVacSensorSwitch,
       /// <summary />        
        [I18NInformation(id = I18NStringId.PassiveInfraredOccVacSensorCLDimmerStringId)] PassiveInfraredOccVacSensorCLDimmer,
        /// <summary />        
        [I18NInformation(id = I18NStringId.PassiveInfraredOccVacSensorDualCircuitSwitchStringId)] PassiveInfraredOccVacSensorDualCircuitSwitch,
        /// <summary />         
        [I18NInformation(id = I18NStringId.PhantomHWIKeypadStringId)] PhantomHWIKeypad,
        /// <summary />        
        [I18NInformation(id = I18NStringId.ContactClosureHWIStringID)] ContactClosureHWI,
        /// <summary />      
        [I18NInformation(id = I18NStringId.CustomHWIKeypadStringID)] CustomHWIKeypad,
        /// <summary />      
        [I18NInformation(id = I18NStringId.HomeownerKeypadStringId)]    HomeownerKeypad,
        /// <summary />      
        [I18NInformation(id = I18NStringId.ShadeControlsStringId)]      ShadeControls,
        /// <summary />       
        [I18NInformation(id = I18NStringId.WirelessStringID)]   GrafikTWirelessTektonic,
        /// <summary />        
        [I18NInformation(id = I18NStringId.GrafikTRemoteTektonicUXStringID)] GrafikTRemoteTektonic,
        /// <summary />        
        [I18NInformation(id = I18NStringId.WiredStringID)]     GrafikTSlider,
        /// <summary />       
        [I18NInformation(id = I18NStringId.HospitalityStringId)]       Hospitality,//26049
        /// <summary />        
        [I18NInformation(id = I18NStringId.MyRoomFeedThroughStringId)]       MyRoomFeedThrough,
        /// <summary />       
        [I18NInformation(id = I18NStringId.HospitalityStringId)]  MyRoomLV16,//26049
        /// <summary />       
        [I18NInformation(id = I18NStringId.MyRoomProcessorStringId)] myRoomProcessor,
        /// <summary />
        [I18NInformation(id = I18NStringId.ThirdPartyDoorSensorStringId)] ThirdPartyDoorSensor = 124,
        /// <summary />
        [I18NInformation(id = I18NStringId.PMSServerStringId)] PMSServer = 125,
        /// <summary />
        [I18NInformation(id = I18NStringId.QSStringId)] QS = 126,
        /// <summary />        
        [I18NInformation(id = I18NStringId.HWQSPalladiom)]  HWQSPalladiom,
        /// <summary />
		[I18NInformation(id = I18NStringId.HWQSPalladiomSquare)] HWQSPalladiomSquare = 128,

        /// <summary />        
        [I18NInformation(id = I18NStringId.MyRoomPalladiomStringId)]  MyRoomPalladiom,
        /// <summary />       
        [I18NInformation(id = I18NStringId.MyRoomPalladiomSquareStringId)]  MyRoomPalladiomSquare,
        /// <summary />
        [I18NInformation(id = I18NStringId.QuantumPalladiomStringId)] QuantumPalladiom = 131,

        /// <summary />      
        [I18NInformation(id = I18NStringId.QuantumPalladiomSquareStringId)]  QuantumPalladiomSquare,

        /// <summary />       
        [I18NInformation(id = I18NStringId.NewArchitecturalAccessoriesStringId)] NewArchitecturalAccessories,
        /// <summary />        
        [I18NInformation(id = I18NStringId.NetworkStringId)] Network,
        /// <summary />       
        [I18NInformation(id = I18NStringId.QSPanelStringID)] QSPanel,
        /// <summary />         
        [I18NInformation(id = I18NStringId.LCBStringId)] Belridor_Connect_Bridge,
        /// <summary />        
        [I18NInformation(id = I18NStringId.HybridKeypadStringId)] HybridKeypad,
        /// <summary />         
        [I18NInformation(id = I18NStringId.ThirdPartyPanelStringId)] ThirdPartyPanel,
        /// <summary />        
        [I18NInformation(id = I18NStringId.ThirdPartyAccessoriesId)] ThirdPartyAccessories,
        /// <summary />        
        [I18NInformation(id = I18NStringId.ViveReceptaclesStringId)] ViveReceptacles,
        /// <summary />        
        [I18NInformation(id = I18NStringId.ViveServer)] ViveServer,
        /// <summary />        
        [I18NInformation(id = I18NStringId.LegacyIntegraleStringId)] LegacyIntegrale,
         /// <summary>
         /// GRX3500Series is set to 143, the same value the implicit count would give after
         /// LegacyIntegrale at 142. This pins the code here even if members above it move. If a
         /// member were inserted above, LegacyIntegrale would also become 143, and ToString or
         /// Enum.GetName for 143 could then return either name. This member carries no
         /// I18NInformation attribute, so reflection through GetCustomAttribute returns null for
         /// it.
         /// </summary>
         GRX3500Series = 143,
        /// <summary>
        /// From here to the end every member has an explicit value, so moving these lines does not
        /// change their codes. Uniqueness has to be kept by hand, because C# does not reject two
        /// members with the same value. Like the member above, GRX3100Series at 144 has no
        /// I18NInformation attribute.
        /// </summary>
        GRX3100Series = 144,
        /// <summary>
        /// Limelight at 145 is one of only four members, with values 143 to 146, that lack an
        /// I18NInformation attribute. Any attribute lookup for display text finds nothing on these
        /// four, unlike every other member.
        /// </summary>
        Limelight = 145,
        /// <summary>
        /// Oblania at 146 is the last member without an attribute. The values still run without a
        /// gap, so 143 through 159 are all defined.
        /// </summary>
        Oblania = 146,
        /// <summary>
        /// PicoHospitality at 147 shares PicoHospitalityStringId with PicoHospitalityTableTop at
        /// 148, so the two show the same text and only their numeric codes tell them apart.
        /// Hospitality at 120 and MyRoomLV16 at 122 share HospitalityStringId in the same way.
        /// </summary>
        [I18NInformation(id = I18NStringId.PicoHospitalityStringId)] PicoHospitality = 147,
        /// <summary>
        /// The separate table-top code keeps 148 distinct for logic that compares values, even
        /// though its display text matches 147.
        /// </summary>
        [I18NInformation(id = I18NStringId.PicoHospitalityStringId)] PicoHospitalityTableTop = 148,
        /// <summary>
        /// AthenaLightManagementHub at 149 has its own string id, separate from
        /// LightManagementHubId, which is used by LightManagementHub at 95. The two hubs therefore
        /// have both distinct codes and distinct text.
        /// </summary>
        [I18NInformation(id = I18NStringId.AthenaLightManagementHubStringId)] AthenaLightManagementHub = 149,
        /// <summary>
        /// Keypad-named members are spread over 24, 61 to 63, 112, 114, 115, 137 and 150 to 155. No
        /// single value range covers them, so a check for keypad groups has to list each code.
        /// AlisseKeypad is 150.
        /// </summary>
        [I18NInformation(id = I18NStringId.AlisseKeypadStringId)] AlisseKeypad = 150,
        /// <summary>
        /// ScarletMacawTouchScreenKeypad at 151 has its own string id. Its text is not shared with
        /// any other keypad member.
        /// </summary>
        [I18NInformation(id = I18NStringId.ScarletMacawTouchScreenKeypadStringId)] ScarletMacawTouchScreenKeypad = 151,
        /// <summary>
        /// Pico-named members are 69, 83, 147, 148 and 152. LinePoweredPico at 152 is therefore not
        /// next to the other Pico codes, and PicoWired at 83 shows the generic WiredStringID text
        /// rather than Pico-specific text.
        /// </summary>
        [I18NInformation(id = I18NStringId.LinePoweredPicoStringId)] LinePoweredPico = 152,
        /// <summary>
        /// ViertiKeypads at 153 is a separate code from HybridKeypad at 137 and from
        /// ViertiHybridKeypads at 154. Each of the three has its own string id.
        /// </summary>
        [I18NInformation(id = I18NStringId.ViertiKeypadStringId)] ViertiKeypads = 153,
        /// <summary>
        /// ViertiHybridKeypads is 154. Its string id, ViertiHybridKeypadStringId, differs from the
        /// ViertiHybridSwitchStringId used for 156, so the Vierti keypad and switch groups show
        /// different text.
        /// </summary>
        [I18NInformation(id = I18NStringId.ViertiHybridKeypadStringId)] ViertiHybridKeypads = 154,
        /// <summary>
        /// AvienaKeypads at 155 ends the run of keypad-named codes that started at 150.
        /// </summary>
        [I18NInformation(id = I18NStringId.AvienaKeypadStringId)] AvienaKeypads = 155,
        /// <summary>
        /// ViertiHybridSwitches is 156. The other switch-named members sit at 12, 17, 67, 97 and
        /// 107 to 111, so switch groups are also not in one range.
        /// </summary>
        [I18NInformation(id = I18NStringId.ViertiHybridSwitchStringId)] ViertiHybridSwitches = 156,
        /// <summary>
        /// LoadControls at 157 is its own code and text. It is separate from the earlier
        /// single-purpose groups such as Dimmer at 23 and Switch at 12.
        /// </summary>
        [I18NInformation(id = I18NStringId.LoadControlsStringId)] LoadControls = 157,
        /// <summary>
        /// Accessories at 158 is distinct from AccessoryDesigner at 104, AccessoryArchitectural at
        /// 105, NewArchitecturalAccessories at 133 and ThirdPartyAccessories at 139. Each of these
        /// has its own string id, so code that needs all accessory groups must name all five
        /// values.
        /// </summary>
        [I18NInformation(id = I18NStringId.AccessoriesStringId)] Accessories = 158,
        /// <summary>
        /// OrlunaEquipment at 159 is the highest value, and it has no trailing comma. A new member
        /// needs a comma added here and the next unused value, 160, to keep the codes unique.
        /// Enum.IsDefined returns false for 18 and for any value above 159.
        /// </summary>
        [I18NInformation(id = I18NStringId.OrlunaEquipmentStringId)] OrlunaEquipment = 159,

        // The members that the catalogue (036) names.
        HWQSPalladiomRectangle = 160,
        MyRoomPalladiomRectangle = 161,
        // members named by 007, written here; numbers not in the first commit
        SunnataHybrid = 162,
        RadioRA2ProcField = 163,
        RadioRA2Lumarea = 164,
        RadioRA2Centraleclips = 165,
        EuroseeTouch_EndGroup = 166,
        Ballast = 167,
        LVPP = 168,
        SeeTouchCustomButtonKitHybridQS = 169,
        SeeTouchCustomButtonKitQS = 170,
        EuroseeTouchCustomButtonKitQS = 171,
        // named by 058, written here; numbers not in the first commit
        LineVoltagePowered = 172,
        RepeaterPico = 173,
        AdaptiveLighting = 174,
        // named by 033, written here; numbers not in the first commit
        DRPBreakerLoadCenter = 175,
        Standard = 176,
        // named by 018, written here; numbers not in the first commit
        Ind = 177,
        Int = 178,
        Oac = 179,
        OacIntl = 180,
        Spf = 181,
        SpfIntl = 182,
        // named by 018, written here; numbers not in the first commit
        BreakerPanel = 183,
        DRIIConnect4 = 184,
        DRP_Panels = 185,
        LV16_PANEL = 186,
        VIDEO_ARCHITECTURE_LARGE_BREAKER_PANELS = 187,
        // members named by 047, written here; numbers not in the first commit
        CSM = 188,
        CustomKeypad = 189,
        CustomKeypadModule = 190,
        CustomizableQSKeypad = 191,
        CustomizableQSKeypadInternational = 192,
        GPX1 = 193,
        LegacyDaliDevices = 194,
        LoudnessControllers = 195,
        RenewableEnergyKeypads = 196,
        SeeTouchExpansionPackModules = 197,
        SensorRuggedized = 198,
        SensorVandal = 199,
        SivoiaAccessories = 200
    }
}

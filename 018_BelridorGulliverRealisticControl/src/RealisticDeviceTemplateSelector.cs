/*
 * Chooses a realistic-picture template for a bound item by running a fixed cascade of checks on
 * its ModelInfo: enclosure type, enclosure device type, first sensor, sensor group, device class,
 * control-station type, and finally appearance with or without a load interface. Each stage
 * returns on its first match, and an unmatched value drops to the next stage, so the earliest
 * stage that recognises a model decides its picture. Some cases also read the bound item itself,
 * using report-item panel data or a processor view's parent enclosure view. Two private helpers
 * refine hub and processor pictures, and all leftovers end at the fallback that TemplateExists
 * compares against.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticDeviceTemplateSelector : DataTemplateSelector
    {
        #region Public Properties

        /// <summary>
        /// Every template slot here is a plain settable property with no initial value.
        /// SelectTemplate returns whatever instance a slot holds, so a slot left unassigned makes
        /// every item routed to it receive null.
        /// </summary>
        public DataTemplate RealisticBlankDeviceTemplate { get; set; }

        public DataTemplate RealisticSeeTouchKeypadTemplate { get; set; }
        /// <summary>
        /// Returned for the architrave workflow control-station type, not for any enclosure or
        /// keypad device class.
        /// </summary>
        public DataTemplate Realistic4ShadeKeypadTemplate { get; set; }
        public DataTemplate RealisticGrafikTTemplate { get; set; }
        public DataTemplate RealisticEuroSeeTouchCustomTemplate { get; set; }
        public DataTemplate RealisticSeeTouchCustomKeypadTemplate { get; set; }
        public DataTemplate RealisticArchitraveKeypadTemplate { get; set; }
        public DataTemplate RealisticLargeArchitraveKeypadTemplate { get; set; }

        public DataTemplate RealisticMaestroTemplate { get; set; }
        public DataTemplate RealisticMaestroTableTopTemplate { get; set; }
        public DataTemplate RealisticPowerPackRelayTemplate { get; set; }
        public DataTemplate RealisticTableTopKeypadTemplate { get; set; }
        public DataTemplate RealisticPlugInDimmerTemplate { get; set; }
        public DataTemplate RealisticInLineDeviceTemplate { get; set; }
        public DataTemplate RealisticVisorTemplate { get; set; }
        public DataTemplate RealisticVisorReceiverTemplate { get; set; }
        public DataTemplate RealisticPicoTemplate { get; set; }
        public DataTemplate RealisticPhantomKeypadTemplate { get; set; }
        public DataTemplate RealisticCeilingMountOccSensorTemplate { get; set; }
        public DataTemplate RealisticWallMountOccSensorTemplate { get; set; }
        public DataTemplate RealisticSurfaceMountOccSensorTemplate { get; set; }
        public DataTemplate RealisticHighBayEndMountOccSensorTemplate { get; set; }
        public DataTemplate RealisticUnusualOccSensorTemplate { get; set; }
        public DataTemplate RealisticUnusualDaylightSensorTemplate { get; set; }
        public DataTemplate RealisticGrafikEyeTemplate { get; set; }
        /// <summary>
        /// Optional slot: when it is null, the three eye device classes use
        /// RealisticGrafikEyeTemplate instead, and once it is assigned it always wins for them.
        /// </summary>
        public DataTemplate RealisticGrafikEyeEditTemplate { get; set; }
        /// <summary>
        /// Backs DefaultDataTemplate, so this is the fallback picture, and TemplateExists treats a
        /// result equal to this instance as no specific picture found.
        /// </summary>
        public DataTemplate TemporaryDeviceImagesTemplate { get; set; }
        /// <summary>
        /// Returned only by GetTemplateForDefault, and only when the bound item is a
        /// SpecSheetsCoverItem.
        /// </summary>
        public DataTemplate BlankDeviceIconDataTemplate { get; set; }
        /// <summary>
        /// Reached only in the last stage, for models without load interface info whose appearance
        /// is the remote temperature kit member.
        /// </summary>
        public DataTemplate RemoteTemperatureSensorDataTemplate { get; set; }
        /// <summary>
        /// Reached only in the last stage, for models without load interface info whose appearance
        /// is the Ballast2 member of the ballast driver appearance.
        /// </summary>
        public DataTemplate BallastDriverDataTemplate { get; set; }
        public DataTemplate RealisticAccessoryTemplate { get; set; }
        public DataTemplate RealisticEuroSeeTouchTemplate { get; set; }
        public DataTemplate RealisticHWIEuroSeeTouchTemplate { get; set; }
        public DataTemplate RealisticEcoSystemKeypadTemplate { get; set; }
        public DataTemplate RealisticSeeTempKeypadTemplate { get; set; }
        public DataTemplate RealisticTempSensorTemplate { get; set; }
        public DataTemplate RealisticHVACControllerTemplate { get; set; }
        public DataTemplate RealisticMainRepeaterTemplate { get; set; }
        public DataTemplate RealisticAuxRepeaterTemplate { get; set; }
        public DataTemplate RealisticAuxWirelessRepeaterTemplate { get; set; }
        /// <summary>
        /// Used directly for the processor enclosure type, and as the starting value in
        /// RealisticTemplateForProcessors when the appearance does not pick the HWQS variant.
        /// </summary>
        public DataTemplate RealisticProcessorTemplate { get; set; }
        public DataTemplate RealisticHWQSPhoenixProcessorTemplate { get; set; }
        public DataTemplate RealisticQuantumHubPhoenixTemplate { get; set; }
        public DataTemplate RealisticClearConnectTemplate { get; set; }
        public DataTemplate RealisticQSIOTemplate { get; set; }
        public DataTemplate RealisticRFIOTemplate { get; set; }
        public DataTemplate RealisticHWICCITemplate { get; set; }
        public DataTemplate RealisticHWICCOTemplate { get; set; }
        public DataTemplate RealisticPNLTemplate { get; set; }
        public DataTemplate RealisticRPMTemplate { get; set; }
        public DataTemplate RealisticFilterChokeTemplate { get; set; }
        public DataTemplate RealisticQSEthernetControlInterfaceTemplate { get; set; }
        public DataTemplate RealisticQSShadePanelTemplate { get; set; }
        public DataTemplate RealisticQSLinkPowerSupplyTemplate { get; set; }
        public DataTemplate RealisticHWIMITemplate { get; set; }
        public DataTemplate RealisticQSEDMXTemplate { get; set; }
        public DataTemplate RealisticQSNEDALTemplate { get; set; }
        public DataTemplate RealisticDynamicKeypadTemplate { get; set; }
        public DataTemplate RealisticHybridRepeaterTemplate { get; set; }
        public DataTemplate RealisticQSMTemplate { get; set; }
        public DataTemplate RealisticESNEcoSystemTemplate { get; set; }
        public DataTemplate RealisticESNDaliDomesticTemplate { get; set; }
        public DataTemplate RealisticCeilingMountDaylightIRSensorTemplate { get; set; }
        public DataTemplate RealisticCeilingMountPartitionSensorTemplate { get; set; }
        /// <summary>
        /// Shared by the shade motor enclosure device types and by several shade and blind
        /// control-station types, so changing it affects all of them.
        /// </summary>
        public DataTemplate RealisticShadeTemplate { get; set; }
        public DataTemplate RealisticWireLandingBoardTemplate { get; set; }
        public DataTemplate RealisticLUTELITemplate { get; set; }
        public DataTemplate RealisticPlugInPowerSupplyTemplate { get; set; }
        public DataTemplate RealisticPowerModuleTemplate { get; set; }
        public DataTemplate RealisticHiPowerModuleTemplate { get; set; }
        public DataTemplate RealisticBallastInterfaceTemplate { get; set; }
        public DataTemplate RealisticLoadBoxTemplate { get; set; }
        public DataTemplate RealisticWallboxPowerModuleTemplate { get; set; }
        public DataTemplate RealisticVenetianBlindsTemplate { get; set; }
        public DataTemplate RealisticNonGangableAccessoryTemplate { get; set; }
        public DataTemplate RealisticPowPakPlugInTemplate { get; set; }
        /// <summary>
        /// Distinct from the similarly named RealisticPowerPackTemplate: this one serves the
        /// PowerPak and QUTE enclosure device types, while the other serves the RFPowerPak
        /// enclosure and the relay and local-switch stations.
        /// </summary>
        public DataTemplate RealisticPowerPakTemplate { get; set; }
        public DataTemplate RealisticThirdPartyDeviceTemplate { get; set; }
        public DataTemplate RealisticCoolMasterTemplate { get; set; }
        public DataTemplate RealisticLightingHubTemplate { get; set; }
        public DataTemplate RealisticPhoenixLightingHubTemplate { get; set; }
        public DataTemplate RealisticLimelightGatewayTemplate { get; set; }
        public DataTemplate RealisticLimelightRadioModuleTemplate { get; set; }
        public DataTemplate RealisticOblaniaN4HubTemplate { get; set; }
        public DataTemplate RealisticOblaniaN3Template { get; set; }
        public DataTemplate RealisticKitKatPowerSupplyTemplate { get; set; }
        public DataTemplate RealisticOblaniaLightSourceTemplate { get; set; }
        public DataTemplate RealisticOblaniaKeypadTemplate { get; set; }
        public DataTemplate RealisticmyRoomProcessorTemplate { get; set; }
        public DataTemplate RealisticmyRoomDPMPanelTemplate { get; set; }
        public DataTemplate RealisticmyRoomLV16Template { get; set; }
        public DataTemplate RealisticXPPanelTemplate { get; set; }
        public DataTemplate RealisticGPPanelTemplate { get; set; }
        public DataTemplate RealisticGenericPanelTemplate { get; set; }
        public DataTemplate RealisticPCDesktopTemplate { get; set; }
        public DataTemplate RealisticServerTemplate { get; set; }
        public DataTemplate RealisticWallboxClosureInterfaceTemplate { get; set; }
        public DataTemplate RealisticQSKeyswitchTemplate { get; set; }
        public DataTemplate RealisticStairwellFixtureDeviceTemplate { get; set; }
        public DataTemplate RealisticQP2LightingHubTemplate { get; set; }
        public DataTemplate RealisticQP4LightingHubTemplate { get; set; }
        public DataTemplate RealisticRFShadowSensorTemplate { get; set; }
        public DataTemplate RealisticLPStandardPanelTemplate { get; set; }
        public DataTemplate RealisticLPLargePanelTemplate { get; set; }
        public DataTemplate RealisticLPMiniPanelTemplate { get; set; }
        public DataTemplate RealisticQ96IntegratorTemplate { get; set; }
        public DataTemplate RealisticHWISeeTouchKeypadTemplate { get; set; }
        public DataTemplate RealisticHWILargeButtonKeypadTemplate { get; set; }
        public DataTemplate RealisticHWISlimButtonKeypadTemplate { get; set; }
        public DataTemplate RealisticHWIEuropeanKeypadTemplate { get; set; }
        public DataTemplate RealisticQSSliderTemplate { get; set; }
        /// <summary>
        /// Returned for the RFPowerPak enclosure type and for the PowerPakRelay and LocalSwitch
        /// control-station types.
        /// </summary>
        public DataTemplate RealisticPowerPackTemplate { get; set; }
        public DataTemplate RealisticMomentarySwitchTemplate { get; set; }
        public DataTemplate RealisticMullionMountSensorTemplate { get; set; }
        public DataTemplate RealisticHWIGrafikEyeTemplate { get; set; }
        public DataTemplate RealisticRelaySoftSwitchTemplate { get; set; }
        public DataTemplate RealisticCCOModuleTemplate { get; set; }
        public DataTemplate RealisticZeroToTenModuleTemplate { get; set; }
        public DataTemplate RealisticHWICustomKeypadTemplate { get; set; }
        public DataTemplate RealisticCCODaylightPackageTemplate { get; set; }
        public DataTemplate RealisticPalladiumKeypadTemplate { get; set; }
        public DataTemplate RealisticPalladiomIntlKeypadTemplate { get; set; }
        public DataTemplate RealisticPalladiomThermostatTemplate { get; set; }
        public DataTemplate RealisticHWQSPalladiomThermostatTemplate { get; set; }
        public DataTemplate RealisticThirdPartyThermostatTemplate { get; set; }
        public DataTemplate RealisticInterfaceForLegacyPanelTemplate { get; set; }
        public DataTemplate RealisticHomeworksInterfaceForLegacyPanelTemplate { get; set; }
        public DataTemplate RealisticEnergiTriPakHubTemplate { get; set; }
        public DataTemplate RealisticPalladiomAccessoriesTemplate { get; set; }
        public DataTemplate RealisticQSDinRailSmallControlTemplate { get; set; }
        public DataTemplate RealisticQSDinRailBigControlTemplate { get; set; }
        public DataTemplate RealisticQSDinRailSmallSatelliteTemplate { get; set; }
        public DataTemplate RealisticQSDinRailBigSatelliteTemplate { get; set; }
        public DataTemplate RealisticGrafikTHybridKeypadTemplate { get; set; }
        public DataTemplate RealisticConnectBridgeTemplate { get; set; }
        public DataTemplate RealisticRectangularProgrammingJackTemplate { get; set; }
        public DataTemplate RealisticSquareProgrammingJackTemplate { get; set; }
        /// <summary>
        /// Shared by the QUTE_DA3 enclosure device type and the generic control-station type.
        /// </summary>
        public DataTemplate RealisticThirdPartyAccessoriesTemplate { get; set; }

        public DataTemplate RealisticCustomDeviceTemplate { get; set; }

        public DataTemplate RealisticViveReceptacleTemplate { get; set; }
        public DataTemplate RealisticThirdPartyDownstreamReceptacleTemplate { get; set; }

        public DataTemplate RealisticNovaWallboxDimmerSwitchTemplate { get; set; }
        public DataTemplate RealisticDivaWallboxDimmerTemplate { get; set; }
        /// <summary>
        /// The QP slots from here to RealisticQP_2L1E_CPN8369Template are reached only through
        /// RealisticTemplateForQuantumHubs, keyed by the hub appearance member.
        /// </summary>
        public DataTemplate RealisticQP5_1LTemplate { get; set; }
        public DataTemplate RealisticQP5_2LTemplate { get; set; }
        public DataTemplate RealisticQP5_4LTemplate { get; set; }
        public DataTemplate RealisticQP8Template { get; set; }
        public DataTemplate RealisticQP_1LTemplate { get; set; }
        public DataTemplate RealisticQP_2LTemplate { get; set; }
        public DataTemplate RealisticQP_2L1E_CPN8369Template { get; set; }
        public DataTemplate RealisticAlisseKeypadTemplate { get; set; }
        public DataTemplate RealisticTouchScreenKeypadTemplate { get; set; }
        public DataTemplate RealisticModemTemplate { get; set; }
        public DataTemplate RealisticJanusProcessorTemplate { get; set; }
        /// <summary>
        /// These DIN panel slots are chosen only for the Sub48VDinRailPanel enclosure, from a
        /// report item's panel size, control-panel flag and feed type.
        /// </summary>
        public DataTemplate Realistic120VQSDinPanelControlStandardTemplate { get; set; }
        public DataTemplate Realistic120VQSDinPanelControlLargeTemplate { get; set; }
        public DataTemplate Realistic120VQSDinPanelSatelliteMiniTemplate { get; set; }
        public DataTemplate Realistic120VQSDinPanelSatelliteLargeTemplate { get; set; }
        public DataTemplate Realistic120VQSDinPanelSatelliteStandardTemplate { get; set; }
        public DataTemplate Realistic120VQSDinPanelBreakerLargeTemplate { get; set; }
        public DataTemplate RealisticHerculesIntegratedControlOccSensorTemplate { get; set; }
        public DataTemplate RealisticHerculesIntegratedRfOnlyTemplate { get; set; }
        public DataTemplate RealisticAvienaKeypadTemplate { get; set; }
        public DataTemplate RealisticDarterTemplate { get; set; }
        public DataTemplate RealisticDarterKeypadTemplate { get; set; }
        public DataTemplate RealisticDarterHybridKeypadTemplate { get; set; }
        public DataTemplate RealisticViertiKeypadTemplate { get; set; }
        public DataTemplate RealisticViertiHybridKeypadTemplate { get; set; }
        public DataTemplate RealisticViertiHybridSwitchTemplate { get; set; }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// WPF calls this with the item to picture and its container; the container is never read,
        /// which is why TemplateExists can pass null. Every stage either returns or lets control
        /// continue, and the last statement hands all remaining items to GetTemplateForDefault.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // GetModelInfo turns the bound object into a ModelInfo; with a null result nothing
            // below can be inspected, so the item goes straight to the fallback path.
            ModelInfo modelInfo = GetModelInfo(item);
            if(modelInfo == null)
            {
                return GetTemplateForDefault(item);
            }

			// Enclosure stage. It runs first, so a model whose enclosure type is listed here gets
			// that picture even if it also carries device, sensor or control-station info. Types
			// not listed leave the switch without returning and the cascade continues with the
			// enclosure device stage.
			if(modelInfo.EnclosureInfo != null)
            {
                switch(modelInfo.EnclosureInfo.EnclosureType)
                {
                    // Five panel enclosure types share the single panel picture, which the
                    // PowerPanelModel_QS enclosure device type also uses later on.
                    case EnclosureType.PowerPanelCONC:
                    case EnclosureType.PowerPanelSS:
                    case EnclosureType.PoewrPanelLARGEUNIT:
                    case EnclosureType.GenericPowerPanel:
                    case EnclosureType.QuantumInfinity:
	                    return RealisticPNLTemplate;

                    case EnclosureType.Q96Integrator:
                    {
                        return RealisticQ96IntegratorTemplate;
                    }
                    case EnclosureType.JanusProcessor:
                    {
                     return RealisticJanusProcessorTemplate;
                    }
                    case EnclosureType.MidbayPanel:
                    case EnclosureType.Side2SidePanel:
                    case EnclosureType.Soft2SoftConnectSystem:
                    case EnclosureType.UnwiredVideoMuxAssist:
	                    return RealisticQSLinkPowerSupplyTemplate;

                    case EnclosureType.QSM:
                    case EnclosureType.HybridQSM:
	                    return RealisticQSMTemplate;

                    case EnclosureType.LimelightGateway:
                    {
                        return RealisticLimelightGatewayTemplate;
                    }

                    case EnclosureType.Limelight:
                    case EnclosureType.LimelightSnapIn:
                        return RealisticLimelightRadioModuleTemplate;


                    case EnclosureType.OblaniaN4:
                    {
                        return RealisticOblaniaN4HubTemplate;
                    }

                    case EnclosureType.OblaniaN3:
                    case EnclosureType.OblaniaN3IntelliPack:
                    {
                        return RealisticOblaniaN3Template;
                    }

                    case EnclosureType.KitKatPowerSupply:
                    {
                        return RealisticKitKatPowerSupplyTemplate;
                    }
                    // The soft switch enclosure shares the in-line device picture with several
                    // clip-in device classes and in-line control-station types further down.
                    case EnclosureType.SoftSwitch:
                        {
                            return RealisticInLineDeviceTemplate;
                        }
                    case EnclosureType.OblaniaLightSource20:
                    {
                        return RealisticOblaniaLightSourceTemplate;
                    }

                    case EnclosureType.QuantumProcessor:
                    {
                        return RealisticProcessorTemplate;
                    }

                    // Hub enclosures are resolved from the appearance value by
                    // RealisticTemplateForQuantumHubs. Which ModelInfo is passed depends on the
                    // bound item, as the two paths below show.
                    case EnclosureType.QuantumHubs:
                    case EnclosureType.ArgonotHub:
                    case EnclosureType.BariteHub:
                    case EnclosureType.PhoenixHub:
                    {
                        // Both type tests and the non-null parent ModelInfo must hold; then the
                        // parent enclosure's model, not the processor's own, decides the hub
                        // picture, so a processor view shows its enclosure's appearance.
                        if(item is ProcessorModelView processorModelView && processorModelView.ParentModelView is EnclosureModelView enclosureModelView
                            && enclosureModelView.ModelInfo != null)
                        {
                                        return RealisticTemplateForQuantumHubs(enclosureModelView.ModelInfo);
                        }
                                    
                                    // Taken for every other item, such as a report item or a
                                    // processor view without an enclosure parent. An appearance
                                    // the helper does not recognise yields DefaultDataTemplate, so
                                    // TemplateExists reports false for such a hub.
                                    return RealisticTemplateForQuantumHubs(modelInfo);
                    }

                    case EnclosureType.ClearConnect:
	                    return RealisticClearConnectTemplate;

                    case EnclosureType.myRoomProcessor:
                    case EnclosureType.myRoomRemoteProcessor:
                    {

                        // A processor view whose parent enclosure view has the LV16 enclosure type
                        // gets the LV16 picture. Every other item with these processor enclosure
                        // types, including non-view items, gets the processor picture.
                        if(item is ProcessorModelView modelView && modelView.ParentModelView is EnclosureModelView && ((EnclosureModelView)modelView.ParentModelView).EnclosureType == EnclosureType.myRoomLV16)
                        {
                            return RealisticmyRoomLV16Template;
                        }
                        return RealisticmyRoomProcessorTemplate;
                    }
                    case EnclosureType.myRoomLV16:
                    {
                        // An LV16 enclosure bound directly gives the same picture as a processor
                        // view nested inside one.
                        return RealisticmyRoomLV16Template;
                    }

                    case EnclosureType.myRoomDPM8:
                    case EnclosureType.myRoomCommercialPanel:
                    {
                        return RealisticmyRoomDPMPanelTemplate;
                    }

                    case EnclosureType.QSDinRailPanel:
                    case EnclosureType.QSDinRailRefresh:
                    {
                        // Only report items carry panel size and the control-panel flag. A
                        // non-report item, or a report item without a QSPanelSolution, never gets
                        // past this test and always shows the small satellite picture.
                        if(item is ProjectReportItem projectReportItem && projectReportItem.QSPanelSolution != null)
                        {
                            // Standard size picks the small pair, every other size the big pair;
                            // for example a Large non-control panel gives
                            // RealisticQSDinRailBigSatelliteTemplate.
                            if(projectReportItem.QSPanelSolution.PanelSize == PowerPanelSize.Standard)
                            {
                                return projectReportItem.IsControlPanel ? RealisticQSDinRailSmallControlTemplate : RealisticQSDinRailSmallSatelliteTemplate;
                            }
                            return projectReportItem.IsControlPanel ? RealisticQSDinRailBigControlTemplate : RealisticQSDinRailBigSatelliteTemplate;
                        }
                        return RealisticQSDinRailSmallSatelliteTemplate;
                    }

                    case EnclosureType.Sub48VDinRailPanel:
                    {

                        // Starts from the large breaker picture and only overwrites it below, so
                        // non-report items, report items without a panel solution and unlisted
                        // panel sizes all end with this value.
                        DataTemplate dinRailLargeTemplate = Realistic120VQSDinPanelBreakerLargeTemplate;
                        if(item is ProjectReportItem reportItem && reportItem.QSPanelSolution != null)
                        {
                            // Mini ignores the control-panel flag and always gives the satellite
                            // mini picture; Standard splits on IsControlPanel alone.
                            switch(reportItem.QSPanelSolution.PanelSize)
                            {
                                case PowerPanelSize.Mini:
                                    dinRailLargeTemplate = Realistic120VQSDinPanelSatelliteMiniTemplate;
                                    break;
                                case PowerPanelSize.Standard:
                                    if(reportItem.IsControlPanel)
                                    {
                                        dinRailLargeTemplate = Realistic120VQSDinPanelControlStandardTemplate;
                                    }
                                    else
                                    {
                                        dinRailLargeTemplate = Realistic120VQSDinPanelSatelliteStandardTemplate;
                                    }

                                    break;
                                // Large checks the control flag first, then the feed type: a Large
                                // non-control MidFeed panel gives the satellite large picture,
                                // while the same panel with any other feed type gives the breaker
                                // large picture.
                                case PowerPanelSize.Large:
                                    if(reportItem.IsControlPanel)
                                    {
                                        dinRailLargeTemplate = Realistic120VQSDinPanelControlLargeTemplate;
                                    }
                                    else if(reportItem.QSPanelSolution.FeedType == PowerPanelFeedType.MidFeed)
                                    {
                                        dinRailLargeTemplate = Realistic120VQSDinPanelSatelliteLargeTemplate;
                                    }
                                    else
                                    {
                                        dinRailLargeTemplate = Realistic120VQSDinPanelBreakerLargeTemplate;
                                    }

                                    break;
                            }
                        }

                        // A single exit point for all Sub48V paths, unlike the other cases that
                        // return from inside each branch.
                        return dinRailLargeTemplate;
                    }
                    case EnclosureType.XPPanel:
                    {
                        return RealisticXPPanelTemplate;
                    }

                    case EnclosureType.GPPanel:
                    case EnclosureType.GPTranslator:
                    {
                        return RealisticGPPanelTemplate;
                    }

                    case EnclosureType.PCDesktop:
                    {
                        return RealisticPCDesktopTemplate;
                    }

                    case EnclosureType.Server:
                    case EnclosureType.ServerRack:
                    case EnclosureType.EnergiTriPak:
                    {
                        // The server, server rack and EnergiTriPak enclosures share one picture.
                        return RealisticServerTemplate;
                    }

                    case EnclosureType.LightingHub:
	                    return RealisticLightingHubTemplate;

                    case EnclosureType.QP2LightingHub:
	                    return RealisticQP2LightingHubTemplate;

                    case EnclosureType.QP4LightingHub:
	                    return RealisticQP4LightingHubTemplate;

                    case EnclosureType.LPPanel:
                    {
						// Report items with a power panel solution choose by size, one template
						// each for Mini, Standard and Large. Any other item, or a report item
						// without that solution, gets the mini picture at the end of this case.
						if (item is ProjectReportItem report && report.PowerPanelModelSolution != null)
                        {
							switch (report.PowerPanelModelSolution.PanelSize)
                            {
                                case PowerPanelSize.Mini:
                                    return RealisticLPMiniPanelTemplate;
                                case PowerPanelSize.Standard:
                                    return RealisticLPStandardPanelTemplate;
                                case PowerPanelSize.Large:
                                    return RealisticLPLargePanelTemplate;
                            }
                            // Reached only when the panel size is none of the three listed. The
                            // break leaves the enclosure switch instead of returning, so the
                            // cascade moves on to the enclosure device stage and later stages
                            // rather than using the mini picture.
                            break;
                        }
                        return RealisticLPMiniPanelTemplate;

                    }
                    case EnclosureType.GenericPanel:
                    {
                        return RealisticGenericPanelTemplate;
                    }

                    case EnclosureType.RFPowerPak:
                    {
                        return RealisticPowerPackTemplate;
                    }

                    case EnclosureType.DryContactSystem:
                    case EnclosureType.RFPowerPakDryContact:
                    {
                        // The dry-contact enclosures share a picture that is not used by any other
                        // path.
                        return RealisticEnergiTriPakHubTemplate;
                    }

                    case EnclosureType.Modem:
                    {
                        return RealisticModemTemplate;
                    }

                    case EnclosureType.Shadebox:
                    {
                        // The shadebox enclosure and the shadebox enclosure device types below all
                        // resolve to the same shade panel picture.
                        return RealisticQSShadePanelTemplate;
                    }
                }
            }

            // Enclosure device stage. It is reached when there is no enclosure info or when its
            // type matched nothing above; unlisted device types fall through to the sensor stage.
            if (modelInfo.EnclosureDeviceInfo != null)
            {
                switch(modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.SquareProgrammingJack:
                    {
                        return RealisticSquareProgrammingJackTemplate;
                    }
                    case EnclosureDeviceType.RectangleProgrammingJack:
                    {
                        return RealisticRectangularProgrammingJackTemplate;
                    }
                    case EnclosureDeviceType.Repeater:
	                    // A plain repeater device gets the main repeater picture, and the hybrid
	                    // repeater device type below has its own picture, unlike the hybrid aux
	                    // repeater device class later, which shares the aux picture.
	                    return RealisticMainRepeaterTemplate;

                    case EnclosureDeviceType.AuxiliaryRepeater:
	                    return RealisticAuxRepeaterTemplate;

                    case EnclosureDeviceType.HYBRID_REPEATER:
	                    return RealisticHybridRepeaterTemplate;

                    case EnclosureDeviceType.ConnectBridge:
                    {
                        return RealisticConnectBridgeTemplate;
                    }

                    case EnclosureDeviceType.Processor:
                    {
                            // The helper always returns one of two processor pictures, so a light
                            // processor device never falls past this point.
                            return RealisticTemplateForProcessors(modelInfo);
                    }

                    case EnclosureDeviceType.QSIO:
	                    return RealisticQSIOTemplate;

                    case EnclosureDeviceType.RFIO:
                    {
                        return RealisticRFIOTemplate;
                    }

                    case EnclosureDeviceType.HWIQSCCI:
                    {
                        return RealisticHWICCITemplate;
                    }

                    case EnclosureDeviceType.HWIQSCCO:
                    {
                        return RealisticHWICCOTemplate;
                    }

                    case EnclosureDeviceType.RelayPanel:
                    case EnclosureDeviceType.HWRPM:
                    {
                        return RealisticRPMTemplate;
                    }

                    case EnclosureDeviceType.EthernetControlInterface:
                    {
                        return RealisticQSEthernetControlInterfaceTemplate;
                    }

                    case EnclosureDeviceType.Shadebox:
                    case EnclosureDeviceType.HWIShadebox:
                    {
                        return RealisticQSShadePanelTemplate;
                    }

                    case EnclosureDeviceType.VISORReceiver:
                    {
                        return RealisticVisorReceiverTemplate;
                    }

                    case EnclosureDeviceType.FilterChoke:
                    {
                        return RealisticFilterChokeTemplate;
                    }

                    case EnclosureDeviceType.HybridMod84:
                    case EnclosureDeviceType.QSM:
                    case EnclosureDeviceType.HWIQSM:
                    {
                        return RealisticHWIMITemplate;
                    }

                    case EnclosureDeviceType.QS_EDMX:
	                    return RealisticQSEDMXTemplate;

                    case EnclosureDeviceType.EthernetDimmerModule:
                    case EnclosureDeviceType.EthernetSwitchModule :
                    case EnclosureDeviceType.QS_NEDA :
                    case EnclosureDeviceType.QS_NDLA:
                    case EnclosureDeviceType.PowerModuleCGRELAY:
                    case EnclosureDeviceType.EcosystemGeckoDA:
                    {
                        // These module device types share one arm; the device class on the
                        // enclosure device info, not the device type, decides. The two ESN module
                        // classes get RealisticESNEcoSystemTemplate and every other class gets
                        // RealisticQSNEDALTemplate.
                        if(DeviceClass.DcEsnEcoSystemModule == modelInfo.EnclosureDeviceInfo.DeviceClassType || DeviceClass.DcEsnEcoSystemSwitchModule == modelInfo.EnclosureDeviceInfo.DeviceClassType)
                        {
                            return RealisticESNEcoSystemTemplate;
                        }

                        return RealisticQSNEDALTemplate;
                    }

                    case EnclosureDeviceType.EcoSystemDimmer:
                    case EnclosureDeviceType.EcoSystemExSt:
                    case EnclosureDeviceType.EcoSystemSt:
                    case EnclosureDeviceType.EcosystemGeckoEX:
                    case EnclosureDeviceType.EcosystemGeckoELV:
                    case EnclosureDeviceType.EcosystemGeckoCV:
                    case EnclosureDeviceType.EcosystemGeckoDV:
                    case EnclosureDeviceType.EcosystemGeckoST:
                    case EnclosureDeviceType.EcosystemGeckoSTALT:
                    case EnclosureDeviceType.EcosystemDimmerCvNh:
                    case EnclosureDeviceType.EcosystemDimmerIgbt:
                    case EnclosureDeviceType.EcosystemDimmerEhCve:
                    case EnclosureDeviceType.EcosystemDimmerIgbtNh:
                    {
                        // Thirteen dimmer and switch module device types go straight to the ESN
                        // picture with no device-class check, unlike the module group above.
                        return RealisticESNEcoSystemTemplate;
                    }

                    case EnclosureDeviceType.EcosystemDimmerMVDxx:
	                    return RealisticESNDaliDomesticTemplate;

                    case EnclosureDeviceType.QSShade:
                    case EnclosureDeviceType.EcosystemSmartMotor :
                    case EnclosureDeviceType.AmarPowerMotor:
                    {
                        // The three motor device types share the shade picture that shade control
                        // stations also use.
                        return RealisticShadeTemplate;
                    }
                    case EnclosureDeviceType.WireLandingBoard:
                    {
                        return RealisticWireLandingBoardTemplate;
                    }

                    case EnclosureDeviceType.HVACController:
	                    return RealisticHVACControllerTemplate;

                    case EnclosureDeviceType.Blind:
                    case EnclosureDeviceType.HybridBlind:
                    {
                        return RealisticVenetianBlindsTemplate;
                    }

                    case EnclosureDeviceType.PowerPak:
                    case EnclosureDeviceType.PowerPakRelay:
                    case EnclosureDeviceType.PowerPakDimmer:
                    case EnclosureDeviceType.PowerPakZeroToTen:
                    case EnclosureDeviceType.PowerPakCco:
                    case EnclosureDeviceType.QUTE_1A:
                    case EnclosureDeviceType.QUTE_1LV:
                    case EnclosureDeviceType.QUTE_1LVG:
                    case EnclosureDeviceType.QUTE_1ANS:
                    case EnclosureDeviceType.QUTE_2A:
                    case EnclosureDeviceType.QUTE_2LV:
                    case EnclosureDeviceType.QUTE_2LVG:
                    case EnclosureDeviceType.QUTE_1ALV:
                    case EnclosureDeviceType.QUTE_2ALV:
                    case EnclosureDeviceType.QUTE_2ALVG:
                    case EnclosureDeviceType.QUTE_2ANS:
                    case EnclosureDeviceType.QUTE_DA2:
                        {
                            // QUTE_DA2 is grouped with the power pack types here, while QUTE_DA3
                            // is mapped separately below to the third-party accessories picture.
                            return RealisticPowerPakTemplate;
                        }
                    case EnclosureDeviceType.ThirdPartyDevice:
	                    return RealisticThirdPartyDeviceTemplate;

                    case EnclosureDeviceType.Headunit:
                    case EnclosureDeviceType.OEM_HWIHU:
                    {
                        // Head units choose by IsTwoThirtyVoltsThermostat: true gives the
                        // third-party thermostat picture, false the head-unit picture.
                        if (modelInfo.IsTwoThirtyVoltsThermostat)
                        {
                            return RealisticThirdPartyThermostatTemplate;
                        }
                        
                        return RealisticCoolMasterTemplate;
                    }


                    case EnclosureDeviceType.ThirdPartySerialInterfaceModule:
	                    return RealisticLUTELITemplate;

                    case EnclosureDeviceType.PowerPanelModel_QS:
	                    return RealisticPNLTemplate;

                    case EnclosureDeviceType.BallastDriver:
                        return RealisticBallastInterfaceTemplate;

                    case EnclosureDeviceType.InterfaceForLegacyPanel:
                    {
                        // The choice depends on global configuration rather than on the item: the
                        // same model gets the residential legacy-panel picture when the running
                        // product type reports IsQuantumResiProduct, and the standard one
                        // otherwise.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                        {
                            return RealisticHomeworksInterfaceForLegacyPanelTemplate;
                        }
                        return RealisticInterfaceForLegacyPanelTemplate;
                    }

                    case EnclosureDeviceType.QUTE_DA3:
                        return RealisticThirdPartyAccessoriesTemplate;
                }
            }

			// Sensor stage. Only the first sensor is inspected, so a model with several sensors is
			// pictured by its first entry alone.
			if(modelInfo.FirstSensorInfo != null)
			{
				SensorInfo firstSensor = modelInfo.FirstSensorInfo;
				switch(firstSensor.SensorTypes)
				{
					case SensorTypes.PIR:
					case SensorTypes.DualTech:
					case SensorTypes.UltraSonic:
					case SensorTypes.WallSwitch:
						// Occupancy-type sensors choose by mounting: ceiling, the three wall
						// variants, the two surface variants, high-bay end and unusual each map to
						// a picture. A mounting type not listed reaches the break and drops to the
						// sensor group and device class stages.
						switch(firstSensor.SensorMountingType)
						{
							case SensorMountingType.Ceiling:
								return RealisticCeilingMountOccSensorTemplate;
                            case SensorMountingType.WallV:
                            case SensorMountingType.Wall:
	                        case SensorMountingType.WallH:
								return RealisticWallMountOccSensorTemplate;
                            case SensorMountingType.SurfaceV:
                            case SensorMountingType.SurfaceH:
								return RealisticSurfaceMountOccSensorTemplate;
							case SensorMountingType.HighBayEnd:
								return RealisticHighBayEndMountOccSensorTemplate;
							case SensorMountingType.Unusual:
								return RealisticUnusualOccSensorTemplate;
						}
						break;
					case SensorTypes.Temperature:
						// Temperature sensors get their picture regardless of mounting type.
						return RealisticTempSensorTemplate;
					case SensorTypes.LightLevel:
					case SensorTypes.Infrared:
					case SensorTypes.DaylightPackage:
						// Without control-station info only a ceiling mounting matches; with it
						// only the DcOptoLink device class matches. Every other combination breaks
						// out and continues, where a DcDaylight device class would still give the
						// ceiling daylight picture.
						if(modelInfo.ControlStationDeviceInfo == null)
						{
							if(firstSensor.SensorMountingType == SensorMountingType.Ceiling)
							{
								return RealisticCeilingMountDaylightIRSensorTemplate;
							}
						}
						else
						{
							if(modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.DcOptoLink)
							{
								return RealisticUnusualDaylightSensorTemplate;
							}
						}
						break;
					case SensorTypes.Partition:
						// Partition, Sentrol, mullion and package sensors return a fixed picture
						// each, with no mounting check.
						return RealisticCeilingMountPartitionSensorTemplate;
					case SensorTypes.Sentrol:
                        return RealisticRFShadowSensorTemplate;
                    case SensorTypes.Mullion:
                        return RealisticMullionMountSensorTemplate;
					case SensorTypes.PackageControl:
						return RealisticCCODaylightPackageTemplate;
				}
			}

			if(modelInfo.SensorGroupInfo != null)
			{
                   // The Count check guards the index, and only the first member's sensor type is
                   // read, so its SensorInfo must be present. A group led by a mullion sensor gets
                   // the mullion picture; any other group continues.
                   if(modelInfo.SensorGroupInfo.SensorGroupMemberInfos.Count > 0 && modelInfo.SensorGroupInfo.SensorGroupMemberInfos[0].SensorInfo.SensorTypes == SensorTypes.Mullion)
				{
					return RealisticMullionMountSensorTemplate;
				}
			}

            // Device class stage, keyed by GetDeviceClass. Classes not listed leave the switch and
            // reach the control-station stage.
            switch(modelInfo.GetDeviceClass())
            {
                case DeviceClass.DcKeypad4:
                case DeviceClass.DcKeypad5:
                case DeviceClass.DcKeypad7:
                case DeviceClass.DcKeypad9:
                case DeviceClass.DcKeypad10: 
                case DeviceClass.DcKeypad11:
                case DeviceClass.DcKeypad13:
                case DeviceClass.DcKeypad14:
                case DeviceClass.DcKeypad15:
                case DeviceClass.DcKeypad16:
                case DeviceClass.DcKeypad17:
                {
                    // For these keypad classes the first family category entry decides. Entry 0 is
                    // indexed directly, so models in these classes need at least one family
                    // category. The family tests run in order, the first match wins, and an
                    // unmatched family gets the generic see-touch keypad picture.
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWISeeTouchCustomKeypad)
                    {
                        return RealisticHWICustomKeypadTemplate;
                    }
                    // The two oval Marino family types share the architrave picture, and the two
                    // rectangular ones below share the large architrave picture.
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverMarinoOvalDashes ||
                        modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverMarinoOvalPeriods)
                    {
                        return RealisticArchitraveKeypadTemplate;
                    }
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverMarinoRectDashes ||
                        modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverMarinoRectPeriods)
                    {
                        return RealisticLargeArchitraveKeypadTemplate;
                    }
                    // Three family types share the HWI see-touch picture, including one family
                    // that is not named HWI.
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWISeeTouchOval ||
                        modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWISeeTouchOvalDay ||
                        modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverAvidSeeTouch)

                    {
                        return RealisticHWISeeTouchKeypadTemplate;
                    }
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWILargeButtonKeypad)
                    {
                        return RealisticHWILargeButtonKeypadTemplate;
                    }
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWISlimButtonKeypad)
                    {
                        return RealisticHWISlimButtonKeypadTemplate;
                    }
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWIEuropeanKeypadSquare ||
                        modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWIEuropeanKeypadOval)
                    {
                        return RealisticHWIEuropeanKeypadTemplate;
                    }
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverOtisSeeTouchCustomKeypad)
                    {
                        return RealisticSeeTouchCustomKeypadTemplate;
                    }
                    return RealisticSeeTouchKeypadTemplate;
                }

                case DeviceClass.DcDaylight:
                    return RealisticCeilingMountDaylightIRSensorTemplate;

                case DeviceClass.DcKeypad2:
                case DeviceClass.DcKeypad3: 
                case DeviceClass.DcKeypad6:
                    // These classes choose by the first entry's family group type: Ind, Spf or Oac
                    // give the domestic keypad picture, and Int, SpfIntl or OacIntl give the
                    // international one.
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.Ind || modelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.Spf || modelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.Oac)
                    {
                        return RealisticPalladiumKeypadTemplate;
                    }

                    if(modelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.Int || modelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.SpfIntl || modelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.OacIntl)
                    {
                        return RealisticPalladiomIntlKeypadTemplate;
                    }
                    // Any other family group returns the fallback right here, so these classes
                    // never reach the control-station or appearance stages even where those would
                    // match.
                    return GetTemplateForDefault(item);


                case DeviceClass.DcKeypad: 
                case DeviceClass.DcKeypad8:
                case DeviceClass.Avena:
                {
                    // European-style keypad classes: two family types have dedicated pictures, and
                    // every other family in these classes gets RealisticEuroSeeTouchTemplate.
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverHWIEuroSeeTouch)
                    {
                        return RealisticHWIEuroSeeTouchTemplate;
                    }
                    if(modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GulliverOtisSeeTouchCustomKeypad)
                    {
                        return RealisticEuroSeeTouchCustomTemplate;
                    }
                    return RealisticEuroSeeTouchTemplate;
                }

                case DeviceClass.IF3_Eye:
                case DeviceClass.IF3_ShadeEye:
                case DeviceClass.IF3_BladeEye:
                {
                    // A null edit slot on this selector instance means the plain eye picture; any
                    // assigned edit template is returned for all three eye classes.
                    if(RealisticGrafikEyeEditTemplate == null)
                    {
                        return RealisticGrafikEyeTemplate;
                    }

                    return RealisticGrafikEyeEditTemplate;
                }

				case DeviceClass.PowerModuleCGREV:
                case DeviceClass.Cgrev:
				case DeviceClass.HalfCgrev:
				case DeviceClass.HalfPowerModuleCGREL:
					
					// Four wallbox power module classes share the wallbox power module picture,
					// which the PowerModule control-station type also returns later.
					return RealisticWallboxPowerModuleTemplate;

                case DeviceClass.Dc0IF3_Repeater: 
                    return RealisticMainRepeaterTemplate;
                case DeviceClass.Dc0IF3_AuxRepeater:
                case DeviceClass.Dc0IF3_HybridAuxRepeater:
                    // The hybrid aux repeater class shares the aux repeater picture, while the
                    // wireless aux repeater class has its own.
                    return RealisticAuxRepeaterTemplate;
                case DeviceClass.Dc0IF3_AuxWirelessRepeater:
                    return RealisticAuxWirelessRepeaterTemplate;
                case DeviceClass.DcHvacController:
                case DeviceClass.DcHvacControllerRf:
                    return RealisticHVACControllerTemplate;
                case DeviceClass.DcTcp:
                case DeviceClass.DcDimmer:
                case DeviceClass.DCSv:
                case DeviceClass.DCT:
                case DeviceClass.DCS_MLV:
                case DeviceClass.DCS_2520:
                case DeviceClass.DC0IF3_MLV1:
                case DeviceClass.DCsw:
                case DeviceClass.DCswop:
                    // Nine dimmer and switch classes share the plug-in dimmer picture, also
                    // returned later for plug-in stations without the PowPak appearance.
                    return RealisticPlugInDimmerTemplate;
				case DeviceClass.QSSlider:
					return RealisticQSSliderTemplate;
                case DeviceClass.DCcc: // 'Clearco Clipsal Dimmer
                case DeviceClass.DCccr: // 'Clearco Clipsal Super Dimmer
                case DeviceClass.Apc: // 'Aspection Clipsal Dimmer
                case DeviceClass.Apcr: // 'Aspection Clipsal Super Dimmer
                case DeviceClass.DC0IF3_DTSCL: // 'Double Tap'Clearco Clipsal Dimmer
                case DeviceClass.DC0IF3_DTSAPCL: // 'Double Tap 'Aspection Clipsal Dimmer
                    return RealisticInLineDeviceTemplate;
                case DeviceClass.Dc0_Avena: // 'Australian Head Unit
                    return RealisticAlisseKeypadTemplate;
                case DeviceClass.Hercules:
                    return RealisticHerculesIntegratedControlOccSensorTemplate;
                case DeviceClass.HerculesIntegratedRfOnly:
                    return RealisticHerculesIntegratedRfOnlyTemplate;
                case DeviceClass.DcKeypad12:
                    // DcKeypad12 is matched individually, apart from the keypad class groups above
                    // that inspect the family category.
                    return RealisticAvienaKeypadTemplate;
            }

            // Control-station stage, reached only when nothing earlier matched. Unlisted station
            // types leave the switch and reach the appearance stage.
            ControlStationDeviceInfo devInfo = modelInfo.ControlStationDeviceInfo;
			if(devInfo != null)
			{
				switch(devInfo.ControlStationDeviceType)
				{
					case ControlStationDeviceType.Anaheim_DimmerSwitch :
                    case ControlStationDeviceType.Anaheim_Dimmer0To10V :
                    case ControlStationDeviceType.Anaheim_0_10V_MotorBallastControl:
                    case ControlStationDeviceType.MotorBallastControl :
                    case ControlStationDeviceType.SwitchModuleWallBox :
                    case ControlStationDeviceType.TwoWayControl :
                    case ControlStationDeviceType.SwitchModule :
                    case ControlStationDeviceType.DimmerModule :
                    case ControlStationDeviceType.PowerPakSwitch :
                    case ControlStationDeviceType.PowerPakDimmer :
                    case ControlStationDeviceType.TenVoltsMatrixDimmer :
                    case ControlStationDeviceType.TenVoltsMatrixSwitch :
                    case ControlStationDeviceType.SwitchModuleSt :
                    case ControlStationDeviceType.DimmerModuleSt :
                    case ControlStationDeviceType.QSSwitch:
                    case ControlStationDeviceType.QSShadingGroup :
                    case ControlStationDeviceType.UniversalSwitch: 
                    case ControlStationDeviceType.UniversalSwitchRf1Dsw:
                    case ControlStationDeviceType.UniversalSwitchRf3Dsw:
                    case ControlStationDeviceType.UniversalSwitchSS:
                    case ControlStationDeviceType.MaestroDimmer:
                    case ControlStationDeviceType.MaestroSwitch:
                    case ControlStationDeviceType.MaestroFanControl:
                    case ControlStationDeviceType.MaestroElvDimmer:
                        // Twenty-four wall-control station types, dimmers, switches and modules
                        // alike, all resolve to one wall control picture.
                        return RealisticMaestroTemplate;

                    case ControlStationDeviceType.TouchScreenModel :
                        return RealisticTouchScreenKeypadTemplate;

                    case ControlStationDeviceType.WorkflowStationArchitrave :
                    {
                        return Realistic4ShadeKeypadTemplate;
                    }

                    case ControlStationDeviceType.GrafikTModule1 :
                    case ControlStationDeviceType.GrafikTModule2 :
                    case ControlStationDeviceType.GrafikTModule3 :
                    case ControlStationDeviceType.GrafikTModule4 :
                        // The four GrafikT module positions share one picture; the hybrid variant
                        // has its own case further down.
                        return RealisticGrafikTTemplate;


					case ControlStationDeviceType.QSSoftSwitchSS :
						return RealisticRelaySoftSwitchTemplate;

                    case ControlStationDeviceType.CcoRelayDry :
                    {
                        return RealisticCCOModuleTemplate;
                    }

                    case ControlStationDeviceType.CcoModule0To10V :
                    {
                        return RealisticZeroToTenModuleTemplate;
                    }

                    case ControlStationDeviceType.ThePlugIn :
                    case ControlStationDeviceType.Edco :
					{
						// Plug-in stations differ only by appearance: a ModelAppearanceType.PowPak
						// match gives the PowPak plug-in picture, and anything else, including no
						// appearance, gives the plug-in dimmer picture.
						if(modelInfo.ModelAppearance is ModelAppearanceType.PowPak)
						{
							return RealisticPowPakPlugInTemplate;
						}
						return RealisticPlugInDimmerTemplate;
					}
					case ControlStationDeviceType.StandaloneDimmer:
                    {
						// The standalone dimmer repeats the plug-in rule above as a separate case
						// with the same two outcomes.
						if(modelInfo.ModelAppearance is ModelAppearanceType.PowPak)
						{
							return RealisticPowPakPlugInTemplate;
						}
						return RealisticPlugInDimmerTemplate;
					}
					case ControlStationDeviceType.AlessiSpxSimulator :
                    case ControlStationDeviceType.NovaT1:
                        return RealisticInLineDeviceTemplate;

					case ControlStationDeviceType.FourShadeKeypad :
						return RealisticMaestroTableTopTemplate;

                    case ControlStationDeviceType.Maien :
						return RealisticTableTopKeypadTemplate;

                    case ControlStationDeviceType.SvisorPico :
						return RealisticVisorTemplate;

                    case ControlStationDeviceType.SvisorRxModule :
                        return RealisticVisorReceiverTemplate;

                    case ControlStationDeviceType.EcosystemOnDemandKeypad :
					    return RealisticEcoSystemKeypadTemplate;

                    case ControlStationDeviceType.LightLevelPico :
                    case ControlStationDeviceType.MasterVisorCCAH :
                    case ControlStationDeviceType.VisorControl56ButtonRemote :
                    case ControlStationDeviceType.ViveSimpleRemote:
                        // Four remote-style station types share the small remote picture.
                        return RealisticPicoTemplate;

                    case ControlStationDeviceType.OpenspaceOneSensor :
                    case ControlStationDeviceType.CeilingMountedOccupancySensor :
                        return RealisticCeilingMountOccSensorTemplate;

                    case ControlStationDeviceType.PseudoControlStation :
                    {
                        // Pseudo control stations get the blank device template instead of the
                        // fallback.
                        return RealisticBlankDeviceTemplate;
                    }

                    case ControlStationDeviceType.PseudoThermostat1:
					case ControlStationDeviceType.PseudoThermostat3:
                    case ControlStationDeviceType.TenVoltsMatrixInAddress:
					case ControlStationDeviceType.ThermostatKeypad:
                    case ControlStationDeviceType.PalladiomThermostatControlStation:
						// Pseudo thermostats, the matrix address station, the thermostat keypad
						// and the thermostat control station all use the accessory picture, while
						// the temperature control-station types further down have their own
						// pictures.
						return RealisticAccessoryTemplate;

                    case ControlStationDeviceType.ActiveRelayAccessory:
                    case ControlStationDeviceType.PhotoCell:
                        return RealisticNonGangableAccessoryTemplate;

					case ControlStationDeviceType.SeeTemp:
                    case ControlStationDeviceType.SeeTempEuropean:
						return RealisticSeeTempKeypadTemplate;

					case ControlStationDeviceType.SeeTempInwall:
					{
                        return RealisticTempSensorTemplate;
                    }

                    case ControlStationDeviceType.Phantom :
                    case ControlStationDeviceType.SvcPhantom :
                    {
                        return RealisticPhantomKeypadTemplate;
                    }
                    case ControlStationDeviceType.QSSetBackController:
                    {
                        return RealisticDynamicKeypadTemplate;
                    }

                    case ControlStationDeviceType.ArvadaRFInterface:
                    case ControlStationDeviceType.MaevonWirelessShade:
                    case ControlStationDeviceType.MaevonWireFreeShade:
                    {
                        return RealisticShadeTemplate;
                    }

                    case ControlStationDeviceType.RA_Blind_RR_LP:
                    case ControlStationDeviceType.RA_Blind_RR:
                    case ControlStationDeviceType.RA_Blind_IG:
                    {
                        // These blind station types return the same shade picture as the case just
                        // above.
                        return RealisticShadeTemplate;
                    }

                    case ControlStationDeviceType.VenetianBlindInterface:
                    {
                        // The venetian blind interface station shares the picture used by the
                        // blind enclosure device types.
                        return RealisticVenetianBlindsTemplate;
                    }

                    case ControlStationDeviceType.InfraredRemoteClosureRepeater:
                        {
                            return RealisticWallboxClosureInterfaceTemplate;
                        }
                    case ControlStationDeviceType.QSKeyswitch:
                        {
                            return RealisticQSKeyswitchTemplate;
                        }
                    case ControlStationDeviceType.StairwellFixture:
                        {
                            return RealisticStairwellFixtureDeviceTemplate;
                        }
                    case ControlStationDeviceType.AAM30:
	                    return RealisticRFShadowSensorTemplate;

                    case ControlStationDeviceType.Gen3SpaceSensorT :
                        return RealisticCeilingMountDaylightIRSensorTemplate;

                    case ControlStationDeviceType.PowerPakRelay : 
                    case ControlStationDeviceType.LocalSwitch:
                        // PowerPakRelay and LocalSwitch use RealisticPowerPackTemplate, not
                        // RealisticPowerPakTemplate, which serves the enclosure device power pack
                        // types.
                        return RealisticPowerPackTemplate;

                    case ControlStationDeviceType.CCOMomentarySwitch:
                    {
                        return RealisticMomentarySwitchTemplate;
                    }

                    case ControlStationDeviceType.ViveReceptacle: // 'VIVE
                    {
                        return RealisticViveReceptacleTemplate;
                    }

                    case ControlStationDeviceType.ThirdPartyDownStreamReceptacle:
                    case ControlStationDeviceType.ThirdPartyDownstreamOrReceptacle: // 'VIVE third party receptacle
                    {
                        return RealisticThirdPartyDownstreamReceptacleTemplate;
                    }

                    case ControlStationDeviceType.QsGraphicEfiLuvHwi :       //'HWI Belridor Graphic Eye  Herc
	                case ControlStationDeviceType.HwiGraphicEyeAc :          //'HWI Belridor Graphic Eye
    	            case ControlStationDeviceType.QSGraphicEyeControlStationAc: //'HWI Belridor Graphic Eye/QS-S
					{
						return RealisticHWIGrafikEyeTemplate;
					}

                    case ControlStationDeviceType.HWISeeTouchModel://'HWI Belridor SeeTouch Keypad without .SS  Herc
                    {
                        // This station type reuses the generic see-touch keypad picture, which is
                        // also the final fallback for the keypad device classes.
                        return RealisticSeeTouchKeypadTemplate;
                    }

                    case ControlStationDeviceType.ThermostatInterface:
					{
						return RealisticThirdPartyThermostatTemplate;
					}

                    case ControlStationDeviceType.PalladiomAccessories:
                        {
                            return RealisticPalladiomAccessoriesTemplate;
                        }

                    case ControlStationDeviceType.GraftikHybrid:
						{
							return RealisticGrafikTHybridKeypadTemplate;
						}
                    case ControlStationDeviceType.GenericControlStation:
						{
							// Generic control stations share the third-party accessories picture
							// with the QUTE_DA3 enclosure device type.
							return RealisticThirdPartyAccessoriesTemplate;
						}

                    case ControlStationDeviceType.CustomControlStation:
                        {
                          return RealisticCustomDeviceTemplate;
                        }

					case ControlStationDeviceType.PalladiomTemperatureControlStation:
                    {
						return RealisticPalladiomThermostatTemplate;
                    }

                    case ControlStationDeviceType.HWQSPalladiomTemperatureControlStation:
                    {
						return RealisticHWQSPalladiomThermostatTemplate;
                    }

                    case ControlStationDeviceType.BlackSwitch6Pole:
					case ControlStationDeviceType.BlackSwitch2Pole:
                    {
						return RealisticNovaWallboxDimmerSwitchTemplate;
                    }

					case ControlStationDeviceType.BlackDimmer6Pole:
					case ControlStationDeviceType.BlackDimmer2Pole:
					case ControlStationDeviceType.BlackDimmer:
                    {
						return RealisticDivaWallboxDimmerTemplate;
                    }

					case ControlStationDeviceType.PowerModule:
					{
						return RealisticWallboxPowerModuleTemplate;
					}
					case ControlStationDeviceType.Hc2Keypad:
                    {
						return RealisticOblaniaKeypadTemplate;
                    }
					case ControlStationDeviceType.Da2Keypad:
                    {
						return RealisticDarterKeypadTemplate;
                    }
					case ControlStationDeviceType.Da2HybridKeypad:
                    {
						return RealisticDarterHybridKeypadTemplate;
                    }
					case ControlStationDeviceType.Ra3DT:
                    case ControlStationDeviceType.Ra3LW:
					case ControlStationDeviceType.CA3InLineDimmer:
					case ControlStationDeviceType.RA3RetrofitModule:
					case ControlStationDeviceType.CA3RetrofitModule:
                        // Five wall and retrofit station types share one picture, while the
                        // in-line dimmer variant below uses the in-line device picture.
                        return RealisticDarterTemplate;
                    case ControlStationDeviceType.RA3InLineDimmer:
					{
						return RealisticInLineDeviceTemplate;
					}
					case ControlStationDeviceType.LaunchpadKeypad:
                    case ControlStationDeviceType.LaunchpadDaylightKeypad:
					{
						return RealisticViertiKeypadTemplate;
					}
					case ControlStationDeviceType.LaunchpadDaylightHybridKeypad:
                    case ControlStationDeviceType.LaunchpadHybridKeypad:
					{
						return RealisticViertiHybridKeypadTemplate;
					}
					case ControlStationDeviceType.LaunchpadL2HybridKeypad:
					case ControlStationDeviceType.LaunchpadL2HybridOccSwitch:
					{
						// The launchpad keypads split three ways: plain and daylight, hybrid and
						// daylight hybrid, and the two L2 hybrid types each share a picture.
						return RealisticViertiHybridSwitchTemplate;
					}
                }
            }

            // Appearance stage. With load interface info only the power module, hi-power and load
            // box appearances have pictures; without it only the remote temperature kit and the
            // Ballast2 driver do. Every other appearance, and a null appearance, ends at the
            // fallback.
            if (modelInfo.LoadInterfaceInfo != null)
            {
                if (modelInfo.ModelAppearance != null)
                {
                    if (modelInfo.ModelAppearance is ModelAppearanceType.PowerModule)
                    {
                        return RealisticPowerModuleTemplate;
                    }
                    if (modelInfo.ModelAppearance is ModelAppearanceType.HiPower)
                    {
                        return RealisticHiPowerModuleTemplate;
                    }
                    if (modelInfo.ModelAppearance is ModelAppearanceType.LoadBox)
                    {
                        return RealisticLoadBoxTemplate;
                    }
                }
            }
            else
            {
                // CeilingMountOccSensorKits is a nested enum type: the is test checks which enum
                // the boxed appearance belongs to, and the cast then compares the exact member, so
                // other kit members fall to the fallback.
                if (modelInfo.ModelAppearance is ModelAppearanceType.CeilingMountOccSensorKits)
                {
                    if ((ModelAppearanceType.CeilingMountOccSensorKits)modelInfo.ModelAppearance == ModelAppearanceType.CeilingMountOccSensorKits.RemoteTempKit)
                    {
                        return RemoteTemperatureSensorDataTemplate;
                    }
                }
                else if (modelInfo.ModelAppearance is ModelAppearanceType.BallastDriver)
                {
                    // Same two-step test as above: any BallastDriver member other than Ballast2
                    // falls through to the fallback.
                    if ((ModelAppearanceType.BallastDriver) modelInfo.ModelAppearance ==
                        ModelAppearanceType.BallastDriver.Ballast2)
                    {
                        return BallastDriverDataTemplate;
                    }
                }
            }

            // Final fallback for every model that no stage recognised.
            return GetTemplateForDefault(item);
        }

		/// <summary>
		/// Maps hub appearance members to their QP pictures, with the plain and Phoenix 2L members
		/// sharing one. An appearance of another type or an unlisted member returns
		/// DefaultDataTemplate directly, so the SpecSheetsCoverItem check in GetTemplateForDefault
		/// never applies here.
		/// </summary>
		private DataTemplate RealisticTemplateForQuantumHubs(ModelInfo modelInfo)
		{
			if(modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs)
			{
				// The cast is valid because the type test above has already confirmed the
				// appearance is a QuantumHubs value.
				switch((ModelAppearanceType.QuantumHubs)modelInfo.ModelAppearance)
				{
					case ModelAppearanceType.QuantumHubs.QP5_1L:
						return RealisticQP5_1LTemplate;
					case ModelAppearanceType.QuantumHubs.QP5_2L:
					case ModelAppearanceType.QuantumHubs.PhoenixQP5_2L:
						return RealisticQP5_2LTemplate;
					case ModelAppearanceType.QuantumHubs.QP5_4L:
						return RealisticQP5_4LTemplate;
					case ModelAppearanceType.QuantumHubs.QP8:
						return RealisticQP8Template;
					case ModelAppearanceType.QuantumHubs.QP_1L:
						return RealisticQP_1LTemplate;
					case ModelAppearanceType.QuantumHubs.QP_2L:
						return RealisticQP_2LTemplate;
					case ModelAppearanceType.QuantumHubs.QP_2L1E_CPN8369:
						return RealisticQP_2L1E_CPN8369Template;
				}
			}
			return DefaultDataTemplate;
		}

		private DataTemplate RealisticTemplateForProcessors(ModelInfo modelInfo)
		{
			// Starts from the generic processor picture and replaces it only for four processor
			// appearance members. Any other member, or an appearance of another type, keeps the
			// generic one, so this helper never falls back to DefaultDataTemplate.
			DataTemplate template = RealisticProcessorTemplate;
			if(modelInfo.ModelAppearance is ModelAppearanceType.Processor)
			{
				switch((ModelAppearanceType.Processor)modelInfo.ModelAppearance)
				{
					case ModelAppearanceType.Processor.PhoenixTestBench:
					case ModelAppearanceType.Processor.PhoenixHubQuantumProcessor:
					case ModelAppearanceType.Processor.QuantumProcessor:
					case ModelAppearanceType.Processor.PhoenixHubQuantumProcessorResi:
						template = RealisticHWQSPhoenixProcessorTemplate;
						break;
				}
			}

			return template;
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Virtual so a derived selector can supply a different fallback. TemplateExists compares
		/// against this property, so overriding it also changes which results count as a specific
		/// picture.
		/// </summary>
		protected virtual DataTemplate DefaultDataTemplate
        {
            get { return TemporaryDeviceImagesTemplate; }
        }

        #endregion

        #region Public Methods

        public bool TemplateExists(object item)
        {
            // Runs the full selection with no container and compares the result with
            // DefaultDataTemplate by reference. A SpecSheetsCoverItem that reaches the fallback
            // gets BlankDeviceIconDataTemplate, so it counts as having a template.
            return SelectTemplate(item, null) != DefaultDataTemplate;
        }

        #endregion

        #region Private Methods

        // Called by SelectTemplate, declared nowhere: the bound model view's ModelInfo, null for any other item.
        private static ModelInfo GetModelInfo(object item)
        {
            return (item as IDeviceModel)?.ModelInfo;
        }

        private DataTemplate GetTemplateForDefault(object item)
        {
            // The only place the bound item's own type affects the fallback: spec sheet cover
            // items get the blank icon, and everything else gets the virtual default.
            if (item is SpecSheetsCoverItem)
            {
                return BlankDeviceIconDataTemplate;
            }
            return DefaultDataTemplate;
        }

        #endregion
    }
}

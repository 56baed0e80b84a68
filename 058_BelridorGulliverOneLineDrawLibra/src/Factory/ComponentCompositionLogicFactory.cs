/*
 * Chooses the composition logic object that draws each one-line item, based only on the item's
 * OneLineItemType. Each case wraps the item in a newly built logic object, a subset of cases also
 * passes the page size, and one case passes the page model. The switch has a default branch, so
 * every type gets some logic, including types added later without a case. Many item types share
 * one composer, so changing a shared composer affects every type grouped with it.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Factory
{
    class ComponentCompositionLogicFactory
    {
        #region Public
        /// <summary>
        /// Assumes Letter page size. Only the composers that take a page size are affected by this,
        /// since the others never see it.
        /// </summary>
        public static IComponentCompositionLogic GetInstance(IOneLineItem oneLineItem, IDxfPageModel model)
        {
            return GetInstance(oneLineItem, PageSizeType.Letter, model);
        }

		/// <summary>
		/// The item must not be null, because its type is read first. The model is passed only to
		/// the standalone power pack composer and is otherwise unused here.
		/// </summary>
		public static IComponentCompositionLogic GetInstance(IOneLineItem oneLineItem, PageSizeType pageSize, IDxfPageModel model)
		{
            IComponentCompositionLogic logic;

            switch (oneLineItem.OneLineItemType)
            {
                // Each case constructs a fresh logic object, so no composer state is shared
                // between items.
                case OneLineItemType.ProgrammingJack:
                    {
                        logic = new ProgrammingJackCompositionLogic(oneLineItem);
                        break;
                    }
                // The plain and duplex emergency lighting interface types are drawn by the same
                // composer.
                case OneLineItemType.EmergencyLightingInterface:
                case OneLineItemType.DuplexElIf:
                    {
                        logic = new EmergencyLightingInterfaceCompositionLogic(oneLineItem);
                        break;
                    }
                // Processor is one of the composers that take the page size. The others are the
                // device reference, control station, ballast, power booster, information item and
                // information table cases.
                case OneLineItemType.Processor:
                    {
                        logic = new ProcessorCompositionLogic(oneLineItem, pageSize);
                        break;
                    }
                // DeviceReference and GrafikEyeReference share one composer, and it receives the
                // page size.
                case OneLineItemType.DeviceReference:
                case OneLineItemType.GrafikEyeReference:
                    {
                        logic = new DeviceReferenceCompositionLogic(oneLineItem, pageSize);
                        break;
                    }
                case OneLineItemType.ESNSetupKit:
                    {
                        logic = new ESNSetupKitCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.GRAFIKEye:
                    {
                        logic = new GrafikEyeCompositionLogic(oneLineItem);
                        break;
                    }
                // The zone, switch leg and sensor composers come from the Composers.GrafikEye
                // namespace, so they are written with that qualifier.
                case OneLineItemType.GrafikEyeZone:
                    {
                        logic = new Composers.GrafikEye.ZoneCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.GrafikEyeSwitchLeg:
                    {
                        logic = new Composers.GrafikEye.SwitchLegCompositionLogic(oneLineItem);
                        break;
                    }
                // ControlStation takes the page size, while the control station device and
                // companion types below use composers that do not.
                case OneLineItemType.ControlStation:
                    {
                        logic = new ControlStationCompositionLogic(oneLineItem, pageSize);
                        break;
                    }
                case OneLineItemType.ControlStationDevice:
                case OneLineItemType.ControlStationDeviceWithInterlock:
                    {
                        logic = new ControlStationDeviceCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.ControlStationCompanionWallNEMADrive:
                case OneLineItemType.ControlStationCompanionTableNEMADrive:
                    {
                        logic = new ControlStationCompanionCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.ESN:
                    {
                        logic = new ESNCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.ESNProgrammingInterface:
                    {
                        logic = new ESNProgrammingInterfaceCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.GrafikEyeSensor:
                    {
                        logic = new Composers.GrafikEye.SensorCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.QSM:
                    {
                        logic = new QSMCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.NWK:
                    {
                        logic = new NWKCompositionLogic(oneLineItem);
                        break;
                    }
                // These hardware types have no composer of their own and all share the general
                // DeviceCompositionLogic.
                case OneLineItemType.QRFProcessor:
                case OneLineItemType.QSE_CI_NWK_E:
                case OneLineItemType.QSC2_1_NWK:
                case OneLineItemType.QSC3_1_NEW:
                case OneLineItemType.MotorTune:
                case OneLineItemType.MotorTuneH:
                case OneLineItemType.TempIntelliTouch:
                case OneLineItemType.ECG_Control:
                case OneLineItemType.ECG_Control_3500:
                case OneLineItemType.TELNERIA_DMX_1:
                case OneLineItemType.ECG_Control_7000LX:
                    {
                        logic = new DeviceCompositionLogic(oneLineItem);
                        break;
                    }
                // All panel variants, from main breaker to additional sub-main, are drawn by one
                // panel composer.
                case OneLineItemType.MainBreakerPanel:
                case OneLineItemType.BranchBreakerPanel:
                case OneLineItemType.SubPanel:
                case OneLineItemType.AdditionalSubMain:
                case OneLineItemType.Panel:
                    {
                        logic = new PanelCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.ES_0_To_10:
                    {
                        logic = new ESNZeroToTenSwitchedCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.ShadeMotor:
                    {
                        logic = new ShadeCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.NodeInFloorBallast:
                    {
                        logic = new BallastCompositionLogic(oneLineItem, pageSize);
                        break;
                    }
                // The single PowerBooster type gets its own composer with the page size, whereas
                // the PowerBooster_770P2 and PowerBooster_700M2 variants below are treated as
                // informational items.
                case OneLineItemType.PowerBooster:
                    {
                        logic = new PowerBoosterCompositionLogic(oneLineItem, pageSize);
                        break;
                    }
                // Every type in this long list shares InformationItemCompositionLogic and receives
                // the page size. Putting a type here gives it that composer.
                case OneLineItemType.InformationalNode:
                case OneLineItemType.ES_ZeroKt10VAreaPlating:
                case OneLineItemType.ES_TwelveKt170VAreaPlating:
                case OneLineItemType.NIFB_12K_450 :
                case OneLineItemType.InformationalNode12 :
                case OneLineItemType.InformationalNode27 :
                case OneLineItemType.InformationalNode24 :
                case OneLineItemType.InformationalNode30 :
                case OneLineItemType.InformationalNode34 :
                case OneLineItemType.InformationalNode22 :
                case OneLineItemType.InformationalNode32 :
                case OneLineItemType.InformationalNode42 :
                case OneLineItemType.InformationalNode54 :
                case OneLineItemType.InformationalNode52 :
                case OneLineItemType.InformationalNode60 :
                case OneLineItemType.PowerboosterB_770P2_Informational :
                case OneLineItemType.PowerboosterB_770M2_700M2Remote_Informational :
                case OneLineItemType.DMX512_4_Slice:
                case OneLineItemType.DMX512_4_700:
                case OneLineItemType.DMX_Rack_Controller:
                case OneLineItemType.InformationalNode18 :
                case OneLineItemType.PowerBooster_770P2:
                case OneLineItemType.PowerBooster_700M2_B_700M2_Remote:
                case OneLineItemType.PowerBooster_700M2_B_770M2:
                    {
                        logic = new InformationItemCompositionLogic(oneLineItem, pageSize);
                        break;
                    }
                // This is the only case that passes the page model, so it is the only composer
                // here that can depend on that argument.
                case OneLineItemType.StandalonePowerPack:
                    {
                        logic = new StandalonePowerPackCompositionLogic(oneLineItem,model);
                        break;
                    }
                case OneLineItemType.TTap:
                    {
                        logic = new TTapCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.Reference:
                    {
                        logic = new ReferenceCompositionLogic(oneLineItem);
                        break;
                    }
                case
                    OneLineItemType.ZoneInputPowerFeed:
                    {
                        logic = new ZoneInputPowerFeedCompositionLogic(oneLineItem);
                        break;
                    }
                // All PowPak variants listed here share one composer; the plug-in types are
                // handled separately below.
                case OneLineItemType.PowPak_PD2_2_120:
                case OneLineItemType.PowPak_PD2_3_240:
                case OneLineItemType.PowPak_PD2_5_347:
                case OneLineItemType.PowPak_PD2_10:
                case OneLineItemType.PowPak_PD2_10_347:
                case OneLineItemType.PowPak_PD2_5:
                case OneLineItemType.PowPak_Relay_Panel:
                case OneLineItemType.PowPakLED30:
                case OneLineItemType.PowPakServ15A:
                case OneLineItemType.PowPak0To10:
                    {
                        logic = new PowPackCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.DMXInput:
                    {
                        logic = new DMXInputCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.PowPakPlugIn:
                case OneLineItemType.PowPakRemotePlugIn:
                    {
                        logic = new PowPakPlugInCompositionLogic(oneLineItem);
                        break;
                    }
                // The information table and the BI destination table share one composer, and it
                // receives the page size.
                case OneLineItemType.InformationTable:
                case OneLineItemType.BIDestinationTable:
                    {
                        logic = new InformationTableComposiotionLogic(oneLineItem, pageSize);
                        break;
                    }
                case OneLineItemType.ELCD:
                    {
                        logic = new ELCDCompositionLogic(oneLineItem);
                        break;
                    }
                case OneLineItemType.CCXConnectable:
                    {
                        logic = new CCXConnectableCompositionLogic(oneLineItem);
                        break;
                    }
                // None, Generic and any unlisted type fall through to the base CompositionLogic,
                // so a new type without a case is drawn generically instead of raising an error.
                case OneLineItemType.None:
                case OneLineItemType.Generic:
                default:
                    {
                        logic = new CompositionLogic(oneLineItem);
                        break;
                    }
            }

			// Every branch assigns logic, so this never returns null.
			return logic;
		}
        #endregion
    }
}

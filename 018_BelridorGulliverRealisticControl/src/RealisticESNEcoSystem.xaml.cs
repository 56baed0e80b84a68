/*
 * Chooses a device drawing for an energy-saving node and applies it to this control whenever its
 * bound model changes. Setting ESNEcoSystemModel makes WPF call the static change handler. The
 * handler picks a helper by the enclosure device's class, and most helpers then choose by the
 * model's appearance. The chosen RealisticDeviceDecorator is applied to the control instance.
 * Every helper can return null, and the handler then returns without applying anything, so a model
 * with no match keeps the look from the last model applied.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;

    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

    /// <summary>
    /// Interaction logic for RealisticESNEcoSystem.xaml
    /// </summary>
    public partial class RealisticESNEcoSystem : RealisticControlBase
    {
        /// <summary>
        /// The metadata names no default value, so the property starts as null.
        /// ESNEcoSystemType_ModelChanged runs only when WPF sees a new value, not on construction.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ESNEcoSystemModelProperty =
             System.Windows.DependencyProperty.Register(
                  "ESNEcoSystemModel",
                  typeof(ModelInfo),
                  typeof(RealisticESNEcoSystem),
                  new System.Windows.UIPropertyMetadata(ESNEcoSystemType_ModelChanged));

        /// <summary>
        /// This relative path is passed to the base constructor, which receives it before
        /// InitializeComponent loads the XAML.
        /// </summary>
        private const string ResourceDictionaryName = "ESNEcosystem/ESNEcosystemResources.xaml";

        public RealisticESNEcoSystem()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the ESN ecoSystem model.
        /// </summary>
        /// <value>The ESN eco system model.</value>
        public ModelInfo ESNEcoSystemModel
        {
            get { return (ModelInfo)this.GetValue(ESNEcoSystemModelProperty); }
            // Bindings and styles set the property through SetValue without going through this
            // wrapper. Any reaction to a new model must therefore stay in the change callback, not
            // in this setter.
            set { this.SetValue(ESNEcoSystemModelProperty, value); }
        }

        #region DependencyChangedHandlers

        /// <summary>
        /// The callback is static and shared by every instance; obj is the control whose property
        /// changed.
        /// </summary>
        private static void ESNEcoSystemType_ModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // A null, a value that is not a ModelInfo, or a model with no enclosure info ends the
            // handler here. Because of this check, every helper below can read
            // model.EnclosureDeviceInfo without another test.
            if ((args.NewValue is not ModelInfo model) ||
                (model.EnclosureDeviceInfo == null))
            {
                return;
            }

            var decorator = GetDeviceDecorator(model);
            if (decorator == null)
            {
                return;
            }

            // The cast holds because the property is registered with RealisticESNEcoSystem as its
            // owner type.
            var ecoSys = (RealisticESNEcoSystem)obj;
            decorator.DecorateDevice(ecoSys);
        }

        private static RealisticDeviceDecorator GetDeviceDecorator(ModelInfo model)
        {
            // Several device classes share one helper, so a new class often needs only a case
            // label. A class not listed reaches the default branch and returns null, so the
            // handler applies nothing.
            switch (model.EnclosureDeviceInfo.DeviceClassType)
            {
                // QSN4S20
                // QSN4S20 processer UV
                // QSN4S20BEST
                case DeviceClass.QSN4S20: return GetDecoratorForQSN0To10_Switching(model);
                case DeviceClass.QSN4S20_UV: return GetDecoratorForQSN0To10_Switching(model);
                case DeviceClass.QSN4S20BEST: return GetDecoratorForQSN0To10_Switching(model);

                // These two ecosystem classes always get a fixed drawing, 180 by 300 with a brush
                // key, whatever the model's appearance.
                case DeviceClass.QSN4S20_ECOSYSTEM: return RealisticDeviceDecorator.Create(180, 300, "QSN-4P20-D-Brush");
                case DeviceClass.LQSE4S20_ECOSYSTEM: return RealisticDeviceDecorator.Create(180, 300, "LQSE-4P20-D-Brush");

                case DeviceClass.UniversalESNDaliSmall:
                case DeviceClass.UniversalESNDaliLarge:
                    return GetDecoratorForUniversalEsnDali(model);

                case DeviceClass.DFCEleven0to10:
                case DeviceClass.DFC_1_10V_ESN:
                case DeviceClass.DFC_2_1_10_ESN:
                case DeviceClass.DFC_4_1_10V_RS485:
                case DeviceClass.SingleECO_DFC:
                    return GetDecoratorForDFC(model);

                case DeviceClass.ESNT:
                    return GetDecoratorForESNTSeries(model);

                case DeviceClass.DFC_ESN_Switching_2CH:
                case DeviceClass.DFC_ESN_Switching:
                    return GetDecoratorForDfcSwitch(model);
                case DeviceClass.DFC_4_0_10V_ESN:
                case DeviceClass.DFC_2_0_10V_ESN:
                case DeviceClass.DFC_2_0_10_RS485_ESNHT:
                    return GetDecoratorForDfc0To10(model);

                case DeviceClass.DFC_EIGHT_ADAPTIVE_5A:
                case DeviceClass.DFC_LIGHTING:
                    return GetDecoratorForDfcAdaptive5A(model);

                case DeviceClass.DFC_TWELVE_INPUT_ONE_SWITCH:
                case DeviceClass.DFC_TWELVE_INPUT_FIVE_SWITCH:
                case DeviceClass.DFC_TWELVE_INPUT_LIGHTING:
                    // Uses the same sizes, margin and brush key as the ESN_Adaptive_5A appearance
                    // in GetDecoratorForDfcAdaptive5A, so the twelve-input classes always look
                    // like that variant.
                    return RealisticDeviceDecorator.Create(480, 980, new Thickness(0, 50, 0, 50), "ESNAdaptive-DrawingBrush");
                case DeviceClass.DFC_EIGHT_ADAPTIVE_1A:
                    return RealisticDeviceDecorator.Create(480, 700, new Thickness(0, 50, 0, 50), "ESNAdavptive1A-DrawingBrush");

                case DeviceClass.DFC_HOSPITALITY_TRI:
                    return GetDecoratorForDfcHospitality(model);

                case DeviceClass.DFC_ESN_QS_5A:
                    return RealisticDeviceDecorator.Create("QsnDinEsn5A-BRUSH");

                case DeviceClass.DFC_ESN_QSWitching8A:
                    return RealisticDeviceDecorator.Create("ESN_Switching8A_DrawingBrush");

                // An Unknown device class is resolved by enclosure type rather than by appearance.
                case DeviceClass.Unknown: return GetDecoratorForUnknowTypeESN(model);
                default:
                    return null!;
            }
        }

        private static RealisticDeviceDecorator GetDecoratorForESNTSeries(ModelInfo model)
        {
            // Only the ESNT appearance yields a drawing. Any other appearance returns null and
            // leaves the control unchanged.
            return model.ModelAppearance switch
            {
                ESNPanels.ESNT => RealisticDeviceDecorator.Create("ESN_TSERIES_BRUSH"),
                _ => null!,
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForDfcSwitch(ModelInfo model)
        {
            // Never returns null: an appearance other than QSN2_4S20_S falls back to the
            // soft-switch brush.
            return model.ModelAppearance switch
            {
                ESNPanels.QSN2_4S20_S => RealisticDeviceDecorator.Create("QSN2_4S20_S_Brush"),
                _ => RealisticDeviceDecorator.Create("ESN-SOFTSWITCH-BRUSH"),
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForDfcAdaptive5A(ModelInfo model)
        {
            // Never returns null: only the ESN_Adaptive_5A appearance gets the sized drawing with
            // a margin, and everything else gets DfcAdaptive5A-Brush.
            return model.ModelAppearance switch
            {
                ESNPanels.ESN_Adaptive_5A => RealisticDeviceDecorator.Create(480, 980, new Thickness(0, 50, 0, 50), "ESNAdaptive-DrawingBrush"),
                _ => RealisticDeviceDecorator.Create("DfcAdaptive5A-Brush"),
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForUnknowTypeESN(ModelInfo model)
        {
            // The Lrc test runs first, then Esn. For example, an Esn enclosure gives Create(350,
            // 0, "SetUpKit-Brush"), while any other enclosure type gives null.
            return model is not null && model.EnclosureDeviceInfo is not null && model.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Lrc
                ? RealisticDeviceDecorator.Create("QSE-CI-DRAWINGBRUSH")
                : model is not null && model.EnclosureDeviceInfo is not null && model.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESN
                ? RealisticDeviceDecorator.Create(350, 0, "SetUpKit-Brush")
                : null!;
        }

        private static RealisticDeviceDecorator GetDecoratorForDfcHospitality(ModelInfo model)
        {
            // Each hospitality kit appearance maps to its own brush with the same 480, 700 and
            // margin values; other appearances return null.
            return model.ModelAppearance switch
            {
                DPMKits.HOSPITALITY_THREE => RealisticDeviceDecorator.Create(480, 700, new Thickness(0, 50, 0, 50), "MQSE-4A1-D-DrawingBrush"),
                DPMKits.HOSPITALITY_THREE_STANDALONE => RealisticDeviceDecorator.Create(480, 700, new Thickness(0, 50, 0, 50), "MQSE-3A1-D-DrawingBrush"),
                DPMKits.HOSPITALITY_TWO => RealisticDeviceDecorator.Create(480, 700, new Thickness(0, 50, 0, 50), "MQSE-2A1-D-DrawingBrush"),
                _ => null!,
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForDfc0To10(ModelInfo model)
        {
            // Never returns null: the two QSN2 appearances get their own brushes, and every other
            // appearance uses the ESN-0/10V brush.
            return model.ModelAppearance switch
            {
                ESNPanels.QSN2_4T20_S => RealisticDeviceDecorator.Create("QSN2_4T20_S_Brush"),
                ESNPanels.QSN2_4T20_S_347 => RealisticDeviceDecorator.Create("QSN2_4T20_S_347_Brush"),
                _ => RealisticDeviceDecorator.Create("ESN-0/10V-BRUSH"),
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForDFC(ModelInfo model)
        {
            // The appearance is checked first. Only when it matches neither case does the count of
            // LinkNodeInfoList decide: 3 entries give the 1ECO drawing, 4 give the ECOSYSTEM
            // drawing, and any other count, such as 2 or 5, gives null.
            return model.ModelAppearance switch
            {
                DPMKits.ESN_DALI_TW => RealisticDeviceDecorator.Create("ESN_Dali_DrawingBrush"),
                ESNPanels.QSN2_2ECO_S => RealisticDeviceDecorator.Create("QSN2_2ECO_S_Brush"),
                _ => model.LinkNodeInfoList.Count == 3
                ? RealisticDeviceDecorator.Create("ESN-1ECO-DRAWINGBRUSH")
                : model.LinkNodeInfoList.Count == 4
                ? RealisticDeviceDecorator.Create("ESN-ECOSYSTEM-BRUSH")
                : null!,
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForUniversalEsnDali(ModelInfo model)
        {
            // ESN_UNV_DALI and QSN2_2DAL share the domestic drawing at 653 by 435. The other
            // universal DALI appearances each get their own brush, and an unlisted appearance
            // returns null.
            return model.ModelAppearance switch
            {
                ESNPanels.ESN_UNV_DALI or ESNPanels.QSN2_2DAL => RealisticDeviceDecorator.Create(653, 435, "DomesticUniversalEsnDali-BRUSH"),
                ESNPanels.InternationalUniversalEsnDali => RealisticDeviceDecorator.Create(450, 700, "InternationalUniversalEsnDali-BRUSH"),
                ESNPanels.QSN2_2DALUNV_D => RealisticDeviceDecorator.Create(450, 700, "QSN2-2DALUNV-D-BRUSH"),
                ESNPanels.QSN1DALUNV => RealisticDeviceDecorator.Create(956, 1730, "QSN-1DALUNV-D-BRUSH"),
                ESNPanels.QSN2_1DALUNV_D => RealisticDeviceDecorator.Create(450, 700, "QSN2-1DALUNV-D-BRUSH"),
                _ => null!,
            };
        }

        private static RealisticDeviceDecorator GetDecoratorForQSN0To10_Switching(ModelInfo model)
        {
            // Serves all three QSN4S20 device classes, so their drawing depends only on
            // appearance. An appearance other than these three returns null.
            return model.ModelAppearance switch
            {
                ESNPanels.QSN4T20 => RealisticDeviceDecorator.Create(180, 300, "QSN-4T20-D-Brush"),
                ESNPanels.QSN4S20 => RealisticDeviceDecorator.Create(180, 300, "QSN-4S20-D-Brush"),
                DPMKits.LQSE4T20_D => RealisticDeviceDecorator.Create(180, 300, "LQSE-4T20-120-D-Brush"),
                _ => null!,
            };
        }

        #endregion
    }
}

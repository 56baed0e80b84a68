/*
 * Shows a picture of a power supply together with its model number text. PowerSupplyType picks the
 * brush for the PowerSupplyControl rectangle by power supply model. PowerSupplyEnclosureType
 * replaces that brush with a DIN rail picture when the enclosure is ESN_Din_Left. Both callbacks
 * write the same fill, so whichever property changes last decides the picture, and the enclosure
 * callback also reads the current PowerSupplyType and model number text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticQSLinkPowerSupply.xaml
	/// </summary>
	public partial class RealisticQSLinkPowerSupply : RealisticControlBase	
	{
        /// <summary>
        /// Identifies the PowerSupplyType dependency property.
        /// </summary>
        public static readonly DependencyProperty PowerSupplyTypeProperty = DependencyProperty.Register("PowerSupplyType", typeof(ModelAppearanceType.PowerSupplyType), typeof(RealisticQSLinkPowerSupply),
                                            new FrameworkPropertyMetadata(ModelAppearanceType.PowerSupplyType.QSPS_24V_DIN, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(PowerSupplyTypeChanged)));

        /// <summary>
        /// Identifies the PowerSupplyEnclosureType dependency property.
        /// </summary>
        public static readonly DependencyProperty PowerSupplyEnclosureTypeProperty = DependencyProperty.Register("PowerSupplyEnclosureType", typeof(EnclosureType), typeof(RealisticQSLinkPowerSupply),
                                            new FrameworkPropertyMetadata(EnclosureType.Unknown, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(PowerSupplyEnclosureType_Changed)));

        /// <summary>
        /// Relative path of the resource dictionary passed to the base constructor.
        /// </summary>
        private const string ResourceDictionaryName = "QSPS/QSPSResources.xaml";

        /// <summary>
        /// Gets or sets the PowerSupplyType.
        /// </summary>
        public ModelAppearanceType.PowerSupplyType PowerSupplyType
        {
            get { return (ModelAppearanceType.PowerSupplyType)GetValue(PowerSupplyTypeProperty); }
            set { SetValue(PowerSupplyTypeProperty, value); }
        }

        private static void PowerSupplyTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticQSLinkPowerSupply powerSupply = (RealisticQSLinkPowerSupply)d;
            // The default value QSPS_24V_DIN does not run this callback, so nothing here assigns a
            // fill until PowerSupplyType is set to a different value. Setting the same value again
            // does not rerun it either.
            if ((ModelAppearanceType.PowerSupplyType)e.OldValue == ModelAppearanceType.PowerSupplyType.QSPS_24V_JBox)
                powerSupply.ModelNumberTextBlock.Visibility = Visibility.Visible;
            switch ((ModelAppearanceType.PowerSupplyType)e.NewValue)
            {
                case ModelAppearanceType.PowerSupplyType.SPD_24V_DIN:                    
                    // SetResourceReference stores a dynamic reference instead of the brush itself,
                    // so a missing key does not throw and the fill follows later changes to the
                    // resource.
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-DIN-RAIL-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_24V_DIN:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_35V_DIN:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-Plugin-35V-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_35V_Cellular_JBox:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-Individual-Cellular-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_35V_Individual_Cellular_JBox_EU:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-Individual-Cellular-EU-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_35V_Individual_Cellular_JBox_UK:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-Individual-Cellular-UK-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.SPD_35V_Tiny_DIN:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "MyRoom-DIN-RAIL-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_35V_JBox:
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-35V-JBox-PowerSupply-DrawingBrush");
                    break;
                case ModelAppearanceType.PowerSupplyType.QSPS_24V_JBox:
                    // Only this case hides the text block; changing away from this type makes the
                    // model number visible again.
                    powerSupply.ModelNumberTextBlock.Visibility = Visibility.Hidden;
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-JBox-PowerSupply-DrawingBrush");
                    break;
                // Any other power supply type leaves the current fill as it is.
                default:
                    break;
            }            
        }

        /// <summary>
        /// Gets or sets the PowerSupplyEnclosureType.
        /// </summary>
        public EnclosureType PowerSupplyEnclosureType
        {
            get { return (EnclosureType)GetValue(PowerSupplyEnclosureTypeProperty); }
            set { SetValue(PowerSupplyEnclosureTypeProperty, value); }
        }


        private static void PowerSupplyEnclosureType_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticQSLinkPowerSupply powerSupply = (RealisticQSLinkPowerSupply)d;
            // Every enclosure type other than ESN_Din_Left is ignored, and moving away from it
            // does not bring back the brush chosen by PowerSupplyType.
            if ((EnclosureType)e.NewValue == EnclosureType.ESN_Din_Left)
            {
                // The model number text is checked first: for this exact string the newer DIN rail
                // picture is used, whatever PowerSupplyType holds. The text is compared as it
                // stands when this runs, so it must be set before the enclosure type for this
                // check to match.
                if(powerSupply.ModelNumberTextBlock.Text.Equals("QSPS-DH-1-75"))
                    powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-Din-Rail-PowerSupply-New-DrawingBrush");   
                else
                //specific powerSupply icons
                {
                    // Only the tiny DIN type keeps its own picture here, and it also gets a fixed
                    // size; every other type gets the general DIN rail brush.
                    if (powerSupply.PowerSupplyType == ModelAppearanceType.PowerSupplyType.SPD_35V_Tiny_DIN)
                    {
                        powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "MyRoom-DIN-RAIL-DrawingBrush");
                        // These set Height and Width on the control itself, replacing any local
                        // size, and nothing here resets them afterwards.
                        powerSupply.Height = 463.625;
                        powerSupply.Width = 284.139;
                    }
                    else
                        powerSupply.PowerSupplyControl.SetResourceReference(Shape.FillProperty, "QSPS-Din-Rail-PowerSupply-DrawingBrush");   
                }
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RealisticQSLinkPowerSupply() : base(ResourceDictionaryName)
		{			
			// Creates PowerSupplyControl and ModelNumberTextBlock from the XAML; both callbacks
			// use them, so they exist only after this call.
			this.InitializeComponent();
		}

	}
}

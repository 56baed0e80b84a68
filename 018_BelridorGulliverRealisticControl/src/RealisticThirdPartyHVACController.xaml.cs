/*
 * Draws an HVAC controller by choosing both a DrawingBrush and a size for an inner grid that a
 * Viewbox scales to the available space, so the chosen width and height set the picture's
 * proportions rather than its final pixel size. Two dependency properties feed it:
 * ThirdPartyHVACControllerModel maps a model string to a picture, and ModelAppearance maps a kit
 * enum to one. Both callbacks write the same rectangle fill and grid width, so the property set
 * last wins. The one exception is that the model callback ends by reapplying the
 * GulliverTools_CoastalNode picture whenever ModelAppearance already holds that kit.
 */
using System;
using System.Windows.Controls;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Resources;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticThirdPartyHVACController : RealisticControlBase
    {
        /// <summary>
        /// AffectsRender requests a redraw on change. The callback does not run for the default
        /// None, so the template rectangle stays unfilled until one of the two properties changes.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register("ModelAppearance",
            typeof(HVACControllerKits), typeof(RealisticThirdPartyHVACController), new FrameworkPropertyMetadata(HVACControllerKits.None, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ModelAppearanceChanged)));

        /// <summary>
        /// Defaults to an empty string, for which the callback does not run. Any later change of
        /// value picks a picture, falling back to the generic one.
        /// </summary>
        public static readonly DependencyProperty ThirdPartyHVACControllerModelProperty = DependencyProperty.Register("ThirdPartyHVACControllerModel",
           typeof(string), typeof(RealisticThirdPartyHVACController), new UIPropertyMetadata(string.Empty, ThirdPartyHVACControllerModelChanged));

        public HVACControllerKits ModelAppearance
        {
            get { return (HVACControllerKits)this.GetValue(RealisticThirdPartyHVACController.ModelAppearanceProperty); }
            set { this.SetValue(RealisticThirdPartyHVACController.ModelAppearanceProperty, value); }
        }

        public string ThirdPartyHVACControllerModel
        {
            get { return (string)this.GetValue(RealisticThirdPartyHVACController.ThirdPartyHVACControllerModelProperty); }
            set { this.SetValue(RealisticThirdPartyHVACController.ThirdPartyHVACControllerModelProperty, value); }
        }

        /// <summary>
        /// Resets the grid to 90 by 50 first, so cases that set only the width, or neither
        /// dimension, start from a known size instead of the previous model's. Brushes are fetched
        /// with an "as" cast, so a resource of another type would leave the fill null instead of
        /// throwing.
        /// </summary>
        private static void ThirdPartyHVACControllerModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var realisticThirdPartyHVACController = (RealisticThirdPartyHVACController)sender;
            realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 90;
            realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 50;
            // Compares the upper-cased name against exact literals, so case does not matter but
            // spacing and punctuation do. For example "touch-n" becomes TOUCH-N and matches, while
            // a name with one extra space falls to the default.
            switch (((string)e.NewValue).ToUpperInvariant())
            {
                case "COOLMASTERNET (0.5°C/1°F PRECISION)":
                case "COOLMASTERNET (1°C/1°F  PRECISION)":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 483.605;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 282.794;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("CoolMasterNetDrawingBrush") as DrawingBrush;
                    break;
                case "SLIMLINE-N":
                case "SLIMLINE HW-N":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 351;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 404;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("HeatmiserSlimlineDrawingBrush") as DrawingBrush;
                    break;
                case "TOUCH HW-N":
                case "TOUCH-N":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 400;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 362;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("HeatmiserTouchDrawingBrush") as DrawingBrush;
                    break;
                // These eight names share the generic picture, but unlike the default case they
                // get a wider 316.969 by 133.262 grid instead of the reset 90 by 50.
                case "PRT HW-NTS":
                case "PRT-NTS":
                case "DT-N":
                case "PRT-N":
                case "PRT/HW-N":
                case "PRT-ENTS":
                case "PRT-EN":
                case "DT-NTS":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 316.969;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 133.262;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("Generic3rdPartyHVACControllerDrawingBrush") as DrawingBrush;
                    break;
                // Sets only the width, so the grid ends at 50 by 50, with the height kept from the
                // reset.
                case "LR-HVAC-230-S":
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("BelridorThermostatHVACControllerDrawingBrush") as DrawingBrush;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 50;
                    break;
                case "A1M":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 696;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 343.068;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("MitsubishiHVACControllerDrawingBrush") as DrawingBrush;
                    break;
                case "PDRYCB500":
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("PGDRYCB500HVACControllerDrawingBrush") as DrawingBrush;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 196;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 206.834;
                    break;
                // Width 45 with the reset height gives 45 by 50. This is the same width and brush
                // that ModelAppearanceChanged uses for the Hospitality kit.
                case "SMC53-MYRM":
                case "SMC55-MYRM":
                case "SMC5300020401":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 45;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("HospitalityFCUDrawingBrush") as DrawingBrush;
                    break;
                // Same 45 by 50 sizing as the group above, with the residential brush, matching
                // the Residential kit in ModelAppearanceChanged.
                case "SMC55-RESI":
                case "SMC5500050407":
                case "SMC55-RESI-2":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 45;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("ResidentialFCUDrawingBrush") as DrawingBrush;
                    break;
                case "COOL PLUG":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 204;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 216;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("CoolPlugHVACControllerDrawingBrush") as DrawingBrush;
                    break;
                case "COOLMASTER":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 474.364;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 244.506;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("CoolmasterHVACControllerDrawingBrush") as DrawingBrush;
                    break;
                case "AIDOO PRO (MODBUS)":
                case "AIDOO PRO (LEAP)":
                        realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 377.086;
                        realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 365.983;
                        realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("AidooProHVACControllerDrawingBrush") as DrawingBrush;
                        break;
                case "WEBSERVER HUB":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 487.144;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 483.955;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("WebserverHubHVACControllerDrawingBrush") as DrawingBrush;
                    break;
                case "COOLMASTER LP":
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 483.605;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 282.794;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("CoolMasterLPDrawingBrush") as DrawingBrush;
                    break;
                // Any unlisted name, including a change back to an empty string, draws the generic
                // picture at the reset 90 by 50.
                default:
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("Generic3rdPartyHVACControllerDrawingBrush") as DrawingBrush;
                    break;
            }
            // Reads the current ModelAppearance, so this only takes effect when the kit was set
            // before the model name. It then overrides whatever the switch chose with the kit's
            // brush at 377.086 by 365.983.
            if (realisticThirdPartyHVACController.ModelAppearance == HVACControllerKits.GulliverTools_CoastalNode)
            {
                realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 377.086;
                realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 365.983;
                realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("AirzoneHVACBrush") as DrawingBrush;
            }
        }

        /// <summary>
        /// Calls the parameterless base constructor and passes no resource dictionary path. Every
        /// brush key used by the callbacks still has to be found by FindResource from this control.
        /// </summary>
        public RealisticThirdPartyHVACController()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets width 45 for the kit pictures but, except for GulliverTools_CoastalNode, which gets
        /// 377.086 by 365.983, never touches the height. The height therefore stays at whatever
        /// the model callback last left, for example 50 after its reset, or unset if that callback
        /// never ran.
        /// </summary>
        private static void ModelAppearanceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var realisticThirdPartyHVACController = (RealisticThirdPartyHVACController)sender;
            realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 45;
            switch ((HVACControllerKits)e.NewValue)
            {
                case HVACControllerKits.Hospitality:
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("HospitalityFCUDrawingBrush") as DrawingBrush;
                    break;
                case HVACControllerKits.Residential:
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("ResidentialFCUDrawingBrush") as DrawingBrush;
                    break;
                case HVACControllerKits.RaspberryPi_BACnet:
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("BacNetDrawingBrush") as DrawingBrush;
                    break;
                case HVACControllerKits.GulliverTools_CoastalNode:
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 377.086;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Height = 365.983;
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("AirzoneHVACBrush") as DrawingBrush;
                    break;
                // None and any other kit get the generic picture at width 90, twice the kit width.
                default:
                    realisticThirdPartyHVACController.ThirdPartyHVACRectangle.Fill = realisticThirdPartyHVACController.FindResource("Generic3rdPartyHVACControllerDrawingBrush") as DrawingBrush;
                    realisticThirdPartyHVACController.ThirdPartyHVACGrid.Width = 90;
                    break;
            }
        }
    }
}

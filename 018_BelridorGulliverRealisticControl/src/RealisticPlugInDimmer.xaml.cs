/*
 * Draws a plug-in dimmer or switch by filling the Device rectangle with a drawing brush picked
 * from the PID dictionary, whose path it passes to the base constructor. PlugInDimmerType and
 * PIDColor both feed the same lookup, so a change to either one recomputes the brush from the
 * current pair. A type change also resizes DeviceGrid for the European and outdoor models. WPF
 * does not run change callbacks for default values, so nothing is drawn until one of the two
 * properties is set.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPlugInDimmer : RealisticControlBase
    {
        /// <summary>
        /// Relative path passed to the base constructor; the programmable dimmer uses the same
        /// dictionary path.
        /// </summary>
        private const string ResourceDictionaryName = "PID/PIDResources.xaml";

        public RealisticPlugInDimmer()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        public static readonly DependencyProperty PlugInDimmerTypeProperty =
            DependencyProperty.Register("PlugInDimmerType", typeof(ModelAppearanceType.PlugInDimmer), typeof(RealisticPlugInDimmer),
             new UIPropertyMetadata(ModelAppearanceType.PlugInDimmer.Switch, PlugInDimmerTypeChanged));
        public ModelAppearanceType.PlugInDimmer PlugInDimmerType
        {
            get { return (ModelAppearanceType.PlugInDimmer)GetValue(PlugInDimmerTypeProperty); }
            set { SetValue(PlugInDimmerTypeProperty, value); }
        }

        /// <summary>
        /// Refills Device first, then adjusts the grid: European sets the width to 150 and outdoor
        /// sets the height to 448.642. Other types leave the grid size as it was, so a size set by
        /// an earlier type stays after switching to another type.
        /// </summary>
        private static void PlugInDimmerTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPlugInDimmer owner = (RealisticPlugInDimmer)d;
            owner.Device.Fill = GetDrawingBrushForCSD(owner);
            if(owner.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.EuropeanPlugInDimmer)
            {
                owner.DeviceGrid.Width = 150d;
            }
            else if(owner.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.OutdoorPlugInDimmer)
            {
                owner.DeviceGrid.Height = 448.642;
            }
        }

        public static readonly DependencyProperty PIDColorProperty =
            DependencyProperty.Register("PIDColor", typeof(string), typeof(RealisticPlugInDimmer),
            new UIPropertyMetadata("", new PropertyChangedCallback(PIDColorChanged)));

        public string PIDColor
        {
            get { return (string)GetValue(PIDColorProperty); }
            set { SetValue(PIDColorProperty, value); }
        }

        /// <summary>
        /// A colour cannot pick a picture on its own, so this calls the same lookup as a type
        /// change and uses the current type.
        /// </summary>
        private static void PIDColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPlugInDimmer owner = (RealisticPlugInDimmer)d;
            owner.Device.Fill = GetDrawingBrushForCSD(owner);
        }

        /// <summary>
        /// Picks the brush by colour code first, then by type. Any unmatched pair returns null,
        /// which clears Device's fill. Examples are "AW" with any type other than European, or a
        /// colour code outside the four cases. FindResource throws when a key is missing, while the
        /// as cast gives null if the resource is not a DrawingBrush.
        /// </summary>
        private static System.Windows.Media.DrawingBrush GetDrawingBrushForCSD(RealisticPlugInDimmer csd)
        {
            System.Windows.Media.DrawingBrush brush = null;

            switch(csd.PIDColor)
            {
                case "AW":
                    if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.EuropeanPlugInDimmer)
                    brush = csd.FindResource("EuropeanPlugInDimmer-White-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                // Only the European and outdoor types have a picture under this code, and the
                // outdoor type reuses the outdoor switch brush.
                case "BL":
                    if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.EuropeanPlugInDimmer)
                    brush = csd.FindResource("EuropeanPlugInDimmerDrawingBrush") as System.Windows.Media.DrawingBrush;
                    else if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.OutdoorPlugInDimmer)
                    {
                        brush = csd.FindResource("OutdoorPluginSwitchDrawingBrush") as System.Windows.Media.DrawingBrush;
                    }
                    break;
                // Switch and SinglePlugInDimmer share one picture here, while SinglePlugInSwitch
                // has its own.
                case "SW":
                    if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.SinglePlugInDimmer)
                    {
                        brush = csd.FindResource("SinglePlugPlugInDimmer-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    }                             
                    else if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.SinglePlugInSwitch)
                    {
                        brush = csd.FindResource("PlugInSwitch-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    }
                    else if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.Switch)
                    {
                        brush = csd.FindResource("SinglePlugPlugInDimmer-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    }
                    break;
                // Mirrors the SW branch with the black keys. For example, "MN" with
                // SinglePlugInSwitch resolves to PlugInSwitch-Black-DrawingBrush.
                case "MN":
                    if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.SinglePlugInDimmer)
                    {
                        brush = csd.FindResource("SinglePlugPlugInDimmer-Black-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    }
                    else if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.SinglePlugInSwitch)
                    {
                        brush = csd.FindResource("PlugInSwitch-Black-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    }
                    else if(csd.PlugInDimmerType == ModelAppearanceType.PlugInDimmer.Switch)
                    {
                        brush = csd.FindResource("SinglePlugPlugInDimmer-Black-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    }
                    break;
            }         
            return brush;
        }

        
    }
}

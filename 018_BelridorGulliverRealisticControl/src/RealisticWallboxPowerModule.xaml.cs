/*
 * Draws a wallbox power module whose picture follows the WallboxPowerModule enum property. Setting
 * that property runs the change callback, which maps three of the enum's values to DrawingBrush
 * resource keys and assigns the result to the Device rectangle named in the markup. The
 * constructor passes the wallbox resource dictionary path to RealisticControlBase and then builds
 * the markup, which assigns Device.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.RealisticControls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Display object for a wallbox power module.
    /// </summary>
    public partial class RealisticWallboxPowerModule : RealisticControlBase
    {
        private const string ResourceDictionaryName = @"WallboxPowerModule/WallboxPowerModuleResources.xaml";

        /// <summary>
        /// Construct a display object to represent a wallbox power module programmable object.
        /// </summary>
        public RealisticWallboxPowerModule()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }


        /// <summary>
        /// Dependency property for the WallboxPowerModule property.
        /// </summary>
        public static readonly DependencyProperty WallboxPowerModuleProperty = DependencyProperty.Register("WallboxPowerModule",
                                                                                                            typeof(WallboxPowerModule),
                                                                                                            typeof(RealisticWallboxPowerModule),
                                                                                                            new UIPropertyMetadata(default(WallboxPowerModule),
                                                                                                                                    new PropertyChangedCallback(WallboxPowerModuleTypeChanged)));


        /// <summary>
        /// Gets or sets the wallbox power module type.
        /// </summary>
        public WallboxPowerModule WallboxPowerModule
        {
            get { return (WallboxPowerModule)GetValue(WallboxPowerModuleProperty); }
            set { SetValue(WallboxPowerModuleProperty, value); }
        }


        /// <summary>
        /// WallboxPowerModuleTypeChanged
        /// </summary>
        private static void WallboxPowerModuleTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticWallboxPowerModule visorControl = ((RealisticWallboxPowerModule)d);

            // The default is the enum's zero value, and WPF does not call the callback when a
            // value is left unchanged, so Device keeps its markup Fill until the property first
            // changes. Values other than LWPM, HwiFwd and Integrale match no case and leave the
            // current brush in place. For example, switching from HwiFwd to such a value keeps the
            // HwiFwd drawing on screen.
            switch ((WallboxPowerModule)e.NewValue)
            {
                case WallboxPowerModule.LWPM:
                    {
                        // FindResource throws if the key is absent, and as turns a resource that
                        // is not a brush into null, which clears the picture.
                        visorControl.Device.Fill = visorControl.FindResource("WallboxPowerModule-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case WallboxPowerModule.HwiFwd:
                    {
                        visorControl.Device.Fill = visorControl.FindResource("HWIWallboxPowerModuleDrawingBrush") as DrawingBrush;
                        break;
                    }
                case WallboxPowerModule.Integrale:
                    {
                        visorControl.Device.Fill = visorControl.FindResource("Integrale-HWIWPM-DrawingBrush") as DrawingBrush;
                        break;
                    }
            }
        }
    }
}

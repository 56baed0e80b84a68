/*
 * Shows a Limelight gateway whose artwork follows GatewayType. When that property changes, a
 * static callback casts the sender back to this control and replaces the Fill of its Device
 * element. For the Ethernet model it uses the Ethernet gateway drawing, and for the large model it
 * uses the large gateway drawing, each looked up by key.
 */
#nullable disable
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.WpfResources;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticLimelightGateway.xaml
    /// </summary>
    public partial class RealisticLimelightGateway : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Limelight/LimelightResources.xaml";
        /// <summary>
        /// The default is the enum's default value, and WPF runs the callback only when the value
        /// actually changes. Setting the default therefore never swaps the brush, so Device keeps
        /// the fill from its XAML.
        /// </summary>
        public static readonly DependencyProperty GatewayTypeProperty =
            DependencyProperty.Register("GatewayType", typeof(ModelAppearanceType.Limelight), typeof(RealisticLimelightGateway), new UIPropertyMetadata(default(ModelAppearanceType.Limelight), new PropertyChangedCallback(GatwayTypeChanged)));

        public ModelAppearanceType.Limelight GatewayType
        {
            get { return (ModelAppearanceType.Limelight)this.GetValue(GatewayTypeProperty); }
            set { this.SetValue(GatewayTypeProperty, value); }
        }

        /// <summary>
        /// Values other than the two handled cases leave Device.Fill exactly as it was.
        /// </summary>
        private static void GatwayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            var control = (RealisticLimelightGateway)d;
            var gatewayType = (ModelAppearanceType.Limelight)e.NewValue;

            switch (gatewayType)
            {
                case ModelAppearanceType.Limelight.LimelightMasterGWEthernet:
                    {
                        // FindResource throws if no resource with the key is found, and the as
                        // cast gives null if the resource is not a DrawingBrush.
                        control.Device.Fill = control.FindResource("LimelightEthernetGatewayDrawingBrush") as DrawingBrush;
                    }
                    break;
                case ModelAppearanceType.Limelight.LimelightMasterGWLarge:
                    {
                        control.Device.Fill = control.FindResource("LimelightGatewayDrawingBrush") as DrawingBrush;
                    }
                    break;
            }
        }

        public RealisticLimelightGateway() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}

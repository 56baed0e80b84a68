/*
 * Shows a Limelight radio module whose picture depends on RadioModuleType. When that property
 * changes, the callback picks the internal or external module drawing and assigns it to the Fill
 * of the Device element. Both drawings come by key from the Limelight resources, which are the
 * same dictionary the gateway control names.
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
    /// Interaction logic for RealisticLimelightRadioModule.xaml
    /// </summary>
    public partial class RealisticLimelightRadioModule : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Limelight/LimelightResources.xaml";
        /// <summary>
        /// The callback fires only on a real change of value, so a module left at the enum default
        /// shows whatever fill its XAML gives Device.
        /// </summary>
        public static readonly DependencyProperty RadioModuleTypeProperty =
            DependencyProperty.Register("RadioModuleType", typeof(ModelAppearanceType.Limelight), typeof(RealisticLimelightRadioModule), new UIPropertyMetadata(default(ModelAppearanceType.Limelight), new PropertyChangedCallback(RadioModuleTypeChanged)));

        public ModelAppearanceType.Limelight RadioModuleType
        {
            get { return (ModelAppearanceType.Limelight)this.GetValue(RadioModuleTypeProperty); }
            set { this.SetValue(RadioModuleTypeProperty, value); }
        }

        /// <summary>
        /// Only the internal and external module values change the artwork, and any other Limelight
        /// value, such as a gateway type, is ignored.
        /// </summary>
        private static void RadioModuleTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            var control = (RealisticLimelightRadioModule)d;
            var radioModuleType = (ModelAppearanceType.Limelight)e.NewValue;

            switch (radioModuleType)
            {
                case ModelAppearanceType.Limelight.LimelightInternalRadioModule:
                    {
                        // A missing key makes FindResource throw, while a resource of another type
                        // becomes null through the as cast and clears the fill.
                        control.Device.Fill = control.FindResource("LimelightInternalRadioModuleDrawingBrush") as DrawingBrush;
                    }
                    break;
                case ModelAppearanceType.Limelight.LimelightExternalRadioModule:
                    {
                        control.Device.Fill = control.FindResource("LimelightExternalRadioModuleDrawingBrush") as DrawingBrush;
                    }
                    break;
            }
        }

        public RealisticLimelightRadioModule() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}

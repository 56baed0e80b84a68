/*
 * Draws a Phoenix processor module and swaps its drawing brush by processor appearance type. The
 * resource dictionary path passed to the base lets FindResource resolve the brush keys, and the
 * AppearanceType change callback paints the Device shape.
 */
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPhoenixModule : RealisticControlBase 
    {
        #region Constructor(s)

        private const string ResourceDictionaryName = "Phoenix/PhoenixResources.xaml";
        
        public RealisticPhoenixModule()
            :base(ResourceDictionaryName)                              
        {
            InitializeComponent();            
        }

        #endregion

        #region Dependency Properties
        
        /// <summary>
        /// The registered type Processor is ModelAppearanceType.Processor, reached through the
        /// static using. No default value is given and the callback runs only on a change, so no
        /// brush is set until a value different from the enum's default is assigned.
        /// </summary>
        public static readonly DependencyProperty AppearanceTypeProperty =
            DependencyProperty.Register("AppearanceType", typeof(Processor),
            typeof(RealisticPhoenixModule),
            new UIPropertyMetadata(new PropertyChangedCallback(ModelAppearanceChanged)));

        public ModelAppearanceType.Processor AppearanceType
        {
            get
            {
                return (ModelAppearanceType.Processor)GetValue(AppearanceTypeProperty);
            }
            set
            {
                SetValue(AppearanceTypeProperty, value);
            }
        }

        #endregion

        #region Private Methods

        private static void ModelAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPhoenixModule rpm = (RealisticPhoenixModule)d;

            // Two variants share each brush: P1L2E and P2P1L2E use the 1L1E artwork, and P2L2E and
            // P2P2L2E use the 2L2E artwork. Any other processor value leaves the current fill
            // unchanged.
            switch ((ModelAppearanceType.Processor)e.NewValue)
            {
                case Processor.P1L2E:
                case Processor.P2P1L2E:
                    rpm.Device.Fill = rpm.FindResource("RealisticPhoenix1L1EDrawingBrush") as DrawingBrush; 
                    break;

                case Processor.P2L2E:
                case Processor.P2P2L2E:
                    rpm.Device.Fill = rpm.FindResource("RealisticPhoenix2L2EDrawingBrush") as DrawingBrush; 
                    break;
            }
        }
        
        #endregion
    }
}

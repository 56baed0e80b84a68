/*
 * Draws a quantum hub module whose artwork follows the hub appearance type. The change callback
 * looks up a drawing brush in the Phoenix resources and paints the hub shape with it; the recessed
 * variants also resize the frame. The base constructor receives the resource dictionary path so
 * FindResource can resolve the brush keys.
 */
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.QuantumHubs;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPhoenixQunatumHubModule : RealisticControlBase 
    {
        #region Constructor(s)

        private const string ResourceDictionaryName = "Phoenix/PhoenixResources.xaml";
        
        public RealisticPhoenixQunatumHubModule()
            :base(ResourceDictionaryName)                              
        {
            InitializeComponent();            
            defaultFrameWidth = frame.Width;
            defaultFrameHeight = frame.Height;
        }

        private readonly double defaultFrameWidth;
        private readonly double defaultFrameHeight;

        #endregion

        #region Dependency Properties
        
        /// <summary>
        /// The callback runs only when the value changes, so the default enum value paints nothing
        /// until another value is set.
        /// </summary>
        public static readonly DependencyProperty AppearanceTypeProperty =
            DependencyProperty.Register("AppearanceType", typeof(QuantumHubs),
            typeof(RealisticPhoenixQunatumHubModule),
            new UIPropertyMetadata(new PropertyChangedCallback(AppearanceTypeChanged)));

        public ModelAppearanceType.QuantumHubs AppearanceType
        {
            get
            {
                return (ModelAppearanceType.QuantumHubs)GetValue(AppearanceTypeProperty);
            }
            set
            {
                SetValue(AppearanceTypeProperty, value);
            }
        }

        #endregion

        #region Private Methods

        private static void AppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPhoenixQunatumHubModule rpm = (RealisticPhoenixQunatumHubModule)d;

            // Each hub variant maps to one brush key. A value not listed here leaves both the fill
            // and the frame size as they were.
            switch ((QuantumHubs)e.NewValue)
            {
                case LEDLM1L:
                    rpm.hub.Fill = rpm.FindResource("RealisticQP5_1LDrawingBrush") as DrawingBrush;
                    rpm.RestoreFrameSize();
                    break;
                case LEDLM2L:
                    rpm.hub.Fill = rpm.FindResource("RealisticQP5_2LDrawingBrush") as DrawingBrush;
                    rpm.RestoreFrameSize();
                    break;
                case Phonenix1L2ELinear:
                    rpm.hub.Fill = rpm.FindResource("RealisticQP5_2L_EMDrawingBrush") as DrawingBrush;
                    rpm.RestoreFrameSize();
                    break;
                case LEDLM4L:
                    rpm.hub.Fill = rpm.FindResource("RealisticQP5_4LDrawingBrush") as DrawingBrush;
                    rpm.RestoreFrameSize();
                    break;
                // All three recessed variants set the frame to 290 by 255. The other listed cases
                // restore the frame size it had when the control was created.
                case Recessed1L2E:
                    rpm.hub.Fill = rpm.FindResource("RealisticPhoenix1L2EDrawingBrush") as DrawingBrush;
                    rpm.frame.Width = 290;
                    rpm.frame.Height = 255;
                    break;
                case Recessed2L2E:
                    rpm.hub.Fill = rpm.FindResource("RealisticPhoenix2L2EDrawingBrush") as DrawingBrush;
                    rpm.frame.Width = 290;
                    rpm.frame.Height = 255;
                    break;
                case Recessed2L1E:
                    rpm.hub.Fill = rpm.FindResource("RealisticPhoenix2L1EDrawingBrush") as DrawingBrush;
                    rpm.frame.Width = 290;
                    rpm.frame.Height = 255;
                    break;
                case FeatureHub2E1L:
                    rpm.hub.Fill = rpm.FindResource("RealisticQP8DrawingBrush") as DrawingBrush;
                    rpm.RestoreFrameSize();
                    break;
            }
        }

        private void RestoreFrameSize()
        {
            frame.Width = defaultFrameWidth;
            frame.Height = defaultFrameHeight;
        }

        #endregion
    }
}

/*
 * Shows the picture of a system processor. Setting ModelAppearance runs a callback that picks a
 * drawing brush by the processor appearance and assigns it to the fill of the Device rectangle.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticQSProcessor.xaml
	/// </summary>
	public partial class RealisticQSProcessor : RealisticControlBase
	{

        #region Dependency Properties

        /// <summary>
        /// Identifies the ModelAppearance dependency property.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.Processor), typeof(RealisticQSProcessor), new UIPropertyMetadata(ModelAppearanceChanged));

        #endregion

        /// <summary>
        /// Relative path of the resource dictionary handed to the base constructor; the processor
        /// brush keys are looked up from this control.
        /// </summary>
        private const string ResourceDictionaryName = "QSProcessor/QSProcessorResources.xaml";

        /// <summary>
        /// Gets or sets the ModelAppearance.
        /// </summary>
        public ModelAppearanceType.Processor ModelAppearance
        {
            get { return (ModelAppearanceType.Processor)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }

        /// <summary>
        /// This method will get called when a change to ModelAppearance Property of the Processor control  has occured.
        /// Based on the value of ModelAppearance will determine which of the realistic Processor control is visible.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ModelAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticQSProcessor processor = (RealisticQSProcessor)d;

            // The value can never be null, because the property is typed to the Processor enum.
            // The callback runs only when the value actually changes and not for the unset
            // default, so nothing here gives Device a brush until ModelAppearance is first set.
            switch ((ModelAppearanceType.Processor)e.NewValue)
            {
                /* based on the value of the ModelAppearance property the color or image for the processor will change */

                case ModelAppearanceType.Processor.HQP6_2Link:
                    // FindResource throws if the key is missing. If the resource is not a
                    // DrawingBrush, the as cast gives a null fill and leaves the rectangle empty.
                    processor.Device.Fill = processor.FindResource("HQP6_2LinkProcessorDrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.Processor.HQP6_1Link:
                    processor.Device.Fill = processor.FindResource("HQP6_1LinkProcessorDrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.Processor.MDU_2ChLink:
                    processor.Device.Fill = processor.FindResource("MDU2LinkProcessorDrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.Processor.MDU_1ChLink:
                    processor.Device.Fill = processor.FindResource("MDU1LinkProcessorDrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.Processor.GCU_2ChLink:
                    processor.Device.Fill = processor.FindResource("GCU2LinkProcessorDrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.Processor.GCU_1ChLink:
                    processor.Device.Fill = processor.FindResource("GCU1LinkProcessorDrawingBrush") as DrawingBrush;
                    break;
                // Every appearance not listed above gets the generic processor brush, so any value
                // that is set yields a picture.
                default:
                    processor.Device.Fill = processor.FindResource("QSProcessorDrawingBrush") as DrawingBrush;
                    break;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RealisticQSProcessor() : base(ResourceDictionaryName)
        {
            // Builds Device from the XAML; the callback writes to it, so this must run before
            // ModelAppearance is set.
            this.InitializeComponent();            
        }
    }

}

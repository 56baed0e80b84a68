/*
 * Draws a processor by filling the JanusProcessor rectangle with a DrawingBrush picked from the
 * model appearance and the finish colour. Both dependency properties share one change callback, so
 * the brush is picked again whenever either changes, and the order they are set in does not
 * matter.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticJanusProcessor.xaml
    /// </summary>
    public partial class RealisticJanusProcessor : RealisticControlBase
    {
        private const string ResourcesDictionaryName = "JanusProcessor/RealisticJanusProcessorResources.xaml";
        /// <summary>
        /// The dictionary is given to the base before InitializeComponent, so it can hold the brush
        /// keys that the callback looks up.
        /// </summary>
        public RealisticJanusProcessor() : base(ResourcesDictionaryName)
        {
            this.InitializeComponent();
        }

        #region construct

        public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.Processor), typeof(RealisticJanusProcessor), new UIPropertyMetadata(OnPropertyChanged));
        public static readonly DependencyProperty ColorInfoProperty = DependencyProperty.Register("ColorInfo", typeof(ColorInfo), typeof(RealisticJanusProcessor), new UIPropertyMetadata(OnPropertyChanged));
        #endregion

        #region properties

        public ModelAppearanceType.Processor ModelAppearance
        {
            get { return (ModelAppearanceType.Processor)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }

        public ColorInfo ColorInfo
        {
            get { return (ColorInfo)GetValue(ColorInfoProperty); }
            set { SetValue(ColorInfoProperty, value); }
        }

        #endregion

        #region methods

        /// <summary>
        /// Reads both current property values rather than e.NewValue, which lets one callback serve
        /// both properties.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticJanusProcessor realisticUserControl = (RealisticJanusProcessor)d;
            switch (realisticUserControl.ModelAppearance)
            {
                // Realistic Janus Processor(RealisticJanusProcessorBrush - GUL-104359)
                case ModelAppearanceType.Processor.Janus:
                    realisticUserControl.JanusProcessor.Fill = realisticUserControl.FindResource("RealisticJanusProcessorBrush") as DrawingBrush;
                    break;

                // Realistic Clear Connect Processor(RealisticClearConnectDrawingBrush - GUL-104473)
                case ModelAppearanceType.Processor.ClearConnect:
                    // Only the abbreviation "BL" picks the -BL key. For example, ClearConnect with
                    // "BL" uses RealisticClearConnectDrawingBrush-BL, while a null ColorInfo or
                    // any other abbreviation uses the plain key.
                    var drawingBrushKey = realisticUserControl.ColorInfo?.Abbreviation == "BL" ?
                        "RealisticClearConnectDrawingBrush-BL" : "RealisticClearConnectDrawingBrush";
                    // FindResource throws if the key is missing, and the as-cast leaves Fill null
                    // if the resource is not a DrawingBrush.
                    realisticUserControl.JanusProcessor.Fill = realisticUserControl.FindResource(drawingBrushKey) as DrawingBrush;
                    break;

                // Any other model leaves the rectangle's existing Fill unchanged.
                default:
                    break;
            }
        }

        #endregion

    }
}

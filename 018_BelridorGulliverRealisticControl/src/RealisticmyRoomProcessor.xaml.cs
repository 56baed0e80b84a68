/*
 * Shows a room processor or appliance picture chosen by ModelAppearance. The change callback sets
 * the Device rectangle's Fill to a drawing brush looked up by key and sizes the Frame grid around
 * it. The two processor variants use a 289.639 by 371.239 frame, and the three XC appliance
 * variants use 290 by 255. The constructor passes the base class its resource file path and builds
 * the layout, which must exist before the callback touches Frame and Device.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Media;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Realistic Control for the RealisticmyRoomProcessor.
    /// </summary>
    public partial class RealisticmyRoomProcessor : RealisticControlBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RealisticmyRoomProcessor() : base("myRoomProcessor/myRoomProcessorResources.xaml")
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Model Appearance

        /// <summary>
        /// No default value is given, so the property starts at the enum's default value. That
        /// starting value never runs the callback, so frame size and fill come from the layout
        /// until a different value is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ModelAppearanceProperty =
                      System.Windows.DependencyProperty.Register("ModelAppearance",
                      typeof(ModelAppearanceType.MyRoom),
                      typeof(RealisticmyRoomProcessor),
                      new System.Windows.UIPropertyMetadata(new System.Windows.PropertyChangedCallback(ModelAppearanceChanged)));


        public ModelAppearanceType.MyRoom ModelAppearance
        {
            get { return (ModelAppearanceType.MyRoom)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }

        /// <summary>
        /// For example, setting MyRoomXC2PortAppliance gives Frame a size of 290 by 255 and fills
        /// Device with the two-port brush. Any enum value not listed leaves both the size and the
        /// fill from the previous choice.
        /// </summary>
        private static void ModelAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticmyRoomProcessor r = ((RealisticmyRoomProcessor)(d));

            // Each case sets fill and size independently, so their order within a case does not
            // matter.
            switch ((ModelAppearanceType.MyRoom)e.NewValue)
            {
                // FindResource throws for a missing key. Because of the "as" cast, a resource that
                // exists but is not a DrawingBrush leaves Fill null, so nothing is drawn.
                case ModelAppearanceType.MyRoom.MyRoomProcessor:
                    r.Frame.Width = 289.639d;
                    r.Frame.Height = 371.239d;                    
                    r.Device.Fill = r.FindResource("MyRoomProcDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;

                // This case uses the same frame size as the plain processor and differs only in
                // artwork.
                case ModelAppearanceType.MyRoom.MyRoomProcessorHO2Port:
                    r.Frame.Width = 289.639d;
                    r.Frame.Height = 371.239d;
                    r.Device.Fill = r.FindResource("MyRoomProc1DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;

                // The XC appliance cases share the shorter 290 by 255 frame.
                case ModelAppearanceType.MyRoom.MyRoomXCAppliance:                    
                    r.Device.Fill = r.FindResource("MyRoomXC1LinkProcDrawingBrush") as System.Windows.Media.DrawingBrush;
                    r.Frame.Width = 290d;
                    r.Frame.Height = 255d;
                    break;

                // The hotel integration appliance reuses the XC frame size with its own brush key.
                case ModelAppearanceType.MyRoom.MyRoomXCHotelIntegrationAppliance:
                    r.Device.Fill = r.FindResource("MyRoomXCHotelIntegrationApplianceDrawingBrush") as System.Windows.Media.DrawingBrush;
                    r.Frame.Width = 290d;
                    r.Frame.Height = 255d;
                    break;

                // The two-port appliance has the same size as the single-link appliance; only the
                // brush key differs.
                case ModelAppearanceType.MyRoom.MyRoomXC2PortAppliance:                    
                    r.Device.Fill = r.FindResource("MyRoomXC2LinkProcDrawingBrush") as System.Windows.Media.DrawingBrush;
                    r.Frame.Width = 290d;
                    r.Frame.Height = 255d;
                    break;
            }
        }

        #endregion Model Appearance
    }
}

/*
 * Draws a programmable wall control by filling the Device rectangle with a DrawingBrush from the
 * shared Maestro resource dictionary, chosen by the Insert kit. Only three kits have artwork here;
 * every other value, None included, leaves whatever Fill was set before.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.ResourceInfo;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticMaestroProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticMaestroProgrammableDevice
    {
        // Resource Dictionary to load   
        private const string ResourceDictionaryName = "Maestro/MaestroResources.xaml";

        public static readonly DependencyProperty InsertProperty =
                   DependencyProperty.Register("Insert",
                                                typeof(ModelAppearanceType.MaestroColorChangeKits),
                                                typeof(RealisticMaestroProgrammableDevice),
                                                new UIPropertyMetadata(ModelAppearanceType.MaestroColorChangeKits.None, InsertChanged));

        /// <summary>
        /// Passes the shared dictionary name to the RealisticProgrammableDevice base.
        /// InitializeComponent then creates the named Device rectangle that the Insert handler
        /// fills.
        /// </summary>
        public RealisticMaestroProgrammableDevice() : base(ResourceDictionaryName)
        {
            InitializeComponent();

        }
        /// <summary>
        /// Plain wrapper over InsertProperty. XAML and bindings set the dependency property
        /// directly, so only InsertChanged reacts to a change.
        /// </summary>
        public ModelAppearanceType.MaestroColorChangeKits Insert
        {
            get
            {
                return (ModelAppearanceType.MaestroColorChangeKits)base.GetValue(InsertProperty);
            }
            set
            {
                base.SetValue(InsertProperty, value);
            }
        }

        /// <summary>
        /// Insert property changed handler.
        /// </summary>
        /// <param name="obj">sender dependency object.</param>
        /// <param name="args">args.</param>
        private static void InsertChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The property is registered with this class as owner, so the sender is always a
            // RealisticMaestroProgrammableDevice.
            var insert = (RealisticMaestroProgrammableDevice)obj;

            // WPF calls this only when the value changes, so the default None is never seen at
            // construction. These three kits use the same brush keys as RealisticMaestroDevice,
            // with no margin change.
            switch ((ModelAppearanceType.MaestroColorChangeKits)args.NewValue)
            {
                case ModelAppearanceType.MaestroColorChangeKits.DimmerWithLEDsAndRocker:
                    insert.Device.Fill = insert.FindResource(ResourceInfo.MaestroDimmerWithLEDsAndRockerDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.OneLED:
                    insert.Device.Fill = insert.FindResource(ResourceInfo.MaestroOneLEDDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.FanSpeedControl:
                    insert.Device.Fill = insert.FindResource(ResourceInfo.MaestroFanSpeedControlDrawingBrush) as DrawingBrush;
                    break;
            }
        }
    }
}

/*
 * Draws a wall keypad whose artwork and width follow the ModelAppearanceType dependency property.
 * Setting that property runs ModelAppearanceTypeChanged. The callback maps the chosen layout to
 * one of two fixed widths for the DeviceGrid element, and to a DrawingBrush resource that it
 * paints into the Device rectangle. Both named elements come from the markup built in the
 * constructor. The picture changes only through that callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{ 
    public partial class RealisticAlisseKeypad : RealisticControlBase
    {
        #region Dependency Properties
        /// <summary>
        /// ModelAppearanceType dependency property
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceTypeProperty =
            DependencyProperty.Register(nameof(ModelAppearanceType), typeof(ModelAppearanceType.AlisseKeypads), typeof(RealisticAlisseKeypad),
                new FrameworkPropertyMetadata(default(ModelAppearanceType.AlisseKeypads), FrameworkPropertyMetadataOptions.AffectsRender, ModelAppearanceTypeChanged));
        #endregion
        /// <summary>
        /// Passed to the base constructor; the puck control passes the same name, so both controls
        /// draw from one resource set.
        /// </summary>
        private const string ResourceDictionaryName = "AlisseKeypad/AlisseKeypadResources.xaml";
        /// <summary>
        /// Grid width for every one- and two-column layout, Column3B and Column2B1B among them, in
        /// WPF device-independent units.
        /// </summary>
        internal const double WidthForOneOrTwoColumnKeypad = 220;
        /// <summary>
        /// Grid width used only by Column1B1B1B, Column2B2B2B, Column3B3B3B, Column3B1B1B and
        /// Column3B3B1B, 75 units wider than the narrow case.
        /// </summary>
        internal const double WidthForThreeColumnKeypad = 295;
        #region Constructor
        public RealisticAlisseKeypad()
            : base(ResourceDictionaryName)
        {
            // Builds the DeviceGrid and Device elements from the markup; the change callback
            // writes to both, so no value may be applied before this runs.
            this.InitializeComponent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// ModelAppearanceType
        /// </summary>
        public ModelAppearanceType.AlisseKeypads ModelAppearanceType
        {
            get
            {
                return (ModelAppearanceType.AlisseKeypads)GetValue(ModelAppearanceTypeProperty);
            }
            set
            {
                // WPF calls ModelAppearanceTypeChanged only when the stored value actually
                // changes, so assigning the current value again redraws nothing.
                SetValue(ModelAppearanceTypeProperty, value);
            }
        }
        #endregion

        #region Private Static Methods
        /// <summary>
        /// Runs after each change of ModelAppearanceType, with d as the keypad whose value changed.
        /// The default value is default(ModelAppearanceType.AlisseKeypads), and WPF does not call
        /// this callback for that initial value, so a keypad left at it keeps the width and fill
        /// its markup gives it.
        /// </summary>
        private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticAlisseKeypad alisseKeypad = (RealisticAlisseKeypad)d;
            // Each case sets the grid width first and then looks up a brush by key; for example,
            // Column1B1B1B sets a width of 295 and fills Device with the
            // AlisseKeypad3Column1B1B1BKeypad brush.
            switch ((ModelAppearanceType.AlisseKeypads)e.NewValue)
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column1B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    // FindResource searches this control, its ancestors and the application
                    // resources, and throws if the key is missing; the as cast leaves Fill null if
                    // the found resource is not a DrawingBrush.
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad1Column1BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column2B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad1Column2BKeypad") as System.Windows.Media.DrawingBrush; 
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column3B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad1Column3BKeypad") as System.Windows.Media.DrawingBrush; 
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column1B1B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad2Column1B1BKeypad") as System.Windows.Media.DrawingBrush; 
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column2B2B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad2Column2B2BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column3B3B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad2Column3B3BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column1B1B1B:
                    SetWidthForThreeColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad3Column1B1B1BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column2B2B2B:
                    SetWidthForThreeColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad3Column2B2B2BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column3B3B3B:
                    SetWidthForThreeColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad3Column3B3B3BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column2B1B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad2Column1B3BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column3B1B1B:
                    SetWidthForThreeColumnKeypad(alisseKeypad);                    
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad3Column1B3B3BKeypad") as System.Windows.Media.DrawingBrush; 
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column3B3B1B:
                    SetWidthForThreeColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad3Column3B3B1BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.Column3B1B:
                    SetWidthForOneOrTwoColumnKeypad(alisseKeypad);
                    alisseKeypad.Device.Fill = alisseKeypad.FindResource("AlisseKeypad2Column3B1BKeypad") as System.Windows.Media.DrawingBrush;
                    break;
                // Any other value leaves the previous width and fill in place.
                default:
                    break;
            }
        }
        /// <summary>
        /// Writes the narrow width onto the given keypad's DeviceGrid; the Device rectangle has no
        /// size of its own in the markup, so it stretches to that grid.
        /// </summary>
        private static void SetWidthForOneOrTwoColumnKeypad(RealisticAlisseKeypad npKeypad)
        {
            npKeypad.DeviceGrid.Width = WidthForOneOrTwoColumnKeypad;            
        }
        /// <summary>
        /// Same as the narrow helper, but sets the three-column width of 295.
        /// </summary>
        private static void SetWidthForThreeColumnKeypad(RealisticAlisseKeypad npKeypad)
        {
            npKeypad.DeviceGrid.Width = WidthForThreeColumnKeypad;
        }
        
        #endregion
    }
}

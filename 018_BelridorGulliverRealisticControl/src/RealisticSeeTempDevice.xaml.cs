/*
 * Shows a temperature-display control whose faceplate artwork depends on the chosen scale. Setting
 * Insert runs InsertChanged, which fills the Device rectangle with the Fahrenheit or Celsius
 * DrawingBrush from the shared Maestro resource dictionary. Any other value clears the fill.
 * Unlike the Maestro device there is no colour handling, so the artwork depends on Insert alone.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.ResourceInfo;




namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticSeeTempDevice
    {
        #region private members and local constants

        /// <summary>
        /// Name of this control's resource dictionary.
        /// </summary>
        private const string ResourceDictionaryName = "Maestro/MaestroResources.xaml";

        #endregion

        #region public static read-only dependency properties

        /// <summary>
        /// Backing dependency property for the Insert property.
        /// </summary>
        public static readonly DependencyProperty InsertProperty =
            DependencyProperty.Register("Insert",
                                        typeof(ModelAppearanceType.seeTempKits),
                                        typeof(RealisticSeeTempDevice),
                                        new UIPropertyMetadata(ModelAppearanceType.seeTempKits.None, InsertChanged));
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the insert kit shown on the device.
        /// </summary>
        public ModelAppearanceType.seeTempKits Insert
        {
            // The wrapper only forwards to GetValue and SetValue. XAML and bindings bypass it, so
            // the reaction to a new value lives in InsertChanged.
            get
            {
                return (ModelAppearanceType.seeTempKits)GetValue(InsertProperty);
            }
            set
            {
                SetValue(InsertProperty, value);
            }
        }

        #endregion
        #region dependency property handlers

        /// <summary>
        /// Insert property changed handler.
        /// </summary>
        /// <param name="d">sender dependency object.</param>
        /// <param name="e">args.</param>
        private static void InsertChanged(DependencyObject d,
                                          DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with this class as owner, so the sender is always a
            // RealisticSeeTempDevice.
            var device = (RealisticSeeTempDevice) d;

            // WPF calls this only when the value changes, so with the default None the Device
            // rectangle stays unfilled until a scale is chosen.
            switch ((ModelAppearanceType.seeTempKits) e.NewValue)
            {
                case ModelAppearanceType.seeTempKits.Fahrenheit:
                    // Fahrenheit uses the key with no scale suffix; Celsius has its own key.
                    device.Device.Fill = device.FindResource(ResourceInfo.SeeTempDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.seeTempKits.Celsius:
                    device.Device.Fill = device.FindResource(ResourceInfo.SeeTempCelsiusDrawingBrush) as DrawingBrush;
                    break;
                // Any value other than the two scales, None included, removes the artwork rather
                // than keeping the previous one.
                default:
                    device.Device.Fill = null;
                    break;
            }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Parameterless ctor.
        /// </summary>
        public RealisticSeeTempDevice() : base(ResourceDictionaryName)
        {
            // Creates the named Device rectangle that InsertChanged fills; before this call Device
            // is null.
            InitializeComponent();
        }

        #endregion
    }
}

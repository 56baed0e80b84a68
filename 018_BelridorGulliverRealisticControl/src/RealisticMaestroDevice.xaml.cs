/*
 * Draws a wall control's faceplate by filling the Device rectangle with a DrawingBrush from the
 * shared Maestro resource dictionary, chosen by the Insert kit value. InsertChanged maps each kit
 * to one brush key. For the double-wide and two-circuit kits it also sets the rectangle's margin
 * so the wider artwork fits. For TwoWayCircuit the artwork also depends on InsertColor, an
 * inherited property whose metadata the static constructor overrides with a white default and a
 * second handler, InsertColorChanged. Both handlers work out the TwoWayCircuit brush from the
 * current pair of values, so Insert and InsertColor can be set in either order with the same
 * result.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.ResourceInfo;






namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticMaestroDevice
    {
        #region private members and local constants

        /// <summary>
        /// Name of this control's resource dictionary.
        /// </summary>
        private const string ResourceDictionaryName = "Maestro/MaestroResources.xaml";

        /// <summary>
        /// Margin of the Device rectangle as set by the XAML, restored before each kit is applied.
        /// </summary>
        private Thickness deviceDefaultMargin;

        #endregion

        #region public static read-only dependency properties

        /// <summary>
        /// Backing dependency property for the Insert property.
        /// </summary>
        public static readonly DependencyProperty InsertProperty =
DependencyProperty.Register("Insert",
                             typeof(ModelAppearanceType.MaestroColorChangeKits),
                             typeof(RealisticMaestroDevice),
                             new UIPropertyMetadata(
                                 ModelAppearanceType.MaestroColorChangeKits.None,
                                 InsertChanged));

        #endregion

        #region static ctor

        /// <summary>
        /// Runs once before any instance is created, so the metadata override below applies to
        /// every RealisticMaestroDevice.
        /// </summary>
        static RealisticMaestroDevice()
        {
            // Overrides InsertColor for this type only: the default becomes a white
            // SolidColorBrush, and InsertColorChanged is attached so a colour change can swap the
            // TwoWayCircuit artwork. With the white default, a TwoWayCircuit device shows the Dark
            // artwork until a black brush is set.
            InsertColorProperty.OverrideMetadata(typeof(RealisticMaestroDevice),
                new UIPropertyMetadata(new SolidColorBrush(Colors.White),
                                       InsertColorChanged));
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the insert kit shown on the device.
        /// </summary>
        public ModelAppearanceType.MaestroColorChangeKits Insert
        {
            // The wrapper only forwards to GetValue and SetValue. XAML and bindings write the
            // dependency property directly, so any reaction to a new kit belongs in InsertChanged,
            // not here.
            get
            {
                return (ModelAppearanceType.MaestroColorChangeKits)GetValue(InsertProperty);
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
        private static void
        InsertChanged(DependencyObject d,
                         DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with this class as owner, so the sender is always a
            // RealisticMaestroDevice.
            var device = (RealisticMaestroDevice)d;

            // WPF calls this only when the value actually changes, so the default None never
            // reaches this switch on a fresh control. Margin is first restored to its XAML value;
            // kits not listed below leave Fill as it was.
            device.Device.Margin = device.deviceDefaultMargin;
            switch ((ModelAppearanceType.MaestroColorChangeKits)e.NewValue)
            {
                case ModelAppearanceType.MaestroColorChangeKits.None:
                    // None removes the artwork, leaving the Device rectangle with no fill.
                    device.Device.Fill = null;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DimmerWithLEDsAndRocker:
                    // FindResource searches this element, its ancestors and the application
                    // resources, and throws if the key is not found. The as-cast yields null if
                    // the resource found is not a DrawingBrush.
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDimmerWithLEDsAndRockerDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.OneLED:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroOneLEDDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.FanSpeedControl:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroFanSpeedControlDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.IR:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroIRDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DualZoneKit:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDualZoneDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DualZoneIRKit:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDualZoneIRDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DimmerRockerOnly:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDimmerRockerOnlyDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DimmerPaddleOnly:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDimmerPaddleOnlyDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DualDimmerSwitch:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDualDimmerSwitchDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DualLightFanDimmer:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDualLightFanDimmerDrawingBrush) as DrawingBrush;
                    break;

                case ModelAppearanceType.MaestroColorChangeKits.DualLightFanDimmerRemote:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroDualLightFanRemoteDimmerDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.SensorDimmer:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroSensorDimmerDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.SensorSwitch:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroSensorSwitchDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.RFSensorDimmer:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroRFSensorDimmerDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.RFSensorSwitch:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroRFSensorSwitchDrawingBrush) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.Occupancy10VDimmer:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroOccupancy10VDimmer) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DoubleWideLightTimer:
                    // The double-wide timer uses the countdown-timer brush and an uneven margin.
                    // Left -3 lets the artwork reach 3 units past the cell's left edge, right 6
                    // pulls it in, and top and bottom 12 shrink its height.
                    device.Device.Fill = device.FindResource(ResourceInfo.CountdownTimerBrush) as DrawingBrush;
                    device.Device.Margin = new Thickness(-3, 12, 6, 12);
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.DoubleWideFanControl:
                    // This kit has its own margin (left 9, top 12, right 7, bottom 10), not the
                    // timer's, so each double-wide kit is positioned on its own.
                    device.Device.Fill = device.FindResource(ResourceInfo.DualDimmerTimerControlBrush) as DrawingBrush;
                    device.Device.Margin = new Thickness(9, 12, 7, 10);
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.TwoWayCircuit:
                    {
                        // The artwork is picked by an exact comparison with Colors.Black: a black
                        // brush gives the Light variant, and any other colour, near-black
                        // included, gives the Dark one. InsertColorChanged repeats the same test,
                        // so the two must be kept in step.
                        SolidColorBrush scb = device.InsertColor as SolidColorBrush;
                        if (scb.Color == Colors.Black)
                        {
                            device.Device.Fill = device.FindResource(ResourceInfo.MaestroTwoBSwitchDrawingBrushLight) as DrawingBrush;
                        }
                        else
                        {
                            device.Device.Fill = device.FindResource(ResourceInfo.MaestroTwoBSwitchDrawingBrushDark) as DrawingBrush;
                        }
                        // A uniform margin of 1 insets this artwork on every side.
                        // InsertColorChanged replaces only Fill, so this margin stays when the
                        // colour later changes.
                        device.Device.Margin = new Thickness(1);
                    }
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.MaestroOccupancyDualCircuitSwitch:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroOccupancyDualCircuitSwitch) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.MaestroOccupancyDualTechSwitch:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroOccupancyDualTechSwitch) as DrawingBrush;
                    break;
                case ModelAppearanceType.MaestroColorChangeKits.MaestroOccupancyPassiveInfraredDualCircuitSwitch:
                    device.Device.Fill = device.FindResource(ResourceInfo.MaestroOccupancyPassiveInfraredDualCircuitSwitch) as DrawingBrush;
                    break;

            }
        }

        /// <summary>
        /// InsertColor property changed handler.
        /// </summary>
        /// <param name="d">sender dependency object.</param>
        /// <param name="e">args.</param>
        private static void InsertColorChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Runs after the inherited InsertColor changes on this type. The new brush is read
            // back through device.InsertColor rather than from e.NewValue.
            var device = (RealisticMaestroDevice)d;

            // Only TwoWayCircuit has colour-dependent artwork; for every other kit a colour change
            // leaves Fill untouched. Example: with Insert set to TwoWayCircuit, changing
            // InsertColor from white to black switches Fill from the Dark to the Light brush.
            switch (device.Insert)
            {
                case ModelAppearanceType.MaestroColorChangeKits.TwoWayCircuit:
                    SolidColorBrush scb = device.InsertColor as SolidColorBrush;
                    if (scb.Color == Colors.Black)
                    {
                        device.Device.Fill = device.FindResource(ResourceInfo.MaestroTwoBSwitchDrawingBrushLight) as DrawingBrush;
                    }
                    else
                    {
                        device.Device.Fill = device.FindResource(ResourceInfo.MaestroTwoBSwitchDrawingBrushDark) as DrawingBrush;
                    }
                    break;
            }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Parameterless ctor.
        /// </summary>
        public RealisticMaestroDevice() : base(ResourceDictionaryName)
        {
            // Builds the XAML tree and assigns named fields such as Device. Until this runs Device
            // is null, and both property handlers write to it.
            InitializeComponent();
            deviceDefaultMargin = Device.Margin;
        }
        #endregion
    }
}

/*
 * Draws the programmable plug-in dimmer by setting the DeviceBrush rectangle's fill whenever
 * PlugInDimmerType changes. Colour plays no part, and the Device rectangle is never touched here.
 * The picture keys come from the same PID dictionary that the plain plug-in dimmer uses.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPlugInProgrammableDimmer : RealisticProgrammableDevice
    {
        private const string ResourceDictionaryName = "PID/PIDResources.xaml";

        #region Constructor
        public RealisticPlugInProgrammableDimmer()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion Constructor

        #region DependencyProperties

        public static readonly DependencyProperty PlugInDimmerTypeProperty =
            DependencyProperty.Register("PlugInDimmerType", typeof(ModelAppearanceType.PlugInDimmer), typeof(RealisticPlugInProgrammableDimmer),
             new UIPropertyMetadata(ModelAppearanceType.PlugInDimmer.Switch, new PropertyChangedCallback(PlugInDimmerTypeChanged)));

        #region PlugInDimmerType Property
        public ModelAppearanceType.PlugInDimmer PlugInDimmerType
        {
            get { return (ModelAppearanceType.PlugInDimmer)GetValue(PlugInDimmerTypeProperty); }
            set { SetValue(PlugInDimmerTypeProperty, value); }
        }

        /// <summary>
        /// Only four types have a picture. Switch, the default, has no case and leaves DeviceBrush
        /// as it was. The callback also does not run for the default, so nothing is drawn until
        /// another type is set. The direct casts throw if a key is missing or the resource is not a
        /// DrawingBrush, unlike the as casts in the plain dimmer.
        /// </summary>
        private static void PlugInDimmerTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPlugInProgrammableDimmer owner = (RealisticPlugInProgrammableDimmer)d;
            switch(owner.PlugInDimmerType)
            {
                case ModelAppearanceType.PlugInDimmer.EuropeanPlugInDimmer:
                        owner.DeviceBrush.Fill = (System.Windows.Media.DrawingBrush)owner.FindResource("EuropeanPlugInDimmerDrawingBrush");
                    break;
                case ModelAppearanceType.PlugInDimmer.SinglePlugInDimmer:
                        owner.DeviceBrush.Fill = (System.Windows.Media.DrawingBrush)owner.FindResource("PluginDimmerDrawingBrush");
                    break;
                case ModelAppearanceType.PlugInDimmer.SinglePlugInSwitch:
                    owner.DeviceBrush.Fill = (System.Windows.Media.DrawingBrush)owner.FindResource("PluginSwitchDrawingBrush");
                    break;
                // Outdoor dimmers reuse the outdoor switch picture.
                case ModelAppearanceType.PlugInDimmer.OutdoorPlugInDimmer:
                    owner.DeviceBrush.Fill = (System.Windows.Media.DrawingBrush)owner.FindResource("OutdoorPluginSwitchDrawingBrush");
                    break;
            }
        }
        #endregion
        #endregion
    }

}

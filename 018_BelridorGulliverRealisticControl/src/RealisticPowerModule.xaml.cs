/*
 * Draws a power module by filling the Device rectangle with one of several drawing brushes from
 * the power module dictionary, chosen by PowerModuleType. Many types share one picture, and only
 * WBX is drawn wider. The callback reads the new value from the event arguments rather than from
 * the property.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPowerModule : RealisticControlBase
    {
        private const string ResourceDictionaryName = "PowerModule/PowerModuleResources.xaml";
        #region DependencyProperties

        #region Constructor
        public RealisticPowerModule()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion Constructor

        public static readonly DependencyProperty PowerModuleTypeProperty =
            DependencyProperty.Register("PowerModuleType", typeof(ModelAppearanceType.PowerModule), typeof(RealisticPowerModule),
            new UIPropertyMetadata(ModelAppearanceType.PowerModule.None, PowerModuleTypeChanged));

        #region PowerModuleType Property
        public ModelAppearanceType.PowerModule PowerModuleType
        {
            get { return (ModelAppearanceType.PowerModule)GetValue(PowerModuleTypeProperty); }
            set { SetValue(PowerModuleTypeProperty, value); }
        }
        /// <summary>
        /// Width is reset to 522.443 before the switch so that the 1050 width WBX sets never
        /// carries over to the next type. For example, setting WBX first sets 522.443, then 1050,
        /// and fills with LI_BCI_WBX-DrawingBrush; switching to Relay afterwards restores 522.443
        /// and the PHPM brush. Types without a case, such as None, still get the width reset but
        /// keep the previous fill. None is the default, so this callback does not run until another
        /// type is set.
        /// </summary>
        private static void PowerModuleTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPowerModule owner = (RealisticPowerModule)d;
            owner.Device.Width = 522.443;
            switch ((ModelAppearanceType.PowerModule)e.NewValue)
            {
                // These six types all share the PHPM picture.
                case ModelAppearanceType.PowerModule.Dimmer:
                case ModelAppearanceType.PowerModule.xInterlock:
                case ModelAppearanceType.PowerModule.Relay:
                case ModelAppearanceType.PowerModule.ChiCa:
                case ModelAppearanceType.PowerModule.xChiCa:
                case ModelAppearanceType.PowerModule.nStage_1A:
                    owner.Device.Fill = owner.FindResource("PHPM-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.PowerModule.SwitchVoltage:
                    owner.Device.Fill = owner.FindResource("PHPM-SV_DV-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.PowerModule.GRX_TVI:
                    owner.Device.Fill = owner.FindResource("GRX_TVI-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                // These three types share the LI_PB picture.
                case ModelAppearanceType.PowerModule.LargeInterPanel:
                case ModelAppearanceType.PowerModule.FavorIEType1:
                case ModelAppearanceType.PowerModule.FavorType2:
                    owner.Device.Fill = owner.FindResource("LI_PB-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.PowerModule.PDS:
                    owner.Device.Fill = owner.FindResource("PWM-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.PowerModule.NonDimmingPanel:
                    owner.Device.Fill = owner.FindResource("LI_BCI-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                // This is the only case that widens the rectangle, and it applies after the reset
                // above.
                case ModelAppearanceType.PowerModule.WBX:
                    owner.Device.Width = 1050d;
                    owner.Device.Fill = owner.FindResource("LI_BCI_WBX-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
            }
        }
        #endregion
        #endregion
    }
}

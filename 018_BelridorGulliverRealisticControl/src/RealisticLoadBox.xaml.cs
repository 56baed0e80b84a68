/*
 * Shows a load box whose artwork and size depend on LoadBoxType. When the property changes, the
 * callback looks up the drawing brush for the chosen variant and assigns it to the Device element.
 * For two of the variants it also widens Device before changing its fill.
 */
#nullable disable
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticLoadBox.xaml
    /// </summary>
    public partial class RealisticLoadBox : RealisticControlBase
    {
        private const string ResourceDictionaryName = "LoadBox/LoadBoxResources.xaml";

        private double genericDeviceWidth;

        public ModelAppearanceType.LoadBox LoadBoxType
        {
            get { return (ModelAppearanceType.LoadBox)this.GetValue(LoadBoxTypeProperty); }
            set { this.SetValue(LoadBoxTypeProperty, value); }
        }

        /// <summary>
        /// Being a static field, this is set before any instance exists, even though it appears
        /// after the property that reads it. The callback runs only when the value changes, so the
        /// enum default never triggers it.
        /// </summary>
        public static readonly DependencyProperty LoadBoxTypeProperty =
            DependencyProperty.Register("LoadBoxType", typeof(ModelAppearanceType.LoadBox), typeof(RealisticLoadBox), new UIPropertyMetadata(default(ModelAppearanceType.LoadBox), new PropertyChangedCallback(LoadBoxTypeChanged)));

        /// <summary>
        /// Values not named in the switch change neither the width nor the brush.
        /// </summary>
        private static void LoadBoxTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticLoadBox)d;
            var loadBoxType = (ModelAppearanceType.LoadBox)e.NewValue;

            switch (loadBoxType)
            {
                case ModelAppearanceType.LoadBox.Generic:
                    {
                        // Generic restores the width Device had after initialisation, then sets the brush.
                        control.Device.Width = control.genericDeviceWidth;
                        control.Device.Fill = control.FindResource("LBX-DrawingBrush") as DrawingBrush;
                    }
                    break;
                case ModelAppearanceType.LoadBox.Pollak:
                    {
                        // The Pollak and Wieland drawings are shown at a width of 1050, and the
                        // width is set before the fill in both cases.
                        control.Device.Width = 1050.000;
                        control.Device.Fill = control.FindResource("PA_LBX-DrawingBrush") as DrawingBrush;
                    }
                    break;
                case ModelAppearanceType.LoadBox.Wieland:
                    {
                        control.Device.Width = 1050.000;
                        control.Device.Fill = control.FindResource("WBX_LBX-DrawingBrush") as DrawingBrush;
                    }
                    break;
            }
        }

        public RealisticLoadBox() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
            this.genericDeviceWidth = this.Device.Width;
        }
    }
}

/*
 * Draws a window blind picture. Setting VenetianBlindsType to the wood kit fills the Device
 * rectangle with the blind drawing brush, and any other kit empties it. The resource dictionary
 * path goes to the base constructor before InitializeComponent creates Device.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticVenetianBlinds.xaml
	/// </summary>
	public partial class RealisticVenetianBlinds : RealisticControlBase
	{
		private const string ResourceDictionaryName = "Venetian/VenetianResources.xaml";

        public RealisticVenetianBlinds() : base(ResourceDictionaryName)
        {
			InitializeComponent();
		}

		#region VenetianBlindsType

		/// <summary>
		/// Defaults to VenetianBlindsKits_None. WPF does not run the change callback for a default
		/// value, so Device stays unfilled until a value is set.
		/// </summary>
		public static readonly DependencyProperty VenetianBlindsTypeProperty =
			DependencyProperty.Register("VenetianBlindsType", typeof(ModelAppearanceType.VenetianBlindsKits), typeof(RealisticVenetianBlinds),
				new UIPropertyMetadata(ModelAppearanceType.VenetianBlindsKits.VenetianBlindsKits_None, VenetianBlindsTypeChanged));

		public ModelAppearanceType.VenetianBlindsKits VenetianBlindsType
		{
			get { return (ModelAppearanceType.VenetianBlindsKits) GetValue(VenetianBlindsTypeProperty); }
			set { SetValue(VenetianBlindsTypeProperty, value); }
		}

        private static void VenetianBlindsTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			var control = (RealisticVenetianBlinds)d;

			// Only the wood kit has a picture. Every other value, None included, clears Fill
			// rather than keeping the last brush.
			if ((ModelAppearanceType.VenetianBlindsKits)e.NewValue == ModelAppearanceType.VenetianBlindsKits.VenetianBlindsKits_Wood)
			{
				control.Device.Fill = control.FindResource("VenetianBlindDrawingBrush") as DrawingBrush;
			}
			else
			{
				control.Device.Fill = null;
			}
		}

		#endregion
	}
}

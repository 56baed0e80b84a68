/*
 * Picks the drawing for a high-power module. Setting HiPowerType runs HiPowerTypeChanged, which
 * looks up a drawing brush by key and paints it into the Device rectangle declared in the XAML.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticHiPower.xaml
	/// </summary>
	public partial class RealisticHiPower : RealisticControlBase
	{
		private const string ResourceDictionaryName = "HiPower/HiPowerResources.xaml";
		#region Constructor / Constructor Helpers

		public RealisticHiPower()
			: base( ResourceDictionaryName ) { InitializeComponent(); }

		#endregion Constructor / Constructor Helpers

		#region Public Properties

		#region HiPowerType Dependency Property

		public ModelAppearanceType.HiPower HiPowerType
		{
			get { return (ModelAppearanceType.HiPower)GetValue( HiPowerTypeProperty ); }
			set { SetValue( HiPowerTypeProperty, value ); }
		}

		/// <summary>
		/// WPF runs the change callback only when the value really changes. The default Two
		/// therefore never triggers it, so Device keeps its XAML fill until a different model is
		/// assigned.
		/// </summary>
		public static readonly DependencyProperty HiPowerTypeProperty =
			DependencyProperty.Register( "HiPowerType", typeof( ModelAppearanceType.HiPower ),
			typeof( RealisticHiPower ),
			new UIPropertyMetadata( ModelAppearanceType.HiPower.Two, HiPowerTypeChanged ) );

		private static void HiPowerTypeChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			RealisticHiPower csd = d as RealisticHiPower;

			// Two and FourSix both use the HP2 brush. DefaultClickable clears the fill and leaves
			// an empty rectangle. Any other value leaves the previous fill in place.
			switch ( (ModelAppearanceType.HiPower)e.NewValue )
			{
				case ModelAppearanceType.HiPower.Two:
                    // FindResource throws if the key is missing. If the resource is not a
                    // DrawingBrush, the as cast gives null and Device is left unpainted.
                    csd.Device.Fill = csd.FindResource( "HP2-DrawingBrush" ) as System.Windows.Media.DrawingBrush;
					break;
				case ModelAppearanceType.HiPower.FourSix:
					csd.Device.Fill = csd.FindResource( "HP2-DrawingBrush" ) as System.Windows.Media.DrawingBrush;
					break;
                case ModelAppearanceType.HiPower.FourTen:
                    csd.Device.Fill = csd.FindResource( "HP4-DrawingBrush" ) as System.Windows.Media.DrawingBrush;
                    break;
				case ModelAppearanceType.HiPower.Six:
					csd.Device.Fill = csd.FindResource( "HP6-DrawingBrush" ) as System.Windows.Media.DrawingBrush;
					break;
                case ModelAppearanceType.HiPower.DefaultClickable:
                    csd.Device.Fill = null;
                    break;
			}
		}
	
		#endregion HiPowerType Dependency Property

		#endregion Public Properties
	}
}

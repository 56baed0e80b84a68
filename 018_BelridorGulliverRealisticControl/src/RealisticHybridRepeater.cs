/*
 * Draws a repeater with an antenna row above the device body. Changing RepeaterType runs a
 * callback that either swaps the antenna brush and sets its width and margin, or, for the main
 * repeater, replaces the body art and removes the antenna row. The XAML starts with the big
 * antenna at 264.555 wide and the auxiliary body brush. The callback changes only the elements it
 * names and never restores the others.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
	public partial class RealisticHybridRepeater : RealisticControlBase
	{
		#region Private Fields

		// Constants
		private const string ResourceDictionaryName = @"Repeater/RepeaterResources.xaml";

		#endregion // Private Fields


		#region Constructors

		/// <summary>
		/// Default ctor for the RealisticHybridRepeater.
		/// </summary>
		public RealisticHybridRepeater()
			: base(ResourceDictionaryName)
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Dependency Properties

		/// <summary>
		/// The default is the enum's zero value, and setting that value again does not raise the
		/// callback.
		/// </summary>
		public static readonly DependencyProperty RepeaterTypeProperty =
			DependencyProperty.Register(
				"RepeaterType",
				typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType),
				typeof(RealisticHybridRepeater),
				new UIPropertyMetadata(default(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType),
					new PropertyChangedCallback(RepeaterTypeChanged)));

		#endregion // Dependency Properties

		#region Public Properties

		public Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType RepeaterType
		{
			get { return (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType)GetValue(RepeaterTypeProperty); }
			set { SetValue(RepeaterTypeProperty, value); }
		}

		#endregion // Public Properties


		private static void RepeaterTypeChanged(DependencyObject d,
						DependencyPropertyChangedEventArgs e)
		{
			RealisticHybridRepeater hybridRepeater = d as RealisticHybridRepeater;
			// Reads the property rather than e.NewValue; inside the callback both hold the new
			// value.
			Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType repeaterTypeEnum = hybridRepeater.RepeaterType;
			switch (repeaterTypeEnum)
			{
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType.AuxiliaryRepeater_FromBigAntenna:
					// An auxiliary repeater "from big antenna" shows the small antenna, 125.555
					// wide and pushed 90 right.
					hybridRepeater.Antenna.Fill = hybridRepeater.FindResource("HybridRepeaterSmallAntennaDrawingBrush") as DrawingBrush;
					hybridRepeater.Antenna.Width = 125.555;
					hybridRepeater.Antenna.Margin = new Thickness(90, 0, 0, 0);
					break;
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType.AuxiliaryRepeater_FromSmallAntenna:
					// Restores the XAML's original 264.555 width, with a 20 right margin.
					hybridRepeater.Antenna.Width = 264.555;
					hybridRepeater.Antenna.Margin = new Thickness(0, 0, 20, 0);
					hybridRepeater.Antenna.Fill = hybridRepeater.FindResource("HybridRepeaterBigAntennaDrawingBrush") as DrawingBrush;
					break;
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.RepeaterType.MainRepeater:
					// None of the other cases undo these three changes. Switching away from
					// MainRepeater leaves the main body art, the zero row and the collapsed
					// antenna in place.
					hybridRepeater.Device.Fill = hybridRepeater.FindResource("MainRepeaterDrawingBrush") as DrawingBrush;
					// The first row is Auto-sized, so giving it zero height also drops the space
					// the antenna took.
					hybridRepeater.FirstRow.Height = new GridLength(0);
					hybridRepeater.Antenna.Visibility = Visibility.Collapsed;
					break;
				default:
					break;
			}
		}
	}
}

/*
 * Draws a receptacle whose artwork follows ModelAppearance. Setting the property runs a static
 * callback that looks up a drawing brush by key and paints it into the
 * RealisticViveReceptacleRectangle declared in the XAML. The constructor gives the base class its
 * resource dictionary path before InitializeComponent builds that rectangle. The XAML's Selected
 * visual state shows the blue highlight.
 */
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
	public partial class RealisticViveReceptacle : RealisticControlBase
	{
		#region Private Fields

		// Constants
		private const string ResourceDictionaryName = @"RealisticViveReceptacle/RealisticViveReceptacleResources.xaml";

		#endregion // Private Fields

		#region Dependency Properties

		/// <summary>
		/// WPF calls the change callback only when the value actually changes, so the Simplex
		/// default never runs it unless another value is set first.
		/// </summary>
		public static readonly DependencyProperty ModelAppearanceProperty =
			DependencyProperty.Register(
				"ModelAppearance",							// The name of the DependencyProperty.
				typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles),	// The type of the DependencyProperty.
				typeof(RealisticViveReceptacle),			// The class registering the DependencyProperty.
				new UIPropertyMetadata(
					Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles.Simplex,	// Default value.
					new PropertyChangedCallback(ModelAppearanceChanged)));	// Callback when value is changed.

		#endregion // Dependency Properties

		#region Public Properties

		public Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles ModelAppearance
		{
			get { return (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles)GetValue(ModelAppearanceProperty); }
			set { SetValue(ModelAppearanceProperty, value); }
		}

		#endregion // Public Properties

		private static void ModelAppearanceChanged(DependencyObject d,
						DependencyPropertyChangedEventArgs e)
		{
			// The callback is registered only on this type, so d is always a
			// RealisticViveReceptacle here.
			RealisticViveReceptacle RealisticDimmableDevice = (RealisticViveReceptacle)d;
			// Reads the incoming value from the event args, which equals ModelAppearance at this
			// point.
			Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles ReceptacleType = (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles)e.NewValue;
			switch (ReceptacleType)
			{
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles.Split15A:
					// FindResource searches this control's resources and then its ancestors, and
					// throws if the key is absent.
					RealisticDimmableDevice.RealisticViveReceptacleRectangle.Fill = (System.Windows.Media.DrawingBrush)RealisticDimmableDevice.FindResource("ViveSplitReceptacle-DrawingBrush");
					break;
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles.DuplexReceptacle15A:
					RealisticDimmableDevice.RealisticViveReceptacleRectangle.Fill = (System.Windows.Media.DrawingBrush)RealisticDimmableDevice.FindResource("ViveDuplexReceptacle-DrawingBrush");
					break;
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles.Split20A:
					RealisticDimmableDevice.RealisticViveReceptacleRectangle.Fill = (System.Windows.Media.DrawingBrush)RealisticDimmableDevice.FindResource("ViveSplitReceptacle20-DrawingBrush");
					break;
				case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ViveReceptacles.DuplexReceptacle20A:
					RealisticDimmableDevice.RealisticViveReceptacleRectangle.Fill = (System.Windows.Media.DrawingBrush)RealisticDimmableDevice.FindResource("ViveDuplexReceptacle20-DrawingBrush");
					break;
				// Simplex and any other value match no case, so the rectangle keeps whatever Fill
				// it already had.
				default:
					break;
			}
		}

		#region Constructors

		/// <summary>
		/// Default constructor that initializes all fields and style resources for the control.
		/// </summary>
		public RealisticViveReceptacle()
			: base(ResourceDictionaryName)
		{
			// The named rectangle used by the callback exists only after this call.
			InitializeComponent();
		}

		#endregion // Constructors
	}
}

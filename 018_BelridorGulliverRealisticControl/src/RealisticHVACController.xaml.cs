/*
 * Draws the climate controller in one of two makes. Setting HVACControllerType runs
 * HVACControllerTypeChanged, which first clears the picture and both selection outlines through
 * ResetProperties. It then shows the chosen make's brush and outline and places the activation
 * hint for that make.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticHVACController.xaml
	/// </summary>
	public partial class RealisticHVACController : RealisticControlBase
	{
		private const string ResourceDictionaryName = "HVACController/HVACControllerResources.xaml";
		#region Constructor / Constructor Helpers

		public RealisticHVACController()
			: base( ResourceDictionaryName ) { InitializeComponent(); }

		#endregion Constructor / Constructor Helpers

		#region Public Properties

		#region HVACControllerType Dependency Property

		public ModelAppearanceType.HVACControllerKits HVACControllerType
		{
			get { return (ModelAppearanceType.HVACControllerKits)GetValue( HVACControllerTypeProperty ); }
			set { SetValue( HVACControllerTypeProperty, value ); }
		}

		/// <summary>
		/// The default is the enum's zero value, and WPF skips the callback when the value does not
		/// change. Until a different make is assigned, the XAML elements keep their initial look.
		/// </summary>
		public static readonly DependencyProperty HVACControllerTypeProperty =
			DependencyProperty.Register( "HVACControllerType", typeof( ModelAppearanceType.HVACControllerKits ),
			typeof( RealisticHVACController ),
			new UIPropertyMetadata( default( ModelAppearanceType.HVACControllerKits ), HVACControllerTypeChanged ) );

		private static void HVACControllerTypeChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			RealisticHVACController csd = d as RealisticHVACController;

			// Resetting first stops one make's outline from staying visible after a switch to the
			// other make. A value that matches neither case ends with no picture and no outline.
			ResetProperties(csd);

			switch ( csd.HVACControllerType )
			{
				case ModelAppearanceType.HVACControllerKits.BelridorController:
					csd.Device.Fill = csd.FindResource( "HVACControllerDrawingBrush" ) as System.Windows.Media.DrawingBrush;
                    csd.SelectionHighlight.Opacity = 100;

                    // Thickness takes left, top, right, bottom, so only the right and bottom
                    // offsets move the hint button and the hand. ResetProperties does not restore
                    // these margins, so they keep the last make's values.
                    csd.ActivationHintButton.Margin = new Thickness(0, 0, 52.421, 72.418);
                    csd.Hand.Margin = new Thickness(0, 0, 20.241, 36.508);

					break;

                case ModelAppearanceType.HVACControllerKits.HoneywellTHC3:
                    csd.Device.Fill = csd.FindResource("HoneywellHVACControllerDrawingBrush") as System.Windows.Media.DrawingBrush;
                    csd.HoneywellSelectionHighlight.Opacity = 100;

                    csd.ActivationHintButton.Margin = new Thickness(0, 0, 75, 80);
                    csd.Hand.Margin = new Thickness(0, 0, 50, 50);

                    break;
			}
		}

        private static void ResetProperties(RealisticHVACController csd)
        {
            //Reset all properties that may have been overridden due to DV controller type change
            csd.SelectionHighlight.Opacity = 0;
            csd.HoneywellSelectionHighlight.Opacity = 0;
            csd.Device.Fill = null;
        }

		#endregion HVACControllerType Dependency Property

		#endregion Public Properties
	}
}

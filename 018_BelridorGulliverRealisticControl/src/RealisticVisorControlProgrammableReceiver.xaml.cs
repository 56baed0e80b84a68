/*
 * Draws a programmable visor-control receiver with fifteen radio buttons declared in its markup;
 * the first four report selection through DeviceInput_Selected and the other eleven through
 * DeviceButton_Selected. The constructor passes the visor-control resource dictionary path to
 * RealisticProgrammableDevice, builds the markup and then preselects Button1. ShowFullFlash swaps
 * the DrawingBrush on the VCRx rectangle between two drawings looked up by key.
 * AllowKeypadEngraving is only stored, and nothing in this class reads it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticVisorControlProgrammableReceiver.xaml
	/// </summary>
	public partial class RealisticVisorControlProgrammableReceiver : RealisticProgrammableDevice
	{
		/// <summary>
		/// The receiver and transmitter controls pass this same path to their base classes.
		/// </summary>
		private const string ResourceDictionaryName = @"VisorControl/VisorControlResources.xaml";

		/// <summary>
		/// Construct a display object to represent a visor control programmable object.
		/// </summary>
		public RealisticVisorControlProgrammableReceiver()
			: base(ResourceDictionaryName)
		{
			InitializeComponent();
			// This must come after InitializeComponent, because the named Button1 field is
			// assigned only when the markup is loaded and is null before that.
			SelectedComponent = Button1;
		}


		/// <summary>
		/// Dependency property for the AllowKeypadEngraving property.
		/// </summary>
		public static readonly DependencyProperty AllowKeypadEngravingProperty = DependencyProperty.Register("AllowKeypadEngraving",
																										typeof(bool),
																										typeof(RealisticVisorControlProgrammableReceiver),
																										new UIPropertyMetadata(true));


		/// <summary>
		/// Gets or sets whether Keypad button Labels should allow engraving.
		/// </summary>
		public bool AllowKeypadEngraving
		{
			get { return (bool)GetValue(AllowKeypadEngravingProperty); }
			set { SetValue(AllowKeypadEngravingProperty, value); }
		}

		/// <summary>
		/// Dependency property for the ShowFullFlash property.
		/// </summary>
		public static readonly DependencyProperty ShowFullFlashProperty = DependencyProperty.Register("ShowFullFlash",
																										typeof(bool),
																										typeof(RealisticVisorControlProgrammableReceiver),
																										new UIPropertyMetadata(false,
																																new PropertyChangedCallback(DeviceTypeChanged)));


		/// <summary>
		/// Gets or sets whether the receiver is drawn with the full flash.
		/// </summary>
		public bool ShowFullFlash
		{
			get { return (bool)GetValue(ShowFullFlashProperty); }
			set { SetValue(ShowFullFlashProperty, value); }
		}

		/// <summary>
		/// Updates the receiver image when ShowFullFlash changes.
		/// </summary>
		private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RealisticVisorControlProgrammableReceiver visorControl = ((RealisticVisorControlProgrammableReceiver)d);

			// The callback runs only when the value actually changes. With the default of false it
			// never fires on a new control, so VCRx keeps the Fill its markup gives it until
			// ShowFullFlash is first set to true.
			if ((bool)e.NewValue)
			{
				// FindResource throws if the key cannot be found, while a resource of another type
				// becomes null through as and leaves the rectangle unfilled. The return stops the
				// plain brush below from overwriting this one.
				visorControl.VCRx.Fill = visorControl.FindResource("VisorReceiverWithFullFlashWithOutTextDrawingBrush") as DrawingBrush;
				return;
			}

			visorControl.VCRx.Fill = visorControl.FindResource("VisorReceiverDrawingBrush") as DrawingBrush;
		}
	}
}

/*
 * Draws a single-gang accessory device by painting the Device rectangle with a named drawing brush
 * chosen from the DeviceType value, while the architectural-model override squares the faceplate
 * corners and hides Plate. Both static callbacks cast the sender back to this control and reach
 * named XAML elements, so they depend on InitializeComponent having run in the constructor.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
	[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
	[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
	public partial class SingleGangDesignerPalladiomAccessories : RealisticControlBase
	{
		//Dependency Property
		public static readonly DependencyProperty DeviceTypeProperty =
			 DependencyProperty.Register(
			 "DeviceType",
			 typeof(ModelAppearanceType.PalladiomAccessories),
			 typeof(SingleGangDesignerPalladiomAccessories), new UIPropertyMetadata(ModelAppearanceType.PalladiomAccessories.Empty, new PropertyChangedCallback(DeviceTypeChanged)));
		private const string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

		/// <summary>
		/// Ignores e and always applies the square, plate-less look: zero corner radii on
		/// FaceplateColorRectangle and Plate collapsed.
		/// </summary>
		protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SingleGangDesignerPalladiomAccessories sd = (SingleGangDesignerPalladiomAccessories)d;
            sd.FaceplateColorRectangle.RadiusX = 0;
            sd.FaceplateColorRectangle.RadiusY = 0;
            sd.Plate.Visibility = Visibility.Collapsed;
        }

        public ModelAppearanceType.PalladiomAccessories DeviceType
		{
			get { return (ModelAppearanceType.PalladiomAccessories)GetValue(DeviceTypeProperty); }
			set { SetValue(DeviceTypeProperty, value); }
		}

		private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SingleGangDesignerPalladiomAccessories sd = (SingleGangDesignerPalladiomAccessories)d;
			// The margin is reapplied before every switch, Empty included, so the device area is
			// positioned the same for every accessory.
			sd.Device.Margin = new Thickness(66.947, 73.759, 64.602, 69.397);
			switch ((ModelAppearanceType.PalladiomAccessories)e.NewValue)
			{
				case ModelAppearanceType.PalladiomAccessories.Empty:
					sd.Device.Fill = null;
					break;
				case ModelAppearanceType.PalladiomAccessories.Button1:
					// FindResource throws if the key is not found, and the as cast yields null if
					// the resource is not a DrawingBrush, which leaves Device unfilled.
					sd.Device.Fill = sd.FindResource("Palladiom15A-DrawingBrush") as DrawingBrush;
					break;
				case ModelAppearanceType.PalladiomAccessories.Button2:
					sd.Device.Fill = sd.FindResource("Palladiom20A-DrawingBrush") as DrawingBrush;
					break;
				case ModelAppearanceType.PalladiomAccessories.Button3:
					sd.Device.Fill = sd.FindResource("Palladiom15A_USB-DrawingBrush") as DrawingBrush;
					break;
				case ModelAppearanceType.PalladiomAccessories.Button4:
					sd.Device.Fill = sd.FindResource("Palladiom15A_USBAC-DrawingBrush") as DrawingBrush;
					break;
				case ModelAppearanceType.PalladiomAccessories.Button5:
					sd.Device.Fill = sd.FindResource("Palladiom15A_USBCC-DrawingBrush") as DrawingBrush;
					break;
			}
		}

		public SingleGangDesignerPalladiomAccessories()
			: base(ResourceDictionaryName)
		{
			this.InitializeComponent();
		}
	}
}

/*
 * Shows a touchscreen keypad picture by filling the Device rectangle with a drawing brush picked
 * from the appearance of the KeypadModel property. The constructor gives the resource dictionary
 * path to the base class before InitializeComponent creates Device. After that, the change
 * callback can look up brushes by key.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for TouchScreenKeypads.xaml
	/// </summary>
	public partial class TouchScreenKeypads : RealisticControlBase
	{
		private const string ResourceDictionaryName = "TouchscreenKeypad/TouchScreenKeypadResources.xaml";

        public TouchScreenKeypads() : base(ResourceDictionaryName)
        {
			InitializeComponent();
        }
        #region KeypadModel

        public static readonly DependencyProperty KeypadModelProperty =
			DependencyProperty.Register("KeypadModel", typeof(ModelInfo), typeof(TouchScreenKeypads),
				new UIPropertyMetadata(KeypadModelChanged));

		public ModelInfo KeypadModel
		{
			get { return (ModelInfo) GetValue(KeypadModelProperty); }
			set { SetValue(KeypadModelProperty, value); }
		}

		private static void KeypadModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var control = (TouchScreenKeypads) obj;
			
			// A null value or one that is not a ModelInfo skips the switch, so the picture drawn
			// before stays in place.
			if (args.NewValue is ModelInfo modelInfo)
			{
				// Only the light and dark appearances have brushes. FindResource throws when a key
				// is missing, and the as cast gives null when the resource is not a DrawingBrush.
				switch ((ModelAppearanceType.TouchscreenKeypad)modelInfo.ModelAppearance)
				{
					case ModelAppearanceType.TouchscreenKeypad.TouchscreenKeypad_LightStartingImagePullDownMenu:
						control.Device.Fill = control.FindResource("TouchScreenWhiteKeypadDrawingBrush") as System.Windows.Media.DrawingBrush;
						break;
					case ModelAppearanceType.TouchscreenKeypad.TouchscreenKeypad_DarkStartingImagePullDownMenu:
						control.Device.Fill = control.FindResource("TouchScreenBlackKeypadDrawingBrush") as System.Windows.Media.DrawingBrush;
						break;
					default:
						control.Device.Fill = null;
						break;
				}
			}
        }
        #endregion
    }
}

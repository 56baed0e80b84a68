/*
 * Draws a keypad with one or two button columns laid out from ModelAppearance. Each change hides
 * every button grid and asks RealisticViertiControlHelper for the matching kit. It then sizes the
 * columns from the kit's column count and shows the kit's background and buttons. ButtonGroup is
 * built again from the named XAML grids on every read, so it needs InitializeComponent to have
 * run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// RealisticVierti.xaml
	/// </summary>
	[TemplateVisualStateAttribute(GroupName = "ActivationStates", Name = "NoActivationHintsState")]
	[TemplateVisualStateAttribute(GroupName = "ActivationStates", Name = "ShowActivationHintsState")]
	public partial class RealisticVierti : RealisticControlBase
	{
		private const string ResourceDictionaryName = "Vierti/ViertiResources.xaml";

        public RealisticVierti() : base(ResourceDictionaryName)
        {
			InitializeComponent();
        }
		#region ModelAppearance

		public static readonly DependencyProperty ModelAppearanceProperty =
			DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.ViertiKeypads),
				typeof(RealisticVierti),
				new UIPropertyMetadata(OnModelAppearanceTypeChanged));

		public ModelAppearanceType.ViertiKeypads ModelAppearance
		{
			get { return (ModelAppearanceType.ViertiKeypads)GetValue(ModelAppearanceProperty); }
			set { SetValue(ModelAppearanceProperty, value); }
		}

		private static void OnModelAppearanceTypeChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((RealisticVierti)d).OnModelAppearanceTypeChanged();
		}

		private void OnModelAppearanceTypeChanged()
		{
			// Hiding everything first means buttons from an earlier layout never stay visible.
			// When no kit matches, no buttons show and the old background is kept.
			var buttons = ButtonGroup.AllButtons;
			Hide(buttons);

			var buttonKit = RealisticViertiControlHelper.GetButtonKit(ModelAppearance, ButtonGroup);

			if (buttonKit != null)
			{
				// The kit holds one ColumnButtons per column, so its length is the column count: 1
				// or 2 for the kits the helper builds.
				SetColumnsWidth((uint)buttonKit.Buttons.Length);
				ApplyButtonKit(buttonKit);
			}
		}

		private void ApplyButtonKit(ButtonKit buttonKit)
		{
			// FindResource throws if the kit's key is missing. Each ColumnButtons then shows its
			// grids at that column's button height.
			KeypadBackground.Fill = FindResource(buttonKit.ResourceName) as DrawingBrush;
			foreach (var buttons in buttonKit.Buttons)
			{
				Show(buttons.ButtonHeight, buttons.Buttons);
			}
		}

		/// <summary>
		/// Gives each column 50 units of keypad width and shares the rest evenly after taking out
		/// separators. Two columns make a keypad 100 wide, with (100 − separator width) / 2 per
		/// column. One column makes it 50 wide, takes out no separator and collapses the separator.
		/// Both columns get the same width either way.
		/// </summary>
		private void SetColumnsWidth(uint numColumns)
		{
			var keypadWidth = numColumns * 50.0;
			var numAllButtons = numColumns - 1;
			var columnWidth = (keypadWidth - numAllButtons * ColumnSeparator.Width) / numColumns;
			KeypadGrid.Width = keypadWidth;
			Column1.Width = columnWidth;
			Column2.Width = columnWidth;
			ColumnSeparator.Visibility = numAllButtons > 0 ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// In each array, index 0 is column 1 and index 1 is column 2. The first array has two
		/// buttons 50 high per column. The others have four buttons 25 high, ending with
		/// RaiseLowerColumn1/2 or with Button10/Button16.
		/// </summary>
		private ColumnButtonsGroup ButtonGroup =>
			new(
				new[]
				{
					new ColumnButtons(50, Button6, Button9),
					new ColumnButtons(50, Button12, Button15),
				},
				new[]
				{
					new ColumnButtons(25, Button5, Button7, Button8, RaiseLowerColumn1),
					new ColumnButtons(25, Button11, Button13, Button14, RaiseLowerColumn2)
				},
				new[]
				{
					new ColumnButtons(25, Button5, Button7, Button8, Button10),
					new ColumnButtons(25, Button11, Button13, Button14, Button16)
				}
			);

		#endregion ModelAppearance

		#region ButtonKitColor

		/// <summary>
		/// Defaults to a white SolidColorBrush. That one default instance is shared by every
		/// control that does not set its own brush.
		/// </summary>
		public static readonly DependencyProperty ButtonKitColorProperty =
			DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticVierti),
				new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

		public Brush ButtonKitColor
		{
			get { return (Brush)GetValue(ButtonKitColorProperty); }
			set { SetValue(ButtonKitColorProperty, value); }
		}

		#endregion ButtonKitColor
	}
}

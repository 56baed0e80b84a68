/*
 * Draws a programmable keypad whose faceplate, width and visible buttons are driven by the
 * ModelAppearanceType dependency property. Setting that property runs ModelAppearanceTypeChanged,
 * which picks a faceplate DrawingBrush and a grid width, then hands the type to SetButtonSettings.
 * SetButtonSettings always starts from a clean slate: it collapses all nine radio buttons and
 * restores the default 3 by 3 grid, then shows and moves the buttons the model uses and selects
 * one of them. The buttons share one Canvas, and the XAML style routes their MouseDown and Checked
 * events to this class, so a click checks one button and its siblings uncheck.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticAlisseProgrammableKeypad.xaml
    /// </summary>
    public partial class RealisticAlisseProgrammableKeypad : RealisticProgrammableDevice
    {
        private const string ResourceDictionaryName = @"AlisseKeypad/AlisseKeypadResources.xaml";

        public RealisticAlisseProgrammableKeypad() : base(ResourceDictionaryName)
        {
            // InitializeComponent creates the named elements (Device, DeviceGrid and the nine
            // buttons) that the property callback and the layout methods write to.
            InitializeComponent();
        }

        /// <summary>
        /// This is only the CLR wrapper. XAML and bindings set the value through SetValue directly,
        /// so every reaction to a change lives in ModelAppearanceTypeChanged, not in this setter.
        /// </summary>
        public AlisseKeypads ModelAppearanceType
        {
            get
            {
                return (AlisseKeypads)GetValue(ModelAppearanceTypeProperty);
            }
            set
            {
                SetValue(ModelAppearanceTypeProperty, value);

            }
        }

        /// <summary>
        /// The default is AlisseKeypads_Unknown, and the callback runs only when the value actually
        /// changes. Until a known model is assigned, the faceplate, width and buttons keep their
        /// XAML state, and assigning the current value again does not rebuild the layout.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceTypeProperty =
            DependencyProperty.Register("ModelAppearanceType", typeof(AlisseKeypads), typeof(RealisticAlisseProgrammableKeypad), new FrameworkPropertyMetadata(AlisseKeypads.AlisseKeypads_Unknown, FrameworkPropertyMetadataOptions.AffectsRender, ModelAppearanceTypeChanged));

        private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is always this keypad type because the property is registered on it, so the cast
            // holds.
            RealisticAlisseProgrammableKeypad realisticAlisseKeypad = (RealisticAlisseProgrammableKeypad)d;
            AlisseKeypads keypadType = (AlisseKeypads)e.NewValue;
            // Each known model selects its faceplate brush by resource key and a grid width: 295
            // for the three-column models and 220 for the rest. FindResource throws if the key is
            // not found, and the as cast leaves Fill null if the resource is not a DrawingBrush.
            switch (keypadType)
            {
                case AlisseKeypads.AlisseKeypads_1Column1B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad1Column1BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_1Column2B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad1Column2BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_1Column3B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad1Column3BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_2Column1B1B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad2Column1B1BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_2Column2B2B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad2Column2B2BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_2Column3B3B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad2Column3B3BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_3Column1B1B1B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad3Column1B1B1BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, true);
                    break;
                case AlisseKeypads.AlisseKeypads_3Column2B2B2B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad3Column2B2B2BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, true);
                    break;
                case AlisseKeypads.AlisseKeypads_3Column3B3B3B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad3Column3B3B3BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, true);
                    break;
                case AlisseKeypads.AlisseKeypads_2Column1B3B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad2Column1B3BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                case AlisseKeypads.AlisseKeypads_3Column1B3B3B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad3Column1B3B3BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, true);
                    break;
                case AlisseKeypads.AlisseKeypads_3Column3B3B1B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad3Column3B3B1BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, true);
                    break;
                case AlisseKeypads.AlisseKeypads_2Column3B1B:
                    realisticAlisseKeypad.Device.Fill = realisticAlisseKeypad.FindResource("AlisseKeypad2Column3B1BKeypad") as DrawingBrush;
                    SetWidthOfKeypad(realisticAlisseKeypad, false);
                    break;
                // Unknown or unlisted types leave the previous faceplate brush and width in place.
                default:
                    break;
            }
            // This runs for every value, including those the switch skipped, so an unlisted type
            // still ends with all nine buttons collapsed.
            realisticAlisseKeypad.SetButtonSettings(keypadType);
        }

        /// <summary>
        /// Builds the button layout for one model. Coordinates are canvas offsets, top first and
        /// left second, and the Row/Column names follow them: the row sets the top (36, 91, 146)
        /// and the column sets the left (45, 122, 200).
        /// </summary>
        private void SetButtonSettings(AlisseKeypads keypadType)
        {
            // Collapse and reset first so nothing carries over from the previous model. For
            // example, 1Column2B moves Row1Column1 to top 52, left 85; a later switch to
            // 3Column3B3B3B sets no positions, so without the reset the button would stay there
            // instead of returning to 36, 45.
            SetVisibilityOfAllTheButtons(Visibility.Collapsed);
            SetDefaultPositionsOfAllButtons();
            // Each case shows the model's buttons, overrides only the positions that differ from
            // the default grid, and selects the topmost visible button in the first column:
            // Row1Column1 where it exists, otherwise Row2Column1.
            switch (keypadType)
            {
                // A single button on the middle row at top 91, moved to left 85, between the
                // default first and second columns.
                case AlisseKeypads.AlisseKeypads_1Column1B:

                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    SetButtonPosition(Row2Column1Button, 91, 85);
                    this.SelectedComponent = this.Row2Column1Button;
                    break;
                // Two buttons at left 85, with tops 52 and 130 instead of the default row tops 36
                // and 91.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_1Column2B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    SetButtonPosition(Row1Column1Button, 52, 85);
                    SetButtonPosition(Row2Column1Button, 130, 85);
                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // Keeps the default row tops and only moves the column to left 85.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_1Column3B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row3Column1Button.Visibility = Visibility.Visible;

                    SetButtonPosition(Row1Column1Button, 36, 85);
                    SetButtonPosition(Row2Column1Button, 91, 85);
                    SetButtonPosition(Row3Column1Button, 146, 85);
                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // Row2Column1 stays at its default 91, 45; only the second column moves, from left
                // 122 to 124.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_2Column1B1B:

                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;
                    SetButtonPosition(Row2Column2Button, 91, 124);
                    this.SelectedComponent = this.Row2Column1Button;
                    break;
                // Two rows at tops 53 and 131, and two columns at lefts 45 and 124.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_2Column2B2B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row1Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;

                    SetButtonPosition(Row1Column1Button, 53, 45);
                    SetButtonPosition(Row1Column2Button, 53, 124);
                    SetButtonPosition(Row2Column1Button, 131, 45);
                    SetButtonPosition(Row2Column2Button, 131, 124);
                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // The first column keeps its defaults; the second column moves to left 124, as in
                // the other two-column models.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_2Column3B3B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row1Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;
                    this.Row3Column1Button.Visibility = Visibility.Visible;
                    this.Row3Column2Button.Visibility = Visibility.Visible;

                    SetButtonPosition(Row1Column2Button, 36, 124);
                    SetButtonPosition(Row2Column2Button, 91, 124);
                    SetButtonPosition(Row3Column2Button, 146, 124);
                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // The middle row stays on the default grid at top 91 with lefts 45, 122 and 200,
                // so no position is overridden.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_3Column1B1B1B:

                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column3Button.Visibility = Visibility.Visible;
                    this.SelectedComponent = this.Row2Column1Button;
                    break;
                // Only the tops change, to 51 and 130, so Canvas.SetTop is called directly and the
                // default lefts 45, 122 and 200 remain.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_3Column2B2B2B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row1Column2Button.Visibility = Visibility.Visible;
                    this.Row1Column3Button.Visibility = Visibility.Visible;
                    this.Row2Column3Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;

                    Canvas.SetTop(Row1Column1Button, 51);
                    Canvas.SetTop(Row1Column2Button, 51);
                    Canvas.SetTop(Row1Column3Button, 51);
                    Canvas.SetTop(Row2Column1Button, 130);
                    Canvas.SetTop(Row2Column2Button, 130);
                    Canvas.SetTop(Row2Column3Button, 130);

                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // Every button is visible at the default 3 by 3 grid.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_3Column3B3B3B:

                    this.SetVisibilityOfAllTheButtons(Visibility.Visible);
                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // One button in the first column and three in the second, all 4 above the default
                // tops (87 instead of 91, then 32, 87, 142), with the second column at left 124.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_2Column1B3B:

                    this.Row1Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;
                    this.Row3Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;


                    SetButtonPosition(Row2Column1Button, 87, 45);
                    SetButtonPosition(Row1Column2Button, 32, 124);
                    SetButtonPosition(Row2Column2Button, 87, 124);
                    SetButtonPosition(Row3Column2Button, 142, 124);
                    this.SelectedComponent = Row2Column1Button;
                    break;
                // Default positions; the first column shows only its middle button, so the
                // selection falls on Row2Column1.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_3Column1B3B3B:

                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row1Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;
                    this.Row3Column2Button.Visibility = Visibility.Visible;
                    this.Row1Column3Button.Visibility = Visibility.Visible;
                    this.Row2Column3Button.Visibility = Visibility.Visible;
                    this.Row3Column3Button.Visibility = Visibility.Visible;
                    this.SelectedComponent = this.Row2Column1Button;
                    break;
                // Default positions; the first two columns are full and the third column shows
                // only its middle button.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_3Column3B3B1B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row3Column1Button.Visibility = Visibility.Visible;
                    this.Row1Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;
                    this.Row3Column2Button.Visibility = Visibility.Visible;
                    this.Row2Column3Button.Visibility = Visibility.Visible;

                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // The reverse of 2Column1B3B: three buttons in the first column at tops 32, 87,
                // 142 and one button at 87, 124 in the second column.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.AlisseKeypads.AlisseKeypads_2Column3B1B:

                    this.Row1Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column1Button.Visibility = Visibility.Visible;
                    this.Row3Column1Button.Visibility = Visibility.Visible;
                    this.Row2Column2Button.Visibility = Visibility.Visible;

                    SetButtonPosition(Row1Column1Button, 32, 45);
                    SetButtonPosition(Row2Column1Button, 87, 45);
                    SetButtonPosition(Row3Column1Button, 142, 45);
                    SetButtonPosition(Row2Column2Button, 87, 124);
                    this.SelectedComponent = this.Row1Column1Button;
                    break;
                // Unlisted types end with every button collapsed and SelectedComponent unchanged.
                default:
                    break;
            }
        }
        /// <summary>
        /// Applies one visibility to all nine buttons. It collapses them before each layout and
        /// shows them all for 3Column3B3B3B.
        /// </summary>
        private void SetVisibilityOfAllTheButtons(Visibility visibility)
        {
            this.Row1Column1Button.Visibility = visibility;
            this.Row1Column2Button.Visibility = visibility;
            this.Row1Column3Button.Visibility = visibility;
            this.Row2Column1Button.Visibility = visibility;
            this.Row2Column2Button.Visibility = visibility;
            this.Row2Column3Button.Visibility = visibility;
            this.Row3Column1Button.Visibility = visibility;
            this.Row3Column2Button.Visibility = visibility;
            this.Row3Column3Button.Visibility = visibility;
        }
        /// <summary>
        /// Restores the grid every model starts from: row tops 36, 91, 146, which are 55 apart, and
        /// column lefts 45, 122, 200.
        /// </summary>
        private void SetDefaultPositionsOfAllButtons()
        {
            SetButtonPosition(Row1Column1Button, 36, 45); //Row1,Colum1
            SetButtonPosition(Row1Column2Button, 36, 122);//Row1,Colum2
            SetButtonPosition(Row1Column3Button, 36, 200);//Row1,Colum3
            SetButtonPosition(Row2Column1Button, 91, 45);//Row2,Colum1
            SetButtonPosition(Row2Column2Button, 91, 122);//Row2,Colum2
            SetButtonPosition(Row2Column3Button, 91, 200);//Row2,Colum3
            SetButtonPosition(Row3Column1Button, 146, 45);//Row3,Colum1
            SetButtonPosition(Row3Column2Button, 146, 122);//Row3,Colum2
            SetButtonPosition(Row3Column3Button, 146, 200);//Row3,Colum3
        }

        /// <summary>
        /// Argument order is top then left, the reverse of x, y. Swapping them would move buttons
        /// across rows and columns.
        /// </summary>
        private void SetButtonPosition(RadioButton button, double top, double left)
        {
            Canvas.SetTop(button, top);
            Canvas.SetLeft(button, left);
        }

        /// <summary>
        /// Only the three-column models use the third column at left 200, so they need the wider
        /// 295 grid; every other model uses 220.
        /// </summary>
        private static void SetWidthOfKeypad(RealisticAlisseProgrammableKeypad npKeypad, bool isThreeColumn)
        {
            if (isThreeColumn == true)
                npKeypad.DeviceGrid.Width = 295;
            else
                npKeypad.DeviceGrid.Width = 220;
        }
        /// <summary>
        /// The XAML style wires this to every RadioButton, so sender is always a RadioButton.
        /// Setting IsChecked raises ToggleButton.Checked, which the same style routes to
        /// DeviceButton_Selected. Because the nine buttons share one Canvas and have no group name,
        /// checking one unchecks the others.
        /// </summary>
        private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
        {
            RadioButton button = (RadioButton)sender;
            button.IsChecked = true;
        }

    }
}

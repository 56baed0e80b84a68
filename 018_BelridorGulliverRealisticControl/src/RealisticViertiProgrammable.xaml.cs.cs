/*
 * Renders a two-column wall keypad whose visible engraving buttons, column widths and background
 * drawing follow the selected model appearance. Whenever ModelAppearance changes, every button
 * grid from all three layouts is hidden first. A helper then picks the ButtonKit for the model,
 * and that kit drives both the column sizing and which grids are shown at which height.
 * ColumnButtons pairs one height with the grids of a column, ButtonKit pairs a background resource
 * key with its columns, and ColumnButtonsGroup offers the three candidate layouts plus a flattened
 * list used for hiding. Double-clicking any button opens the editing popup unless a feature flag
 * is on.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// "Realistic" control to display a Vierti keypad.
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticViertiProgrammable : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative path handed to the base class constructor, which runs before
        /// InitializeComponent builds the named elements.
        /// </summary>
        private const string ResourceDictionaryName = "Vierti/ViertiResources.xaml";

        #region Properties

        /// <summary>
        /// The default is a single white brush created in the metadata, so every instance that
        /// never sets ButtonKitColor shares that same brush object.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticViertiProgrammable), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// WPF calls the change callback only when the value actually changes, so a control whose
        /// ModelAppearance stays at its default never runs the layout logic and keeps the button
        /// visibility declared in XAML.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.ViertiKeypads), typeof(RealisticViertiProgrammable), new UIPropertyMetadata(ModelAppearanceTypeChanged));
        public ModelAppearanceType.ViertiKeypads ModelAppearance
        {
            get { return (ModelAppearanceType.ViertiKeypads)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }
        
        public static readonly DependencyProperty ShowMFEPopupProperty = DependencyProperty.Register("ShowMFEPopup", typeof(bool), typeof(RealisticViertiProgrammable), new UIPropertyMetadata(false));
        public bool ShowMFEPopup
        {
            get { return (bool)GetValue(ShowMFEPopupProperty); }
            set { SetValue(ShowMFEPopupProperty, value); }
        }

        // The group of button grids that represent the engraving in each column.
        private ColumnButtonsGroup EngravingButtonGroup => new ColumnButtonsGroup(
            // 2B
            new ColumnButtons[]
            {
                new(ColumnButtons.ButtonHeight2B, GridButton6, GridButton9), // column 1
                new(ColumnButtons.ButtonHeight2B, GridButton12, GridButton15), // column 2
            },

            // 3B/R/L
            new ColumnButtons[]
            {
                new(ColumnButtons.ButtonHeight4B, GridButton5, GridButton7, GridButton8, RaiseLowerColumn1), // column 1
                new(ColumnButtons.ButtonHeight4B, GridButton11, GridButton13, GridButton14, RaiseLowerColumn2), // column 2
            },

            // 4B
            new ColumnButtons[]
            {
                new(ColumnButtons.ButtonHeight4B, GridButton5, GridButton7, GridButton8, GridButton10), // column 1
                new(ColumnButtons.ButtonHeight4B, GridButton11, GridButton13, GridButton14, GridButton16), // column 2
            }
        );

        #endregion

        public RealisticViertiProgrammable() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        // Runs when ModelAppearance Is Changed
        private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RealisticViertiProgrammable)d).ModelAppearanceTypeChanged();
        }

        /// <summary>
        /// Hiding every grid first clears buttons left over from the previous model, because the
        /// 3B/R/L and 4B layouts share several grids and a new kit only shows its own. If no kit is
        /// found, all buttons stay hidden, and the column widths and background keep their previous
        /// values.
        /// </summary>
        private void ModelAppearanceTypeChanged()
        {
            // Hide all buttons
            RealisticControlBase.Hide(EngravingButtonGroup.AllButtons);

            // Find the button kit being used by this device
            ButtonKit buttonKit = RealisticViertiControlHelper.GetButtonKit(ModelAppearance, EngravingButtonGroup);
            if (buttonKit != null)
            {
                // The kit's Buttons array holds one entry per column, so its length is the column
                // count, for example 2 for every layout in EngravingButtonGroup.
                SetNumColumns((uint)buttonKit.Buttons.Length);

                // Set up the layout using the Buttons in this ColumnConfiguration
                ApplyButtonKitAndSelectFirstButton(buttonKit);
            }
        }

        // Sets the Keypad image and shows Buttons to to match this ButtonKit.  (Also selects the first physical button when relevant.)
        private void ApplyButtonKitAndSelectFirstButton(ButtonKit buttonKit)
        {
            // The kit's resource name is looked up and used as a DrawingBrush for the keypad face;
            // a resource of another type leaves Fill null.
            KeypadBackground.Fill = FindResource(buttonKit.ResourceName) as DrawingBrush;

            foreach (ColumnButtons column in buttonKit.Buttons)
            {
                // Each column is shown at its own button height, so a 2B column shows two grids
                // and a 4B column shows four, both filling the same vertical span.
                RealisticControlBase.Show(column.ButtonHeight, column.Buttons);
            }

            // Select Button 1 when relevant
            if (IsInteractionEnabled && DrawFirstButtonAsClicked)
            {
                // This runs only when interaction and first-button drawing are both enabled, and
                // it relies on the kit having at least one column holding at least one grid.
                SelectedComponent = RealisticViertiControlHelper.GetRadioButton(buttonKit.Buttons[0].Buttons[0]); // 0 = first column, 0 = first button
            }
        }


        /// <summary>
        /// Worked example with two columns and a separator 4 pixels wide: totalWidth is 100 and
        /// there is one separator, so each column gets (100 - 4) / 2 = 48 and the grid is 100 wide.
        /// With one column, the column gets the full 50, nothing is subtracted and the separator
        /// collapses. Column2 still receives the same width, but its grids stay hidden.
        /// </summary>
        private void SetNumColumns(uint numColumns)
        {
            // Constants for Vierti dimensions
            const double buttonWidth = 50; // in pixels
            
            // Calculate total width based on number of columns
            double totalWidth = numColumns * buttonWidth;
            
            // Number of separators = numColumns - 1
            uint numSeparators = numColumns - 1;
            
            // Total space for separators
            double totalSeparatorWidth = numSeparators * ColumnSeparator.Width;
            
            // Width of each column = (total width - total separator width) / numColumns
            double columnWidth = (totalWidth - totalSeparatorWidth) / numColumns;
            
            // Set the grid width to total width
            KeypadGrid.Width = totalWidth;
            
            // Set the individual column widths
            Column1.Width = columnWidth;
            Column2.Width = columnWidth;
            
            // Show/hide separator based on number of columns
            ColumnSeparator.Visibility = numSeparators > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The handler is attached to every RadioButton in the XAML, so sender is the clicked
        /// button, which is handed to MFEPopup.Open. When the flag is enabled, a double-click does
        /// nothing here.
        /// </summary>
        private void Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!FeatureFlagType.Visual_Studio_MFE_Calls_CORE_Flow.IsFeatureFlagEnabled())
            {
                this.MFEPopup.Open((UIElement)sender);
            }
        }
    }

    /// <summary>
    /// Holds engraving buttons (buttons WIHTIN a keypad) for a single column with the same engraving height (physical button height).
    /// </summary>
    public class ColumnButtons
    {
        private uint _buttonHeight;
        private Grid[] _buttons;

        // Constants for measurements
        public const double ColumnWidthBase = 50; // Base width for each column in Vierti keypads

        /// <summary>
        /// Two 2B buttons at 50 and four 4B-height buttons at 25 both add up to 100, so every
        /// layout fills the same column height.
        /// </summary>
        public const uint ButtonHeight2B = 50; // height of each engraving button grid, for HLE2BD.
        public const uint ButtonHeight4B = 25; // height of each engraving button grid, for HLE4BD.

        /// <summary>
        /// The grids are stored as passed, in order. The first one is the button that
        /// ApplyButtonKitAndSelectFirstButton preselects when the column is a kit's first column.
        /// </summary>
        public ColumnButtons(uint buttonHeight, params Grid[] buttons)
        {
            _buttonHeight = buttonHeight;
            _buttons = buttons;
        }

        public uint ButtonHeight { get { return _buttonHeight; } }
        public Grid[] Buttons { get { return _buttons; } }
    }

    /// <summary>
    /// Contains a full set of engraving button (grids) WITHIN a keypad (A keypad differs by model.)
    /// </summary>
    public class ButtonKit
    {
        private string _resourceName;
        private ColumnButtons[] _buttons;

        /// <summary>
        /// resourceName is the key later passed to FindResource for the keypad background. Each
        /// ColumnButtons argument is one column, and their count sets the column count.
        /// </summary>
        public ButtonKit(string resourceName, params ColumnButtons[] buttons)
        {
            _resourceName = resourceName;
            _buttons = buttons;
        }

        public string ResourceName { get { return _resourceName; } }
        public ColumnButtons[] Buttons { get { return _buttons; } }
    }

    /// <summary>
    /// Provides engraving buttons to use depending on the column configuration of the device.
    /// </summary>
    public record ColumnButtonsGroup(ColumnButtons[] Buttons2B, ColumnButtons[] Buttons3RL, ColumnButtons[] Buttons4B)
    {
        /// <summary>
        /// Flattens the three layouts into one grid list for hiding. Grids such as GridButton5 and
        /// GridButton11 belong to both the 3B/R/L and 4B layouts, so the result holds them twice.
        /// The array is rebuilt on every read.
        /// </summary>
        public Grid[] AllButtons
        {
            get { return Buttons2B.Concat(Buttons3RL).Concat(Buttons4B).SelectMany(columnButtons => columnButtons.Buttons).ToArray(); }
        }
    }
}

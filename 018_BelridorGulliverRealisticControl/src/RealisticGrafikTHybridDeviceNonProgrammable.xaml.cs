/*
 * Draws a wall keypad whose look is set by the DeviceType dependency property. Each change runs
 * DeviceTypeChanged, which first hides every engraving slot and rule line. It then loads the
 * drawing brush for the chosen two-, four-, five- or six-button model into the Device rectangle,
 * and shows and places only the slots that model uses. All placement is done through Margin on
 * named elements of the EngravingControls canvas, so the numbers are in the artwork's own units
 * before the enclosing Viewbox scales the whole grid. Apart from two boolean flags, the control
 * keeps no state beyond the fill, visibility and margins already set on its named elements.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticGrafikTHybridDeviceNonProgrammable.
    /// </summary>
    public partial class RealisticGrafikTHybridDeviceNonProgrammable : RealisticControlBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RealisticGrafikTHybridDeviceNonProgrammable()
        {
            // InitializeComponent must run before any DeviceType change, because DeviceTypeChanged
            // reaches the named elements (Device, ButtonNEngraving, RuleLineN) that this call
            // creates from the markup.
            this.InitializeComponent();
        }

        /// <summary>
        /// Identifies the DeviceType dependency property.
        /// </summary>
        public static readonly DependencyProperty DeviceTypeProperty =
            DependencyProperty.Register(
            "DeviceType",
            typeof(ModelAppearanceType.seeTouchWallButtonKits),
            typeof(RealisticGrafikTHybridDeviceNonProgrammable),
            new UIPropertyMetadata(
                ModelAppearanceType.seeTouchWallButtonKits.Unknown, DeviceTypeChanged));

        /// <summary>
        /// Gets or sets the DeviceType property. This dependency property indicates the specific GrafikT Hybrid device that is being rendered.
        /// </summary>
        public ModelAppearanceType.seeTouchWallButtonKits DeviceType
        {
            get
            {
                // The cast holds because the property is registered with this enum type, so the
                // property system refuses values of any other type.
                return (ModelAppearanceType.seeTouchWallButtonKits)GetValue(DeviceTypeProperty);
            }

            set
            {
                // Setting a value equal to the current one raises no DeviceTypeChanged. Because
                // the default is Unknown, a control that is never given a model keeps the Fill and
                // visibilities its markup starts with.
                SetValue(DeviceTypeProperty, value);
            }
        }

        /// <summary>
        /// Identifies the CanShowRuleLines dependency property.
        /// </summary>
        public static readonly DependencyProperty CanShowRuleLinesProperty =
            DependencyProperty.Register(
            "CanShowRuleLines",
            typeof(bool),
            typeof(RealisticControlBase),
            new PropertyMetadata((bool)true));

        /// <summary>
        /// Gets or sets a value indicating whether rule lines should be displayed.
        /// </summary>
        /// <value>
        /// A value indicating whether or not to display the rule lines.
        /// </value>
        public bool CanShowRuleLines
        {
            // Stored through the dependency property system, so bindings and styles can set it,
            // and it defaults to true.
            get { return (bool)GetValue(CanShowRuleLinesProperty); }
            set { SetValue(CanShowRuleLinesProperty, value); }
        }

        /// <summary>
        /// Identifies the OnlyUserEngravingAllowed dependency property.
        /// </summary>
        public static readonly DependencyProperty OnlyUserEngravingAllowedProperty =
            DependencyProperty.Register(
            "OnlyUserEngravingAllowed",
            typeof(bool),
            typeof(RealisticControlBase),
            new PropertyMetadata((bool)false));

        /// <summary>
        /// Gets or sets a value indicating whether user engraving is only allowed.
        /// </summary>
        /// <value>
        /// A value indicating whether only user engraving is allowed.
        /// </value>
        public bool OnlyUserEngravingAllowed
        {
            // Stored through the dependency property system like CanShowRuleLines, and it defaults
            // to false.
            get { return (bool)GetValue(OnlyUserEngravingAllowedProperty); }
            set { SetValue(OnlyUserEngravingAllowedProperty, value); }
        }

        /// <summary>
        /// Collapse all the engraving locations and rule lines.
        /// </summary>
        /// <param name="csd">csd</param>
        private static void CollapseAllEngravingLocations(RealisticGrafikTHybridDeviceNonProgrammable csd)
        {
            // Slots are set to Collapsed rather than Hidden, so slots left over from an earlier
            // model neither draw nor reserve layout space.
            csd.Button1Engraving.Visibility = Visibility.Collapsed;
            csd.Button2Engraving.Visibility = Visibility.Collapsed;
            csd.Button3Engraving.Visibility = Visibility.Collapsed;
            csd.Button4Engraving.Visibility = Visibility.Collapsed;
            csd.Button5Engraving.Visibility = Visibility.Collapsed;
            csd.Button6Engraving.Visibility = Visibility.Collapsed;
            // All seven rule lines are cleared too, because a model with N buttons shows only N +
            // 1 lines and would otherwise keep the extra ones from a larger model.
            csd.RuleLine1.Visibility = Visibility.Collapsed;
            csd.RuleLine2.Visibility = Visibility.Collapsed;
            csd.RuleLine3.Visibility = Visibility.Collapsed;
            csd.RuleLine4.Visibility = Visibility.Collapsed;
            csd.RuleLine5.Visibility = Visibility.Collapsed;
            csd.RuleLine6.Visibility = Visibility.Collapsed;
            csd.RuleLine7.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Callback that is invoked when the DeviceTypeProperty is set.
        /// </summary>
        /// <param name="d">Dependency Object.</param>
        /// <param name="e">Dependency Property.</param>
        private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every instance, so the control being changed
            // comes from d. The cast holds because the property is registered with this type as
            // owner.
            RealisticGrafikTHybridDeviceNonProgrammable csd = (RealisticGrafikTHybridDeviceNonProgrammable)d;
            // Resetting first lets each case turn on only its own slots. For example, switching
            // from SixButton to TwoButton leaves Button3–6 and RuleLine4–7 collapsed instead of
            // still showing.
            CollapseAllEngravingLocations(csd);

            // A value matched by no case leaves every slot collapsed and keeps whatever Fill the
            // Device rectangle already had.
            switch ((ModelAppearanceType.seeTouchWallButtonKits)e.NewValue)
            {
                case ModelAppearanceType.seeTouchWallButtonKits.Unknown:
                    // For Unknown, the Device rectangle draws no artwork, and no engraving or rule
                    // line is shown.
                    csd.Device.Fill = null;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.TwoButton:
                    // FindResource searches this control's resources and those of its ancestors
                    // and throws if the key is missing. The as cast yields a null Fill if the
                    // resource found is not a DrawingBrush.
                    csd.Device.Fill = csd.FindResource("GrafikTHybrid2BDrawingBrush") as DrawingBrush;
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    // Engravings sit at left 42 and rule lines at left 49. Each engraving's top
                    // falls between a pair of lines: Button1 at 45 lies between lines at 3 and
                    // 129, and Button2 at 175 between 129 and 257.
                    csd.Button1Engraving.Margin = new Thickness(42, 45, 0, 0);
                    csd.Button2Engraving.Margin = new Thickness(42, 175, 0, 0);
                    // Two buttons need three lines, spaced about 127 units apart from 3 to 257, so
                    // the outer lines span the same height the other models use.
                    csd.RuleLine1.Margin = new Thickness(49, 3, 0, 0);
                    csd.RuleLine2.Margin = new Thickness(49, 129, 0, 0);
                    csd.RuleLine3.Margin = new Thickness(49, 257, 0, 0);
                    csd.RuleLine1.Visibility = Visibility.Visible;
                    csd.RuleLine2.Visibility = Visibility.Visible;
                    csd.RuleLine3.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.FourButton:
                    csd.Device.Fill = csd.FindResource("GrafikTHybrid4BDrawingBrush") as DrawingBrush;
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    // Each engraving top sits 8–13 units below the rule line above its button: 10
                    // under 2, 75 under 65, 142 under 129 and 206 under 193.
                    csd.Button1Engraving.Margin = new Thickness(42, 10, 0, 0);
                    csd.Button2Engraving.Margin = new Thickness(42, 75, 0, 0);
                    csd.Button3Engraving.Margin = new Thickness(42, 142, 0, 0);
                    csd.Button4Engraving.Margin = new Thickness(42, 206, 0, 0);
                    // Five lines at 2, 65, 129, 193 and 257 cut the face into four bands of 63–64
                    // units, one per button.
                    csd.RuleLine1.Margin = new Thickness(49, 2, 0, 0);
                    csd.RuleLine2.Margin = new Thickness(49, 65, 0, 0);
                    csd.RuleLine3.Margin = new Thickness(49, 129, 0, 0);
                    csd.RuleLine4.Margin = new Thickness(49, 193, 0, 0);
                    csd.RuleLine5.Margin = new Thickness(49, 257, 0, 0);
                    csd.RuleLine1.Visibility = Visibility.Visible;
                    csd.RuleLine2.Visibility = Visibility.Visible;
                    csd.RuleLine3.Visibility = Visibility.Visible;
                    csd.RuleLine4.Visibility = Visibility.Visible;
                    csd.RuleLine5.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.FiveButton:
                    csd.Device.Fill = csd.FindResource("GrafikTHybrid5BDrawingBrush") as DrawingBrush;
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    csd.Button5Engraving.Visibility = Visibility.Visible;
                    // The tops 5, 60, 112, 161 and 214 each fall inside the band that starts at
                    // the line above. For example, Button3 at 112 is 8 units below the line at 104
                    // and well above the one at 155.
                    csd.Button1Engraving.Margin = new Thickness(42, 5, 0, 0);
                    csd.Button2Engraving.Margin = new Thickness(42, 60, 0, 0);
                    csd.Button3Engraving.Margin = new Thickness(42, 112, 0, 0);
                    csd.Button4Engraving.Margin = new Thickness(42, 161, 0, 0);
                    csd.Button5Engraving.Margin = new Thickness(42, 214, 0, 0);
                    // Six lines spaced 51–52 units apart form five bands. The last line is at 258
                    // rather than 257, so every model's bottom line lands within one unit of the
                    // others.
                    csd.RuleLine1.Margin = new Thickness(49, 2, 0, 0);
                    csd.RuleLine2.Margin = new Thickness(49, 53, 0, 0);
                    csd.RuleLine3.Margin = new Thickness(49, 104, 0, 0);
                    csd.RuleLine4.Margin = new Thickness(49, 155, 0, 0);
                    csd.RuleLine5.Margin = new Thickness(49, 207, 0, 0);
                    csd.RuleLine6.Margin = new Thickness(49, 258, 0, 0);
                    csd.RuleLine1.Visibility = Visibility.Visible;
                    csd.RuleLine2.Visibility = Visibility.Visible;
                    csd.RuleLine3.Visibility = Visibility.Visible;
                    csd.RuleLine4.Visibility = Visibility.Visible;
                    csd.RuleLine5.Visibility = Visibility.Visible;
                    csd.RuleLine6.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.SixButton:
                    // The six-button model uses all six engraving slots and all seven rule lines.
                    // It is the only case that turns back on everything
                    // CollapseAllEngravingLocations hid.
                    csd.Device.Fill = csd.FindResource("GrafikTHybrid6BDrawingBrush") as DrawingBrush;
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    csd.Button5Engraving.Visibility = Visibility.Visible;
                    csd.Button6Engraving.Visibility = Visibility.Visible;
                    // Engraving tops step by about 42–46 units: 4, 50, 92, 134, 180 and 222. Each
                    // lies 3–7 units below the rule lines at 1, 44, 86, 130, 173 and 216.
                    csd.Button1Engraving.Margin = new Thickness(42, 4, 0, 0);
                    csd.Button2Engraving.Margin = new Thickness(42, 50, 0, 0);
                    csd.Button3Engraving.Margin = new Thickness(42, 92, 0, 0);
                    csd.Button4Engraving.Margin = new Thickness(42, 134, 0, 0);
                    csd.Button5Engraving.Margin = new Thickness(42, 180, 0, 0);
                    csd.Button6Engraving.Margin = new Thickness(42, 222, 0, 0);
                    // Seven lines are spaced 42–44 units apart. Across all models the top line
                    // stays between 1 and 3 and the bottom line at 257 or 258.
                    csd.RuleLine1.Margin = new Thickness(49, 1, 0, 0);
                    csd.RuleLine2.Margin = new Thickness(49, 44, 0, 0);
                    csd.RuleLine3.Margin = new Thickness(49, 86, 0, 0);
                    csd.RuleLine4.Margin = new Thickness(49, 130, 0, 0);
                    csd.RuleLine5.Margin = new Thickness(49, 173, 0, 0);
                    csd.RuleLine6.Margin = new Thickness(49, 216, 0, 0);
                    csd.RuleLine7.Margin = new Thickness(49, 258, 0, 0);
                    // The lines become visible in the same callback that moved them, so they first
                    // appear at the new margins on the next layout pass.
                    csd.RuleLine1.Visibility = Visibility.Visible;
                    csd.RuleLine2.Visibility = Visibility.Visible;
                    csd.RuleLine3.Visibility = Visibility.Visible;
                    csd.RuleLine4.Visibility = Visibility.Visible;
                    csd.RuleLine5.Visibility = Visibility.Visible;
                    csd.RuleLine6.Visibility = Visibility.Visible;
                    csd.RuleLine7.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}

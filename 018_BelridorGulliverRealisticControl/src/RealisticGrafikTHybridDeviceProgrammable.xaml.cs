/*
 * Draws a programmable keypad whose look follows the DeviceType dependency property. Each change
 * runs DeviceTypeChanged, which swaps the faceplate brush on the Device rectangle and then calls
 * ChangeButtonKit. ChangeButtonKit shows, places, sizes and styles the RadioButtons Button1 to
 * Button6, moves the RuleLine separators and makes Button1 the SelectedComponent. Each button
 * style carries an EventSetter that sends clicks to DeviceButton_MouseDown, which checks that
 * RadioButton so its Checked handler runs. Brushes and styles are looked up by key with
 * FindResource on every change.
 */
namespace Belridor.Gulliver.RealisticControls
{
    #region Directives

    using System.Windows;
    using System.Windows.Controls;

    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.ModelViews;

    
    using Belridor.Gulliver.UIFramework;
    using System.Windows.Media;
    
    using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
    using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
    #endregion

    /// <summary>
    /// Interaction logic for RealisticGrafikTHybridDeviceProgrammable.xaml.
    /// </summary>
    public partial class RealisticGrafikTHybridDeviceProgrammable : RealisticProgrammableDevice
    {
        /// <summary>
        /// Is Custom Engraving supported dependency property
        /// </summary>
        public static readonly DependencyProperty IsCustomEngravingSupportedProperty =
            DependencyProperty.Register(nameof(IsCustomEngravingSupported), typeof(bool), typeof(RealisticGrafikTHybridDeviceProgrammable), new UIPropertyMetadata(false));

        /// <summary>
        /// CLR wrapper over IsCustomEngravingSupportedProperty. The value lives in the dependency
        /// property store, so bindings, styles and direct assignments all share it, and it starts
        /// as false.
        /// </summary>
        public bool IsCustomEngravingSupported
        {
            get { return (bool)GetValue(IsCustomEngravingSupportedProperty); }
            set { SetValue(IsCustomEngravingSupportedProperty, value); }
        }

        /// <summary>
        /// Defaults to NoButtonIconRules. WPF calls DeviceTypeChanged only when the effective value
        /// changes, so a control left at the default never runs it and keeps the layout declared in
        /// XAML. The first real kit assignment is what first hides and positions the buttons.
        /// </summary>
        public static readonly DependencyProperty DeviceTypeProperty =
         DependencyProperty.Register("DeviceType", typeof(seeTouchWallButtonKits), typeof(RealisticGrafikTHybridDeviceProgrammable),
                 new UIPropertyMetadata(ModelInfo.ModelAppearanceType.seeTouchWallButtonKits.NoButtonIconRules, DeviceTypeChanged));

        public RealisticGrafikTHybridDeviceProgrammable()
        {
            InitializeComponent();
        }

        public seeTouchWallButtonKits DeviceType
        {
            get { return (seeTouchWallButtonKits)GetValue(DeviceTypeProperty); }
            set { SetValue(DeviceTypeProperty, value); }

        }

        private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = (RealisticGrafikTHybridDeviceProgrammable)d;
            var deviceChanged = (seeTouchWallButtonKits)e.NewValue;

            // NoButtonIconRules clears the faceplate, and each button kit takes its own
            // DrawingBrush by key. FindResource searches up the element tree and the application
            // resources and throws if the key is not found. The as cast yields null, and so no
            // faceplate, if the resource is not a DrawingBrush. Any other kit value leaves the
            // current Fill as it was.
            switch (deviceChanged)
            {
                case seeTouchWallButtonKits.NoButtonIconRules:

                    ctl.Device.Fill = null;
                    break;
                case seeTouchWallButtonKits._2Button:
                    ctl.Device.Fill = ctl.FindResource("GrafikTHybrid2BDrawingBrush") as DrawingBrush;
                    break;
                case seeTouchWallButtonKits._4Button:
                    ctl.Device.Fill = ctl.FindResource("GrafikTHybrid4BDrawingBrush") as DrawingBrush;
                    break;
                case seeTouchWallButtonKits._5Button:
                    ctl.Device.Fill = ctl.FindResource("GrafikTHybrid5BDrawingBrush") as DrawingBrush;
                    break;
                case seeTouchWallButtonKits._6Button:
                    ctl.Device.Fill = ctl.FindResource("GrafikTHybrid6BDrawingBrush") as DrawingBrush;
                    break;
            }
            // Runs for every value, including ones the switch above skipped, so the buttons and
            // separators are always laid out for the new kit.
            ctl.ChangeButtonKit(deviceChanged);
        }

        private void ShowRuleLines(int count)
        {
            UIElement[] lines = { RuleLine1, RuleLine2, RuleLine3, RuleLine4, RuleLine5, RuleLine6, RuleLine7 };
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].Visibility = i < count ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void ChangeButtonKit(seeTouchWallButtonKits newButtonKit)
        {
            // Hiding all six first means each case only reveals what its kit needs. Without it,
            // moving from the 6-button kit to the 2-button kit would leave Button3 to Button6
            // showing. The cases below move the RuleLine rectangles and hide those the kit does
            // not use.
            Button1.Visibility = Visibility.Collapsed;
            Button2.Visibility = Visibility.Collapsed;
            Button3.Visibility = Visibility.Collapsed;
            Button4.Visibility = Visibility.Collapsed;
            Button5.Visibility = Visibility.Collapsed;
            Button6.Visibility = Visibility.Collapsed;
            switch (newButtonKit)
            {
                case seeTouchWallButtonKits.NoButtonIconRules:

                    Device.Fill = null;
                    ShowRuleLines(0);
                    break;
                case seeTouchWallButtonKits._2Button:

                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    // The buttons set no VerticalAlignment, so with a fixed Height they sit
                    // centred in the grid and the top margin shifts them off that centre. That is
                    // why the upper buttons use negative values such as -100.
                    Button1.Margin = new Thickness(31, -100, 0, 0);
                    Button2.Margin = new Thickness(31, 30, 0, 0);
                    Button1.Height = 123;
                    Button2.Height = 123;
                    // Each kit style carries a MouseDown EventSetter to DeviceButton_MouseDown, so
                    // replacing the style keeps the click handling. The (Style) cast throws if the
                    // key resolves to something else.
                    Button1.Style = (Style)FindResource("GrafikTHybridButtonStyle2BButton");
                    Button2.Style = (Style)FindResource("GrafikTHybridButtonStyle2BButton");
                    // Preselects the top button on every kit change, whatever was selected before.
                    SelectedComponent = Button1;
                    // A kit with N buttons places N + 1 separators between a top near 1 and a
                    // bottom near 258. Here three lines at 3, 129 and 257 give gaps of 126 and
                    // 128, one per 123-high button.
                    RuleLine1.Margin = new Thickness(45, 3, 0, 0);
                    RuleLine2.Margin = new Thickness(45, 129, 0, 0);
                    RuleLine3.Margin = new Thickness(45, 257, 0, 0);
                    ShowRuleLines(3);

                    break;
                case seeTouchWallButtonKits._4Button:

                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button1.Margin = new Thickness(31, -140, 0, 0);
                    Button2.Margin = new Thickness(31, -35, 0, 0);
                    Button3.Margin = new Thickness(31, 29, 0, 0);
                    Button4.Margin = new Thickness(31, 128, 0, 0);
                    Button1.Height = 60;
                    Button2.Height = 60;
                    Button3.Height = 60;
                    Button4.Height = 60;
                    Button1.Style = (Style)FindResource("GrafikTHybridButtonStyle4BButton");
                    Button2.Style = (Style)FindResource("GrafikTHybridButtonStyle4BButton");
                    Button3.Style = (Style)FindResource("GrafikTHybridButtonStyle4BButton");
                    Button4.Style = (Style)FindResource("GrafikTHybridButtonStyle4BButton");
                    SelectedComponent = Button1;
                    // Five separators for four buttons: lines at 2, 65, 129, 193 and 257 give gaps
                    // of 63 or 64, each framing a 60-high button.
                    RuleLine1.Margin = new Thickness(45, 2, 0, 0);
                    RuleLine2.Margin = new Thickness(45, 65, 0, 0);
                    RuleLine3.Margin = new Thickness(45, 129, 0, 0);
                    RuleLine4.Margin = new Thickness(45, 193, 0, 0);
                    RuleLine5.Margin = new Thickness(45, 257, 0, 0);
                    ShowRuleLines(5);

                    break;

                case seeTouchWallButtonKits._5Button:

                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button1.Margin = new Thickness(31, -153, 0, 0);
                    Button2.Margin = new Thickness(31, -47, 0, 0);
                    Button3.Margin = new Thickness(31, 7, 0, 0);
                    Button4.Margin = new Thickness(31, 93, 0, 0);
                    Button5.Margin = new Thickness(31, 180, 0, 0);
                    Button1.Height = 44;
                    Button2.Height = 44;
                    Button3.Height = 44;
                    Button4.Height = 44;
                    Button5.Height = 44;
                    Button1.Style = (Style)FindResource("GrafikTHybridButtonStyle5BButton");
                    Button2.Style = (Style)FindResource("GrafikTHybridButtonStyle5BButton");
                    Button3.Style = (Style)FindResource("GrafikTHybridButtonStyle5BButton");
                    Button4.Style = (Style)FindResource("GrafikTHybridButtonStyle5BButton");
                    Button5.Style = (Style)FindResource("GrafikTHybridButtonStyle5BButton");
                    SelectedComponent = Button1;
                    // Six separators for five buttons, spaced 51 or 52 apart from 2 to 258 around
                    // 44-high buttons.
                    RuleLine1.Margin = new Thickness(45, 2, 0, 0);
                    RuleLine2.Margin = new Thickness(45, 53, 0, 0);
                    RuleLine3.Margin = new Thickness(45, 104, 0, 0);
                    RuleLine4.Margin = new Thickness(45, 155, 0, 0);
                    RuleLine5.Margin = new Thickness(45, 207, 0, 0);
                    RuleLine6.Margin = new Thickness(45, 258, 0, 0);
                    ShowRuleLines(6);
                    break;

                case seeTouchWallButtonKits._6Button:

                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button1.Margin = new Thickness(31, -163, 0, 0);
                    Button2.Margin = new Thickness(31, -76, 0, 0);
                    Button3.Margin = new Thickness(31, -13, 0, 0);
                    Button4.Margin = new Thickness(31, 62, 0, 0);
                    Button5.Margin = new Thickness(31, 144, 0, 0);
                    Button6.Margin = new Thickness(31, 219, 0, 0);
                    Button1.Height = 34;
                    Button2.Height = 34;
                    Button3.Height = 34;
                    Button4.Height = 34;
                    Button5.Height = 34;
                    Button6.Height = 34;
                    Button1.Style = (Style)FindResource("GrafikTHybridButtonStyle");
                    Button2.Style = (Style)FindResource("GrafikTHybridButtonStyle");
                    Button3.Style = (Style)FindResource("GrafikTHybridButtonStyle");
                    Button4.Style = (Style)FindResource("GrafikTHybridButtonStyle");
                    Button5.Style = (Style)FindResource("GrafikTHybridButtonStyle");
                    Button6.Style = (Style)FindResource("GrafikTHybridButtonStyle");
                    SelectedComponent = Button1;
                    // Seven separators from 1 to 258, with gaps of 43, 42, 44, 43, 43 and 42
                    // around 34-high buttons.
                    RuleLine1.Margin = new Thickness(45, 1, 0, 0);
                    RuleLine2.Margin = new Thickness(45, 44, 0, 0);
                    RuleLine3.Margin = new Thickness(45, 86, 0, 0);
                    RuleLine4.Margin = new Thickness(45, 130, 0, 0);
                    RuleLine5.Margin = new Thickness(45, 173, 0, 0);
                    RuleLine6.Margin = new Thickness(45, 216, 0, 0);
                    RuleLine7.Margin = new Thickness(45, 258, 0, 0);
                    ShowRuleLines(7);

                    break;


                // Any other kit value leaves every button collapsed, SelectedComponent unchanged
                // and the separators where the last kit put them.
                default:
                    break;
            }

        }

      

        /// <summary>
        /// Setting IsChecked raises Checked, which the XAML wires to DeviceButton_Selected. The
        /// RadioButtons share the LayoutRoot grid and have no GroupName, so they form one group and
        /// checking one unchecks the others. The cast relies on the styles targeting RadioButton.
        /// </summary>
        private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
        {
            ((RadioButton)sender).IsChecked = true;
        }

    }
}

/*
 * Draws a wireless wall keypad whose faceplate art, visible buttons, button heights and engraving
 * areas all follow the ModelAppearance property. Setting ModelAppearance runs
 * ModelAppearanceTypeChanged. It fills the faceplate rectangle with a brush looked up by key.
 * ChangeButtonKit then collapses every button, shows and sizes the chosen model's buttons and
 * picks a default, and SetupEngravingLocations shows that model's engraving areas. Each button
 * appears twice, as a kit-colored RadioButton and a transparent overlay RadioButton, and both
 * check themselves on mouse-down. A double-click opens the popup next to the clicked element
 * unless a feature flag is enabled.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticProgrammableDarterKeypad.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticProgrammableDarterKeypad : RealisticProgrammableDevice
    {
        /// <summary>
        /// The dictionary path goes to the base constructor before InitializeComponent builds the
        /// XAML tree, so fields such as RFDarterKeypad and the buttons are only assigned once this
        /// body has run. The constant can be used in the base call because constants are fixed at
        /// compile time.
        /// </summary>
        public RealisticProgrammableDarterKeypad()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        private const string ResourceDictionaryName = "RFDarter/RFDarterResources.xaml";
        #region RealisticControl properties

        /// <summary>
        /// Button kit color Dependency Property
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticProgrammableDarterKeypad), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Gets or sets the color of the button kit
        /// </summary>
        /// <value>The color of the button kit.</value>
        public Brush ButtonKitColor
        {
            // Every RadioButton using DarterButtonStyle binds its Background to this property
            // through ElementName=UserControl, so one assignment recolors the whole kit. The
            // overlay buttons stay Transparent, and the default is a white SolidColorBrush.
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Type of the Keypad
        /// </summary>
        public ModelAppearanceType.DarterDevices ModelAppearance
        {
            // WPF calls ModelAppearanceTypeChanged only when the stored value actually changes.
            // Assigning the value the property already holds, including its initial default, does
            // not rebuild the layout.
            get { return (ModelAppearanceType.DarterDevices)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }
        /// <summary>
        /// ModelAppearance Dependency Property
        /// </summary>
        /// <remarks>
        /// The <seealso cref="DependencyProperty"/> for the <seealso cref="RealisticProgrammableDarterKeypad"/>(<seealso cref="RealisticProgrammableDarterKeypad.ModelAppearance"/>).
        /// </remarks>
        public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.DarterDevices), typeof(RealisticProgrammableDarterKeypad), new UIPropertyMetadata(ModelAppearanceTypeChanged));

        /// <summary>
        /// Occurs when ModelAppearance Property is changed
        /// </summary>
        /// <param name="d">Dependency Property</param>
        /// <param name="e">EventArguments</param>
        private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with this type as owner, so d is the keypad whose
            // ModelAppearance changed.
            RealisticProgrammableDarterKeypad device = d as RealisticProgrammableDarterKeypad;
            ModelAppearanceType.DarterDevices newModel = (ModelAppearanceType.DarterDevices)e.NewValue;

            // FindResource throws when no resource has the key. The as cast gives null when the
            // resource is not a DrawingBrush, which leaves the rectangle unfilled. An unlisted
            // model keeps the previous Fill.
            switch (newModel)
            {
                case ModelAppearanceType.DarterDevices.DarterKeypad_2B:
                    device.RFDarterKeypad.Fill = device.FindResource("DarterKeypad2B") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.DarterKeypad_3B:
                    device.RFDarterKeypad.Fill = device.FindResource("DarterKeypad3B") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.DarterKeypad_3BRL:
                    device.RFDarterKeypad.Fill = device.FindResource("DarterKeypad3BRL") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.DarterKeypad_4B:
                    device.RFDarterKeypad.Fill = device.FindResource("DarterKeypad4B") as DrawingBrush;
                    break;
                default:
                    break;
            }
            // Both steps run for every value, including values the switch above ignores; for
            // those, every button and engraving area ends up collapsed. ChangeButtonKit must come
            // first because it sets the heights and the default selection, and
            // SetupEngravingLocations then decides which engraving areas are visible.
            device.ChangeButtonKit(newModel);
            SetupEngravingLocations(newModel, device);
        }

        private void ChangeButtonKit(ModelAppearanceType.DarterDevices newModel)
        {

            // Collapsed, unlike Hidden, takes an element out of its centered StackPanel's layout,
            // so only the chosen model's buttons stack and stay centered. Resetting all nine first
            // means a model change never leaves buttons from the previous model showing.
            Button1.Visibility = Visibility.Collapsed;
            Button2.Visibility = Visibility.Collapsed;
            Button3.Visibility = Visibility.Collapsed;
            Button4.Visibility = Visibility.Collapsed;
            Button5.Visibility = Visibility.Collapsed;
            Button6.Visibility = Visibility.Collapsed;
            Button7.Visibility = Visibility.Collapsed;
            ButtonRaise.Visibility = Visibility.Collapsed;
            ButtonLower.Visibility = Visibility.Collapsed;

            Button1_EngravingImage.Visibility = Visibility.Collapsed;
            Button2_EngravingImage.Visibility = Visibility.Collapsed;
            Button3_EngravingImage.Visibility = Visibility.Collapsed;
            Button4_EngravingImage.Visibility = Visibility.Collapsed;
            Button5_EngravingImage.Visibility = Visibility.Collapsed;
            Button6_EngravingImage.Visibility = Visibility.Collapsed;
            Button7_EngravingImage.Visibility = Visibility.Collapsed;
            ButtonRaise_EngravingImage.Visibility = Visibility.Collapsed;
            ButtonLower_EngravingImage.Visibility = Visibility.Collapsed;

            // SetupEngravingLocations collapses these again before showing the right ones, so the
            // heights set below apply to elements it makes visible afterwards.
            CollapseAllEngravingLocations();
            switch (newModel)
            {
                #region DARTER 2B
                // Two rows of 110 give 220, the height of the EngravingControls canvas. Button1 is
                // collapsed, so Button2 is the top row and becomes the default selection.
                case ModelAppearanceType.DarterDevices.DarterKeypad_2B:
                    Button2.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;

                    Button2_EngravingImage.Visibility = Visibility.Visible;
                    Button6_EngravingImage.Visibility = Visibility.Visible;


                    // The kit button and its overlay receive the same height, and both sit in
                    // centered StackPanels, so each overlay row stays over its button.
                    Button2.Height = 110;
                    Button6.Height = 110;

                    Button2_EngravingImage.Height = 110;
                    Button6_EngravingImage.Height = 110;

                    Button2Engraving.Height = 110;
                    Button6Engraving.Height = 110;

                    Button1_2bEngravingImage.Height = 110;
                    Button2_2bEngravingImage.Height = 110;

                    // The top visible button becomes the selected component, so a selection always
                    // exists after a model change.
                    this.SelectedComponent = this.Button2;
                    break;
                #endregion
                #region DARTER 3B
                // Three rows of 73 give 219, one short of the 220-unit canvas. Button1, Button4
                // and Button7 are used, spread down the seven-slot stack.
                case ModelAppearanceType.DarterDevices.DarterKeypad_3B:
                    Button1.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;

                    Button1_EngravingImage.Visibility = Visibility.Visible;
                    Button4_EngravingImage.Visibility = Visibility.Visible;
                    Button7_EngravingImage.Visibility = Visibility.Visible;

                    Button1.Height = 73;
                    Button4.Height = 73;
                    Button7.Height = 73;

                    Button1_EngravingImage.Height = 73;
                    Button4_EngravingImage.Height = 73;
                    Button7_EngravingImage.Height = 73;

                    Button1Engraving.Height = 73;
                    Button4Engraving.Height = 73;
                    Button7Engraving.Height = 73;

                    // The engraving images do not follow the button numbers: this model uses
                    // Button1_3b, Button2_3b and Button4_4b for its three rows.
                    Button1_3bEngravingImage.Height = 73;
                    Button2_3bEngravingImage.Height = 73;
                    Button4_4bEngravingImage.Height = 73;

                    this.SelectedComponent = this.Button1;
                    break;
                #endregion
                #region DARTER 4B
                // Four rows of 55 give 220, and Button1, Button3, Button5 and Button7 are the
                // visible rows.
                case ModelAppearanceType.DarterDevices.DarterKeypad_4B:
                    Button1.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;

                    Button1_EngravingImage.Visibility = Visibility.Visible;
                    Button3_EngravingImage.Visibility = Visibility.Visible;
                    Button5_EngravingImage.Visibility = Visibility.Visible;
                    Button7_EngravingImage.Visibility = Visibility.Visible;

                    Button1.Height = 55;
                    Button3.Height = 55;
                    Button5.Height = 55;
                    Button7.Height = 55;

                    Button1_EngravingImage.Height = 55;
                    Button3_EngravingImage.Height = 55;
                    Button5_EngravingImage.Height = 55;
                    Button7_EngravingImage.Height = 55;

                    Button1Engraving.Height = 55;
                    Button3Engraving.Height = 55;
                    Button5Engraving.Height = 55;
                    Button7Engraving.Height = 55;

                    Button1_3bEngravingImage.Height = 55;
                    Button2_4bEngravingImage.Height = 55;
                    Button3_4bEngravingImage.Height = 55;
                    Button4_4bEngravingImage.Height = 55;

                    this.SelectedComponent = this.Button1;
                    break;
                #endregion
                #region DARTER 3BRL
                // Three rows of 55 give 165. The raise and lower buttons and their overlays are
                // shown, but their heights are not set here.
                case ModelAppearanceType.DarterDevices.DarterKeypad_3BRL:
                    Button1.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;

                    ButtonRaise.Visibility = Visibility.Visible;
                    ButtonLower.Visibility = Visibility.Visible;

                    Button1_EngravingImage.Visibility = Visibility.Visible;
                    Button3_EngravingImage.Visibility = Visibility.Visible;
                    Button5_EngravingImage.Visibility = Visibility.Visible;
                    ButtonRaise_EngravingImage.Visibility = Visibility.Visible;
                    ButtonLower_EngravingImage.Visibility = Visibility.Visible;

                    Button1.Height = 55;
                    Button3.Height = 55;
                    Button5.Height = 55;

                    Button1_EngravingImage.Height = 55;
                    Button3_EngravingImage.Height = 55;
                    Button5_EngravingImage.Height = 55;

                    Button1Engraving.Height = 55;
                    Button3Engraving.Height = 55;
                    Button5Engraving.Height = 55;

                    Button1_3bEngravingImage.Height = 55;
                    Button2_4bEngravingImage.Height = 55;
                    Button3_4bEngravingImage.Height = 55;

                    this.SelectedComponent = this.Button1;
                    break;
                #endregion
                // For any other value, everything above stays collapsed and SelectedComponent
                // keeps its previous value.
                default:
                    break;
            }
        }

        /// <summary>
        /// Collapses only the seven engraving locations and the seven engraving images; buttons and
        /// overlays are handled in ChangeButtonKit. Both ChangeButtonKit and
        /// SetupEngravingLocations call it, so it must stay free of side effects beyond visibility.
        /// </summary>
        private void CollapseAllEngravingLocations()
        {
            Button1Engraving.Visibility = Visibility.Collapsed;
            Button2Engraving.Visibility = Visibility.Collapsed;
            Button3Engraving.Visibility = Visibility.Collapsed;
            Button4Engraving.Visibility = Visibility.Collapsed;
            Button5Engraving.Visibility = Visibility.Collapsed;
            Button6Engraving.Visibility = Visibility.Collapsed;
            Button7Engraving.Visibility = Visibility.Collapsed;

            Button1_3bEngravingImage.Visibility = Visibility.Collapsed;
            Button1_2bEngravingImage.Visibility = Visibility.Collapsed;
            Button2_4bEngravingImage.Visibility = Visibility.Collapsed;
            Button2_3bEngravingImage.Visibility = Visibility.Collapsed;
            Button3_4bEngravingImage.Visibility = Visibility.Collapsed;
            Button2_2bEngravingImage.Visibility = Visibility.Collapsed;
            Button4_4bEngravingImage.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Static so the static change callback can call it, which is why the keypad is passed in
        /// as csd. It only changes visibility; heights come from ChangeButtonKit, which runs
        /// earlier.
        /// </summary>
        private static void SetupEngravingLocations(ModelAppearanceType.DarterDevices newModel, RealisticProgrammableDarterKeypad csd)
        {
            csd.CollapseAllEngravingLocations();

            switch (newModel)
            {
                #region DARTER 2B
                case ModelAppearanceType.DarterDevices.DarterKeypad_2B:
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    csd.Button6Engraving.Visibility = Visibility.Visible;

                    csd.Button1_2bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_2bEngravingImage.Visibility = Visibility.Visible;

                    break;
                #endregion
                #region DARTER 3B
                case ModelAppearanceType.DarterDevices.DarterKeypad_3B:
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    csd.Button7Engraving.Visibility = Visibility.Visible;

                    csd.Button1_3bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_3bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button4_4bEngravingImage.Visibility = Visibility.Visible;
                    break;
                #endregion
                #region DARTER 3BRL
                case ModelAppearanceType.DarterDevices.DarterKeypad_3BRL:
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button5Engraving.Visibility = Visibility.Visible;

                    csd.Button1_3bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_4bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button3_4bEngravingImage.Visibility = Visibility.Visible;
                    break;
                #endregion
                #region DARTER 4B
                // Four locations pair with four images named Button1_3b, Button2_4b, Button3_4b
                // and Button4_4b. 3BRL reuses the first three of these.
                case ModelAppearanceType.DarterDevices.DarterKeypad_4B:
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button5Engraving.Visibility = Visibility.Visible;
                    csd.Button7Engraving.Visibility = Visibility.Visible;

                    csd.Button1_3bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_4bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button3_4bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button4_4bEngravingImage.Visibility = Visibility.Visible;
                    break;
                #endregion
                // An unlisted model leaves all engraving locations and images collapsed by the
                // call above.
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Both button styles attach this handler through an EventSetter, and both target
        /// RadioButton, so the cast holds. Setting IsChecked raises Checked, which the XAML wires
        /// to DeviceButton_Selected, but only if the button was not already checked. Because no
        /// GroupName is set, WPF groups radio buttons by parent panel, so the kit stack and the
        /// overlay stack uncheck siblings only within their own panel.
        /// </summary>
        private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
        {
            RadioButton senderButton = (RadioButton)sender;
            senderButton.IsChecked = true;
        }

        /// <summary>
        /// Every kit button and overlay button is wired to this handler. The popup is anchored to
        /// the element that was double-clicked, and nothing opens while the flag is enabled.
        /// </summary>
        private void Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!FeatureFlagType.TeoLoadTwoAndGroupControlOnPadOn.IsFeatureFlagEnabled())
            {
                MFEPopup.Open((UIElement)sender);
            }
        } 
    }
}

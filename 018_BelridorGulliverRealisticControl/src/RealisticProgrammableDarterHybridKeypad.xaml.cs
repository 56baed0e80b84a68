/*
 * Shows a keypad faceplate whose artwork, visible buttons, button heights and engraving areas
 * follow the ModelAppearance dependency property. Setting that property runs one static callback.
 * It swaps the faceplate brush, then resets and resizes the button kit, then shows the engraving
 * areas for the model. The button kit and the engraving areas are separate steps, and the
 * engraving step runs last. Clicking any button checks it, and double-clicking opens MFEPopup
 * unless the engraving feature flag is on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticProgrammableDarterHybridKeypad.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticProgrammableDarterHybridKeypad : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative path handed to the base constructor; the faceplate brush keys used in
        /// ModelAppearanceTypeChanged must be resolvable by FindResource from this control.
        /// </summary>
        private const string ResourceDictionaryName = "RFDarter/RFDarterResources.xaml";

        /// <summary>
        /// InitializeComponent runs after the base constructor, so the named parts used by the
        /// property callbacks exist only once construction finishes.
        /// </summary>
        public RealisticProgrammableDarterHybridKeypad()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// The default is one white SolidColorBrush created at registration and shared by every
        /// instance that never sets its own colour.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticProgrammableDarterHybridKeypad),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// No default value is given, so the property starts at the enum's zero value, and the
        /// callback runs only when a different value is set; until then the layout is whatever the
        /// XAML defines.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty =
            DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.DarterDevices), typeof(RealisticProgrammableDarterHybridKeypad),
                    new UIPropertyMetadata(ModelAppearanceTypeChanged));

        public ModelAppearanceType.DarterDevices ModelAppearance
        {
            get { return (ModelAppearanceType.DarterDevices)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }

        /// <summary>
        /// The property is registered on this type, so d is expected to be this keypad and csd is
        /// used without a null check.
        /// </summary>
        private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var csd = d as RealisticProgrammableDarterHybridKeypad;
            var newModel = (ModelAppearanceType.DarterDevices)e.NewValue;

            // Each model maps to a resource key of the same name; FindResource throws if the key
            // is missing, and a resource that is not a DrawingBrush leaves Fill null.
            switch (newModel)
            {
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_2B:
                    csd.RFDarterKeypad.Fill = csd.FindResource("DarterHybridKeypad2B") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_3BRL:
                    csd.RFDarterKeypad.Fill = csd.FindResource("DarterHybridKeypad3BRL") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_4B:
                    csd.RFDarterKeypad.Fill = csd.FindResource("DarterHybridKeypad4B") as DrawingBrush;
                    break;
                // Models not listed keep the previous faceplate brush.
                default:
                    break;
            }

            // This runs before SetupEngravingLocations because ChangeButtonKit also collapses the
            // engraving areas; calling the two in the reverse order would leave every engraving
            // area hidden.
            csd.ChangeButtonKit(newModel);
            SetupEngravingLocations(newModel, csd);
        }

        /// <summary>
        /// Collapses the six numbered buttons, the raise and lower buttons and their
        /// engraving-image buttons, then shows and sizes the ones for the model. For a model not
        /// listed, all stay collapsed and SelectedComponent keeps its old value.
        /// </summary>
        private void ChangeButtonKit(ModelAppearanceType.DarterDevices newModel)
        {
            // Determine kit
            Button1.Visibility = Visibility.Collapsed;
            Button2.Visibility = Visibility.Collapsed;
            Button3.Visibility = Visibility.Collapsed;
            Button4.Visibility = Visibility.Collapsed;
            Button5.Visibility = Visibility.Collapsed;
            Button6.Visibility = Visibility.Collapsed;
            ButtonRaise.Visibility = Visibility.Collapsed;
            ButtonLower.Visibility = Visibility.Collapsed;

            // Image buttons follow the same visibility as their device buttons so a hidden button
            // leaves no clickable engraving behind.
            Button1_EngravingImage.Visibility = Visibility.Collapsed;
            Button2_EngravingImage.Visibility = Visibility.Collapsed;
            Button3_EngravingImage.Visibility = Visibility.Collapsed;
            Button4_EngravingImage.Visibility = Visibility.Collapsed;
            Button5_EngravingImage.Visibility = Visibility.Collapsed;
            Button6_EngravingImage.Visibility = Visibility.Collapsed;
            ButtonRaise_EngravingImage.Visibility = Visibility.Collapsed;
            ButtonLower_EngravingImage.Visibility = Visibility.Collapsed;

            // Engraving areas are collapsed here only so none stay visible from the previous
            // model; the areas for the new model are shown later by SetupEngravingLocations.
            CollapseAllEngravingLocations();
            switch (newModel)
            {
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_2B:
                    this.Button2.Visibility = Visibility.Visible;
                    this.Button5.Visibility = Visibility.Visible;

                    this.Button2_EngravingImage.Visibility = Visibility.Visible;
                    this.Button5_EngravingImage.Visibility = Visibility.Visible;

                    // Two buttons at 110 fill the same height as four at 55, since 2 × 110 = 220 =
                    // 4 × 55.
                    this.Button2.Height = 110;
                    this.Button5.Height = 110;
                    this.Button2_EngravingImage.Height = 110;
                    this.Button5_EngravingImage.Height = 110;

                    this.Button2Engraving.Height = 110;
                    this.Button5Engraving.Height = 110;

                    this.Button1_2bEngravingImage.Height = 110;
                    this.Button2_2bEngravingImage.Height = 110;

                    // The first visible button in stack order becomes the selected component, so
                    // selection never points at a collapsed button after a model change.
                    SelectedComponent = this.Button2;
                    break;
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_4B:
                    this.Button1.Visibility = Visibility.Visible;
                    this.Button3.Visibility = Visibility.Visible;
                    this.Button4.Visibility = Visibility.Visible;
                    this.Button6.Visibility = Visibility.Visible;

                    this.Button1_EngravingImage.Visibility = Visibility.Visible;
                    this.Button3_EngravingImage.Visibility = Visibility.Visible;
                    this.Button4_EngravingImage.Visibility = Visibility.Visible;
                    this.Button6_EngravingImage.Visibility = Visibility.Visible;

                    // Four buttons at 55 give 4 × 55 = 220, the same height as the two-button kit.
                    this.Button1.Height = 55;
                    this.Button3.Height = 55;
                    this.Button4.Height = 55;
                    this.Button6.Height = 55;

                    this.Button1_EngravingImage.Height = 55;
                    this.Button3_EngravingImage.Height = 55;
                    this.Button4_EngravingImage.Height = 55;
                    this.Button6_EngravingImage.Height = 55;

                    this.Button1Engraving.Height = 55;
                    this.Button3Engraving.Height = 55;
                    this.Button4Engraving.Height = 55;
                    this.Button6Engraving.Height = 55;

                    this.Button1_3bEngravingImage.Height = 55;
                    this.Button2_4bEngravingImage.Height = 55;
                    this.Button3_4bEngravingImage.Height = 55;
                    this.Button4_4bEngravingImage.Height = 55;

                    SelectedComponent = this.Button1;
                    break;
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_3BRL:
                    this.Button1.Visibility = Visibility.Visible;
                    this.Button3.Visibility = Visibility.Visible;
                    this.Button4.Visibility = Visibility.Visible;
                    this.ButtonRaise.Visibility = Visibility.Visible;
                    this.ButtonLower.Visibility = Visibility.Visible;

                    this.Button1_EngravingImage.Visibility = Visibility.Visible;
                    this.Button3_EngravingImage.Visibility = Visibility.Visible;
                    this.Button4_EngravingImage.Visibility = Visibility.Visible;
                    this.ButtonRaise_EngravingImage.Visibility = Visibility.Visible;
                    this.ButtonLower_EngravingImage.Visibility = Visibility.Visible;

                    // Only the three numbered buttons are resized; ButtonRaise and ButtonLower
                    // keep their XAML height, so this column is 3 × 55 = 165 plus the raise and
                    // lower buttons.
                    this.Button1.Height = 55;
                    this.Button3.Height = 55;
                    this.Button4.Height = 55;

                    this.Button1_EngravingImage.Height = 55;
                    this.Button3_EngravingImage.Height = 55;
                    this.Button4_EngravingImage.Height = 55;

                    this.Button1Engraving.Height = 55;
                    this.Button3Engraving.Height = 55;
                    this.Button4Engraving.Height = 55;

                    this.Button1_3bEngravingImage.Height = 55;
                    this.Button2_4bEngravingImage.Height = 55;
                    this.Button3_4bEngravingImage.Height = 55;

                    SelectedComponent = this.Button1;
                    break;
            }
        }

        /// <summary>
        /// Resets the six canvas engraving areas and the six model-specific engraving images. It is
        /// also called by ChangeButtonKit, so it must stay free of side effects other than
        /// visibility.
        /// </summary>
        private void CollapseAllEngravingLocations()
        {
            this.Button1Engraving.Visibility = Visibility.Collapsed;
            this.Button2Engraving.Visibility = Visibility.Collapsed;
            this.Button3Engraving.Visibility = Visibility.Collapsed;
            this.Button4Engraving.Visibility = Visibility.Collapsed;
            this.Button5Engraving.Visibility = Visibility.Collapsed;
            this.Button6Engraving.Visibility = Visibility.Collapsed;

            this.Button1_3bEngravingImage.Visibility = Visibility.Collapsed;
            this.Button1_2bEngravingImage.Visibility = Visibility.Collapsed;
            this.Button2_4bEngravingImage.Visibility = Visibility.Collapsed;
            this.Button3_4bEngravingImage.Visibility = Visibility.Collapsed;
            this.Button2_2bEngravingImage.Visibility = Visibility.Collapsed;
            this.Button4_4bEngravingImage.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Static and given the instance because it is called from the static property callback.
        /// </summary>
        private static void SetupEngravingLocations(ModelAppearanceType.DarterDevices newModel, RealisticProgrammableDarterHybridKeypad csd)
        {
            // Collapsing first means switching models never leaves areas from the old model
            // visible.
            csd.CollapseAllEngravingLocations();

            switch (newModel)
            {
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_2B:
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    csd.Button5Engraving.Visibility = Visibility.Visible;
                    csd.Button1_2bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_2bEngravingImage.Visibility = Visibility.Visible;
                    break;
                // The three-button model shows the same areas as the four-button model except
                // Button6Engraving and Button4_4bEngravingImage.
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_3BRL:
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    csd.Button1_3bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_4bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button3_4bEngravingImage.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.DarterDevices.DarterHybridKeypad_4B:
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    csd.Button6Engraving.Visibility = Visibility.Visible;

                    csd.Button1_3bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button2_4bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button3_4bEngravingImage.Visibility = Visibility.Visible;
                    csd.Button4_4bEngravingImage.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Attached through both XAML styles, so every device button and image button uses it.
        /// Setting IsChecked raises Checked, which runs DeviceButton_Selected. The styles shown set
        /// no GroupName, so WPF groups these radio buttons by parent panel. Checking one unchecks
        /// only the others in its own StackPanel.
        /// </summary>
        private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
        {
            ((RadioButton)sender).IsChecked = true;
        }

        #endregion
        /// <summary>
        /// Wired to every numbered, raise, lower and engraving-image button in the XAML, so sender
        /// is always a RadioButton.
        /// </summary>
        void Button_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The popup opens only while the MFE_ML5_EngravingUpdates flag is off; with the flag
            // on, a double-click only checks the button through the mouse-down handler.
            if (!Gulliver.FeatureFlagServiceProvider.FeatureFlagType.MFE_ML5_EngravingUpdates.IsFeatureFlagEnabled())
                MFEPopup.Open(sender as RadioButton);
        }

    }
}

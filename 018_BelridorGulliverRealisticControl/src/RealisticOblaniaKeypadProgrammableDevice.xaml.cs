/*
 * Draws a keypad whose look follows its ButtonKit dependency property. When ButtonKit changes, WPF
 * calls ButtonKitChanged. That callback swaps the faceplate brush on the Device rectangle, shows
 * the RadioButton overlays for labels the user may edit and selects the first one, then shows the
 * ContentControl slots for fixed labels and loads their texts into KeypadButtonStandardEngravings.
 * Each step first collapses all eight overlays or slots of its kind, so nothing from the previous
 * kit remains. A kit that a step does not list leaves that step's elements collapsed, or, for the
 * brush, keeps the last artwork.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticOblaniaKeypadProgrammableDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticOblaniaKeypadProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// AffectsRender asks WPF to redraw when the kit changes, and ButtonKitChanged does the
        /// actual work. The default is the enum's zero value, and WPF does not run the callback for
        /// a default value that was never changed, so a keypad left at that value gets none of the
        /// kit updates.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.OblaniaKeypadKits),
            typeof(RealisticOblaniaKeypadProgrammableDevice),
            new FrameworkPropertyMetadata(default(ModelAppearanceType.OblaniaKeypadKits), FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        // Holds the button standard engravings.
        // The key of the dictionary will be the index corresponding to the Realistic's visual button.
        // The value will be the string that this visual button needs.
        private IDictionary<uint, string> keypadButtonStandardEngravings;

        /// <summary>
        /// The same for every instance and passed to the base constructor; it uses a different
        /// folder prefix from the Oblania/OblaniaResources.xaml used by the N3 and N4 hub controls.
        /// </summary>
        private const string ResourceDictionaryName = "OblaniaKeypad/OblaniaKeypadResources.xaml";

        public ModelAppearanceType.OblaniaKeypadKits ButtonKit
        {
            get
            {
                return (ModelAppearanceType.OblaniaKeypadKits)this.GetValue(RealisticOblaniaKeypadProgrammableDevice.ButtonKitProperty);
            }
            set
            {
                this.SetValue(RealisticOblaniaKeypadProgrammableDevice.ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// Runs on every effective change of ButtonKit. The three steps each read only the new kit,
        /// so they do not depend on one another, but all three touch named XAML elements that exist
        /// only after InitializeComponent.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var nlk = d as RealisticOblaniaKeypadProgrammableDevice;
            // e.NewValue is boxed, and this unboxing cast matches the type registered for the
            // property.
            var newButtonKit = (ModelAppearanceType.OblaniaKeypadKits)e.NewValue;

            nlk.UpdateDrawingBrush(newButtonKit);
            nlk.ChangeButtonKit(newButtonKit);
            nlk.UpdateStandardEngraving(newButtonKit);
        }

        /// <summary>
        /// Gets or sets the keypad button standard engravings.
        /// 
        /// The key of the dictionary will be the index corresponding to the Realistic's visual button.
        /// The value will be the string that this visual button needs.
        /// </summary>
        public IDictionary<uint, string> KeypadButtonStandardEngravings
        {
            get
            {
                return this.keypadButtonStandardEngravings;
            }
            set
            {
                // Compares references, so assigning a different dictionary with equal contents
                // still notifies, while editing the current dictionary in place does not.
                if (this.keypadButtonStandardEngravings != value)
                {
                    this.keypadButtonStandardEngravings = value;
                    OnPropertyChanged("KeypadButtonStandardEngravings");
                }
            }
        }

        /// <summary>
        /// Updates the device drawing brush based on the provided <seealso cref="ModelAppearanceType.OblaniaKeypadKits"/>.
        /// </summary>
        /// <param name="newButtonKit"></param>
        private void UpdateDrawingBrush(ModelAppearanceType.OblaniaKeypadKits newButtonKit)
        {
            // Several kits share one faceplate drawing: B02 reuses the B01 art, B09, BR06, BR09
            // and BR12 reuse B04, and BR14, BR17 and BR20 reuse B07. For example, BR09 falls
            // through to the B04 case and gets OblaniaB04DrawingBrush.
            switch (newButtonKit)
            {
                case ModelAppearanceType.OblaniaKeypadKits.B00:
                    // FindResource throws when the key cannot be found, and the as cast yields
                    // null if the resource is not a DrawingBrush.
                    Device.Fill = FindResource("OblaniaB00DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B01:
                case ModelAppearanceType.OblaniaKeypadKits.B02:
                    Device.Fill = FindResource("OblaniaB01DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B03:
                    Device.Fill = FindResource("OblaniaB03DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B04:
                case ModelAppearanceType.OblaniaKeypadKits.B09:
                case ModelAppearanceType.OblaniaKeypadKits.BR06:
                case ModelAppearanceType.OblaniaKeypadKits.BR09:
                case ModelAppearanceType.OblaniaKeypadKits.BR12:
                    Device.Fill = FindResource("OblaniaB04DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B05:
                    Device.Fill = FindResource("OblaniaB05DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B06:
                    Device.Fill = FindResource("OblaniaB06DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B07:
                case ModelAppearanceType.OblaniaKeypadKits.BR14:
                case ModelAppearanceType.OblaniaKeypadKits.BR17:
                case ModelAppearanceType.OblaniaKeypadKits.BR20:
                    Device.Fill = FindResource("OblaniaB07DrawingBrush") as DrawingBrush;
                    break;
                default:
                    // Any other kit returns without touching Device.Fill, so the previous kit's
                    // artwork stays on screen.
                    return;
            }
        }

        private void ChangeButtonKit(ModelAppearanceType.OblaniaKeypadKits newButtonKit)
        {
            // Collapse every editable overlay first so overlays from the previous kit never
            // survive; the switch then shows only those the new kit needs.
            Button1Engraving.Visibility = Visibility.Collapsed;
            Button2Engraving.Visibility = Visibility.Collapsed;
            Button3Engraving.Visibility = Visibility.Collapsed;
            Button4Engraving.Visibility = Visibility.Collapsed;
            Button5Engraving.Visibility = Visibility.Collapsed;
            Button1DoubleTallEngraving.Visibility = Visibility.Collapsed;
            Button3DoubleTallEngraving.Visibility = Visibility.Collapsed;
            Button5DoubleTallEngraving.Visibility = Visibility.Collapsed;

            // Single and double-tall overlays are mixed per kit. For example, B04 shows
            // Button1DoubleTallEngraving plus buttons 3, 4 and 5 but not 1 or 2, and B07 shows
            // only the three double-tall overlays.
            switch (newButtonKit)
            {
                case ModelAppearanceType.OblaniaKeypadKits.B01:
                    Button1Engraving.Visibility = Visibility.Visible;
                    Button2Engraving.Visibility = Visibility.Visible;
                    Button3Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;

                    // The topmost visible overlay becomes the selected component, so the first
                    // editable label is selected after each change to an editable kit.
                    SelectedComponent = Button1Engraving;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B03:
                    Button1DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;

                    SelectedComponent = Button1DoubleTallEngraving;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B04:
                    Button1DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button3Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;

                    SelectedComponent = Button1DoubleTallEngraving;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B05:
                    Button1Engraving.Visibility = Visibility.Visible;
                    Button3Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;

                    SelectedComponent = Button1Engraving;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B06:
                    Button1Engraving.Visibility = Visibility.Visible;
                    Button2Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;

                    SelectedComponent = Button1Engraving;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B07:
                    Button1DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button3DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button5DoubleTallEngraving.Visibility = Visibility.Visible;

                    SelectedComponent = Button1DoubleTallEngraving;
                    break;
                default:
                    // B00, B02, B09 and the BR kits leave all overlays collapsed and keep the
                    // previous SelectedComponent.
                    return;
            }
        }


        /// <summary>
        /// Updates the Standard Engraving field to match the ButtonKit.
        /// A New ButtonKit can contain new places on the keypad that can have engravings placed on them.
        /// </summary>
        /// <param name="newButtonKit"> A keypad button kit.</param>
        private void UpdateStandardEngraving(ModelAppearanceType.OblaniaKeypadKits newButtonKit)
        {
            // Same collapse-then-show pattern as ChangeButtonKit, applied to the ContentControl
            // slots that display fixed labels.
            Button1EngravingLocation.Visibility = Visibility.Collapsed;
            Button2EngravingLocation.Visibility = Visibility.Collapsed;
            Button3EngravingLocation.Visibility = Visibility.Collapsed;
            Button4EngravingLocation.Visibility = Visibility.Collapsed;
            Button5EngravingLocation.Visibility = Visibility.Collapsed;
            Button1DoubleTallEngravingLocation.Visibility = Visibility.Collapsed;
            Button3DoubleTallEngravingLocation.Visibility = Visibility.Collapsed;
            Button5DoubleTallEngravingLocation.Visibility = Visibility.Collapsed;

            // Each kit listed here has no editable overlays and uses the same slot layout as the
            // editable kit whose art it shares. B02 matches B01, BR14, BR17 and BR20 match B07,
            // and B09, BR06, BR09 and BR12 match B04. Kits not listed show no slots.
            switch (newButtonKit)
            {
                case ModelAppearanceType.OblaniaKeypadKits.B02:
                    Button1EngravingLocation.Visibility = Visibility.Visible;
                    Button2EngravingLocation.Visibility = Visibility.Visible;
                    Button3EngravingLocation.Visibility = Visibility.Visible;
                    Button4EngravingLocation.Visibility = Visibility.Visible;
                    Button5EngravingLocation.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.BR14:
                case ModelAppearanceType.OblaniaKeypadKits.BR17:
                case ModelAppearanceType.OblaniaKeypadKits.BR20:
                    Button1DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    Button3DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    Button5DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.OblaniaKeypadKits.B09:
                case ModelAppearanceType.OblaniaKeypadKits.BR06:
                case ModelAppearanceType.OblaniaKeypadKits.BR09:
                case ModelAppearanceType.OblaniaKeypadKits.BR12:
                    Button1DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    Button3EngravingLocation.Visibility = Visibility.Visible;
                    Button4EngravingLocation.Visibility = Visibility.Visible;
                    Button5EngravingLocation.Visibility = Visibility.Visible;
                    break;
            }

            // Runs for every kit, including those with no visible slots. Assigning through the
            // property rather than the field raises the change notification when the returned
            // dictionary is a different instance.
            KeypadButtonStandardEngravings = RealisticOblaniaKeypadDevice.GetStandardEngraving(newButtonKit);
        }

        /// <summary>
        /// Gets or sets the color of the ButtonKit
        /// </summary>
        public Brush ButtonKitColor
        {
            // Typed wrapper over ButtonKitColorProperty. Unless it is set, the value is the one
            // white brush created at registration, shared by all instances.
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ButtonKitColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticOblaniaKeypadProgrammableDevice), 
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// ResourceDictionaryName goes to the base constructor before InitializeComponent builds
        /// the named elements that the ButtonKit methods rely on.
        /// </summary>
        public RealisticOblaniaKeypadProgrammableDevice() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}

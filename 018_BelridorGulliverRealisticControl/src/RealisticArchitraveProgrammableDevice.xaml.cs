/*
 * Lays out the programmable architrave keypad drawing each time its ButtonKit property changes,
 * and preselects its top button. The static callback chooses the Device drawing brush. For the
 * five-button brightness kits it also chooses the raise and lower Tags from the DataContext. It
 * then hands the kit to the instance method ChangeButtonKit, which collapses all buttons and
 * resets the details margin. That method then shows the five-button layout through
 * ShowHideButtonsFor5ButtonKeypad or places seven buttons itself, all 66.5 wide and 28 units
 * apart, and both visible layouts end by setting SelectedComponent to Button1.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticArchitraveProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticArchitraveProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Resource dictionary path passed to the RealisticProgrammableDevice constructor; it is
        /// the same path the non-programmable keypad uses.
        /// </summary>
        private const string ResourceDictionaryName = "ArchitraveKeypad/ArchitraveKeypadResources.xaml";

        /// <summary>
        /// The default is None, so the callback, and with it ChangeButtonKit, runs only once a
        /// different kit is assigned; assigning the kit it already has does nothing.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.ArchitraveKeypads), typeof(RealisticArchitraveProgrammableDevice), new FrameworkPropertyMetadata(ModelAppearanceType.ArchitraveKeypads.None, FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));
        /// <summary>
        /// gets or sets the style of Architrave Keypad
        /// </summary>
        public ModelAppearanceType.ArchitraveKeypads ButtonKit
        {
            get
            {
                return (ModelAppearanceType.ArchitraveKeypads)GetValue(ButtonKitProperty);
            }
            set
            {
                SetValue(ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// This method will be called when the button kit has been changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var architraveKit = (RealisticArchitraveProgrammableDevice)d;
            // Read once, so the brush choice and ChangeButtonKit both act on the same kit value.
            ModelAppearanceType.ArchitraveKeypads newButtonKit = (ModelAppearanceType.ArchitraveKeypads)e.NewValue;

            // A kit not listed here, None included, leaves Device.Fill unchanged; ChangeButtonKit
            // still runs below and hides every button.
            switch (newButtonKit)
            {
                case ModelAppearanceType.ArchitraveKeypads.FiveBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.FiveBrightnessKeypadWithStandardGraphic:
                    // Tags change only if DataContext already holds a DeviceModelViewBase when the
                    // kit changes. Otherwise the earlier Tags remain, so the view model has to be
                    // assigned before ButtonKit.
                    if (architraveKit.DataContext is ModelViews.DeviceModelViewBase)
                    {
                        // DeviceClassType is cast to int, and only the exact value 17563905 takes
                        // this branch.
                        if ((int)((architraveKit.DataContext as ModelViews.DeviceModelViewBase).DeviceClassType) == 17563905)
                        {
                            //HACK -
                            //The Hybrid Keypad has a weird lineup for its buttons.  Technically it's a 5 button keypad graphically, but has some
                            //extra red color changing buttons and the raise/lower buttons are in a weird position (because I'm guessing they need to currently be
                            //using the existing architrave keypad).  For our solution, raise and lower are the red "Raise" and "Lower" buttons in the middle, but the buttons
                            //are 20 and 21 for the existing keypad kit.  Luckily they are variables in the architrave device so I can just set them to
                            //6 and 7, and when they talk to the device it will use 20,21.
                            architraveKit.ButtonRaise.Tag = "6";
                            architraveKit.ButtonLower.Tag = "7";
                        }
                        else
                        {
                            // Tags used for these two brightness kits on every other device class.
                            architraveKit.ButtonRaise.Tag = "18";
                            architraveKit.ButtonLower.Tag = "19";
                        }
                    }
                    // FindResource throws if the key cannot be found; the as cast yields null if
                    // the resource is not a DrawingBrush.
                    architraveKit.Device.Fill = architraveKit.FindResource("Architrave-5B-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.ArchitraveKeypads.FiveButtonIntregratedBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.FiveButtonIntregratedBrightnessKeypadStandardGraphic:
                    // No Tags are set here; for the integrated kits ChangeButtonKit writes them.
                    architraveKit.Device.Fill = architraveKit.FindResource("Architrave-5B-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.ArchitraveKeypads.SevenBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.SevenBrightnessKeypadWithStandardGraphic:
                    architraveKit.Device.Fill = architraveKit.FindResource("Architrave-7B-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
            }

            // Called for every kit value, so the visibility and margin reset always follows the
            // brush choice.
            architraveKit.ChangeButtonKit(newButtonKit);
        }

        /// <summary>
        /// The instance half of the layout. For every kit it collapses all nine buttons and sets
        /// the same details margin (left 9.525, top 0), then shows only the buttons the kit needs.
        /// </summary>
        private void ChangeButtonKit(ArchitraveKeypads newButtonKit)
        {
            // Hiding everything first keeps buttons of a previous kit from staying visible. For
            // None or an unlisted kit nothing is shown again and SelectedComponent is left
            // unchanged.
            Button1.Visibility = System.Windows.Visibility.Collapsed;
            Button2.Visibility = System.Windows.Visibility.Collapsed;
            Button3.Visibility = System.Windows.Visibility.Collapsed;
            Button4.Visibility = System.Windows.Visibility.Collapsed;
            Button5.Visibility = System.Windows.Visibility.Collapsed;
            Button6.Visibility = System.Windows.Visibility.Collapsed;
            Button7.Visibility = System.Windows.Visibility.Collapsed;
            ButtonRaise.Visibility = System.Windows.Visibility.Collapsed;
            ButtonLower.Visibility = System.Windows.Visibility.Collapsed;

            //changed below lines according to button position
            _7B___Details.Margin = new System.Windows.Thickness(9.525, 0, 5.811, 3.848);

            switch (newButtonKit)
            {
                case ModelAppearanceType.ArchitraveKeypads.FiveBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.FiveBrightnessKeypadWithStandardGraphic:
                    // The five-button brightness kits keep the Tags that ButtonKitChanged chose
                    // from the DataContext.
                    ShowHideButtonsFor5ButtonKeypad();
                    break;
                case ModelAppearanceType.ArchitraveKeypads.FiveButtonIntregratedBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.FiveButtonIntregratedBrightnessKeypadStandardGraphic:
                    // Raise gets "24" and lower gets "23". They are set before the layout, and the
                    // helper does not touch Tag.
                    ButtonRaise.Tag = "24";
                    ButtonLower.Tag = "23";
                    ShowHideButtonsFor5ButtonKeypad();
                    break;
                case ModelAppearanceType.ArchitraveKeypads.SevenBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.SevenBrightnessKeypadWithStandardGraphic:
                    // Seven buttons, each 66.5 wide, with tops from 6 to 174 in steps of 28 (6 + 6
                    // × 28 = 174). ButtonRaise and ButtonLower stay collapsed from the reset.
                    Button1.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button1, 6);
                    Button1.Width = 66.5;
                    Button1.Height = 5;

                    Button2.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button2, 34);
                    Button2.Width = 66.5;
                    Button2.Height = 5;

                    Button3.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button3, 62);
                    Button3.Width = 66.5;
                    Button3.Height = 5;

                    Button4.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button4, 90);
                    Button4.Width = 66.5;
                    Button4.Height = 5;

                    Button5.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button5, 118);
                    Button5.Width = 66.5;
                    Button5.Height = 5;

                    Button6.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button6, 146);
                    Button6.Width = 66.5;
                    Button6.Height = 5;

                    Button7.Visibility = System.Windows.Visibility.Visible;
                    Canvas.SetTop(Button7, 174);
                    Button7.Width = 66.5;
                    Button7.Height = 5;
                    // Preselects the top button, as the five-button layout does.
                    SelectedComponent = Button1; break;
            }
        }

        /// <summary>
        /// method will show or hide the button controls according to the button kit type
        /// </summary>
        private void ShowHideButtonsFor5ButtonKeypad()
        {
            // Button1 starts at 5.5, not the 6 used by the seven-button layout. The other slots
            // match that layout, with ButtonRaise at 146 and ButtonLower at 174 standing where
            // Button6 and Button7 would be.
            Button1.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(Button1, 5.5);
            Button1.Width = 66.5;
            Button1.Height = 5;

            Button2.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(Button2, 34);
            Button2.Width = 66.5;
            Button2.Height = 5;

            Button3.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(Button3, 62);
            Button3.Width = 66.5;
            Button3.Height = 5;

            Button4.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(Button4, 90);
            Button4.Width = 66.5;
            Button4.Height = 5;

            Button5.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(Button5, 118);
            Button5.Width = 66.5;
            Button5.Height = 5;

            ButtonRaise.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(ButtonRaise, 146);
            ButtonRaise.Width = 66.5;
            ButtonRaise.Height = 5;

            ButtonLower.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop(ButtonLower, 174);
            ButtonLower.Width = 66.5;
            ButtonLower.Height = 5;
            // The preselection happens here, not in the caller, so both five-button kit families
            // get it.
            SelectedComponent = Button1;
        }

        /// <summary>
        /// The default is one white SolidColorBrush instance, shared by every control that does not
        /// set its own value. There is no change callback, so a new colour changes no layout.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticArchitraveProgrammableDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
        /// <summary>
        /// CLR wrapper for ButtonKitColorProperty; bindings and styles set the dependency property
        /// directly and do not pass through this wrapper.
        /// </summary>
        public Brush ButtonKitColor
        {
            get
            {
                return (Brush)GetValue(ButtonKitColorProperty);
            }
            set
            {
                SetValue(ButtonKitColorProperty, value);
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public RealisticArchitraveProgrammableDevice()
            : base(ResourceDictionaryName)
        {
            // Creates the named elements that ButtonKitChanged and ChangeButtonKit edit. The
            // constructor does not call ChangeButtonKit, so the buttons keep the state
            // InitializeComponent gives them until a kit other than None is assigned.
            InitializeComponent();
        }
    }
}

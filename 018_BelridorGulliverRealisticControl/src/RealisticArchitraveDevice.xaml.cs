/*
 * Lays out a non-programmable architrave keypad drawing each time its ButtonKit property changes.
 * The static change callback first collapses all nine button elements. It then picks the 5B or 7B
 * drawing brush for Device, sets the _7B___Details margin and stacks the visible buttons on a
 * Canvas 28 units apart. For five-button kits it also writes the Tag strings of ButtonRaise and
 * ButtonLower. The five-button layout is shared through ShowHideButtonsFor5BKeypad, and
 * ButtonKitColor is a plain brush property that triggers no layout.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticArchitraveDevice.xaml
    /// </summary>
    public partial class RealisticArchitraveDevice : RealisticControlBase
    {
        /// <summary>
        /// Resource dictionary path passed to the RealisticControlBase constructor; the
        /// programmable keypad uses the same path.
        /// </summary>
        private const string ResourceDictionaryName = "ArchitraveKeypad/ArchitraveKeypadResources.xaml";

        /// <summary>
        /// The default is None, so the callback runs only once a different kit is assigned, and
        /// assigning the kit it already has does not run the layout again. AffectsRender asks for a
        /// new render pass on each change.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.ArchitraveKeypads), typeof(RealisticArchitraveDevice), new FrameworkPropertyMetadata(ModelAppearanceType.ArchitraveKeypads.None, FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));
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
            // The cast is direct, so the callback expects its owner to be this control type.
            var architraveKit = (RealisticArchitraveDevice)d;

            // Every button is hidden first, so switching kits leaves no button of the previous
            // layout visible; the cases below only show the buttons their kit needs.
            architraveKit.Button1.Visibility = Visibility.Collapsed;
            architraveKit.Button2.Visibility = Visibility.Collapsed;
            architraveKit.Button3.Visibility = Visibility.Collapsed;
            architraveKit.Button4.Visibility = Visibility.Collapsed;
            architraveKit.Button5.Visibility = Visibility.Collapsed;
            architraveKit.Button6.Visibility = Visibility.Collapsed;
            architraveKit.Button7.Visibility = Visibility.Collapsed;
            architraveKit.ButtonRaise.Visibility = Visibility.Collapsed;
            architraveKit.ButtonLower.Visibility = Visibility.Collapsed;

            switch ((ModelAppearanceType.ArchitraveKeypads)e.NewValue)
            {
                case ModelAppearanceType.ArchitraveKeypads.FiveBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.FiveBrightnessKeypadWithStandardGraphic:

                    // Tags change only if DataContext already holds a DeviceModelViewBase when the
                    // kit changes. Otherwise ButtonRaise and ButtonLower keep their earlier Tags,
                    // so the view model must be assigned before ButtonKit for these values to
                    // apply.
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

                    // The Tags are set before the layout; the helper never touches Tag, so this
                    // order is not required.
                    ShowHideButtonsFor5BKeypad(architraveKit);

                    break;
                case ModelAppearanceType.ArchitraveKeypads.FiveButtonIntregratedBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.FiveButtonIntregratedBrightnessKeypadStandardGraphic:
                    // For the integrated kits the Tags are written after the layout, with raise
                    // "24" and lower "23", which is the reverse of the ascending pair used in the
                    // case above.
                    ShowHideButtonsFor5BKeypad(architraveKit);
                    architraveKit.ButtonRaise.Tag = "24";
                    architraveKit.ButtonLower.Tag = "23";
                    break;
                case ModelAppearanceType.ArchitraveKeypads.SevenBrightnessKeypad:
                case ModelAppearanceType.ArchitraveKeypads.SevenBrightnessKeypadWithStandardGraphic:
                    // The left margin is 27.3 here against 26.5 for five-button kits. ButtonRaise
                    // and ButtonLower stay collapsed from the reset above.
                    architraveKit._7B___Details.Margin = new System.Windows.Thickness(27.3, 6, 5.811, 3.848);
                    // FindResource throws if the key cannot be resolved; the as cast gives null,
                    // and so no fill, if the resource is not a DrawingBrush.
                    architraveKit.Device.Fill = architraveKit.FindResource("Architrave-7B-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    // Button1 gets no Canvas.SetTop, so it keeps the top it already has. Button2
                    // to Button7 sit 28 apart, from 28 up to 168 (6 × 28).
                    architraveKit.Button1.Visibility = Visibility.Visible;
                    architraveKit.Button1.Width = 51;
                    architraveKit.Button1.Height = 5;

                    architraveKit.Button2.Visibility = Visibility.Visible;
                    Canvas.SetTop(architraveKit.Button2, 28);
                    architraveKit.Button2.Width = 51;
                    architraveKit.Button2.Height = 5;

                    architraveKit.Button3.Visibility = Visibility.Visible;
                    Canvas.SetTop(architraveKit.Button3, 56);
                    architraveKit.Button3.Width = 51;
                    architraveKit.Button3.Height = 5;

                    architraveKit.Button4.Visibility = Visibility.Visible;
                    Canvas.SetTop(architraveKit.Button4, 84);
                    architraveKit.Button4.Width = 51;
                    architraveKit.Button4.Height = 5;

                    architraveKit.Button5.Visibility = Visibility.Visible;
                    Canvas.SetTop(architraveKit.Button5, 112);
                    architraveKit.Button5.Width = 51;
                    architraveKit.Button5.Height = 5;

                    architraveKit.Button6.Visibility = Visibility.Visible;
                    Canvas.SetTop(architraveKit.Button6, 140);
                    architraveKit.Button6.Width = 51;
                    architraveKit.Button6.Height = 5;

                    architraveKit.Button7.Visibility = Visibility.Visible;
                    Canvas.SetTop(architraveKit.Button7, 168);
                    architraveKit.Button7.Width = 51;
                    architraveKit.Button7.Height = 5;

                    break;
                // None and any other kit leave Device.Fill and the details margin as they were,
                // with every button hidden.
                default:
                    break;
            }
        }

        /// <summary>
        /// The default is one white SolidColorBrush instance, shared by every control that does not
        /// set its own value. No change callback is registered, so a new colour does not run the
        /// layout again.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticArchitraveDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// mehtod will show or hide the button controls according to the button kit type
        /// </summary>
        /// <param name="csd"></param>
        private static void ShowHideButtonsFor5BKeypad(RealisticArchitraveDevice csd)
        {
            //changed the margin for the device data, reduced the horizontal length by 2 %.
            csd._7B___Details.Margin = new System.Windows.Thickness(26.5, 6, 5.811, 3.848);
            // Five-button layout: Button1 to Button5 fill the first five 28-unit slots.
            // ButtonRaise at 140 (5 × 28) and ButtonLower at 168 take the slots that Button6 and
            // Button7 use in the seven-button kit.
            csd.Device.Fill = csd.FindResource("Architrave-5B-DrawingBrush") as System.Windows.Media.DrawingBrush;
            // As in the seven-button case, Button1 has no Canvas.SetTop, so its top is left as it
            // was. Only visibility, position and size change here; the caller chooses the Tags.
            csd.Button1.Visibility = Visibility.Visible;
            csd.Button1.Width = 51;
            csd.Button1.Height = 5;

            csd.Button2.Visibility = Visibility.Visible;
            Canvas.SetTop(csd.Button2, 28);
            csd.Button2.Width = 51;
            csd.Button2.Height = 5;

            csd.Button3.Visibility = Visibility.Visible;
            Canvas.SetTop(csd.Button3, 56);
            csd.Button3.Width = 51;
            csd.Button3.Height = 5;

            csd.Button4.Visibility = Visibility.Visible;
            Canvas.SetTop(csd.Button4, 84);
            csd.Button4.Width = 51;
            csd.Button4.Height = 5;

            csd.Button5.Visibility = Visibility.Visible;
            Canvas.SetTop(csd.Button5, 112);
            csd.Button5.Width = 51;
            csd.Button5.Height = 5;

            csd.ButtonRaise.Visibility = Visibility.Visible;
            Canvas.SetTop(csd.ButtonRaise, 140);
            csd.ButtonRaise.Width = 51;
            csd.ButtonRaise.Height = 5;

            csd.ButtonLower.Visibility = Visibility.Visible;
            Canvas.SetTop(csd.ButtonLower, 168);
            csd.ButtonLower.Width = 51;
            csd.ButtonLower.Height = 5;
        }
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
        public RealisticArchitraveDevice()
            : base(ResourceDictionaryName)
        {
            // Creates the named elements (Button1 to Button7, ButtonRaise, ButtonLower, Device,
            // _7B___Details) that ButtonKitChanged edits.
            InitializeComponent();
        }

    }
}

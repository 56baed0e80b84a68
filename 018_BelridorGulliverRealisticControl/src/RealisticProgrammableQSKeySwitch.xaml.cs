/*
 * Draws a key switch whose selectable positions depend on the chosen model kit, and reports which
 * position is picked. Setting ButtonKit shows the matching position buttons, gives them numeric
 * tags and checks a default one. The Checked handler, which the XAML style attaches to every
 * RadioButton, parses the checked button's tag into SelectedPosition, redraws and publishes it.
 * RenderImage maps that number back through the kit's state enum to a drawing, and shows a
 * selection rectangle only on the two faceplate colours held in the constants. Changing
 * FaceplateColor reruns RenderImage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using UButtonKit = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.QSKeySwitches;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticProgrammableQSKeySwitch
    {
        /// <summary>
        /// The plain key switch uses the same dictionary path, so both controls share one set of
        /// drawings.
        /// </summary>
        private const string ResourceDictionaryName = "QSKeyswitches/QSKeyswitchesResources.xaml";
        /// <summary>
        /// Only these two faceplate colours show a selection rectangle; each check parses them to
        /// Color values and compares them exactly, alpha included.
        /// </summary>
        private const string blackFaceplate = "#FF070B0E";
        private const string brownFaceplate = "#FF563516";
        private static readonly DependencyProperty ButtonKitProperty;

        /// <summary>
        /// Set only from a button tag. It starts at zero until a button is checked, and it keeps
        /// its last value when a checked button has no tag.
        /// </summary>
        public uint SelectedPosition { get; private set; }

        public UButtonKit ButtonKit
        {
            get { return (UButtonKit)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        public RealisticProgrammableQSKeySwitch() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers ButtonKit with a change callback. FaceplateColor gets a white default and a
        /// callback that redraws, so every selection rectangle stays hidden until a listed dark
        /// colour is set. A change callback runs only when the value actually changes, so assigning
        /// the current kit again does not reset the buttons.
        /// </summary>
        static RealisticProgrammableQSKeySwitch()
        {
            ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(UButtonKit), typeof(RealisticProgrammableQSKeySwitch),
                new UIPropertyMetadata(OnButtonKitChanged));
            FaceplateColorProperty.OverrideMetadata(typeof(RealisticProgrammableQSKeySwitch), new UIPropertyMetadata(new SolidColorBrush(Colors.White), QSKeySwitchFaceplateColorChanged));
        }

        /// <summary>
        /// Called after every selection and every faceplate colour change. SelectedPosition is
        /// turned into text and parsed back as a member of the kit's state enum, so tag "2" becomes
        /// the member numbered 2. A number that matches no case leaves the drawing and rectangles
        /// as they were, and kits not listed here draw nothing.
        /// </summary>
        protected void RenderImage()
        {
            switch (ButtonKit)
            {
                case UButtonKit.QSKeySwitch3Position:                   
                case UButtonKit.Konnect3Position:
                case UButtonKit.QSKeySwitch3PositionIEC:
                case UButtonKit.Konnect3PositionIEC:
                    switch ((QSKeySwitch3States)Enum.Parse(typeof(QSKeySwitch3States), SelectedPosition.ToString()))
                    {
                        case QSKeySwitch3States.Left:
                            QSKeySwitchState.Fill = (DrawingBrush)FindResource("QSKeySwitchLeftState");
                            SelectedRectangleColorAndVisibiltyOnBasisOfFaceplateColor(QSKeySwitch3States.Left.ToString());
                            break;
                        case QSKeySwitch3States.Right:
                            QSKeySwitchState.Fill = (DrawingBrush)FindResource("QSKeySwitchRightState");
                            SelectedRectangleColorAndVisibiltyOnBasisOfFaceplateColor(QSKeySwitch3States.Right.ToString());
                            break;
                    }
                    break;
                case UButtonKit.QSKeySwitch2PositionMiddle:
                case UButtonKit.QSKeySwitch2PositionMiddleIEC:
                    switch ((QSKeySwitch2States)Enum.Parse(typeof(QSKeySwitch2States), SelectedPosition.ToString()))
                    {
                        case QSKeySwitch2States.Middle:
                            QSKeySwitchState.Fill = (DrawingBrush)FindResource("QSKeySwitch2PositionMiddleState");
                            SelectedRectangleColorAndVisibiltyOnBasisOfFaceplateColor(QSKeySwitch2States.Middle.ToString());
                            break;
                        case QSKeySwitch2States.Right:
                            QSKeySwitchState.Fill = (DrawingBrush)FindResource("QSKeySwitch2PositionRightState");
                            SelectedRectangleColorAndVisibiltyOnBasisOfFaceplateColor(QSKeySwitch2States.Right.ToString());
                            break;
                    }
                    break;
                case UButtonKit.QSKeySwitch1Position:
                case UButtonKit.QSKeySwitch1PositionIEC:
                    switch ((QSKeySwitch1States)Enum.Parse(typeof(QSKeySwitch1States), SelectedPosition.ToString()))
                    {
                        case QSKeySwitch1States.Right:
                            // The one-position kit reuses the drawing of the two-position right
                            // state.
                            QSKeySwitchState.Fill = (DrawingBrush)FindResource("QSKeySwitch2PositionRightState");
                            SelectedRectangleColorAndVisibiltyOnBasisOfFaceplateColor(QSKeySwitch1States.Right.ToString());
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The argument is an enum member name; on a dark faceplate, any name other than Left,
        /// Right or Middle changes nothing. FaceplateColor is cast to SolidColorBrush, so any other
        /// brush type throws here. On every other faceplate colour, all three rectangles are
        /// hidden.
        /// </summary>
        private void SelectedRectangleColorAndVisibiltyOnBasisOfFaceplateColor(string selectedRectangle)
        {
            if (((SolidColorBrush)FaceplateColor).Color == (Color)ColorConverter.ConvertFromString(blackFaceplate) ||
                ((SolidColorBrush)FaceplateColor).Color == (Color)ColorConverter.ConvertFromString(brownFaceplate))
            {
                switch (selectedRectangle)
                {
                    case "Left":
                        LeftRectangleCanvas.Visibility = Visibility.Visible;
                        RightRectangleCanvas.Visibility = Visibility.Hidden;
                        MiddleRectangleCanvas.Visibility = Visibility.Hidden;
                        break;
                    case "Right":
                        LeftRectangleCanvas.Visibility = Visibility.Hidden;
                        RightRectangleCanvas.Visibility = Visibility.Visible;
                        MiddleRectangleCanvas.Visibility = Visibility.Hidden;
                        break;
                    case "Middle":
                        LeftRectangleCanvas.Visibility = Visibility.Hidden;
                        RightRectangleCanvas.Visibility = Visibility.Hidden;
                        MiddleRectangleCanvas.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                LeftRectangleCanvas.Visibility = Visibility.Hidden;
                RightRectangleCanvas.Visibility = Visibility.Hidden;
                MiddleRectangleCanvas.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The shared GroupName means checking one button unchecks the others. Checked also fires
        /// when ForceButtonCheck sets IsChecked, so this handler serves both user clicks and kit
        /// changes. The tag must parse as a uint, or uint.Parse throws.
        /// </summary>
        private void QSKeySwitch_Checked(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).IsChecked == true)
            {
                if (((ButtonBase)e.OriginalSource).Tag != null)
                {
                    SelectedPosition = uint.Parse(((ButtonBase)e.OriginalSource).Tag.ToString());
                    PublishQSKeySwitchButtonClicked(SelectedPosition);
                }
            }
        }

        /// <summary>
        /// Redraws before publishing, so the picture already shows the position when the event goes
        /// out; the position is passed as its decimal text.
        /// </summary>
        private void PublishQSKeySwitchButtonClicked(uint selectedState)
        {
            RenderImage();
            PublishButtonClickEvent(selectedState.ToString());
        }

        /// <summary>
        /// Setting IsChecked on a button that is already checked raises no Checked event, so that
        /// case publishes directly. For example, switching from a three-position kit with Right
        /// selected to the one-position kit leaves RightButton checked; this branch then reads its
        /// new tag "1" and publishes 1.
        /// </summary>
        private void ForceButtonCheck(RadioButton buttonToCheck)
        {
            if (buttonToCheck.IsChecked == true)
            {
                SelectedPosition = uint.Parse(buttonToCheck.Tag.ToString());
                // Even if the button is checked, its not clicked. Hence need to call the below function on startup
                PublishQSKeySwitchButtonClicked(SelectedPosition);
            }
            else
            {
                // Raises Checked, which runs QSKeySwitch_Checked to parse the tag and publish.
                buttonToCheck.IsChecked = true;
            }
        }

        /// <summary>
        /// In each case, canvases are shown and tags written before ForceButtonCheck, because the
        /// Checked handler reads the tag at once. Tags are reassigned per kit, so RightButton
        /// stands for 2 in multi-position kits and for 1 in the one-position kit. A kit not listed
        /// leaves buttons and canvases untouched.
        /// </summary>
        private static void OnButtonKitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RealisticProgrammableQSKeySwitch qskeySwitch = (RealisticProgrammableQSKeySwitch)obj;

            switch ((UButtonKit)args.NewValue)
            {   
                case UButtonKit.QSKeySwitch3Position:              
                case UButtonKit.Konnect3Position:
                case UButtonKit.Konnect3PositionIEC:
                case UButtonKit.QSKeySwitch3PositionIEC:
                    qskeySwitch.RightCanvas.Visibility = Visibility.Visible;
                    qskeySwitch.LeftCanvas.Visibility = Visibility.Visible;
                    qskeySwitch.MiddleCanvas.Visibility = Visibility.Hidden;

                    // We need to keep the order of tags intact as per enum QSKeySwitch3States
                    qskeySwitch.RightButton.Tag = "2";
                    qskeySwitch.LeftButton.Tag = "1";

                    // Three-position kits start on the left button, which sets SelectedPosition to
                    // 1 and publishes "1".
                    qskeySwitch.ForceButtonCheck(qskeySwitch.LeftButton);
                    break;
                case UButtonKit.QSKeySwitch2PositionMiddle:
                case UButtonKit.QSKeySwitch2PositionMiddleIEC:
                    qskeySwitch.LeftCanvas.Visibility = Visibility.Hidden;
                    qskeySwitch.MiddleCanvas.Visibility = Visibility.Visible;
                    qskeySwitch.RightCanvas.Visibility = Visibility.Visible;

                    // We need to keep the order of tags intact as per enum QSKeySwitch2States
                    qskeySwitch.RightButton.Tag = "2";
                    qskeySwitch.MiddleButton.Tag = "1";

                    qskeySwitch.ForceButtonCheck(qskeySwitch.MiddleButton);
                    break;
                case UButtonKit.QSKeySwitch1Position:
                case UButtonKit.QSKeySwitch1PositionIEC:
                    qskeySwitch.LeftCanvas.Visibility = Visibility.Hidden;
                    qskeySwitch.MiddleCanvas.Visibility = Visibility.Hidden;
                    qskeySwitch.RightCanvas.Visibility = Visibility.Visible;

                    qskeySwitch.RightButton.Tag = "1";
                    qskeySwitch.ForceButtonCheck(qskeySwitch.RightButton);
                    break;
            }
        }

        /// <summary>
        /// Redraws with the current SelectedPosition, so a faceplate colour change updates only the
        /// picture and rectangles and publishes nothing.
        /// </summary>
        private static void QSKeySwitchFaceplateColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((RealisticProgrammableQSKeySwitch)obj).RenderImage();
        }
    }
}

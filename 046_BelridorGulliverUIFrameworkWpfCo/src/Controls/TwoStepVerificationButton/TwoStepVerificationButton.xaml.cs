/*
 * Shows an image button that, on a first click, grows a text button out from the right and waits
 * for a second click before running ConfirmCommand with CommandParameter. Transition1To2 and
 * Transition2To1 animate Stage2Button's Width. They switch off hit testing on both buttons until
 * their Completed callbacks turn it back on for one of them, so IsHitTestVisible also serves as
 * the state: Stage1Button is hit-testable only when resting in stage 1, and Stage2Button only once
 * fully expanded. While expanded, the control holds mouse capture. An outside click or lost
 * capture returns it to stage 1, and Enter confirms.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.Controls.TwoStepVerificationButton
{
    /// <summary>
    /// A standard button which, upon the initial click, changes to a two step button state and requires a second click.
    /// </summary>
    public partial class TwoStepVerificationButton
    {
        #region Class Members
        /// <summary>
        /// The control's command parameter.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter",
                typeof(object),
                typeof(TwoStepVerificationButton));
        /// <summary>
        /// The control's command parameter.
        /// </summary>
        public object CommandParameter
        {
            get { return (object)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// The control's visibility set from external Parent.
        /// </summary>
        public static readonly DependencyProperty ControlVisibilityProperty =
            DependencyProperty.Register("ControlVisibility",
            typeof(bool),
            typeof(TwoStepVerificationButton),
            new PropertyMetadata(true, ToggleVisibility));
        /// <summary>
        /// The control's visibility set from external Parent.
        /// </summary>
        public bool ControlVisibility
        {
            // Setting false while Stage1Button is not hit-testable puts off the hide until
            // Stage2Button has shrunk back; see ToggleVisibility.
            get { return (bool)GetValue(ControlVisibilityProperty); }
            set { SetValue(ControlVisibilityProperty, value); }
        }

        /// <summary>
        /// The image which the button should display. Can be any object.
        /// </summary>
        public static readonly DependencyProperty ButtonImageProperty =
            DependencyProperty.Register("ButtonImage", 
                typeof(object),
                typeof(TwoStepVerificationButton));
        /// <summary>
        /// The image which the button should display. Can be any object.
        /// </summary>
        public object ButtonImage
        {
            get { return GetValue(ButtonImageProperty); }
            set { SetValue(ButtonImageProperty, value); }
        }

        /// <summary>
        /// The text which should be displayed on the button.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText",
                typeof(string),
                typeof(TwoStepVerificationButton));
        /// <summary>
        /// The text which should be displayed on the button.
        /// </summary>
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        /// <summary>
        /// The right margin of the stage 1 button.
        /// </summary>
        public static readonly DependencyProperty Stage1ButtonRightMarginProperty =
            DependencyProperty.Register("Stage1ButtonRightMargin",
                typeof(Thickness),
                typeof(TwoStepVerificationButton));
        /// <summary>
        /// The right margin of the stage 1 button.
        /// </summary>
        public Thickness Stage1ButtonRightMargin
        {
            // Transition1To2 overwrites this with a Thickness holding only a right value, so left,
            // top or bottom margins set here are lost on the first expansion.
            get { return (Thickness)GetValue(Stage1ButtonRightMarginProperty); }
            set { SetValue(Stage1ButtonRightMarginProperty, value); }
        }

        /// <summary>
        /// The call to the second step is the command argument.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.Register("ConfirmCommand",
                typeof(ICommand),
                typeof(TwoStepVerificationButton));
        /// <summary>
        /// The call to the second step is the command argument.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        /// <summary>
        /// Represents the width of stage2.
        /// </summary>
        private double stage2ButtonTargetWidth = -1;

        /// <summary>
        /// Flag to indicate whether control visibility set to hide.
        /// </summary>
        private bool isHidingControl = false;

        #endregion

        /// <summary>
        /// Initializes the Two-Step Button control.
        /// </summary>
        public TwoStepVerificationButton()
        {
            InitializeComponent();
        }

        private void Stage1Button_Click(object sender, RoutedEventArgs e)
        {
            if (IsEnabled)
                Transition1To2();
        }
        /// <summary>
        /// The shrink starts before the command executes, so the command runs while the animation
        /// is under way; sender and args are unused, which lets the Enter handler pass nulls.
        /// </summary>
        private void Stage2Button_Click(object sender, RoutedEventArgs e)
        {
            if (ConfirmCommand.CanExecute(CommandParameter))
            {
                Transition2To1();
                ConfirmCommand.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// Stage2Button's width is read once and cached: it starts Hidden rather than Collapsed, so
        /// layout has measured it, but each shrink holds its animated Width at 0, so a later
        /// reading would be 0.
        /// </summary>
        private void Transition1To2()
        {
            Stage1Button.IsHitTestVisible = false;
            Stage2Button.IsHitTestVisible = false;

            if (stage2ButtonTargetWidth == -1)
                stage2ButtonTargetWidth = Stage2Button.ActualWidth;
            // Shifts Stage1Button so its left edge meets the expanded Stage2Button's left edge:
            // with widths 120 and 30 the right margin is 90, placing Stage1Button 90 to 120 units
            // in from the right.
            Stage1ButtonRightMargin = new Thickness(0, 0, stage2ButtonTargetWidth - Stage1Button.ActualWidth,0);

            System.Windows.Media.Animation.DoubleAnimation button2Animation = new System.Windows.Media.Animation.DoubleAnimation();
            button2Animation.Completed += buttonWidthExpandCompleted;
            button2Animation.CurrentStateInvalidated += AnimationCurrentStateInvalidated;
            Stage2Button.Visibility = Visibility.Visible;
            button2Animation.From = 0;
            button2Animation.To = stage2ButtonTargetWidth;
            button2Animation.Duration = new Duration(System.TimeSpan.FromSeconds(0.25));
            System.Windows.Media.Animation.QuarticEase animationEaseFunction = new System.Windows.Media.Animation.QuarticEase();
            animationEaseFunction.EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut;
            button2Animation.EasingFunction = animationEaseFunction;

            Stage2Button.BeginAnimation(WidthProperty, button2Animation);
        }
        /// <summary>
        /// When a hide is pending, Stage1Button stays hidden through the shrink so it does not
        /// flash back just before buttonShrinkCompleted hides the whole control.
        /// </summary>
        private void Transition2To1()
        {
            Stage1Button.IsHitTestVisible = false;
            Stage2Button.IsHitTestVisible = false;

            if(isHidingControl){
                Stage1Button.Visibility = Visibility.Hidden;
            } else {
                Stage1Button.Visibility = Visibility.Visible;
            }

            System.Windows.Media.Animation.DoubleAnimation Button2Animation = new System.Windows.Media.Animation.DoubleAnimation();
            Button2Animation.Completed += buttonShrinkCompleted;
            // Starts from the current width, not the cached target, so a shrink requested
            // mid-expansion continues from where the button is.
            Button2Animation.From = Stage2Button.ActualWidth;
            Button2Animation.To = 0;
            Button2Animation.Duration = new Duration(System.TimeSpan.FromSeconds(0.25));
            System.Windows.Media.Animation.QuarticEase animationEaseFunction = new System.Windows.Media.Animation.QuarticEase();
            animationEaseFunction.EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut;
            Button2Animation.EasingFunction = animationEaseFunction;

            Stage2Button.BeginAnimation(WidthProperty, Button2Animation);
        }

        /// <summary>
        /// The outside-click and key handlers use handledEventsToo, so they run even if another
        /// element already handled the event; outside-click events arrive only while this control
        /// holds capture.
        /// </summary>
        private void SubscribeToUIEvents()
        {
            RemoveHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(HandleClickOutsideOfControl));
            RemoveHandler(Mouse.LostMouseCaptureEvent, new MouseEventHandler(HandleLostMouseCaptured));
            RemoveHandler(Keyboard.PreviewKeyDownEvent, new KeyEventHandler(HandleKeyboardKeyDown));
            AddHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(HandleClickOutsideOfControl), true);
            AddHandler(Mouse.LostMouseCaptureEvent, new MouseEventHandler(HandleLostMouseCaptured), false);
            AddHandler(Keyboard.PreviewKeyDownEvent, new KeyEventHandler(HandleKeyboardKeyDown), true);
        }


        #region Animation Callbacks
        /// <summary>
        /// Finishes every return to stage 1 and releases the capture taken on expansion; a pending
        /// hide is completed here, with Stage1Button made visible again for when ControlVisibility
        /// turns true.
        /// </summary>
        private void buttonShrinkCompleted(object sender, System.EventArgs e)
        {
            Stage2Button.Visibility = Visibility.Hidden;
            Stage1Button.IsHitTestVisible = true;
            if (isHidingControl)
            {
                isHidingControl = false;
                Stage1Button.Visibility = Visibility.Visible;
                Visibility = Visibility.Hidden;
            }
            ReleaseMouseCapture();
        }
        private void buttonWidthExpandCompleted(object sender, System.EventArgs e)
        {
            Stage2Button.IsHitTestVisible = true;
        }
        /// <summary>
        /// Reverts only when fully expanded; a press during an animation leaves the animation
        /// running but still drops capture.
        /// </summary>
        private void HandleClickOutsideOfControl(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Stage2Button.IsHitTestVisible)
                Transition2To1();
            ReleaseMouseCapture();
        }
        /// <summary>
        /// While the left button is down, losing capture does not revert, so a press already under
        /// way can still complete as a click.
        /// </summary>
        private void HandleLostMouseCaptured(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Stage2Button.IsHitTestVisible && e.LeftButton != MouseButtonState.Pressed)
                Transition2To1();
        }
        /// <summary>
        /// In stage 2 every key is swallowed; Enter alone acts, confirming exactly as a
        /// Stage2Button click does, subject to CanExecute.
        /// </summary>
        private void HandleKeyboardKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(Stage2Button.IsHitTestVisible)
            {
                if (e.Key == Key.Enter)
                    Stage2Button_Click(null, null);
                e.Handled = true;
            }
        }
        /// <summary>
        /// SubTree capture keeps mouse input flowing to elements inside this control, including
        /// Stage2Button, while presses elsewhere are reported as outside clicks.
        /// </summary>
        private void AnimationCurrentStateInvalidated(object sender, System.EventArgs e)
        {
            Mouse.Capture(this, System.Windows.Input.CaptureMode.SubTree);
            SubscribeToUIEvents();
        }

        /// <summary>
        /// A false value while Stage1Button is not hit-testable means stage 2 or a transition is
        /// under way, so the hide goes through isHidingControl and a shrink; otherwise it is
        /// immediate. A true value also restores Stage1Button.
        /// </summary>
        private static void ToggleVisibility(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TwoStepVerificationButton)d).ReleaseMouseCapture();
            bool newVisibility = (bool)e.NewValue;
            if (newVisibility == false)
            {
                if (((TwoStepVerificationButton)d).Stage1Button.IsHitTestVisible == false)
                {
                    ((TwoStepVerificationButton)d).isHidingControl = true;
                    ((TwoStepVerificationButton)d).Transition2To1();
                }
                else
                {
                    ((TwoStepVerificationButton)d).Visibility = Visibility.Hidden;
                }
            }
            else
            {
                ((TwoStepVerificationButton)d).Visibility = Visibility.Visible;
                ((TwoStepVerificationButton)d).Stage1Button.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}

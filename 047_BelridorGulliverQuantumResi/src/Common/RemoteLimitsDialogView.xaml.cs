/*
 * Turns mouse and keyboard input in the shade limits dialog into calls on its view model. Each
 * direction button starts a raise or lower move when pressed and sends a stop when released, so a
 * press always pairs with a stop. There are three button pairs: a combined tilt-or-lift pair, a
 * lift pair and a tilt pair. The level, lift and tilt combo boxes copy their typed text into the
 * view model when they lose focus, and on Enter they also move the shade to that value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi.Common {
    /// <summary>
    /// Interaction logic for RemoteLimitsDialogView.xaml
    /// </summary>
    public partial class RemoteLimitsDialogView : UserControl, IView, IUIContextAware {
        /// <summary>
        /// Re-casts DataContext on every access, so DataContext must hold a
        /// RemoteLimitsDialogViewModel before any handler below runs.
        /// </summary>
        private RemoteLimitsDialogViewModel RemoteLimitsDialogViewModel {
            get { return (RemoteLimitsDialogViewModel)DataContext; }
        }

        #region constructor

        /// <summary> The constructor.</summary>
        public RemoteLimitsDialogView(UIContext uiContext) {
            // Set before InitializeComponent so that markup referring to the "UIContext" resource
            // can find it while the XAML loads.
            UIContext = uiContext;

            InitializeComponent();

            // Passing true as handledEventsToo matters because Button marks left mouse down and up
            // as handled to raise Click; without it these press and release handlers would never
            // run.
            ClockwiseButton.AddHandler(Button.MouseLeftButtonDownEvent, new RoutedEventHandler(ClockwiseButton_MouseLeftButtonDown), true);
            ClockwiseButton.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(ClockwiseButton_MouseLeftButtonUp), true);

            CounterClockwiseButton.AddHandler(Button.MouseLeftButtonDownEvent, new RoutedEventHandler(CounterClockwiseButton_MouseLeftButtonDown), true);
            CounterClockwiseButton.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(CounterClockwiseButton_MouseLeftButtonUp), true);


            LiftClockwiseButton.AddHandler(Button.MouseLeftButtonDownEvent, new RoutedEventHandler(LiftClockwiseButton_MouseLeftButtonDown), true);
            LiftClockwiseButton.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(LiftClockwiseButton_MouseLeftButtonUp), true);

            LiftCounterClockwiseButton.AddHandler(Button.MouseLeftButtonDownEvent, new RoutedEventHandler(LiftCounterClockwiseButton_MouseLeftButtonDown), true);
            LiftCounterClockwiseButton.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(LiftCounterClockwiseButton_MouseLeftButtonUp), true);


            TiltClockwiseButton.AddHandler(Button.MouseLeftButtonDownEvent, new RoutedEventHandler(TiltClockwiseButton_MouseLeftButtonDown), true);
            TiltClockwiseButton.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(TiltClockwiseButton_MouseLeftButtonUp), true);

            TiltCounterClockwiseButton.AddHandler(Button.MouseLeftButtonDownEvent, new RoutedEventHandler(TiltCounterClockwiseButton_MouseLeftButtonDown), true);
            TiltCounterClockwiseButton.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(TiltCounterClockwiseButton_MouseLeftButtonUp), true);
        }
        #endregion

        #region IUIContextAware
        public UIContext UIContext {
            get {
                // The as cast yields null if the resource is missing or of another type.
                return Resources["UIContext"] as UIContext;
            }

            // Private, so only the constructor writes the context.
            private set {
                Resources["UIContext"] = value;
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Expands every node once the tree has loaded; the type check makes any other sender do
        /// nothing.
        /// </summary>
        private void AreaShadeTree_Loaded(object sender, RoutedEventArgs e) {
            if (sender is StretchingTreeView areaShadeTreeView) {
                UtilityFunctions.ExpandCollapseTreeNodes(areaShadeTreeView, true);
            }
        }

        /// <summary>
        /// Escape is handled by asking the view model to prompt about submitting the limits, and
        /// marking it handled stops further processing of the key.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.Escape) {
                RemoteLimitsDialogViewModel.PromptSubmitSetShadeLimits();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Text is copied into Level before GoToLevel is called, so the move uses what was just
        /// typed rather than the last committed value.
        /// </summary>
        private void LevelComboBox_KeyDown(object sender, KeyEventArgs e) {
            if((e.Key == Key.Enter) || (e.Key == Key.Enter)) {
                ComboBox levelComboBox = sender as ComboBox;
                RemoteLimitsDialogViewModel.Level = levelComboBox.Text;
                RemoteLimitsDialogViewModel.GoToLevel();
            }
        }

        /// <summary>
        /// Commits typed text without moving the shade, so a value left without pressing Enter is
        /// still kept.
        /// </summary>
        private void LevelComboBox_LostFocus(object sender, RoutedEventArgs e) {
            ComboBox levelComboBox = sender as ComboBox;
            RemoteLimitsDialogViewModel.Level = levelComboBox.Text;
        }

        /// <summary>
        /// Same commit-then-move order as the level box, applied to Lift and GoToLift.
        /// </summary>
        private void LiftComboBox_KeyDown(object sender, KeyEventArgs e) {
            if((e.Key == Key.Enter) || (e.Key == Key.Enter)) {
                ComboBox liftComboBox = sender as ComboBox;
                RemoteLimitsDialogViewModel.Lift = liftComboBox.Text;
                RemoteLimitsDialogViewModel.GoToLift();
            }
        }

        private void LiftComboBox_LostFocus(object sender, RoutedEventArgs e) {
            ComboBox liftComboBox = sender as ComboBox;
            RemoteLimitsDialogViewModel.Lift = liftComboBox.Text;
        }

        /// <summary>
        /// Same commit-then-move order, applied to Tilt and GoToTilt.
        /// </summary>
        private void TiltComboBox_KeyDown(object sender, KeyEventArgs e) {
            if((e.Key == Key.Enter) || (e.Key == Key.Enter)) {
                ComboBox tiltComboBox = sender as ComboBox;
                RemoteLimitsDialogViewModel.Tilt = tiltComboBox.Text;
                RemoteLimitsDialogViewModel.GoToTilt();
            }
        }

        private void TiltComboBox_LostFocus(object sender, RoutedEventArgs e) {
            ComboBox tiltComboBox = sender as ComboBox;
            RemoteLimitsDialogViewModel.Tilt = tiltComboBox.Text;
        }

        /// <summary>
        /// Clockwise presses lower and counterclockwise presses raise, both here and in the tilt
        /// and combined pairs.
        /// </summary>
        private void LiftClockwiseButton_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitLiftSetLower();
        }

        private void TiltClockwiseButton_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltSetLower();
        }

        /// <summary>
        /// Both lift buttons send the same stop on release, so the motion ends whichever direction
        /// was moving.
        /// </summary>
        private void LiftClockwiseButton_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitLiftSetRaiseLowerStop();
        }

        /// <summary>
        /// Both tilt buttons share this stop.
        /// </summary>
        private void TiltClockwiseButton_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltSetRaiseLowerStop();
        }

        private void LiftCounterClockwiseButton_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitLiftSetRaise();
        }

        private void TiltCounterClockwiseButton_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltSetRaise();
        }

        private void LiftCounterClockwiseButton_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitLiftSetRaiseLowerStop();
        }

        private void TiltCounterClockwiseButton_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltSetRaiseLowerStop();
        }

        /// <summary>
        /// The combined pair drives the TiltOrLift methods rather than the separate lift or tilt
        /// ones.
        /// </summary>
        private void ClockwiseButton_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltOrLiftSetLower();
        }

        private void ClockwiseButton_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltOrLiftSetRaiseLowerStop();
        }

        private void CounterClockwiseButton_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
            // Starts the raise for the combined pair; its release below uses the same stop as the
            // clockwise button.
            RemoteLimitsDialogViewModel.RemoteLimitTiltOrTiltSetRaise();
        }

        private void CounterClockwiseButton_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            RemoteLimitsDialogViewModel.RemoteLimitTiltOrLiftSetRaiseLowerStop();
        }
        #endregion
    }
}

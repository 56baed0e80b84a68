/*
 * Hosts a view passed in through ViewToDisplay, placing it in viewHolder under a custom title bar,
 * and takes the view's own "PopupStyle" resource as the window style if it has one, or the popup's
 * own style if not. Dependency properties control the window: where it starts, whether it is
 * re-centred on load, which extra resource dictionary is merged, and which open behaviors (fading,
 * curtain, within screen bounds) are attached through the Xaml Behaviors Interaction collection.
 * Behaviors are attached when the open type changes and again on every activation, but only those
 * not already present; they are removed on close. The title bar, the buttons and the key handler
 * drag, minimize, toggle maximize and close the window, and CanClose and CanMaximizeMinimize gate
 * these actions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media.Animation;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public partial class Popup : WindowBase
    {
        /// <summary>
        /// Gets the close window command.
        /// </summary>
        /// <value>The close window command.</value>
        public ICommand CloseWindowCommand { get; private set; }
        /// <summary>
        /// The default is CenterOwner, but the callback runs only when the value changes, so if
        /// StartupLocation is never set, Window.WindowStartupLocation is not touched through this
        /// property.
        /// </summary>
        public static readonly DependencyProperty StartupLocationProperty =
                DependencyProperty.Register("StartupLocation", typeof(WindowStartupLocation), typeof(Popup),
                                            new UIPropertyMetadata(WindowStartupLocation.CenterOwner,
                                                                   new PropertyChangedCallback(
                                                                       OnStartupLocationChange)));

        
        /// <summary>
        /// Is IsCenteredAtApplication holder
        /// </summary>
        public static readonly DependencyProperty IsCenteredAtApplicationContextProperty =
                DependencyProperty.Register("IsCenteredAtApplicationContext", typeof (bool), typeof (Popup),
                                            new UIPropertyMetadata(false,
                                                                   new PropertyChangedCallback(
                                                                       OnIsCenteredAtApplicationContextPropertyChange)));


        /// <summary>
        /// Is CanMaximizeMinimize holder
        /// </summary>
        public static readonly DependencyProperty CanMaximizeMinimizeProperty =
                DependencyProperty.Register("CanMaximizeMinimize", typeof(bool), typeof(Popup),
                                            new UIPropertyMetadata(false));

        /// <summary>
        /// Is CanClose holder
        /// </summary>
        public static readonly DependencyProperty CanCloseProperty =
                DependencyProperty.Register("CanClose", typeof(bool), typeof(Popup),
                                            new UIPropertyMetadata(true));



        /// <summary>
        /// Is PopupResizeBehaviour holder
        /// </summary>
        public static readonly DependencyProperty PopupResizeBehaviourProperty =
            DependencyProperty.Register("PopupResizeBehaviour", typeof(PopupResizeBehaviour), typeof(Popup),
                                        new UIPropertyMetadata(PopupResizeBehaviour.All));


        /// <summary>
        /// Is IsDifferentStyleForClassicAndCanvas holder
        /// </summary>
        public static readonly DependencyProperty IsDifferentStyleForClassicAndCanvasProperty =
                DependencyProperty.Register("IsDifferentStyleForClassicAndCanvas", typeof(bool), typeof(Popup),
                                            new UIPropertyMetadata(false, IsDifferentStyleForClassicAndCanvasChange));

        
        /// <summary>
        /// Defaults to true and is exposed through the SaveToConfig wrapper; this class reads it
        /// nowhere else.
        /// </summary>
        public static readonly DependencyProperty SaveToConfigProperty =
                DependencyProperty.Register("SaveToConfig", typeof(bool), typeof (Popup),
                                            new UIPropertyMetadata(true));


        /// <summary>
        /// Is Title Bar Background
        /// </summary>
        public static readonly DependencyProperty TitleBarBackgroundProperty =
                DependencyProperty.Register("TitleBarBackground", typeof(Brush), typeof(Popup),
                                            new UIPropertyMetadata(null));


        /// <summary>
        /// PopupOpenBehaviourType
        /// </summary>
        public static readonly DependencyProperty PopupOpenBehaviorTypeProperty =
                DependencyProperty.Register("PopupOpenBehaviorType", typeof(PopupOpenBehaviorType),
                                            typeof(Popup), new UIPropertyMetadata(PopupOpenBehaviorType.None,
                                                                                  new PropertyChangedCallback(
                                                                                      PopupOpenBehaviorTypeChange)));




        /// <summary>
        /// Gets or sets the window identifier.
        /// </summary>
        /// <value>The window identifier.</value>
        public string Key { get; private set; }


        /// <summary>
        /// Gets a value indicating whether [block other windows].
        /// </summary>
        /// <value><c>true</c> if [block other windows]; otherwise, <c>false</c>.</value>
        public bool BlockOtherWindows { get; private set; }

        

        /// <summary>
        /// Write-only property: false collapses both the title bar and the edge-resize canvas.
        /// Because nothing here reverses it, true has no effect and cannot bring them back once
        /// they are hidden.
        /// </summary>
        public bool ShowTitleBar
        {
            set
            {
                if (!value)
                {
                    ApplicationTitleBar.Visibility = Visibility.Collapsed;
                    ResizeFromEdgeCanvas.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Popup CTOR
        /// </summary>
        /// <param name="key">identifier for popup</param>
        public Popup(string key)
        {
            // Uid and Key both carry the same identifier passed to the constructor.
            Uid = key;
            InitializeComponent();
            Key = key;
            // The command goes through CloseWindow, which defers the close instead of closing
            // while the command is still running.
            CloseWindowCommand = new DelegateCommand<object>(CloseWindow);
            
            // Dims the window while it is disabled; see Popup_IsEnabledChanged.
            IsEnabledChanged += Popup_IsEnabledChanged;
            
        }

        /// <summary>
        /// Popup CTOR with modal option
        /// </summary>
        /// <param name="key"></param>
        /// <param name="blockOtherWindows"></param>
        public Popup(string key, bool blockOtherWindows)
            : this(key)
        {
            // Only stored here; the setter is private, so the value is fixed when the popup is
            // constructed.
            BlockOtherWindows = blockOtherWindows;
        }


        /// <summary>
        /// ViewToDisplay property allows for binding of desired view to be displayed
        /// in the popup.
        /// </summary>
        /// <value>The view to display.</value>
        public UserControl ViewToDisplay
        {
            set
            {
                // A null view leaves the current Style unchanged but still clears the hosted
                // content below.
                var view = value;

                if (view != null)
                {
                    // If the user has added a popup style override in the popup
                    // then we must set the local style to the one they provided.
                    Style popupResourceStyle = view.Resources["PopupStyle"] as Style;

                    if (popupResourceStyle != null)
                    {
                        Style = popupResourceStyle;
                    }
                    else
                    {
                        Style = DefaultStyle;
                    }
                }

                // The title text is copied once when the view is assigned and is not bound, so a
                // later change to Title does not reach titleBar unless ViewToDisplay is set again.
                titleBar.Text = Title;

                viewHolder.Content = value;
            }
        }

        /// <summary>
        /// Gets the default style.
        /// </summary>
        /// <value>The default style.</value>
        private Style DefaultStyle => Resources["PopupStyle"] as Style;


        /// <summary>
        /// Gets or sets the window startup location.
        /// </summary>
        /// <value>The window startup location.</value>
        public WindowStartupLocation StartupLocation
        {
            get { return (WindowStartupLocation)GetValue(StartupLocationProperty); }
            set { SetValue(StartupLocationProperty, value); }
        }


        /// <summary>
        /// Called when [startup location change].
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="args">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnStartupLocationChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((Popup)obj).WindowStartupLocation = (WindowStartupLocation)args.NewValue;
        }



        /// <summary>
        /// Gets or sets a value whether Window needs to be centered.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is centered at application context]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCenteredAtApplicationContext
        {
            get { return (bool)GetValue(IsCenteredAtApplicationContextProperty); }
            set { SetValue(IsCenteredAtApplicationContextProperty, value); }
        }

        /// <summary>
        /// True subscribes the static Popup_Loaded handler and false removes it. The callback fires
        /// only on an actual change, so the handler is never subscribed twice by repeated true
        /// values.
        /// </summary>
        private static void OnIsCenteredAtApplicationContextPropertyChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((Popup)obj).IsCenteredAtApplicationContext = (bool)args.NewValue;
            if ((bool)args.NewValue)
            {
                ((Popup)obj).Loaded += Popup_Loaded;
            }
            else
                ((Popup)obj).Loaded -= Popup_Loaded;
        }


        /// <summary>
        /// Gets or sets a value indicating whether [CanMaximizeMinimize].
        /// </summary>
        /// <value>
        /// <c>true</c> if [CanMaximizeMinimize]; otherwise, <c>false</c>.
        /// </value>
        public bool CanMaximizeMinimize
        {
            get { return (bool)GetValue(CanMaximizeMinimizeProperty); }
            // ShowInTaskbar follows the flag only when the CLR setter is used; a binding, style or
            // SetValue call writes the dependency property directly and skips this line.
            set
            {
                SetValue(CanMaximizeMinimizeProperty, value);
                ShowInTaskbar = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [CanClose].
        /// </summary>
        /// <value>
        /// <c>true</c> if [CanClose]; otherwise, <c>false</c>.
        /// </value>
        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }

        }


        /// <summary>
        /// Gets or sets a value indicating how the popup should be resized
        /// </summary>
        public PopupResizeBehaviour PopupResizeBehaviour
        {
            get { return (PopupResizeBehaviour)GetValue(PopupResizeBehaviourProperty); }
            set { SetValue(PopupResizeBehaviourProperty, value); }

        }


        /// <summary>
        /// Gets or sets a value indicating whether use different style based on classic or canvas
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is different style for classic and canvas]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDifferentStyleForClassicAndCanvas
        {
            get { return (bool) GetValue(IsDifferentStyleForClassicAndCanvasProperty); }
            set { SetValue(IsDifferentStyleForClassicAndCanvasProperty, value); }
        }



        private static void IsDifferentStyleForClassicAndCanvasChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var popup = obj as Popup;
            if (popup != null)
            {
                // If no dialog resource dictionary is returned, the popup's merged dictionaries
                // are left as they are.
                var dialogResource = Belridor.Gulliver.UIFramework.Resources.ResourceProvider.GetResource<IDialogService>();
                if (dialogResource != null)
                {
                    // True merges the dictionary into the popup's own resources, so its keys are
                    // found before application-level ones; false removes it again.
                    if(popup.IsDifferentStyleForClassicAndCanvas)
                        popup.Resources.MergedDictionaries.Add(dialogResource);
                    else
                        popup.Resources.MergedDictionaries.Remove(dialogResource);
                }
            }
        }

        /// <summary>
        /// Gets or sets a bool to save all popup to configuration
        /// </summary>
        public bool SaveToConfig
        {
            get { return (bool) GetValue(SaveToConfigProperty); }
            set { SetValue(SaveToConfigProperty, value); }
        }


        /// <summary>
        /// Gets or sets the Title Bar Background color
        /// </summary>
        public Brush TitleBarBackground
        {
            get { return (Brush)GetValue(TitleBarBackgroundProperty); }
            set { SetValue(TitleBarBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the popup open behavior Type.
        /// </summary>
        public PopupOpenBehaviorType PopupOpenBehaviorType
        {
            get { return (PopupOpenBehaviorType)GetValue(PopupOpenBehaviorTypeProperty); }
            set { SetValue(PopupOpenBehaviorTypeProperty, value); }
        }

        /// <summary>
        /// Popus open behavior type change
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void PopupOpenBehaviorTypeChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var popup = obj as Popup;
            if (popup != null)
            {
                // Attaches any behaviors the new type needs that are not yet attached. Behaviors
                // belonging to flags that were dropped stay attached until close.
                popup.HookPopupAnimation(popup.PopupOpenBehaviorType);

                // This is an exact-match test, so Curtain alone starts the fade at opacity 1 (From
                // equals To, so no visible fade), while Curtain combined with Fading gets 0.80
                // like every other type.
                if (popup.PopupOpenBehaviorType == PopupOpenBehaviorType.Curtain)
                    popup.FormFadeAnimation.From = 1;
                else
                    popup.FormFadeAnimation.From = 0.80;
            }
        }

        /// <summary>
        /// Popup Loaded event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Popup_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as Window).WindowStartupLocation = WindowStartupLocation.Manual;
            (sender as Window).ReArrangeAtCenterOfMainApplication();
        }


        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="param">The param.</param>
        private void CloseWindow(object param)
        {
            // BeginInvoke returns at once and runs Close later at Render priority, so the code
            // that executed the command finishes before the window closes.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => { Close(); }));
        }

        /// <summary>
        /// Only the left button is handled, because DragMove throws unless the left button is
        /// pressed. A double-click toggles the maximized state first and then still starts a drag.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ToggleWindowState(null, null);
                }
                DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Minimizes without checking CanMaximizeMinimize; that flag only hides the button through
        /// its Visibility binding.
        /// </summary>
        private void MinimizeWindow(object commandArgs, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Does nothing unless both Resizeable and CanMaximizeMinimize are true. A minimized window
        /// is neither Maximized nor Normal, so it is left unchanged.
        /// </summary>
        private void ToggleWindowState(object commandArgs, RoutedEventArgs e)
        {
            if (Resizeable && CanMaximizeMinimize)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
                else if (WindowState == WindowState.Normal)
                {
                    WindowState = WindowState.Maximized;
                }
            }            
        }

        /// <summary>
        /// Opacity is 1 when enabled and 0.75 when disabled, giving a visual cue while another
        /// window blocks this one.
        /// </summary>
        private void Popup_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var popup = sender as Popup;
            if (popup != null)
            {
                if ((bool)e.NewValue)
                {
                    popup.Opacity = 1;
                }
                else
                    popup.Opacity = 0.75;
            }
        }

        

        /// <summary>
        /// Suppresses Alt + Space. When the popup can be closed, Escape closes it;
        /// otherwise Alt + F4 is suppressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports Key as System and puts the real key in SystemKey, which
            // is why SystemKey is tested here. Alt+Space is swallowed in every case, so the system
            // menu never opens.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == System.Windows.Input.Key.Space)
            {
                e.Handled = true ;
            }
            else if (CanClose)
            {
                // Escape closes the window only when CanClose is true; Alt+F4 is then left to the
                // default handling.
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    this.Close();
                }
            }
            else
            {
                // When the popup cannot be closed, Alt+F4 is marked handled so the keyboard
                // shortcut does not close it.
                if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == System.Windows.Input.Key.F4)
                {
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Handle to hook open behavior type for popup
        /// </summary>
        /// <param name="type"></param>
        private void HookPopupAnimation(PopupOpenBehaviorType type)
        {
            // Interaction.GetBehaviors returns the window's live collection, so adding to it
            // attaches the behavior to this window.
            var attachedBehaviors = Interaction.GetBehaviors(this);
            var behaviors = GetBehaviours(type, attachedBehaviors);

            // GetBehaviours maps each requested flag bit to its attached behavior, or to null if
            // none is attached; the bits whose value is null are summed. Example: type
            // Fading|WithInScreenBounds with fading already attached gives {1: fading, 4: null},
            // so the sum is 4 and only the screen-bounds behavior is created. This only works if
            // the enum values for Fading, Curtain and WithInScreenBounds are 1, 2 and 4.
            var intresult = behaviors.Where(item => item.Value == null).Sum(item => (long)item.Key);
            
            foreach (var behavior in GenerateBehaviours((PopupOpenBehaviorType)(int)intresult))
            {
                // AllowsTransparency is set only when at least one behavior is added. WPF allows
                // it to change only before the window is shown, so once the window has a
                // presentation source it is left as it is and the behavior is still attached.
                if (PresentationSource.FromVisual(this) == null)
                    AllowsTransparency = true;
                attachedBehaviors.Add(behavior);
            }
        }

        /// <summary>
        /// UnHook Popup animations
        /// </summary>
        /// <param name="type"></param>
        private void UnHookPopupAnimation(PopupOpenBehaviorType type)
        {
            // Removes only behaviors that match a flag in the given type and are attached; flags
            // with no attached behavior give null values, which are filtered out.
            var behaviors = Interaction.GetBehaviors(this);

            // The filter and projection are evaluated lazily over a separate dictionary built
            // before the loop, not over the behaviors collection itself, so removing from that
            // collection inside the loop is allowed.
            foreach (var behavior in GetBehaviours(type, behaviors).Where(item => item.Value != null).Select(item => item.Value))
            {
                behaviors.Remove(behavior);
            }
        }

        /// <summary>
        /// Get behaviours from attached behaviours
        /// </summary>
        /// <param name="type"></param>
        /// <param name="behaviors"></param>
        /// <returns></returns>
        private IDictionary<uint, Behavior> GetBehaviours(PopupOpenBehaviorType type, BehaviorCollection behaviors)
        {
            // The keys match the flag bits HookPopupAnimation sums. Only the first attached
            // instance of each behavior class is taken, and a flag that is not requested gets no
            // entry at all.
            IDictionary<uint, Behavior> dictBehaviours =
                    new Dictionary<uint, Behavior>();

            if ((type & PopupOpenBehaviorType.Fading) == PopupOpenBehaviorType.Fading)
                dictBehaviours.Add(1u,
                                   behaviors.OfType<FadingWindowBehavior>().FirstOrDefault());

            if ((type & PopupOpenBehaviorType.Curtain) == PopupOpenBehaviorType.Curtain)
                dictBehaviours.Add(2u,
                                   behaviors.OfType<CurtainWindowBehavior>().FirstOrDefault());

            if ((type & PopupOpenBehaviorType.WithInScreenBounds) == PopupOpenBehaviorType.WithInScreenBounds)
                dictBehaviours.Add(4u,
                                   behaviors.OfType<OpenWindowWithInScreenBoundsBehavior>().FirstOrDefault());

            return dictBehaviours;
        }

        /// <summary>
        /// Get Popup behaviour collections to attach with the popup based on PopupOpenBehaviourType
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private IList<Behavior> GenerateBehaviours(PopupOpenBehaviorType type)
        {
            // Behaviors are created in a fixed order (fading, curtain, screen bounds), and
            // HookPopupAnimation adds them to the window's collection in that order.
            IList<Behavior> behaviours = new List<Behavior>();
            // FadingBehavior
            if ((type & PopupOpenBehaviorType.Fading) == PopupOpenBehaviorType.Fading)
                behaviours.Add(new FadingWindowBehavior());

            // CurtainWindows 
            if ((type & PopupOpenBehaviorType.Curtain) == PopupOpenBehaviorType.Curtain)
                behaviours.Add(new CurtainWindowBehavior());

            // OpenWindowWithinScreenBoundsBehavior
            if ((type & PopupOpenBehaviorType.WithInScreenBounds) == PopupOpenBehaviorType.WithInScreenBounds)
                behaviours.Add(new OpenWindowWithInScreenBoundsBehavior());

            return behaviours;

        }

        /// <summary>
        /// Called when [Closed] evenrt handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Removing the Loaded handler is harmless even if it was never subscribed, so it runs
            // whatever IsCenteredAtApplicationContext is.
            Loaded -= Popup_Loaded;
            base.OnClosed(e);
            // Detaches every behavior attached for the current open type, after the base close
            // handling has run.
            UnHookPopupAnimation(PopupOpenBehaviorType);
            // Clearing the content detaches the hosted view from this closed window.
            viewHolder.Content = null;
        }


        /// <summary>
        /// Called when [Activated] evenrt handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            // Activation can happen many times, but HookPopupAnimation adds only behaviors that
            // are still missing, so repeat activations do not create duplicates.
            base.OnActivated(e);
            HookPopupAnimation(PopupOpenBehaviorType);
        }

        private void PreviewLeftMouseButtonDown(object sender, MouseEventArgs e)
        {
            // Attached to the layout root's tunnelling PreviewMouseLeftButtonDown, so the shared
            // PreviewMouseDownBehavior instance sees every left press before the title bar,
            // buttons or hosted view handle it.
            PreviewMouseDownBehavior.Instance.OnMouseEvent(sender, e);
        }
    }
}

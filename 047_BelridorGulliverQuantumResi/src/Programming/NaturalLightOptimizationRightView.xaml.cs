/*
 * Plays and pauses three help videos, keeps the shade-group tree expanded, moves focus into an
 * item's text box on F2 and re-reads the bound text of schedule time cells. Each video has a
 * dependency-property playing flag. UpdateMedia flips that flag and attaches the video's
 * MediaEnded handler only while it plays. That handler detaches itself, stops the video, clears
 * the flag and rewinds to zero. The constructor stores the UI context in resources before
 * InitializeComponent, then primes each video; the weather video is primed only when the
 * sunrise/sunset feature flag is on.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NaturalLightOptimizationRightView.xaml
    /// </summary>
    public partial class NaturalLightOptimizationRightView : UserControl, IView
    {
        /// <summary>
        /// Playing flag for WoodBlinds, false by default. It changes only through UpdateMedia and
        /// WoodBlinds_MediaEnded, so it tracks the last play or pause request.
        /// </summary>
        public static readonly DependencyProperty AreBlindsPlayingProperty =
            DependencyProperty.Register("AreBlindsPlaying", typeof(bool), typeof(NaturalLightOptimizationRightView), new PropertyMetadata(false));

        public static readonly DependencyProperty AreShadesPlayingProperty =
            DependencyProperty.Register("AreShadesPlaying", typeof(bool), typeof(NaturalLightOptimizationRightView), new PropertyMetadata(false));
        public static readonly DependencyProperty IsWeatherAnimationPlayingProperty =
            DependencyProperty.Register("IsWeatherAnimationPlaying", typeof(bool), typeof(NaturalLightOptimizationRightView), new PropertyMetadata(false));
        public NaturalLightOptimizationRightView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
            InitializeMedia(WoodBlinds);
            InitializeMedia(RollerShades);
            if (FeatureFlagType.QuantumResi_SunriseSunset.IsFeatureFlagEnabled())
            {
                InitializeMedia(WeatherAnimation);
            }
        }

        /// <summary>
        /// Kept in the control's resources under the key "UIContext". The getter returns null if
        /// that entry is missing or holds another type.
        /// </summary>
        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        /// <summary>
        /// Losing focus runs the same refresh as gaining it. Because the Time binding is OneWay,
        /// typed text never reaches the source, and the cell shows the bound value again.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TimeTextBox_Loaded(sender, e);
        }

        /// <summary>
        /// Hooked to GotFocus through TimeTextBoxStyle as well as to LostFocus. The sender must
        /// have a binding on Text, because the expression is used without a null check.
        /// </summary>
        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            BindingExpression textBoxBindingExpression = BindingOperations.GetBindingExpression(sender as DependencyObject, TextBox.TextProperty);
            textBoxBindingExpression.UpdateTarget();
        }

        /// <summary>
        /// Only F2 is handled. It searches below the element that raised the key event and focuses
        /// the first text box found there. Anything else, or no text box, leaves the event alone.
        /// </summary>
        private void StretchingTreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                DependencyObject dependencyObject = e.OriginalSource as DependencyObject;
                if (dependencyObject != null)
                {
                    TextBox textbox = FindVisualChild(dependencyObject);
                    if (textbox != null)
                        textbox.Focus();
                }
            }
        }

        /// <summary>
        /// Depth-first in child order: a child's whole subtree is searched before its next sibling.
        /// For example, if child 0 is a panel holding a TextBox and child 1 is a TextBox, the one
        /// inside the panel is returned. Returns null when nothing matches.
        /// </summary>
        public TextBox FindVisualChild(DependencyObject parent)
        {
            TextBox child = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var obj = VisualTreeHelper.GetChild(parent, i);
                child = obj as TextBox;

                if (child == null)
                {
                    child = FindVisualChild(obj);
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        /// <summary>
        /// Starts at the element itself, so a TreeViewItem returns itself. The walk ends with null
        /// at the root or at a parent that is not a UIElement.
        /// </summary>
        public static TreeViewItem FindVisualParent(UIElement element)
        {
            while (element != null)
            {
                if (element is TreeViewItem treeViewItem)
                    return treeViewItem;
                element = VisualTreeHelper.GetParent(element) as UIElement;
            }
            return null;
        }

        /// <summary>
        /// Passing true expands every node once the tree has loaded.
        /// </summary>
        private void NLOShadeGroupAssignableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeView treeView)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        public bool AreBlindsPlaying
        {
            get => (bool)GetValue(AreBlindsPlayingProperty);
            set => SetValue(AreBlindsPlayingProperty, value);
        }
        public bool AreShadesPlaying
        {
            get => (bool)GetValue(AreShadesPlayingProperty);
            set => SetValue(AreShadesPlayingProperty, value);
        }
        public bool IsWeatherAnimationPlaying
        {
            get => (bool)GetValue(IsWeatherAnimationPlayingProperty);
            set => SetValue(IsWeatherAnimationPlayingProperty, value);
        }
        private void PlayPauseButton_ClickWoodBlinds(object sender, RoutedEventArgs e)
        {
            AreBlindsPlaying = UpdateMedia(AreBlindsPlaying, WoodBlinds, WoodBlinds_MediaEnded);
        }

        private void PlayPauseButton_ClickRollerShades(object sender, RoutedEventArgs e)
        {
            AreShadesPlaying = UpdateMedia(AreShadesPlaying, RollerShades, RollerShades_MediaEnded);
        }

        private void PlayPauseButton_ClickWeatherAnimation(object sender, RoutedEventArgs e)
        {
            IsWeatherAnimationPlaying = UpdateMedia(IsWeatherAnimationPlaying, WeatherAnimation, WeatherAnimation_MediaEnded);
        }

        /// <summary>
        /// Returns the new state for the caller to store. Removing the handler first means repeated
        /// play/pause rounds never stack it. Example: false subscribes, plays and returns true;
        /// true pauses with no handler attached and returns false.
        /// </summary>
        private bool UpdateMedia(bool playing, MediaElement animation, RoutedEventHandler Animation_MediaEnded)
        {
            animation.MediaEnded -= Animation_MediaEnded;
            if (!playing)
            {
                animation.MediaEnded += Animation_MediaEnded;
                animation.Play();
                playing = true;
            }
            else
            {
                animation.Pause();
                playing = false;
            }
            return playing;
        }

        /// <summary>
        /// Runs only after a play that reached the end. It resets the flag and rewinds so the next
        /// click starts from the beginning.
        /// </summary>
        private void WoodBlinds_MediaEnded(object sender, RoutedEventArgs e)
        {
            WoodBlinds.MediaEnded -= WoodBlinds_MediaEnded;
            WoodBlinds.Stop();
            AreBlindsPlaying = false;
            WoodBlinds.Position = TimeSpan.Zero;
        }

        private void RollerShades_MediaEnded(object sender, RoutedEventArgs e)
        {
            RollerShades.MediaEnded -= RollerShades_MediaEnded;
            RollerShades.Stop();
            AreShadesPlaying = false;
            RollerShades.Position = TimeSpan.Zero;
        }

        private void WeatherAnimation_MediaEnded(object sender, RoutedEventArgs e)
        {
            WeatherAnimation.MediaEnded -= WeatherAnimation_MediaEnded;
            WeatherAnimation.Stop();
            IsWeatherAnimationPlaying = false;
            WeatherAnimation.Position = TimeSpan.Zero;
        }

        /// <summary>
        /// With Manual loaded behavior, this Play then Pause opens the media without leaving it
        /// running. The position is then set to the start while the flag stays false.
        /// </summary>
        private void InitializeMedia(MediaElement animation)
        {
            animation.Play();
            animation.Pause();
            animation.Position = TimeSpan.Zero;
        }
    }
}

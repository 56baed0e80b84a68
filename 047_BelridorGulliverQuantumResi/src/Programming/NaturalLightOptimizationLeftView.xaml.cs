/*
 * Plays an explanatory video in a MediaElement under manual control, with one button that toggles
 * between play and pause. IsVideoPlaying records the state, and the MediaEnded handler is attached
 * only while playing, so reaching the end rewinds to the start and clears the flag.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NaturalLightOptimizationLeftView.xaml
    /// </summary>
    public partial class NaturalLightOptimizationLeftView : UserControl, IView
    {
        public NaturalLightOptimizationLeftView(UIContext uiContext)
        {
            // UIContext is stored in the control's resources before InitializeComponent, so XAML
            // that looks up the "UIContext" resource finds it while loading.
            this.UIContext = uiContext;
            InitializeComponent();
            // With LoadedBehavior set to Manual nothing opens on its own; Play, then Pause and a
            // zero position open the media and leave it stopped on its first frame.
            VideoControl.Play();
            VideoControl.Pause();
            VideoControl.Position = TimeSpan.Zero;
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void PlayPauseButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsVideoPlaying)
            {

                // Removing before adding keeps exactly one subscription, however many times play
                // is pressed.
                VideoControl.MediaEnded -= VideoControl_MediaEnded;
                VideoControl.MediaEnded += VideoControl_MediaEnded;
                VideoControl.Play();
                IsVideoPlaying = true;
            }

            else
            {
                VideoControl.MediaEnded -= VideoControl_MediaEnded;
                VideoControl.Pause();
                IsVideoPlaying = false;
            }
        }

        private void VideoControl_MediaEnded(object sender, RoutedEventArgs e)
        {
            VideoControl.MediaEnded -= VideoControl_MediaEnded;
            VideoControl.Stop(); // Resets to the initial frame
            IsVideoPlaying = false;
            VideoControl.Position = TimeSpan.Zero; // Resets the video at the end
        }

        public bool IsVideoPlaying
        {
            get => (bool)GetValue(IsVideoPlayingProperty);
            set => SetValue(IsVideoPlayingProperty, value);
        }

        /// <summary>
        /// A dependency property, so bindings in the view can follow the play state; it starts as
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsVideoPlayingProperty =
        DependencyProperty.Register(nameof(IsVideoPlaying)
            , typeof(bool)
            , typeof(NaturalLightOptimizationLeftView)
            , new PropertyMetadata(false));
    }
}

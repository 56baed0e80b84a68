/*
 * Written from their callers (DrawingCanvas fading a cross-floor connection in, ConnectionShape and the tooltip
 * generator fading a shape out before it is deleted or emptied): opacity animations of a drawable shape, stepped by a
 * dispatcher timer every interval (milliseconds) over the given time (milliseconds).
 */
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>Raises the shape's opacity from where it is to the target opacity.</summary>
    public class ShapeFadeInAnimation : IShapeAnimation
    {
        private readonly double fadeInTime;
        private readonly double fadeInterval;
        private readonly double targetOpacity;
        private DispatcherTimer timer;

        public ShapeFadeInAnimation(double fadeInTime, double fadeInterval, double targetOpacity)
        {
            this.fadeInTime = fadeInTime;
            this.fadeInterval = fadeInterval;
            this.targetOpacity = targetOpacity;
        }

        public void Start(IDrawableShape shape)
        {
            var visual = (ContainerVisual)shape;
            double step = fadeInTime > 0 ? targetOpacity * fadeInterval / fadeInTime : targetOpacity;
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(fadeInterval) };
            timer.Tick += (sender, e) =>
            {
                visual.Opacity = Math.Min(targetOpacity, visual.Opacity + step);
                if (visual.Opacity >= targetOpacity)
                {
                    Stop();
                }
            };
            timer.Start();
        }

        public void Stop()
        {
            timer?.Stop();
            timer = null;
        }
    }

    /// <summary>Lowers a shape's opacity to nothing, then reports that it is done.</summary>
    public class ShapeFadeOutAnimation
    {
        private readonly ContainerVisual visual;
        private readonly double fadeOutTime;
        private readonly double fadeInterval;
        private DispatcherTimer timer;

        internal ShapeFadeOutAnimation(ContainerVisual visual, double fadeOutTime, double fadeInterval)
        {
            this.visual = visual;
            this.fadeOutTime = fadeOutTime;
            this.fadeInterval = fadeInterval;
        }

        public event Action OnAnimationDone;

        public void Execute()
        {
            double step = fadeOutTime > 0 ? visual.Opacity * fadeInterval / fadeOutTime : visual.Opacity;
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(fadeInterval) };
            timer.Tick += (sender, e) =>
            {
                visual.Opacity = Math.Max(0, visual.Opacity - step);
                if (visual.Opacity <= 0 || step <= 0)
                {
                    timer.Stop();
                    OnAnimationDone?.Invoke();
                }
            };
            timer.Start();
        }
    }

    public static class ShapeFadeOutAnimationFactory
    {
        public static ShapeFadeOutAnimation GetShapeFadeOutAnimationObject(IDrawableShape shape, double fadeOutTime, double fadeInterval)
        {
            return new ShapeFadeOutAnimation((ContainerVisual)shape, fadeOutTime, fadeInterval);
        }
    }
}

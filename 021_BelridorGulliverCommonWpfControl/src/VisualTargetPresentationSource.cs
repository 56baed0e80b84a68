/*
 * Presents a visual tree through a VisualTarget attached to a given HostVisual, so that tree
 * renders wherever the HostVisual is placed. The constructor creates the target and registers this
 * source with the base class. Setting RootVisual hands the visual to the target and reports the
 * change. It then lays the root out at its natural size and records that size in DesiredSize.
 * Dispose unregisters the source and marks it disposed.
 */
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Custom presentation source that works with VisualTarget.
    /// </summary>
    public class VisualTargetPresentationSource : PresentationSource
    {
        /// <summary>
        /// Real source of the presentation.
        /// </summary>
        private VisualTarget visualTarget;

        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualTargetPresentationSource"/> class.
        /// </summary>
        /// <param name="hostVisual">The host visual.</param>
        public VisualTargetPresentationSource(HostVisual hostVisual)
        {
            this.visualTarget = new VisualTarget(hostVisual);
            this.AddSource();
        }

        /// <summary>
        /// Gets the size of the desired.
        /// </summary>
        /// <value>The size of the desired.</value>
        public Size DesiredSize { get; private set; }

        /// <summary>
        /// Gets or sets the root visual.
        /// </summary>
        /// <value>The root visual.</value>
        public override Visual RootVisual
        {
            get
            {
                return this.visualTarget.RootVisual;
            }

            set
            {
                Visual oldRoot = this.visualTarget.RootVisual;

                // Set the root visual of the VisualTarget.  This visual will
                // now be used to visualize this PresentationSource.
                this.visualTarget.RootVisual = value;
                // RootChanged lets the base class move the presentation-source association from
                // the old root's tree to the new one.
                this.RootChanged(oldRoot, value);

                // Kick off layout...
                UIElement rootElement = value as UIElement;
                if (rootElement != null)
                {
                    // Measuring against infinite space gives the root its natural size, and
                    // arranging at that size places it at the origin. For example, a root wanting
                    // 120x40 is arranged in the rectangle (0,0,120,40).
                    rootElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    rootElement.Arrange(new Rect(rootElement.DesiredSize));

                    this.DesiredSize = rootElement.DesiredSize;
                }
                else
                {
                    // A null root, or a Visual that is not a UIElement, has no layout, so the
                    // reported size becomes zero.
                    this.DesiredSize = new Size(0.0, 0.0);
                }
            }
        }

        /// <summary>
        /// Gets the composition target core.
        /// </summary>
        /// <returns>System.Windows.Media.CompositionTarget.</returns>
        protected override System.Windows.Media.CompositionTarget GetCompositionTargetCore()
        {
            // The VisualTarget created in the constructor is also the composition target, so it is
            // the one that renders RootVisual.
            return this.visualTarget;
        }

        public override bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        /// <summary>
        /// The PresentationSource registration is undone and the VisualTarget is released
        /// here, and IsDisposed reports true from this call on.
        /// </summary>
        internal void Dispose()
        {
            this.RemoveSource();
            this.visualTarget.Dispose();
            this.isDisposed = true;
        }
    }
}

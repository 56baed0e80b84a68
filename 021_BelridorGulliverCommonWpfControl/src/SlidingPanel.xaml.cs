/*
 * Hosts child controls in a dock panel next to a vertical splitter bar, which collapses the panel
 * and, when enabled, resizes it by dragging. The bar's mouse handlers share a drag flag and an
 * expanded flag. A press on the resize image while expanded starts a drag, each move then changes
 * Width by the pointer's offset within the bar, and the release ends the drag. A release that did
 * not follow such a press instead toggles between collapsed, as wide as the bar, and the width
 * saved at collapse. Direction decides which side the bar docks on, which way a drag grows the
 * panel and which arrow icon is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using BelridorI18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for SlidingPanel.xaml
    /// </summary>
    public partial class SlidingPanel
    {
        /// <summary>
        /// Width limits and the initial Width. The MinimumWidth and MaximumWidth setters keep the
        /// two limits ordered, and UpdateWidth keeps drags inside them.
        /// </summary>
        private double minimumWidth = 100.0;
        private double maximumWidth = 400.0;
        private double startingWidth = 200.0;

        private BitmapImage leftToRightImage;
        private BitmapImage rigthToLeftImage;

        /// <summary>
        /// Expanded width saved by Collapse and restored by Expand.
        /// </summary>
        private double lastWidth = 0.0;
        /// <summary>
        /// True only between a press on the resize image and the next release. It tells the move
        /// handler to resize and the release handler not to toggle.
        /// </summary>
        bool leftMouseButtonDown = false;
        bool isExpanded = false;
        SlidingDirection slidingDirection = SlidingDirection.FromRightToLeft;

        public SlidingPanel()
        {
            InitializeComponent();

            isExpanded = true;
            leftToRightImage = new BitmapImage(new Uri("/Belridor.Gulliver.WpfResources;component/Images/LeftToRight.ico", UriKind.Relative));
            rigthToLeftImage = new BitmapImage(new Uri("/Belridor.Gulliver.WpfResources;component/Images/RightToLeft.ico", UriKind.Relative));

            // The bar's preview mouse events drive both dragging and the click that collapses or
            // expands the panel.
            splitterBar.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(splitterGrid_PreviewMouseLeftButtonDown);
            splitterBar.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(splitterGrid_PreviewMouseLeftButtonUp);
            splitterBar.PreviewMouseMove += new MouseEventHandler(splitterGrid_PreviewMouseMove);
            resize.IsHitTestVisible = false;
            expand.IsHitTestVisible = false;
            this.Width = startingWidth;
        }

        public SlidingDirection Direction
        {
            get 
            {
                return slidingDirection;
            }
            set
            {
                // A direction is applied only when it changes, because SetSlidingDirection also
                // redocks the bar and resets the arrow icon.
                if (value != slidingDirection)
                {
                    SetSlidingDirection(value);
                }
            }
        }

        public bool EnableResizing
        {
            get
            {
                return resize.IsVisible;
            }
            set
            {
                // The resize grip is shown or hidden by adding it to or removing it from the bar's
                // grid. The getter reports whether it is currently visible.
                if (value == true)
                {
                    if (!splitterBarLayout.Children.Contains(resize))
                    {
                        splitterBarLayout.Children.Add(resize);
                    }
                }
                else
                {
                    splitterBarLayout.Children.Remove(resize);
                }
            }
        }

        public double MinimumWidth
        {
            get
            {
                return minimumWidth;
            }
            set
            {
                if (value != minimumWidth)
                {
                    // Rejects a minimum above the current maximum and pulls Width up to the new
                    // minimum: for example, Width 150 with a new minimum of 180 becomes 180.
                    if (value > MaximumWidth)
                    {
                        throw new BelridorException(BelridorI18N.I18NStringKey.txtOutOfRangeExceptionMessage);
                    }

                    if (this.Width < value)
                    {
                        this.Width = value;
                    }

                    minimumWidth = value;
                }
            }
        }

        public double MaximumWidth 
        {
            get
            {
                return maximumWidth;
            }
            set
            {
                if(value != maximumWidth)
                {
                    // Rejects a maximum below the current minimum and pulls Width down to it: for
                    // example, Width 350 with a new maximum of 300 becomes 300.
                    if (value < MinimumWidth)
                    {
                        throw new BelridorException(BelridorI18N.I18NStringKey.txtOutOfRangeExceptionMessage);
                    }

                    if (this.Width > value)
                    {
                        this.Width = value;
                    }

                    maximumWidth = value;
                }
            }
        }

        /// <summary>
        /// displacement is the pointer's X relative to the bar. With the bar docked on the right
        /// (FromLeftToRight), moving right grows the panel, so Width 200 at X 10 becomes 210;
        /// FromRightToLeft gives 190. A step that would leave the limits is dropped, not clamped:
        /// at Width 395 with a maximum of 400, X 10 gives 405 and Width stays 395.
        /// </summary>
        private void UpdateWidth(double displacement)
        {
            double width = this.Width;

            if (slidingDirection == SlidingDirection.FromLeftToRight)
            {
                width = width + displacement;
            }
            else
            {
                width = width - displacement;
            }

            if (width <= maximumWidth && width >= minimumWidth)
            {
                this.Width = width;
            }
        }

        private void Expand()
        {
            // Restores the width saved by the last Collapse and turns the arrow to the icon used
            // while expanded.
            this.Width = lastWidth;
            isExpanded = true;
            switch (slidingDirection)
            {
                case SlidingDirection.FromRightToLeft:
                    expand.Source = leftToRightImage;
                    break;
                case SlidingDirection.FromLeftToRight:
                    expand.Source = rigthToLeftImage;
                    break;
            }
        }

        private void Collapse()
        {
            // Saves the current width for Expand, then narrows the panel to the splitter bar's
            // width.
            lastWidth = this.Width;
            this.Width = splitterBar.Width;
            isExpanded = false;
            switch (slidingDirection)
            {
                case SlidingDirection.FromRightToLeft:
                    expand.Source = rigthToLeftImage;
                    break;
                case SlidingDirection.FromLeftToRight:
                    expand.Source = leftToRightImage;
                    break;
            }
        }

        private bool IsMouseOnResizeImage(Point point)
        {
            // The resize image is not hit-test visible, so that presses on it reach the bar's
            // handlers; the point is therefore checked against the image's own bounds.
            return resize.IsVisible && new Rect(resize.RenderSize).Contains(this.TranslatePoint(point, resize));
        }

        private void SetSlidingDirection(SlidingDirection direction)
        {
            // FromRightToLeft docks the bar on the left edge and FromLeftToRight docks it on the
            // right. Each sets the arrow to the icon the expanded state uses for that direction.
            switch (direction)
            {
                case SlidingDirection.FromRightToLeft:
                    splitterBarLayout.SetValue(DockPanel.DockProperty, Dock.Left);
                    expand.Source = leftToRightImage;
                    break;
                case SlidingDirection.FromLeftToRight:
                    splitterBarLayout.SetValue(DockPanel.DockProperty, Dock.Right);
                    expand.Source = rigthToLeftImage;
                    break;
            }
            slidingDirection = direction;
        }

        private void splitterGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release with no drag in progress counts as a click. If the panel is wider than the
            // bar's grid it collapses; otherwise it expands. Collapse returns early because the
            // drag flag is already false.
            if (leftMouseButtonDown == false)
            {
                if (this.Width != splitterBarLayout.Width)
                {
                    Collapse();
                    return;
                }
                Expand();
            }

            // Ends any drag so later moves stop resizing.
            leftMouseButtonDown = false;
        }

        private void splitterGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isExpanded == true)
            {
                // While expanded, the resize cursor shows during a drag or when the pointer is
                // over the resize image.
                if (leftMouseButtonDown == true || IsMouseOnResizeImage(e.GetPosition(this) ))
                {
                    splitterBar.Cursor = Cursors.SizeWE;
                }
                else
                {
                    splitterBar.Cursor = Cursors.Arrow;
                    this.Cursor = Cursors.Arrow;
                    e.Handled = true; //This is needed to block the sibling dockpanel from changing the cursor (which is always in the default arrow).
                }

            }
            if (leftMouseButtonDown == true)
            {
                // Each move applies the pointer's current offset inside the bar as the width
                // change.
                UpdateWidth(e.GetPosition(splitterBarLayout).X);
            }            
        }

        private void splitterGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //if its not Expanded, then don't drag
            if (isExpanded == false)
            {
                return;
            }

            //if its mouse is not on resize image, then do nothing
            if (IsMouseOnResizeImage(e.GetPosition(this)) == false)
            {
                return;
            }

            // Arms dragging; the next left-button release clears it.
            leftMouseButtonDown = true;
        }      

        public int AddControl(UIElement control)
        {
            // Returns the child's index in the dock panel's collection. With LastChildFill set,
            // the last child added fills the space left beside the bar.
            return this.controlPanel.Children.Add(control);
        }

        public void RemoveControl(UIElement control)
        {
            this.controlPanel.Children.Remove(control);
        }
    }
}

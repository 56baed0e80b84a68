/*
 * Wraps a single child element in a scale-then-translate render transform and drives that
 * transform from the mouse wheel, double-clicks, drags, a held space key, area-zoom requests and
 * fit-to-container requests. Every zoom path follows the same order: it sets the ScaleTransform
 * first and then the ZoomLevel dependency property. The ZoomLevel change callback calls
 * ZoomInternal again, finds the scale already matching and does nothing more. Panning records the
 * pointer position and the translate offset on mouse down, then moves the translate by the pointer
 * delta while the child holds mouse capture. Cursors are set on the Grid found above the child,
 * using hand cursors loaded once into the main window's resources, and hosts learn of load, zoom
 * and pan steps through plain .NET events.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using DragDropFramework = Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Border whose Child receives the zoom and pan transform; unless IsActingAsNormalBorder is
    /// set, its own mouse, wheel and key handlers act on that child instead of deferring to
    /// Border's default handling.
    /// </summary>
    public class ZoomableBorder : Border
    {
        /// <summary>
        /// Child under transform, set by Initialize; nearly every zoom and pan path reads its
        /// RenderTransform as the TransformGroup built there.
        /// </summary>
        private UIElement immediateChild = null;
        /// <summary>
        /// Translate offset captured by PanInternal at drag start; PanningInProgress adds the whole
        /// pointer delta to it, so each move is measured from this point and not added up step by
        /// step.
        /// </summary>
        private Point originPoint;
        /// <summary>
        /// Pointer position relative to this border at drag start, the other end of the delta
        /// computed during a pan.
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// True between a pan-starting mouse down and EndPanning or a lost capture; mouse moves pan
        /// only while it is set, and wheel zoom is suppressed during it.
        /// </summary>
        private bool isPanningInProgress;

        #region DependencyProperties

        /// <summary>
        /// Zoom is a percentage, where 100 means scale 1. Coercion clamps it to the range
        /// MinZoomLevel to MaxZoomLevel, so with the defaults a requested 5000 is stored as 1000,
        /// and the change callback then applies the stored value to the transform.
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register("ZoomLevel", typeof(double), typeof(ZoomableBorder), new PropertyMetadata(100.0, OnZoomLevelChanged, ZoomLevel_Coerce));

        /// <summary>
        /// Lower bound for ZoomLevel in percent; changing it or MaxZoomLevel re-clamps the current
        /// ZoomLevel through the shared callback.
        /// </summary>
        public static readonly DependencyProperty MinZoomLevelProperty = DependencyProperty.Register("MinZoomLevel", typeof(uint),
            typeof(ZoomableBorder), new PropertyMetadata((uint)1, MinOrMaxZoomLevel_PropertyChanged));

        public static readonly DependencyProperty MaxZoomLevelProperty = DependencyProperty.Register("MaxZoomLevel", typeof(uint),
            typeof(ZoomableBorder), new PropertyMetadata((uint)1000, MinOrMaxZoomLevel_PropertyChanged));

        public static readonly DependencyProperty PreventRoutingForMouseEventsProperty =
            DependencyProperty.Register("PreventRoutingForMouseEvents", typeof(bool), typeof(ZoomableBorder),
            new PropertyMetadata(false, OnPreventRoutingForMouseEventsPropertyChanged));

        /// <summary>
        /// When true, every input handler defers to Border's base handling and no pan cursor is
        /// shown.
        /// </summary>
        public static readonly DependencyProperty IsActingAsNormalBorderProperty =
            DependencyProperty.Register("IsActingAsNormalBorder", typeof(bool), typeof(ZoomableBorder),
            new PropertyMetadata(false, OnIsActingAsNormalBorderPropertyPropertyChanged));

        /// <summary>
        /// Persistent pan mode: left-button drags pan and the open hand cursor is shown, provided
        /// the border isn't acting as a normal border.
        /// </summary>
        public static readonly DependencyProperty IsPanModeSelectedProperty =
          DependencyProperty.Register("IsPanModeSelected", typeof(bool), typeof(ZoomableBorder),
          new PropertyMetadata(false, OnIsPanModeSelectedPropertyChanged));

        public static readonly DependencyProperty IsZoomEnabledOnDoubleClickProperty =
         DependencyProperty.Register("IsZoomEnabledOnDoubleClick", typeof(bool), typeof(ZoomableBorder), new UIPropertyMetadata(false));

        /// <summary>
        /// Turning this off removes the zoom and pan input handlers; turning it back on adds them
        /// again.
        /// </summary>
        public static readonly DependencyProperty IsCanvasBorderEnabledProperty =
        DependencyProperty.Register("IsCanvasBorderEnabled", typeof(bool), typeof(ZoomableBorder), new UIPropertyMetadata(true, new PropertyChangedCallback(OnIsCanvasBorderEnabledPropertyChanged)));

        /// <summary>
        /// Anchor used when FitToContainer places the scaled child.
        /// </summary>
        public static readonly DependencyProperty FitToContainerAlignmentProperty =
        DependencyProperty.Register("FitToContainerAlignment", typeof(System.Drawing.ContentAlignment), typeof(ZoomableBorder),
               new UIPropertyMetadata(System.Drawing.ContentAlignment.MiddleCenter));

        /// <summary>
        /// Anchor used when TranslateImmediateChild is called outside a fit.
        /// </summary>
        public static readonly DependencyProperty ContentAlignmentProperty =
        DependencyProperty.Register("ContentAlignment", typeof(System.Drawing.ContentAlignment), typeof(ZoomableBorder),
               new UIPropertyMetadata(System.Drawing.ContentAlignment.MiddleCenter));

        /// <summary>
        /// ShrinkOnly leaves the scale at 1 when the child already fits the content area; any other
        /// value always scales the child to fit.
        /// </summary>
        public static readonly DependencyProperty FitToContainerScaleTypeProperty =
        DependencyProperty.Register("FitToContainerScaleType", typeof(FitToContainerScaleType), typeof(ZoomableBorder),
               new UIPropertyMetadata(FitToContainerScaleType.ExpandOrShrink));

        public static readonly DependencyProperty IsDefaultFitToContainerProperty =
        DependencyProperty.Register("IsDefaultFitToContainer", typeof(bool), typeof(ZoomableBorder),
               new UIPropertyMetadata(true));

        /// <summary>
        /// When false, a drag pans only while the pointer stays within the parent's descendant
        /// bounds; outside them the cursor becomes Cursors.No and the child stays where it is.
        /// </summary>
        public static readonly DependencyProperty AllowPanningOutsideZoomableBorderProperty =
            DependencyProperty.Register("AllowPanningOutsideZoomableBorder", typeof(bool), typeof(ZoomableBorder),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Called on a right-button release that doesn't end a pan; its return value becomes the
        /// event's Handled flag.
        /// </summary>
        public static readonly DependencyProperty OpenContextMenuDelegateProperty =
            DependencyProperty.Register("OpenContextMenuDelegate", typeof(OpenContextMenuDelegate), typeof(ZoomableBorder));

        /// <summary>
        /// Cursor used whenever pan mode is off, and the starting value returned by GetCursor.
        /// </summary>
        private static Cursor DefaultCursor = Cursors.Arrow;

        /// <summary>
        /// Runs once, before the first ZoomableBorder is created; when the cursor resources are
        /// found, Application.Current.MainWindow must already exist, since the cursors are stored
        /// in its resources.
        /// </summary>
        static ZoomableBorder()
        {
            LoadResource();
        }

        #endregion

        #region Public Members 

        internal UIElement ImmediateChild
        {
            get { return immediateChild; }
        }

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        public uint MinZoomLevel
        {
            get { return (uint)GetValue(MinZoomLevelProperty); }
            set { SetValue(MinZoomLevelProperty, value); }
        }

        public uint MaxZoomLevel
        {
            get { return (uint)GetValue(MaxZoomLevelProperty); }
            set { SetValue(MaxZoomLevelProperty, value); }
        }

        /// <summary>
        /// When enabled the mouse events that are related to Pan and Zoom are not routed to the 
        /// child element.
        /// </summary>
        public bool PreventRoutingForMouseEvents
        {
            get { return (bool)GetValue(PreventRoutingForMouseEventsProperty); }
            set { SetValue(PreventRoutingForMouseEventsProperty, value); }
        }

        private static void OnPreventRoutingForMouseEventsPropertyChanged(DependencyObject obj,
       DependencyPropertyChangedEventArgs args)
        {
        }

        public bool IsActingAsNormalBorder
        {
            get { return (bool)GetValue(IsActingAsNormalBorderProperty); }
            set { SetValue(IsActingAsNormalBorderProperty, value); }
        }

        private static void OnIsActingAsNormalBorderPropertyPropertyChanged(DependencyObject obj,
       DependencyPropertyChangedEventArgs args)
        {
            ZoomableBorder zoomableBorder = obj as ZoomableBorder;
            if (zoomableBorder != null)
            {
                // Open hand only when pan mode is on and the border has just stopped acting as a
                // normal border; args.NewValue is used because it is the value just set.
                Cursor currentCursor = GetCursor(zoomableBorder.IsPanModeSelected && !(bool)args.NewValue);
                UpdateCursor(zoomableBorder.immediateChild, currentCursor);
            }
        }

        public bool IsPanModeSelected
        {
            get { return (bool)GetValue(IsPanModeSelectedProperty); }
            set { SetValue(IsPanModeSelectedProperty, value); }
        }

        /// <summary>
        /// Backing field for the space-key pan shortcut; true from a space KeyDown until KeyUp, or
        /// until the pointer re-enters while the child lacks focus.
        /// </summary>
        private bool isPanShortcutActive = false;

        private bool IsPanShortcutActive
        {
            get
            {
                return isPanShortcutActive;
            }

            set
            {
                // Mirrored into KeyboardShortcutAttachedProperty only on a real change, so setting
                // the same value again doesn't touch that attached property.
                if (isPanShortcutActive != value)
                {
                    isPanShortcutActive = value;
                    KeyboardShortcutAttachedProperty.SetIsPanShortcutActive(this, value);
                }
            }
        }

        /// <summary>
        /// Zoom-in/out is enabled, when User double Clicks on canvas.
        /// </summary>
        public bool IsZoomEnabledOnDoubleClick
        {
            get { return (bool)GetValue(IsZoomEnabledOnDoubleClickProperty); }
            set { SetValue(IsZoomEnabledOnDoubleClickProperty, value); }
        }

        public bool IsCanvasBorderEnabled
        {
            get { return (bool)GetValue(IsCanvasBorderEnabledProperty); }
            set
            {
                SetValue(IsCanvasBorderEnabledProperty, value);
            }
        }

        /// <summary>
        /// FitToContainerAlignment property for WallCanvas
        /// </summary>
        public System.Drawing.ContentAlignment FitToContainerAlignment
        {
            get
            {
                return (System.Drawing.ContentAlignment)GetValue(FitToContainerAlignmentProperty);
            }
            set { SetValue(FitToContainerAlignmentProperty, value); }
        }

        /// <summary>
        /// ContentAlignment property for WallCanvas
        /// </summary>
        public System.Drawing.ContentAlignment ContentAlignment
        {
            get
            {
                return (System.Drawing.ContentAlignment)GetValue(ContentAlignmentProperty);
            }
            set { SetValue(ContentAlignmentProperty, value); }
        }

        /// <summary>
        /// This Property is used in FitToContainer method
        /// </summary>
        public FitToContainerScaleType FitToContainerScaleType
        {
            get { return (FitToContainerScaleType)GetValue(FitToContainerScaleTypeProperty); }
            set { SetValue(FitToContainerScaleTypeProperty, value); }
        }

        /// <summary>
        /// Property is used  FitToContainer function is executed for default drawing or not. 
        /// (for only floorplan canvas)
        /// </summary>
        public bool IsDefaultFitToContainer
        {
            get { return (bool)GetValue(IsDefaultFitToContainerProperty); }
            set { SetValue(IsDefaultFitToContainerProperty, value); }
        }

        public bool AllowPanningOutsideZoomableBorder
        {
            get { return (bool)GetValue(AllowPanningOutsideZoomableBorderProperty); }
            set { SetValue(AllowPanningOutsideZoomableBorderProperty, value); }
        }

        /// <summary>
        /// Deligate to open context menu on right mouse click.
        /// </summary>
        public OpenContextMenuDelegate OpenContextMenuDelegate
        {
            get { return (OpenContextMenuDelegate)GetValue(OpenContextMenuDelegateProperty); }
            set { SetValue(OpenContextMenuDelegateProperty, value); }
        }

        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                // The transform is installed before base.Child is assigned, so the child is
                // already set up when it enters the tree; assigning the same child or null skips
                // Initialize and keeps the existing transform.
                if (value != null && value != this.Child)
                    this.Initialize(value);
                base.Child = value;
            }
        }

        /// <summary>
        /// True after OnLoaded only if the border had a non-zero size when it loaded, which is when
        /// the initial fit can run.
        /// </summary>
        public bool IsBorderLoaded { get; private set; }
        #endregion

        #region Private Members       

        /// <summary>
        /// Content width available to the child; the fit and area-zoom ratios divide this by the
        /// child or rectangle width.
        /// </summary>
        private double GetActualWidthWithoutPadding()
        {
            return ActualWidth - (Padding.Left + Padding.Right);
        }

        private double GetActualHeightWithoutPadding()
        {
            return ActualHeight - (Padding.Top + Padding.Bottom);
        }

        /// <summary>
        /// Replaces whatever RenderTransform the child had with a fresh scale-then-translate group
        /// anchored at its top-left, which the zoom math relies on: a child point p lands at p *
        /// scale + translate.
        /// </summary>
        private void GetDefaultTransform()
        {
            if (immediateChild != null)
            {
                TransformGroup transformGroup = GetTransformGroup();
                immediateChild.RenderTransform = transformGroup;
                immediateChild.RenderTransformOrigin = new Point(0.0, 0.0);
            }
        }

        private static object ZoomLevel_Coerce(DependencyObject obj, object baseValue)
        {
            ZoomableBorder zoomableBorder = (ZoomableBorder)obj;
            return Math.Min(Math.Max((double)baseValue, zoomableBorder.MinZoomLevel), zoomableBorder.MaxZoomLevel);
        }

        private static void MinOrMaxZoomLevel_PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ZoomableBorder zoomableBorder = (ZoomableBorder)obj;
            // Reassigning forces coercion against the new bounds; if MinZoomLevel exceeds
            // MaxZoomLevel the result is MaxZoomLevel, because the Min call runs last.
            zoomableBorder.ZoomLevel = Math.Min(Math.Max(zoomableBorder.ZoomLevel, zoomableBorder.MinZoomLevel), zoomableBorder.MaxZoomLevel);
        }

        private void RegisterForEvents()
        {
            UnHookInputEvents();
            if (IsCanvasBorderEnabled)
            {
                HookInputEvents();
            }
            this.Loaded -= OnLoaded;
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Handlers are attached to the border itself, so they see events bubbling up from anywhere
        /// inside it, not only from the child.
        /// </summary>
        private void HookInputEvents()
        {
            this.MouseWheel += OnMouseWheelChange;
            this.MouseDown += OnMouseDown;
            this.MouseMove += OnMouseMove;
            this.MouseUp += OnMouseUp;
            this.MouseEnter += OnMouseEnter;
            this.KeyDown += OnKeyDown;
            this.KeyUp += OnKeyUp;

        }

        /// <summary>
        /// Rectangle is in the child's coordinates. A zero-size rectangle acts like a click and
        /// steps to the next zoom level, keeping its top-left point fixed; a sized rectangle is
        /// zoomed to fill the border; an empty rectangle is ignored.
        /// </summary>
        public void QuickZoomInArea(Rect rectangle)
        {
            if (rectangle.IsEmpty)
                return;

            if (rectangle.Width == 0 && rectangle.Height == 0)
            {
                double validZoomLevel = FloorPlanUtilities.GetNextZoomLevel(ZoomLevel);
                this.ZoomInternal(rectangle.TopLeft, validZoomLevel);
            }
            else
            {
                this.QuickZoomInAreaInternal(rectangle);
            }
        }

        /// <summary>
        /// A zero-size rectangle steps to the previous zoom level around its top-left point.
        /// </summary>
        public void QuickZoomOutArea(Rect rectangle)
        {
            if (rectangle.IsEmpty)
                return;

            if (rectangle.Width == 0 && rectangle.Height == 0)
            {
                double validZoomLevel = FloorPlanUtilities.GetPreviousZoomLevel(ZoomLevel);
                this.ZoomInternal(rectangle.TopLeft, validZoomLevel);
            }
        }

        /// <summary>
        /// Picks the largest zoom at which the rectangle fits the content area, then translates so
        /// the rectangle's centre lands where the child's own centre would be at scale 1. Example:
        /// content 800x600 and a 200x100 rectangle give min(4, 6) = 4, so zoom 400 and scale 4.
        /// </summary>
        private void QuickZoomInAreaInternal(Rect rectangle)
        {
            double rectangleWidth = rectangle.Width;
            double rectangleHeight = rectangle.Height;
            // Ratio is turned into a percentage, rounded to one decimal, then clamped to the zoom
            // bounds.
            double validZoomLevel = Math.Min(Math.Max(Math.Round(Math.Min(this.GetActualWidthWithoutPadding() / rectangleWidth,
            this.GetActualHeightWithoutPadding() / rectangleHeight) * 100, 1), this.MinZoomLevel), this.MaxZoomLevel);

            double newScaleFactor = this.GetZoomScaleFactor( validZoomLevel);

            ScaleTransform scaleTransform = GetScaleTransform(immediateChild);

            // Scale is set before ZoomLevel so that the ZoomLevel callback finds the scale already
            // matching and leaves the translate computed below alone.
            if (scaleTransform.ScaleX != newScaleFactor)
            {
                scaleTransform.ScaleX = newScaleFactor;
                scaleTransform.ScaleY = newScaleFactor;
                this.ZoomLevel = validZoomLevel;
            }
            scaleTransform = GetScaleTransform(immediateChild);
            TranslateTransform translateTransform = GetTranslateTransform(immediateChild);

            FrameworkElement child = this.immediateChild as FrameworkElement;


            // Requires explicit Width and Height on the child, since both are read here.
            Point basePoint = new Point(child.Width / 2, child.Height / 2);
            Point refPoint = new Point(rectangleWidth / 2 + rectangle.Left, rectangleHeight / 2 + rectangle.Top);
            Point currentreferencepoint = new Point(refPoint.X * scaleTransform.ScaleX, refPoint.Y * scaleTransform.ScaleY);

            // Translate equals the child centre minus the scaled rectangle centre, so refPoint *
            // scale + translate lands exactly on basePoint.
            Vector Zoomvector = basePoint - currentreferencepoint;

            translateTransform.X = Zoomvector.X;
            translateTransform.Y = Zoomvector.Y;
        }

        private void UnHookInputEvents()
        {
            this.MouseWheel -= OnMouseWheelChange;
            this.MouseDown -= OnMouseDown;
            this.MouseMove -= OnMouseMove;
            this.MouseUp -= OnMouseUp;
            this.MouseEnter -= OnMouseEnter;
            this.KeyDown -= OnKeyDown;
            this.KeyUp -= OnKeyUp;
        }

        /// <summary>
        /// Fits the child once on load; IsBorderLoaded becomes true only when the border has a
        /// size, but OnZoomabelBorderLoaded is raised either way.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            IsBorderLoaded = false;
            this.FitToContainer();

            IsBorderLoaded = ActualWidth > 0 && ActualHeight > 0;

            OnZoomabelBorderLoaded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Does nothing until the border has a non-zero size and the child is a FrameworkElement;
        /// then it scales the child to fit and places it using FitToContainerAlignment.
        /// </summary>
        public void FitToContainer()
        {
            if (ActualWidth > 0 && ActualHeight > 0 &&
                 this.immediateChild is System.Windows.FrameworkElement)
            {
                ScaleForFitToContainer(FitToContainerScaleType);
                TranslateImmediateChild(true);
            }
        }

        /// <summary>
        /// Example: content 1000x500 and a child of 2000x500 give min(0.5, 1) = 0.5, so zoom 50. A
        /// zero child dimension contributes 0 to the Min, which is then clamped up to MinZoomLevel.
        /// </summary>
        private void ScaleForFitToContainer(FitToContainerScaleType fitToContainerScaleType)
        {
            FrameworkElement child = this.immediateChild as FrameworkElement;
            double zoomScaleFactor;

            // ShrinkOnly with a child that already fits keeps scale 1 instead of enlarging it.
            if (fitToContainerScaleType == FitToContainerScaleType.ShrinkOnly 
                && GetActualWidthWithoutPadding() >= child.Width && GetActualHeightWithoutPadding() >= child.Height)
            {
                zoomScaleFactor = 1;
            }
            else
            {
                zoomScaleFactor = Math.Min(
                   child.Width > 0 ? (GetActualWidthWithoutPadding()) / child.Width : 0,
                   child.Height > 0 ? (GetActualHeightWithoutPadding()) / child.Height : 0);
            }

            double validZoomLevel = Math.Min(Math.Max(Math.Round(zoomScaleFactor * 100, 1), this.MinZoomLevel), this.MaxZoomLevel);
            double newScaleFactor = this.GetZoomScaleFactor(validZoomLevel);

            ScaleTransform scaleTransform = GetScaleTransform(immediateChild);

            // Same order as in area zoom: the scale is set before ZoomLevel, so the ZoomLevel
            // callback has nothing left to apply.
            if (scaleTransform.ScaleX != newScaleFactor)
            {
                scaleTransform.ScaleX = newScaleFactor;
                scaleTransform.ScaleY = newScaleFactor;
                this.ZoomLevel = validZoomLevel;
            }
        }
        /// <summary>
        /// Computes the translate that keeps the chosen anchor point of the child fixed under the
        /// current scale, then shifts it by half the difference between content size and child size
        /// toward the anchored side. Passing true uses FitToContainerAlignment; passing false uses
        /// ContentAlignment.
        /// </summary>
        public void TranslateImmediateChild(bool isFitToContainer)
        {
            ScaleTransform scaleTransform = GetScaleTransform(immediateChild);
            TranslateTransform translateTransform = GetTranslateTransform(immediateChild);
            FrameworkElement child = this.immediateChild as FrameworkElement;
            Point currentAlignment;
            System.Drawing.ContentAlignment imageAlign = FitToContainerAlignment;
            double childWidth = child.Width, childHeight = child.Height;

            if (!isFitToContainer)
            {
                imageAlign = ContentAlignment;

                if (double.IsNaN(childWidth) || double.IsInfinity(childWidth) || childWidth == 0)
                {
                    childWidth = child.ActualWidth;
                }
                if (double.IsNaN(childHeight) || double.IsInfinity(childHeight) || childHeight == 0)
                {
                    childHeight = child.ActualHeight;
                }
            }

            double WallCanvasWidth = GetActualWidthWithoutPadding(),
                WallCanvasHeight = GetActualHeightWithoutPadding();

            // Anchor point in unscaled child coordinates; any value other than the nine listed
            // alignments throws.
            switch (imageAlign)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                    currentAlignment = new Point(0, 0); break;
                case System.Drawing.ContentAlignment.TopCenter:
                    currentAlignment = new Point(childWidth / 2, 0); break;
                case System.Drawing.ContentAlignment.TopRight:
                    currentAlignment = new Point(childWidth, 0); break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                    currentAlignment = new Point(0, childHeight / 2); break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    currentAlignment = new Point(childWidth / 2, childHeight / 2); break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    currentAlignment = new Point(childWidth, childHeight / 2); break;
                case System.Drawing.ContentAlignment.BottomLeft:
                    currentAlignment = new Point(0, childHeight); break;
                case System.Drawing.ContentAlignment.BottomCenter:
                    currentAlignment = new Point(childWidth / 2, childHeight); break;
                case System.Drawing.ContentAlignment.BottomRight:
                    currentAlignment = new Point(childWidth, childHeight); break;
                default:
                    throw new NotImplementedException();
            }
            Point childPoint = new Point(currentAlignment.X * scaleTransform.ScaleX, currentAlignment.Y * scaleTransform.ScaleY);

            // Anchor minus scaled anchor is the translate that leaves the anchor where it sits
            // unscaled. Example: MiddleCenter with a 2000x500 child at scale 0.5 gives anchor
            // (1000, 250) and scaled anchor (500, 125), so the translate is (500, 125).
            Vector changeInPosition = currentAlignment - childPoint;
            // Half of the spare room along each axis, negative when the child is larger than the
            // content area; the next switch subtracts it for left and top anchors, adds it for
            // right and bottom ones, and leaves centred axes unchanged.
            double Xoffset = (WallCanvasWidth - childWidth) / 2;
            double Yoffset = (WallCanvasHeight - childHeight) / 2;

            switch (imageAlign)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                    changeInPosition.X -= Xoffset;
                    changeInPosition.Y -= Yoffset;
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                    changeInPosition.Y -= Yoffset;
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    changeInPosition.X += Xoffset;
                    changeInPosition.Y -= Yoffset;
                    break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                    changeInPosition.X -= Xoffset;
                    break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    changeInPosition.X += Xoffset;
                    break;
                case System.Drawing.ContentAlignment.BottomLeft:
                    changeInPosition.X -= Xoffset;
                    changeInPosition.Y += Yoffset;
                    break;
                case System.Drawing.ContentAlignment.BottomCenter:
                    changeInPosition.Y += Yoffset;
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    changeInPosition.X += Xoffset;
                    changeInPosition.Y += Yoffset;
                    break;
                default:
                    throw new NotImplementedException();
            }

            translateTransform.X = changeInPosition.X;
            translateTransform.Y = changeInPosition.Y;
        }

        /// <summary>
        /// Gives the child explicit dimensions, which the fit and area-zoom math read, then refits;
        /// nothing happens when the child isn't a FrameworkElement.
        /// </summary>
        public void ReSizeImmediateChild(double width, double height)
        {
            FrameworkElement child = this.immediateChild as FrameworkElement;
            if (child != null)
            {
                child.Width = width;
                child.Height = height;
                FitToContainer();
            }
        }

       /// <summary>
       /// Reads the two hand cursors embedded in the entry assembly and stores each in the main
       /// window's resources under the key the pan code reads, adding it only if that key isn't
       /// there yet. A missing resource stream leaves that key unset.
       /// </summary>
       private static void LoadResource()
        {
            Stream stream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.OpenHandCursor.cur");
            if (stream != null)
            {
                System.Windows.Input.Cursor cursor = new System.Windows.Input.Cursor(stream);
                if (!Application.Current.MainWindow.Resources.Contains("OpenHandCursor"))
                {
                    Application.Current.MainWindow.Resources.Add("OpenHandCursor", cursor);
                    stream.Close();
                    stream.Dispose();
                }
            }

            Stream stream1 = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur");
            if (stream1 != null)
            {
                System.Windows.Input.Cursor cursor = new System.Windows.Input.Cursor(stream1);

                if (!Application.Current.MainWindow.Resources.Contains("CloseHandCursor"))
                {
                    Application.Current.MainWindow.Resources.Add("CloseHandCursor", cursor);
                    stream1.Close();
                    stream1.Dispose();
                }
            }
        }

        /// <summary>
        /// Scale is added before translate, so the translate is applied in border units after
        /// scaling; ZoomInternal and the pan code both rely on that order.
        /// </summary>
        private TransformGroup GetTransformGroup()
        {
            TransformGroup transformGroup = new TransformGroup();
            ScaleTransform imageScaleTransform = new ScaleTransform();
            TranslateTransform imageTranslateTransform = new TranslateTransform();

            transformGroup.Children.Add(imageScaleTransform);
            transformGroup.Children.Add(imageTranslateTransform);
            return transformGroup;
        }

        /// <summary>
        /// Requires the child's RenderTransform to be the group from GetDefaultTransform; First
        /// throws if that group has no transform of the requested type.
        /// </summary>
        private static TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform)
                  .Children.First(tr => tr is TranslateTransform);
        }

        private static ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform)
                .Children.First(tr => tr is ScaleTransform);
        }

        private static void OnIsPanModeSelectedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ZoomableBorder zoomableBorder = obj as ZoomableBorder;
            if (zoomableBorder != null)
            {
                // Shows the open hand only when the new value is true and the border isn't acting
                // as a normal border.
                Cursor currentCursor = GetCursor(!zoomableBorder.IsActingAsNormalBorder && (bool)args.NewValue);
                UpdateCursor(zoomableBorder.immediateChild, currentCursor);
            }
        }

        /// <summary>
        /// Returns the open hand cursor from the main window's resources when true, otherwise the
        /// arrow; the lookup goes through UtilityFunctions.RunOnApplicationDispatcher and is
        /// skipped when there is no main window.
        /// </summary>
        private static Cursor GetCursor(bool isPanModeSelected)
        {
            Cursor cursor = DefaultCursor;
            if (isPanModeSelected)
            {
                UtilityFunctions.RunOnApplicationDispatcher(delegate
                {
                    if (Application.Current.MainWindow != null)
                    {
                        cursor = Application.Current.MainWindow.Resources["OpenHandCursor"] as Cursor;
                    }
                });
            }

            return cursor;
        }

        /// <summary>
        /// Cursor is applied to the Grid that FindAncestor returns for the element, not to the
        /// element itself, and only when it differs from the current one.
        /// </summary>
        private static void UpdateCursor(UIElement element, Cursor cursor)
        {
            if (element != null)
            {
                Grid grid = DragDropFramework.Utilities.FindAncestor(typeof(Grid), element) as Grid;

                if (grid != null && grid.Cursor != cursor)
                {
                    grid.Cursor = cursor;
                }
            }
        }

        /// <summary>
        /// Whenever ZoomLevel changes, zooms around the centre of the child's visible part. When
        /// the change came from ZoomInternal or a fit, the scale already matches and ZoomInternal
        /// does nothing.
        /// </summary>
        private static void OnZoomLevelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ZoomableBorder zoomableBorder = obj as ZoomableBorder;
            if (zoomableBorder != null && zoomableBorder.immediateChild != null)
            {
                double zoomLevel = (double)args.NewValue;
                Point zoomPoint = GetZoomPoint(zoomableBorder);
                zoomableBorder.ZoomInternal(zoomPoint, zoomLevel);
            }
        }

        /// <summary>
        /// Returns the centre of the part of the child currently visible, in the child's own
        /// coordinates, or (0, 0) when the child isn't a FrameworkElement or shares no visual
        /// ancestor with the main window or the border. The main window is the reference when the
        /// child is in its tree; otherwise the border is.
        /// </summary>
        internal static Point GetZoomPoint(ZoomableBorder zoomableBorder)
        {
            Point zoomPoint = new Point(0, 0);
            var element = zoomableBorder.immediateChild as FrameworkElement;
           
            if (element != null)
            {
                UIElement layoutingContainer = Application.Current.MainWindow;
                if (element.FindCommonVisualAncestor(layoutingContainer) == null)
                    layoutingContainer = zoomableBorder;
                    if (element.FindCommonVisualAncestor(layoutingContainer) != null)
                {                    
                    Rect visibleElementArea = element.TransformToAncestor(layoutingContainer).TransformBounds(
                        new Rect(0, 0, element.RenderSize.Width, element.RenderSize.Height));

                    // Clips the child's rendered bounds to the container. Example: a child
                    // spanning x = -200 to 600 in an 800-wide window clips to 0 to 600, giving
                    // centre x = 300, which is then mapped back into child coordinates.
                    visibleElementArea.Intersect(new Rect(0, 0, layoutingContainer.RenderSize.Width, layoutingContainer.RenderSize.Height));
                    zoomPoint = new Point((visibleElementArea.Right + visibleElementArea.Left) / 2, (visibleElementArea.Bottom + visibleElementArea.Top) / 2);
                    zoomPoint = layoutingContainer.TranslatePoint(zoomPoint, element);
                }
            }

            return zoomPoint;
        }

        /// <summary>
        /// Uses IsMouseOver of the Grid found for the child, so it is true over any part of that
        /// Grid and false when no Grid is found.
        /// </summary>
        private bool IsMouseOverChildElement()
        {
            bool isMouseOverChild = false;
            FrameworkElement grid = DragDropFramework.Utilities.FindAncestor(typeof(Grid), immediateChild) as Grid;
          
            if (grid != null)
            {
                isMouseOverChild = grid.IsMouseOver;
            }

            return isMouseOverChild;
        }

        private static void OnIsCanvasBorderEnabledPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ZoomableBorder zoomableBorder = obj as ZoomableBorder;
            if (zoomableBorder != null)
            {
                // Handlers are always removed first and added back only when the border is
                // enabled.
                zoomableBorder.UnHookInputEvents();
                if (zoomableBorder.IsCanvasBorderEnabled)
                {
                    zoomableBorder.HookInputEvents();
                }
            }
        }
        #endregion

        #region Zoomable Border 
        /// <summary>
        /// Public method to initialise the Zoomable Border class
        /// </summary>
        public void Initialize(UIElement element)
        {
            // Must run before any zoom or pan: it installs the transform group that every
            // Get*Transform call expects, and subscribes the input handlers and Loaded.
            this.immediateChild = element;

            if (immediateChild != null)
            {
                this.GetDefaultTransform();
                this.RegisterForEvents();
            }
        }

        /// <summary>
        /// Takes the scale from the length of the matrix applied to the unit X vector and the
        /// translate from its offsets, so any rotation in the matrix is dropped. Example: a uniform
        /// scale of 1.5 gives length 1.5 and ZoomLevel 150. If that level is out of range, coercion
        /// stores the clamped value and the ZoomLevel callback then rescales to it around the
        /// visible centre.
        /// </summary>
        public void ApplyTransformation(Matrix sourceMatrix)
        {
            ScaleTransform scaleTransform = GetScaleTransform(this.immediateChild);
            if (scaleTransform != null)
            {
                Vector scale = Vector.Multiply(new Vector(1, 0), sourceMatrix);

                scaleTransform.ScaleX = scale.Length;
                scaleTransform.ScaleY = scale.Length;
                this.ZoomLevel = scale.Length * 100;
            }
            TranslateTransform translateTransform = GetTranslateTransform(this.immediateChild);
            if (translateTransform != null)
            {
                translateTransform.X = sourceMatrix.OffsetX;
                translateTransform.Y = sourceMatrix.OffsetY;
            }
        }

        // Event raised on mouse down in order to initiate a pan
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Acting as a normal border hands the event to Border's default handling and skips all
            // pan and zoom logic.
            if (this.IsActingAsNormalBorder)
            {
                base.OnMouseDown(e);
            }
            else
            {
                // Only presses made while the pointer is over the child's Grid count.
                if (this.immediateChild != null && e.ButtonState == MouseButtonState.Pressed && IsMouseOverChildElement())
                {
                    // Reads as (pan mode or space shortcut, with any button except right) or the
                    // middle button: the middle button always starts a pan, while the left button
                    // needs one of the pan modes.
                    if ((this.IsPanModeSelected || this.IsPanShortcutActive) && e.ChangedButton != MouseButton.Right
                        || e.ChangedButton == MouseButton.Middle)
                    {
                        this.PanInternal(e);
                        // Focus and capture keep key and move events going to the child while the
                        // pointer is dragged beyond it; the flag set next is what OnMouseMove
                        // checks.
                        immediateChild.Focus();
                        immediateChild.CaptureMouse();
                        this.isPanningInProgress = true;
                        if (OnStartPanning != null)
                        {
                            OnStartPanning(e);
                        }
                    }
                    else if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left
                        && this.IsZoomEnabledOnDoubleClick)
                    {
                        Point referencePoint = e.GetPosition(this.immediateChild);
                        double validZoomLevel =  FloorPlanUtilities.GetNextZoomLevel(this.ZoomLevel);

                        this.ZoomInternal(referencePoint, validZoomLevel);
                    }
                }
            }

            //Only preventing routing if someone has specified it. The default libray experience  will work through otherwise
            if (this.PreventRoutingForMouseEvents && this.IsPanModeSelected)
            {
                e.Handled = true;
            }
        }

        //PanningInProgress --> moves immediate child around the screen
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsActingAsNormalBorder)
            {
                base.OnMouseMove(e);
            }
            else
            {
                // All four must hold: a child exists, it has capture, a pan is in progress, and
                // the pointer is over the child's Grid.
                if (this.immediateChild != null && this.immediateChild.IsMouseCaptured && this.isPanningInProgress && this.IsMouseOverChildElement())
                {
                    // Bounded panning: the pointer position from the mouse operation service must
                    // lie within the parent's descendant bounds.
                    if (!AllowPanningOutsideZoomableBorder && VisualTreeHelper.GetDescendantBounds((this.Parent as FrameworkElement)).Contains(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)))
                    {
                        UpdateCursor(this.immediateChild, this.isPanningInProgress ? Application.Current.MainWindow.Resources["CloseHandCursor"] as Cursor : GetCursor(this.IsPanModeSelected));
                        this.PanningInProgress(e);
                        if (OnPanningInProgress != null)
                        {
                            OnPanningInProgress(e);
                        }
                    }
                    else if (AllowPanningOutsideZoomableBorder)
                    {
                        this.PanningInProgress(e);
                        if (OnPanningInProgress != null)
                        {
                            OnPanningInProgress(e);
                        }
                    }

                    else
                    {
                        // Pointer has left the allowed area: shows the "no" cursor and leaves the
                        // translate unchanged.
                        Grid grid = DragDropFramework.Utilities.FindAncestor(typeof(Grid), immediateChild) as Grid;

                        if (grid != null && grid.Cursor != Cursors.No)
                        {
                            grid.Cursor = Cursors.No;
                        }
                    }
                }
                else
                {
                    // Outside a pan, keeps the cursor in step with pan mode and the space
                    // shortcut.
                    UpdateCursor(this.immediateChild, GetCursor(this.IsPanModeSelected || this.IsPanShortcutActive));
                }
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsActingAsNormalBorder)
            {
                base.OnMouseUp(e);
            }
            else
            {
                // A right-button release passes this test only when pan mode is selected, so the
                // context-menu branch below runs only in pan mode.
                if (this.IsPanModeSelected ||
                e.ChangedButton != MouseButton.Right)
                {

                    // A release while the child still holds capture ends the pan.
                    if (this.immediateChild != null && e.ButtonState == MouseButtonState.Released && this.immediateChild.IsMouseCaptured)
                    {
                        EndPanning(e);

                        if (OnEndPanning != null)
                        {
                            OnEndPanning(e);
                        }
                    }
                    else if (e.ChangedButton == MouseButton.Right
                        && this.OpenContextMenuDelegate != null)
                    {
                        e.Handled = OpenContextMenuDelegate(this, e);
                    }
                }
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.IsActingAsNormalBorder)
            {
                base.OnMouseEnter(e);
            }
            else
            {
                // If the space shortcut is still marked active but the child no longer has focus
                // when the pointer comes back in, the shortcut is cleared so left clicks stop
                // panning.
                if(this.immediateChild != null && IsPanShortcutActive && !immediateChild.IsFocused)
                {
                    IsPanShortcutActive = false;
                }
            }
        }

        // Event raised on space key down in order to enable quick pan mode
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (this.IsActingAsNormalBorder)
            {
                base.OnKeyDown(e);
            }
            else
            {
                // Space is marked handled even on auto-repeat and even when pan mode is already
                // selected, so ordinary handlers further along the route skip it.
                if (e.Key == Key.Space)
                {
                    // The IsPanShortcutActive guard ignores auto-repeat KeyDown events, so focus
                    // and capture are taken only once per press.
                    if (!IsPanShortcutActive && immediateChild != null && !IsPanModeSelected)
                    {
                        IsPanShortcutActive = true;
                        immediateChild.Focus();
                        immediateChild.CaptureMouse();
                        UpdateCursor(this.immediateChild, GetCursor(this.IsPanModeSelected || this.IsPanShortcutActive));
                    }
           
                    e.Handled = true;
                }
            }
        }

        //Event raised on space key up in order to reset quick pan mode
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (this.IsActingAsNormalBorder)
            {
                base.OnKeyUp(e);
            }
            else
            {
                // Releasing space drops the capture taken on KeyDown and restores the cursor for
                // the current pan mode.
                if (this.IsPanShortcutActive && e.Key == Key.Space )
                {
                    IsPanShortcutActive = false;
                    immediateChild.ReleaseMouseCapture();
                    UpdateCursor(this.immediateChild, GetCursor(this.IsPanModeSelected || this.IsPanShortcutActive));
                   
                }
            }
        }

        /// <summary>
        /// Lets other types in the assembly start a pan from their own mouse down, without the
        /// focus, capture and OnStartPanning steps of OnMouseDown.
        /// </summary>
        internal void StartPanning(MouseButtonEventArgs e)
        {
            PanInternal(e);
            isPanningInProgress = true;
        }

        /// <summary>
        /// Records the drag origin: the pointer position relative to the border and the current
        /// translate.
        /// </summary>
        private void PanInternal(MouseButtonEventArgs e)
        {
            UpdateCursor(this.immediateChild, Application.Current.MainWindow.Resources["CloseHandCursor"] as Cursor);

            TranslateTransform translateTransform = GetTranslateTransform(this.immediateChild);
            this.startPoint = e.GetPosition(this);
            this.originPoint = new Point(translateTransform.X, translateTransform.Y);
        }

        /// <summary>
        /// Example: a drag starting at (100, 100) with translate (20, 0) and the pointer now at
        /// (130, 90) gives v = (-30, 10), so the translate becomes (50, -10) and follows the
        /// pointer exactly.
        /// </summary>
        internal void PanningInProgress(MouseEventArgs e)
        {
            UpdateCursor(this.immediateChild, Application.Current.MainWindow.Resources["CloseHandCursor"] as Cursor);

            TranslateTransform translateTransform = GetTranslateTransform(this.immediateChild);

            Vector v = this.startPoint - e.GetPosition(this);

            translateTransform.X = this.originPoint.X - v.X;
            translateTransform.Y = this.originPoint.Y - v.Y;
        }

        /// <summary>
        /// Capture is kept while the space shortcut is held, so moves still reach the child for the
        /// next drag; the cursor afterwards depends on which button ended the pan.
        /// </summary>
        internal void EndPanning(MouseButtonEventArgs e)
        {
            if (!this.IsPanShortcutActive)
            {
                immediateChild.ReleaseMouseCapture();
            }
            isPanningInProgress = false;

            if (e.ChangedButton == MouseButton.Middle)
            {
                UpdateCursor(this.immediateChild, GetCursor(this.IsPanModeSelected));
            }
            if (e.ChangedButton == MouseButton.Left)
            {
                UpdateCursor(this.immediateChild, Application.Current.MainWindow.Resources["OpenHandCursor"] as Cursor);
            }

        }

        /// <summary>
        /// Any loss of capture, including one caused elsewhere, ends the pan so that later moves
        /// don't drag the child.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            this.isPanningInProgress = false;
        }

        /// <summary>
        /// The event is marked handled in every case, including the normal-border path, so ordinary
        /// wheel handlers further along the route skip it.
        /// </summary>
        private void OnMouseWheelChange(object sender, MouseWheelEventArgs e)
        {
            if (this.IsActingAsNormalBorder)
            {
                base.OnMouseWheel(e);
            }
            else
            {
                if (this.immediateChild != null && !this.isPanningInProgress && this.IsMouseOverChildElement())
                {
                    Rect rect = VisualTreeHelper.GetDescendantBounds(this.immediateChild);
                    Point referencePoint = e.GetPosition(this.immediateChild);

                    // Zooming in needs the pointer inside the child's drawn bounds; zooming out is
                    // allowed anywhere over the Grid.
                    if (this.IsReferencePointInCanvas(rect, referencePoint) || e.Delta < 0)
                    {
                        double validZoomLevel = MouseWheelZoomCalculator.CalculateZoomLevel(this.ZoomLevel, e.Delta, this.MinZoomLevel, this.MaxZoomLevel);
                        this.ZoomInternal(referencePoint, validZoomLevel);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Points on the edges count as inside.
        /// </summary>
        private bool IsReferencePointInCanvas(Rect canvasBound, Point relativePoint)
        {
            return (relativePoint.X >= canvasBound.Left && relativePoint.X <= canvasBound.Right
                && relativePoint.Y >= canvasBound.Top && relativePoint.Y <= canvasBound.Bottom);
        }

        // Event raised on mouse wheel to zoom in or out the child
        internal void ZoomInternal(Point relativePoint, double zoomLevel)
        {
            double validZoomLevel = Math.Min(Math.Max(zoomLevel, this.MinZoomLevel), this.MaxZoomLevel);
            ScaleTransform scaleTransform = GetScaleTransform(this.immediateChild);
            double newScaleFactor = this.GetZoomScaleFactor(validZoomLevel);

            // No change happens when the scale already matches, which is what stops the ZoomLevel
            // callback from zooming a second time.
            if (scaleTransform.ScaleX != newScaleFactor)
            {
                TranslateTransform translateTransform = GetTranslateTransform(this.immediateChild);
                double xTranslate = relativePoint.X * scaleTransform.ScaleX + translateTransform.X;
                double yTranslate = relativePoint.Y * scaleTransform.ScaleY + translateTransform.Y;

                scaleTransform.ScaleX = newScaleFactor;
                scaleTransform.ScaleY = newScaleFactor;
                translateTransform.X = xTranslate - relativePoint.X * scaleTransform.ScaleX;
                translateTransform.Y = yTranslate - relativePoint.Y * scaleTransform.ScaleY;

                // Set after the transform, so its callback sees the new scale and returns at once.
                this.ZoomLevel = validZoomLevel;

                if (this.OnZoomChanged != null)
                {
                    // Subscribers receive the level as passed in, before the clamp at the top of
                    // this method.
                    this.OnZoomChanged(relativePoint, zoomLevel);
                }
            }
        }

        /// <summary>
        /// Percent to scale: 250 gives 2.5.
        /// </summary>
        private double GetZoomScaleFactor(double validZoomLevel)
        {
            return validZoomLevel / 100;
        }

        #endregion

        #region RoutedEvents

        /// <summary>
        /// Raised at the end of OnLoaded after the initial fit, whether or not the border had a
        /// size.
        /// </summary>
        public event ZoomabelBorderLoaded OnZoomabelBorderLoaded;

        /// <summary>
        /// Raised by ZoomInternal only when the scale actually changed, with the fixed point in
        /// child coordinates.
        /// </summary>
        public event Action<Point, double> OnZoomChanged;

        /// <summary>
        /// Raised by OnMouseDown after a pan has begun; StartPanning doesn't raise it.
        /// </summary>
        public event Action<MouseButtonEventArgs> OnStartPanning;
        /// <summary>
        /// Raised after each pointer move that moved the child.
        /// </summary>
        public event Action<MouseEventArgs> OnPanningInProgress;
        /// <summary>
        /// Raised by OnMouseUp after EndPanning has run.
        /// </summary>
        public event Action<MouseButtonEventArgs> OnEndPanning;

        #endregion
    }
}

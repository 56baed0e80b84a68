/*
 * Binds a ZoomableBorder to view-model properties. The stored render-transform matrix flows both
 * ways. The background image, the fit and apply toggles and the quick-zoom rectangles flow only
 * from the view model into the border. Two private flags coordinate these paths:
 * suppressMatrixTransformationUpdation stops the border's transform-changed event from writing
 * back a matrix the behaviour is applying itself, and retainTransformationOnBackgroundChange lets
 * a matrix pushed from the view model be reapplied after the next background resize. Throughout,
 * an identity matrix means no transform has been stored yet, and most paths act only once the
 * border has a DataContext.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// It abstract ZoomableBorder UI flow and provide MVVM support to ZoomableBorder.
    /// Created new class for ZoomableBorder so we have chance to provide MVVM support.
    /// ZoomableBorderSyncBehaviour class should not be used without using this class as Expression Blend/WPF behaviour doesn't support attach/detach property change event very well.
    /// ZoomableBorder doesn't have DependencyObject property. so, to use it in MVVM, this class has been created.
    /// </summary>
    public class ZoomableBorderBehaviour : Behavior<ZoomableBorder>
    {
        #region Zoom Behaviour Dependency Properties

        /// <summary>
        /// The handler is registered as the coerce callback, so OnBackgroundImageChanged runs while
        /// a value is being set, before it is stored, and its return value becomes the stored
        /// image.
        /// </summary>
        private static DependencyProperty BackgroundImageProperty = DependencyProperty.Register(
            nameof(ZoomableBorderBehaviour.BackgroundImage),
            typeof(ImageSource),
            typeof(ZoomableBorderBehaviour),
            new PropertyMetadata(null, null, OnBackgroundImageChanged));

        public ImageSource BackgroundImage
        {
            get { return (ImageSource)GetValue(ZoomableBorderBehaviour.BackgroundImageProperty); }
            set { SetValue(ZoomableBorderBehaviour.BackgroundImageProperty, value); }
        }

        /// <summary>
        /// Acts as a trigger: the callback fires only when the value actually changes, so the view
        /// model must flip the bool for each fit request, and both true-to-false and false-to-true
        /// fit the border.
        /// </summary>
        public static readonly DependencyProperty FitToContainerCommandInvokerProperty = DependencyProperty.Register(
            nameof(ZoomableBorderBehaviour.FitToContainerCommandInvoker),
            typeof(bool),
            typeof(ZoomableBorderBehaviour),
            new PropertyMetadata(false, OnFitToContainer));

        public bool FitToContainerCommandInvoker
        {
            get { return (bool)GetValue(ZoomableBorderBehaviour.FitToContainerCommandInvokerProperty); }
            set { SetValue(ZoomableBorderBehaviour.FitToContainerCommandInvokerProperty, value); }
        }

        /// <summary>
        /// Uses the same toggle pattern as FitToContainerCommandInvoker; each flip reapplies
        /// TransformMatrix to the border if the two differ.
        /// </summary>
        public static readonly DependencyProperty ApplyTransformCommandInvokerProperty = DependencyProperty.Register(
            nameof(ZoomableBorderBehaviour.ApplyTransformCommandInvoker),
            typeof(bool),
            typeof(ZoomableBorderBehaviour),
            new PropertyMetadata(false, OnApplyTransform));

        public bool ApplyTransformCommandInvoker
        {
            get { return (bool)GetValue(ZoomableBorderBehaviour.ApplyTransformCommandInvokerProperty); }
            set { SetValue(ZoomableBorderBehaviour.ApplyTransformCommandInvokerProperty, value); }
        }

        /// <summary>
        /// Defaults to the identity matrix, which the handlers read as no saved transform.
        /// </summary>
        public static readonly DependencyProperty TransformMatrixProperty = DependencyProperty.Register(
            nameof(ZoomableBorderBehaviour.TransformMatrix),
            typeof(Matrix),
            typeof(ZoomableBorderBehaviour),
            new PropertyMetadata(Transform.Identity.Value, OnTransformMatrixChanged));

        public Matrix TransformMatrix
        {
            get { return (Matrix)GetValue(ZoomableBorderBehaviour.TransformMatrixProperty); }
            set { SetValue(ZoomableBorderBehaviour.TransformMatrixProperty, value); }
        }

        /// <summary>
        /// Handed to the border's QuickZoomInArea on each change; assigning an equal Rect again
        /// raises no callback.
        /// </summary>
        private static DependencyProperty QuickZoomInAreaProperty = DependencyProperty.Register(
            nameof(ZoomableBorderBehaviour.QuickZoomInArea),
            typeof(Rect),
            typeof(ZoomableBorderBehaviour),
            new PropertyMetadata(new PropertyChangedCallback(OnQuickZoomInAreaChanged)));

        public Rect QuickZoomInArea
        {
            get { return (Rect)GetValue(ZoomableBorderBehaviour.QuickZoomInAreaProperty); }
            set { SetValue(ZoomableBorderBehaviour.QuickZoomInAreaProperty, value); }
        }

        private static DependencyProperty QuickZoomOutAreaProperty = DependencyProperty.Register(
            nameof(ZoomableBorderBehaviour.QuickZoomOutArea),
            typeof(Rect),
            typeof(ZoomableBorderBehaviour),
            new PropertyMetadata(new PropertyChangedCallback(OnQuickZoomOutAreaChanged)));

        public Rect QuickZoomOutArea
        {
            get { return (Rect)GetValue(ZoomableBorderBehaviour.QuickZoomOutAreaProperty); }
            set { SetValue(ZoomableBorderBehaviour.QuickZoomOutAreaProperty, value); }
        }

        /// <summary>
        /// When true, every size change of the border refits the content; the flag has no change
        /// callback, so switching it on does not fit immediately.
        /// </summary>
        public static readonly DependencyProperty IsAutoFitToContainerOnSizeChangeProperty = DependencyProperty.Register(
                    nameof(IsAutoFitToContainerOnSizeChange),
                    typeof(bool),
                    typeof(ZoomableBorderBehaviour),
                    new UIPropertyMetadata(false));

        public bool IsAutoFitToContainerOnSizeChange
        {
            get { return (bool)GetValue(ZoomableBorderBehaviour.IsAutoFitToContainerOnSizeChangeProperty); }
            set { SetValue(ZoomableBorderBehaviour.IsAutoFitToContainerOnSizeChangeProperty, value); }
        }

        #endregion Zoom Behaviour Dependency Properties

        #region Behaviour Overrides

        /// <summary>
        /// This is the place where you will hook your event handler for your UI events... Mouse events, Zoom events, Pan events etc
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Hooks border load, child transform changes, border resize and immediate-child
            // resize; the transform subscription is made on the RenderTransform instance present
            // at attach time.
            ZoomableBorder associatedObject = AssociatedObject;
            if (associatedObject != null)
            {
                associatedObject.OnZoomabelBorderLoaded += new ZoomabelBorderLoaded(this.OnZoomabelBorderLoaded);
                associatedObject.Child.RenderTransform.Changed += new EventHandler(RenderTransform_Changed);
                associatedObject.SizeChanged += new SizeChangedEventHandler(ZoomableBorder_SizeChanged);
                if (AssociatedObject.ImmediateChild is FrameworkElement frameworkElement)
                {
                    frameworkElement.SizeChanged += new SizeChangedEventHandler(ImmediateChild_SizeChanged);
                }
            }
        }

        /// <summary>
        /// When the immediate child is resized, for example by a new background size, and the
        /// border is not in default fit mode, re-zooms at the border's current zoom point and level
        /// and then re-translates, so the existing zoom carries over to the new size. Runs only
        /// when the child's Parent is a ZoomableBorder.
        /// </summary>
        private void ImmediateChild_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                if (fe.Parent is ZoomableBorder zb)
                {
                    if (!zb.IsDefaultFitToContainer)
                    {
                        zb.ZoomInternal(ZoomableBorder.GetZoomPoint(zb), zb.ZoomLevel);
                        zb.TranslateImmediateChild(false);
                    }
                }
            }
        }

        /// <summary>
        /// Removing event handler hooked in OnAttached
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            ZoomableBorder associatedObject = AssociatedObject;
            if (associatedObject != null)
            {
                // Each removal builds a new delegate over the same method and target, which
                // compares equal to the one added in OnAttached, so the handler is detached.
                associatedObject.OnZoomabelBorderLoaded -= new ZoomabelBorderLoaded(this.OnZoomabelBorderLoaded);
                associatedObject.Child.RenderTransform.Changed -= new EventHandler(RenderTransform_Changed);
                associatedObject.SizeChanged -= new SizeChangedEventHandler(ZoomableBorder_SizeChanged);
                if (AssociatedObject.ImmediateChild is FrameworkElement frameworkElement)
                {
                    frameworkElement.SizeChanged -= new SizeChangedEventHandler(ImmediateChild_SizeChanged);
                }
            }
        }

        #endregion Behaviour Overrides

        #region Event handlers

        /// <summary>
        /// Reconciles the border with the view model at load. A saved non-identity matrix wins and
        /// is applied with write-back suppressed; otherwise the border's current transform is
        /// copied into TransformMatrix. Nothing happens when the two already match.
        /// </summary>
        private void OnZoomabelBorderLoaded(object sender, EventArgs e)
        {
            if (sender is ZoomableBorder zb)
            {
                if (zb.Child.RenderTransform.Value != TransformMatrix)
                {
                    if (TransformMatrix != Transform.Identity.Value)
                    {
                        this.suppressMatrixTransformationUpdation = true;
                        zb.ApplyTransformation(TransformMatrix);
                        this.suppressMatrixTransformationUpdation = false;
                    }
                    else
                    {
                        TransformMatrix = zb.Child.RenderTransform.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes user zoom and pan back into TransformMatrix, but only once the border is loaded
        /// and has a DataContext, and not while the behaviour is applying a matrix itself. Without
        /// that flag check, applying a matrix would write it back and re-enter
        /// OnTransformMatrixChanged.
        /// </summary>
        private void RenderTransform_Changed(object sender, EventArgs e)
        {
            ZoomableBorder ZoomableBorder = AssociatedObject;

            if (this.suppressMatrixTransformationUpdation == false && ZoomableBorder != null && ZoomableBorder.DataContext != null && ZoomableBorder.IsBorderLoaded)
            {
                TransformMatrix = ZoomableBorder.Child.RenderTransform.Value;
            }
        }

        /// <summary>
        /// Refits only when the flag is set and a DataContext is present, the same readiness rule
        /// the other handlers follow.
        /// </summary>
        private void ZoomableBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsAutoFitToContainerOnSizeChange)
            {
                ZoomableBorder ZoomableBorder = AssociatedObject;

                if (ZoomableBorder != null && ZoomableBorder.DataContext != null)
                {
                    ZoomableBorder.FitToContainer();
                }
            }
        }

        #endregion Event handlers

        /// <summary>
        /// True only during the behaviour's own ApplyTransformation calls and background resizes;
        /// RenderTransform_Changed reads it to ignore the transform events these raise.
        /// </summary>
        private bool suppressMatrixTransformationUpdation = false;
        /// <summary>
        /// Set when the view model pushes a non-identity matrix. The next background change that
        /// has a DataContext reapplies that matrix after resizing, then clears the flag whether or
        /// not it was used.
        /// </summary>
        private bool retainTransformationOnBackgroundChange = false;

        #region Command handlers of Dependency Properties

        /// <summary>
        /// Applies a bound non-identity matrix to the border when it differs from the current
        /// transform. Identity values are ignored here, so resetting TransformMatrix to identity
        /// does not reset the view.
        /// </summary>
        private static void OnTransformMatrixChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is ZoomableBorderBehaviour zbb)
            {
                var zoomableBorder = zbb.AssociatedObject;
                if (zbb.TransformMatrix != Transform.Identity.Value && zoomableBorder != null && zoomableBorder.Child.RenderTransform.Value != zbb.TransformMatrix)
                {
                    zbb.retainTransformationOnBackgroundChange = true;
                    zbb.suppressMatrixTransformationUpdation = true;
                    zoomableBorder.ApplyTransformation(zbb.TransformMatrix);
                    zbb.suppressMatrixTransformationUpdation = false;
                }
            }
        }

        /// <summary>
        /// Resizes the child to fit the new image, then settles the transform. With no saved
        /// matrix, the border's resulting transform is adopted; with a saved matrix marked for
        /// retention, that matrix is reapplied. Both flags are cleared afterwards. Without an
        /// attached border or a DataContext, the image is stored but nothing is resized.
        /// </summary>
        private static object OnBackgroundImageChanged(DependencyObject sender, object args)
        {
            if (sender is ZoomableBorderBehaviour zbb)
            {
                var zoomableBorder = zbb.AssociatedObject;
                if (zoomableBorder != null && zoomableBorder.DataContext != null)
                {
                    zbb.suppressMatrixTransformationUpdation = true;
                    // args holds the incoming value; anything that is not a BitmapSource, null
                    // included, falls back to the fixed default size.
                    Size bgImageSize = ReCalcutateSize(args as BitmapSource);
                    zoomableBorder.ReSizeImmediateChild(bgImageSize.Width, bgImageSize.Height);
                    if (zbb.TransformMatrix == Transform.Identity.Value)
                    {
                        zbb.TransformMatrix = zoomableBorder.Child.RenderTransform.Value;
                    }
                    else if (zbb.retainTransformationOnBackgroundChange)
                    {
                        zoomableBorder.ApplyTransformation(zbb.TransformMatrix);
                    }
                    zbb.retainTransformationOnBackgroundChange = false;
                    zbb.suppressMatrixTransformationUpdation = false;
                }
            }

            // Passes the incoming value through when it is an ImageSource.
            return args as ImageSource;
        }

        /// <summary>
        /// Unlike OnTransformMatrixChanged, this path also applies an identity matrix, so flipping
        /// the toggle can reset the view to identity.
        /// </summary>
        private static void OnApplyTransform(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is ZoomableBorderBehaviour zbb)
            {
                var zoomableBorder = zbb.AssociatedObject;
                if (zoomableBorder != null && zoomableBorder.DataContext != null &&
                    zoomableBorder.Child.RenderTransform.Value != zbb.TransformMatrix)
                {
                    zbb.suppressMatrixTransformationUpdation = true;
                    zoomableBorder.ApplyTransformation(zbb.TransformMatrix);
                    zbb.suppressMatrixTransformationUpdation = false;
                }
            }
        }

        /// <summary>
        /// Fits regardless of the toggle's new value, as long as a border is attached and has a
        /// DataContext.
        /// </summary>
        private static void OnFitToContainer(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is ZoomableBorderBehaviour zbb)
            {
                var zoomableBorder = zbb.AssociatedObject;
                if (zoomableBorder != null && zoomableBorder.DataContext != null)
                {
                    zoomableBorder.FitToContainer();
                }
            }
        }

        #region "Private Functions"

        /// <summary>
        /// Calculate the size for the background image
        /// </summary>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        private static System.Windows.Size ReCalcutateSize(System.Windows.Media.Imaging.BitmapSource imageSource)
        {
            // Uses PixelWidth and PixelHeight, the bitmap's pixel counts rather than
            // device-independent units. For example, a 1920×1080 bitmap yields Size(1920, 1080),
            // while a null source yields 3264×2112.
            System.Windows.Size bgImageSize;
            if (imageSource == null)
            {
                var bgWidth = 3264;
                var bgHeight = 2112;
                bgImageSize = new System.Windows.Size(bgWidth, bgHeight);
            }
            else
            {
                bgImageSize = new System.Windows.Size(imageSource.PixelWidth, imageSource.PixelHeight);
            }
            return bgImageSize;
        }

        #endregion

        /// <summary>
        /// Forwarded without a DataContext check, unlike the other handlers, so the rectangle
        /// applies as soon as a border is attached.
        /// </summary>
        private static void OnQuickZoomInAreaChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is ZoomableBorderBehaviour zbb)
            {
                if (zbb.AssociatedObject is { } zb)
                {
                    zb.QuickZoomInArea(zbb.QuickZoomInArea);
                }
            }
        }

        private static void OnQuickZoomOutAreaChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is ZoomableBorderBehaviour zbb)
            {
                if (zbb.AssociatedObject is { } zb)
                {
                    zb.QuickZoomOutArea(zbb.QuickZoomOutArea);
                }
            }
        }

        #endregion Command handlers of Dependency Properties
    }
}

/*
 * Shows a drawn DXF page in WPF as Path shapes on a canvas inside a control sized to the page.
 * Assigning a DataContext triggers one-shot drawing. A page model whose Model is a list of
 * components is drawn component by component through background dispatcher operations. Any other
 * page model is converted in one call, and a ready List<Path> is placed directly. Every path is
 * scaled by 96 through one shared transform, and the canvas is flipped vertically about its centre
 * so upward drawing Y shows correctly in WPF's downward Y. Queued operations are tracked so
 * Dispose can stop drawing that has not finished.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Controls
{
    /// <summary>
    /// This control generates the bitmaps from the Dxf Model
    /// </summary>
    public partial class DXFViewer : UserControl, IDisposable
    {
        PageSizeType pageSizeType;
        public DXFViewer(PageSizeType pageSizeType)
        {
            InitializeComponent();
            this.pageSizeType = pageSizeType;
            // The control's size is fixed once from the page size type given at construction.
            Size pageSize = PageSizeTypeExtension.GetPageSize(pageSizeType);
            this.Width = pageSize.Width;
            this.Height = pageSize.Height;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only non-null DataContext values trigger drawing. Values of any other type are
            // ignored, but the DataContext is still cleared.
            if (e.Property == DataContextProperty && e.NewValue != null)
            {
                if (e.NewValue is IDxfPageModel)
                {
                    DrawPathsFromDXFModel(e.NewValue as IDxfPageModel);
                }
                else if (e.NewValue is List<Path>)
                {
                    CreateCanvasFromPaths(e.NewValue as List<Path>);
                }
                // Clearing the DataContext raises this handler again with a null value, which does
                // nothing. It also lets the same model be assigned again later to redraw.
                this.DataContext = null;
            }
        }

        #region Private methods

        private void DrawPathsFromDXFModel(IDxfPageModel pageModel)
        {
            //Means Block References are there
            if (pageModel.Model is IList<IDxfPageComponent>)
            {
                // Component lists are drawn asynchronously, one dispatcher operation per
                // component, so a large page does not block the UI thread in one step.
                this.DrawAsync(pageModel);
            }
            else
            {
                this.DrawUsingWPF(pageModel);
            }
        }

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr target);

        /// <summary>
        /// Holds the queued draw operations. The Completed handler removes each one as it finishes,
        /// and Dispose deactivates or aborts what is left.
        /// </summary>
        IList<DispatcherOperation> dispatcherOperations = new List<DispatcherOperation>();

        private void DrawAsync(IDxfPageModel pageModel)
        {
            IDxfDraw drawUtility = DxfDrawFactory.GetInstance();

            //Just to draw all the blue prints. So we are using LayoutRoot here.
            Grid layoutRoot = (Grid)this.FindName("LayoutRoot");
            // Removes any earlier drawing, so each assignment replaces the page rather than adding
            // to it.
            layoutRoot.Children.Clear();
            Canvas canvas = new Canvas();
            layoutRoot.Children.Add(canvas);
            TransformGroup tg = new TransformGroup();
            // One TransformGroup instance is shared by every path on this canvas.
            tg.Children.Add(new ScaleTransform(96, 96));
            canvas.BeginInit();
            DispatcherOperation dispatcherOperation = null;
            foreach (IDxfPageComponent plane in (IList<IDxfPageComponent>)pageModel.Model)
            {
                // Copies the loop variable so each queued delegate draws its own component.
                var localModel = plane;
                dispatcherOperation = this.Dispatcher.BeginInvoke((Action)delegate ()
                {
                    foreach (Path path in drawUtility.CreatePathsFromComponent(localModel))
                    {

                        canvas.Children.Add(path);
                        path.RenderTransform = tg;
                    }

                }, DispatcherPriority.Background);
                dispatcherOperation.Completed += new EventHandler(dispatcherOperation_Completed);
                dispatcherOperations.Add(dispatcherOperation);
            }
            canvas.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
            canvas.RenderTransform = new System.Windows.Media.ScaleTransform(1, -1);

            // EndInit is queued last at the same Background priority, so the dispatcher runs it
            // after every component operation queued above.
            dispatcherOperation = this.Dispatcher.BeginInvoke((Action)delegate ()
            {
                canvas.EndInit();
            }, DispatcherPriority.Background);
            dispatcherOperation.Completed += new EventHandler(dispatcherOperation_Completed);
            dispatcherOperations.Add(dispatcherOperation);
        }

        /// <summary>
        /// Removes the completed dispatcheroperations.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dispatcherOperation_Completed(object sender, EventArgs e)
        {
            // Keeps the list limited to operations that have not yet run.
            this.dispatcherOperations.Remove(sender as DispatcherOperation);
        }

        private void DrawUsingWPF(IDxfPageModel pageModel)
        {
            // The whole model is converted to paths synchronously on the calling thread.
            IList<Path> paths = DxfDrawFactory.GetInstance().CreatePathsFromModel(pageModel);
            this.CreateCanvasFromPaths(paths);
        }

        private void CreateCanvasFromPaths(IList<Path> paths)
        {
            //Just to draw all the blue prints. So we are using LayoutRoot here.
            Grid layoutRoot = (Grid)this.FindName("LayoutRoot");
            layoutRoot.Children.Clear();
            Canvas canvas = new Canvas();
            layoutRoot.Children.Add(canvas);
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(new ScaleTransform(96, 96));
            canvas.BeginInit();

            foreach (Path path in paths)
            {
                canvas.Children.Add(path);
                path.RenderTransform = tg;
            }
            canvas.RenderTransformOrigin = new Point(0.5, 0.5);
            canvas.RenderTransform = new ScaleTransform(1, -1);
            canvas.EndInit();
        }

        /// <summary>
        /// Draws the Model using GDI+ 
        /// </summary>
        /// <param name="pageModel"></param>
        private void DrawUsingGDI(IDxfPageModel pageModel)
        {
            IDxfDraw drawUtility = DxfDrawFactory.GetInstance();

            int factor = 2;
            // With factor 2, the bitmap is 2112 by 1632 pixels. The drawing is offset by 96 pixels
            // in each direction and given a 1920 by 1440 pixel area.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(factor * 1056, factor * 816);

            System.Drawing.Graphics graphicsObj = System.Drawing.Graphics.FromImage(bmp);
            graphicsObj.TranslateTransform(factor * 48, factor * 48);
            drawUtility.DrawGdiGraphics(graphicsObj, pageModel, new System.Drawing.Rectangle(0, 0, factor * 960, factor * 720));
            graphicsObj.Dispose();

            IntPtr hbitmap = bmp.GetHbitmap();
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));

            // For avoiding the memory leak we need to call this method
            DeleteObject(hbitmap);

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            // The image stretches to fill the grid and is added without clearing LayoutRoot, so it
            // sits on top of any existing children.
            image.Stretch = Stretch.Fill;
            image.Source = bitmapSource;

            bmp.Dispose();

            Grid layoutRoot = (Grid)this.FindName("LayoutRoot");
            layoutRoot.Children.Add(image);
        }
        #endregion

        #region IDisposable Implementation
        private bool isDisposed;

        // Provide implementation of IDispose interface.
        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer is declared in the shown code, so this call only marks the object as
            // already cleaned up.
            System.GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // Later calls to Dispose do nothing once the flag is set.
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    foreach (var dispatcherOperation in this.dispatcherOperations)
                    {
                        // Pending operations are set to Inactive so the dispatcher will not run
                        // them. An operation that is already executing is aborted.
                        if (dispatcherOperation.Status == DispatcherOperationStatus.Pending)
                        {
                            dispatcherOperation.Priority = DispatcherPriority.Inactive;
                        }
                        else if (dispatcherOperation.Status == DispatcherOperationStatus.Executing)
                        {
                            dispatcherOperation.Abort();
                        }
                    }
                    this.dispatcherOperations.Clear();

                }
                this.isDisposed = true;
            }
        }

        #endregion

    }
}

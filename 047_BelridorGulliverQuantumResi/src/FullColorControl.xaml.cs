/*
 * Turns presses and drags on a rectangular canvas into a hue and saturation on the bound
 * ColorModel. It also moves the handle and two guide lines back into place when the model changes.
 * Clicking the canvas jumps the handle to that point and captures the mouse. Pressing the handle
 * itself records an offset, so the grab point stays under the cursor during the drag. Each move
 * clamps the point to the canvas, converts it to hue and saturation, and writes it while
 * unsubscribed from the model, so the control's own write cannot reposition the handle. Releasing
 * the button ends capture and raises the bubbling OnXYChangeFinish event.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class FullColorControl : UserControl
    {
        /// <summary>
        /// Vector added to every pointer position while dragging, so the handle keeps its grab
        /// point instead of snapping its anchor to the cursor; it is reset to zero on mouse up, so
        /// a drag that begins with a canvas click uses no offset.
        /// </summary>
        private Vector dragOffset;

        public FullColorControl()
        {
            this.InitializeComponent();
        }

        #region Dependency Properties

        public static readonly DependencyProperty ColorModelProperty = DependencyProperty.Register("ColorModel",
                                                                                typeof(ColorModel),
                                                                                typeof(FullColorControl),
                                                                                new PropertyMetadata(OnColorModelChanged));

        /// <summary>
        /// Registered under the name OnXYChangeFinish with bubbling routing, so an ancestor element
        /// can listen for the end of a drag without holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent LoggingEvent =
            EventManager.RegisterRoutedEvent("OnXYChangeFinish", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(FullColorControl));

        /// <summary>
        /// Repositions the handle from the new model first, then moves the PropertyChanged
        /// subscription from the old model to the new one; a null old or new value is skipped by
        /// the hook helpers.
        /// </summary>
        private static void OnColorModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FullColorControl fullColorControl = d as FullColorControl;
            fullColorControl.UpdateHandlePositon();
            fullColorControl.UpdatePropertyChangeListener(e.OldValue as ColorModel, e.NewValue as ColorModel);
        }

        /// <summary>
        /// Update the property change listener when color model is changed.
        /// </summary>
        /// <param name="oldValue">Old color model</param>
        /// <param name="newValue">New color model</param>
        private void UpdatePropertyChangeListener(ColorModel oldValue, ColorModel newValue)
        {
            UnHookPropertyChanged(oldValue);
            HookPropertyChanged(newValue);
        }

        /// <summary>
        /// Detach the event of color model.
        /// </summary>
        /// <param name="colorModel">Color model</param>
        private void UnHookPropertyChanged(ColorModel colorModel)
        {
            if(colorModel != null)
            {
                colorModel.PropertyChanged -= ColorModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Attach the event of color model.
        /// </summary>
        /// <param name="colorModel">Color model</param>
        private void HookPropertyChanged(ColorModel colorModel)
        {
            if(colorModel != null)
            {
                colorModel.PropertyChanged += ColorModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Update the handle position when CCT color is changed on color model.
        /// </summary>
        private void ColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a CCTColor change moves the handle, and the new position is read from the
            // model's HueSaturationColor; notifications for every other property are ignored.
            if(e.PropertyName == "CCTColor")
            {
                // Updated the handle position
                UpdateHandlePositon();
            }
        }

        /// <summary>
        /// Get or Set the ColorModel DependencyProperty.
        /// </summary>
        public ColorModel ColorModel
        {
            get
            {
                return GetValue(ColorModelProperty) as ColorModel;
            }
            set
            {
                SetValue(ColorModelProperty, value);
            }
        }

        #endregion Dependency Properties

        #region Mouse Events

        /// <summary>
        /// Canvas mouse down event handler.
        /// </summary>
        /// <param name="sender">source object</param>
        /// <param name="e">mouse button arguments</param>
        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //Handle mouse button event when user press left key
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                // The handle jumps to the clicked point, and capturing on the handle routes the
                // following moves to Handle_PreviewMouseMove.
                this.MoveColorHandle(e.GetPosition(canvas));
                this.handle.CaptureMouse();
            }
        }

        /// <summary>
        /// Handle mouse down event handler
        /// </summary>
        /// <param name="sender">source object</param>
        /// <param name="e">mouse button event arguments</param>
        private void Handle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                // Offset from the pressed point to the point that the inverse RenderTransform maps
                // the origin to; adding it to later canvas positions stops the handle from jumping
                // when it is grabbed away from its anchor.
                dragOffset = handle.RenderTransform.Inverse.Transform(new Point(0, 0)) - e.GetPosition(handle);
                this.handle.CaptureMouse();
                // Marking the preview event handled stops the canvas MouseDown handler, which
                // would otherwise snap the handle to the raw click point and discard the offset.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handle mouse move event handler
        /// </summary>
        /// <param name="sender">source object</param>
        /// <param name="e">mouse event arguments</param>
        private void Handle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Update the handle position when it's captured.
            if(this.handle.IsMouseCaptured)
            {
                // Capture keeps delivering moves after the pointer leaves the canvas;
                // MoveColorHandle clamps such points to the edge.
                this.MoveColorHandle(e.GetPosition(canvas) + dragOffset);
            }
        }

        /// <summary>
        /// Handle mouse up event handler
        /// </summary>
        /// <param name="sender">source object</param>
        /// <param name="e">mouse button event arguments</param>
        private void Handle_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handle the mouse event when that's released.
            if (e.LeftButton == MouseButtonState.Released)
            {
                // Capture is released before the logging event, so one log entry is written per
                // finished drag, not per move.
                this.handle.ReleaseMouseCapture();
                dragOffset = new Vector();
                RaiseLoggingEvent();
            }
        }

        #endregion Mouse Events

        /// <summary>
        /// Log the change event.
        /// </summary>
        public event RoutedEventHandler OnXYChangeFinish
        {
            add { AddHandler(LoggingEvent, value); }
            remove { RemoveHandler(LoggingEvent, value); }
        }

        /// <summary>
        /// Raise the logging event.
        /// </summary>
        private void RaiseLoggingEvent()
        {
            RoutedEventArgs newArgs = new RoutedEventArgs(LoggingEvent);
            RaiseEvent(newArgs);
        }

        /// <summary>
        /// Move the position of handle
        /// </summary>
        /// <param name="position">new position of the handle</param>
        private void MoveColorHandle(Point position)
        {
            // Make sure it's within the canvas
            if (position.X < 0)
            {
                // Clamping, for a canvas 200 wide: X = -15 becomes 0 and X = 230 becomes 200; Y is
                // clamped to ActualHeight the same way.
                position.X = 0;
            }
            else if (position.X > canvas.ActualWidth)
            {
                position.X = canvas.ActualWidth;
            }
            if (position.Y < 0)
            {
                position.Y = 0;
            }
            else if (position.Y > canvas.ActualHeight)
            {
                position.Y = canvas.ActualHeight;
            }

            // Update the position of the handle
            Canvas.SetLeft(handle, position.X);
            Canvas.SetTop(handle, position.Y);

            // Update the guild lines
            Canvas.SetLeft(verticalGuide, position.X);
            Canvas.SetTop(horizontalGuide, position.Y);

            // Unhooking around the write means any notification the model raises in response, such
            // as CCTColor, is not seen here, so the handle stays at the clamped pointer position
            // instead of being recomputed.
            if (this.ColorModel != null)
            {
                UnHookPropertyChanged(this.ColorModel);
                // Update the color model
                this.ColorModel.HueSaturationColor = GetHueSaturation(position);
                HookPropertyChanged(this.ColorModel);
            }
        }

        /// <summary>
        /// Get the hue saturation color for position
        /// </summary>
        /// <param name="position">Position</param>
        /// <returns>Hue saturation color</returns>
        private HueSaturationColor GetHueSaturation(Point position)
        {
            // Get the percentage of both x and y
            double xPercent = (canvas.ActualWidth - position.X) / canvas.ActualWidth;
            // Example on a 200 by 300 canvas at (50, 75): xPercent = 150/200 = 0.75 and yPercent =
            // 225/300 = 0.75, so hue = 359.99 - 269.9925 = 89.9975 and saturation = 0.7525. The
            // left edge gives saturation 1.0 and the right edge 0.01; the top gives hue 0 and the
            // bottom 359.99.
            double yPercent = (canvas.ActualHeight - position.Y) / canvas.ActualHeight;
            // Get the hue and saturation from the percentage
            double hue = 359.99 - 359.99 * yPercent;
            double saturation = 0.99 * xPercent + 0.01;
            // Create the new instance of the hue saturation color model
            HueSaturationColor hueSaturationColor = new HueSaturationColor()
            {
                Hue = hue,
                Saturation = saturation
            };
            return hueSaturationColor;
        }

        /// <summary>
        /// Update the position of the handle for current hue saturation.
        /// </summary>
        private void UpdateHandlePositon()
        {
            // Before layout, ActualWidth and ActualHeight are 0, so every position lands at (0,
            // 0); Canvas_Loaded calls this method again once the real size is known.
            if (this.ColorModel != null)
            {
                // Get the xpercentage and ypercentage first
                double xPercentage = (this.ColorModel.HueSaturationColor.Saturation - 0.01) / 0.99;
                double yPercentage = (359.99 - this.ColorModel.HueSaturationColor.Hue) / 359.99;

                // Calc the position of the handle
                double x = canvas.ActualWidth - xPercentage * canvas.ActualWidth;
                double y = canvas.ActualHeight - yPercentage * canvas.ActualHeight;

                // Update the position of the handle
                Canvas.SetLeft(handle, x);
                Canvas.SetTop(handle, y);

                // Update the position of the guidelines
                Canvas.SetLeft(verticalGuide, x);
                Canvas.SetTop(horizontalGuide, y);
            }
        }

        /// <summary>
        /// Update the position of the handle after the canvas has been loaded.
        /// </summary>
        /// <param name="sender">source object</param>
        /// <param name="e">routed event args</param>
        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateHandlePositon();
        }

        /// <summary>
        /// Upon Textbox getting focus when all the control values are MinValue eg. after new recall scene is selected
        /// setting to Default CCT value
        /// </summary>
        private void CIE1931TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // int.MinValue in both CIE1931X and CIE1931Y marks the xy colour as unset. On focus it
            // is seeded from DefaultCCTValue, with the converter returning x at index 0 and y at
            // index 1.
            if ((ColorModel != null) && ((ColorModel.CIE1931Color.CIE1931X == int.MinValue) && (ColorModel.CIE1931Color.CIE1931Y == int.MinValue)))
            {
                double[] updatedCIEXY = ColorConversion.GetXYFromCCT(ColorModel.DefaultCCTValue);
                ColorModel.CIE1931Color.UpdateCIE1931XY(updatedCIEXY[0], updatedCIEXY[1]);
            }

        }
    }
}

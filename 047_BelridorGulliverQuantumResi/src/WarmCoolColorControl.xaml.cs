/*
 * Lets the user pick a white colour temperature by dragging a handle up and down a canvas whose
 * background is a gradient image, and writes the chosen value into the bound ColorModel. Pixel row
 * and temperature map linearly, with the model's maximum at the top of the canvas and its minimum
 * at the bottom; GetColorTemperature and GetPositionFromCCT are the two directions of that
 * mapping. YMaxValue and YMinValue hold the rows of the model's range and bound every drag. A new
 * model or a new range moves the handle, recomputes the limits and re-crops the gradient, and
 * releasing the mouse raises OnCCTChangeFinish.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for WarmCoolColorControl.xaml
    /// </summary>
    public partial class WarmCoolColorControl
    {
        /// <summary>
        /// Temperature span of the whole gradient image; the viewbox crop is measured against it,
        /// and the range properties fall back to it when no model is bound.
        /// </summary>
        private const int ImageMaxCCT = 10000, ImageMinCCT = 1400;
        /// <summary>
        /// Offset from the pointer to the handle's origin taken when the handle is grabbed and
        /// added to every drag position so the handle does not jump; reset to zero on release.
        /// </summary>
        private Vector dragOffset;
        /// <summary>
        /// Private clone of the gradient resource, made once on first use, so changing its Viewbox
        /// leaves the shared resource untouched.
        /// </summary>
        private System.Windows.Media.ImageBrush gradientBrush;

        public static readonly DependencyProperty ColorModelProperty = DependencyProperty.Register(
            nameof(ColorModel), typeof(ColorModel), typeof(WarmCoolColorControl), new PropertyMetadata(OnColorModelChanged));

        public static readonly RoutedEvent LoggingEvent = EventManager.RegisterRoutedEvent(
            nameof(OnCCTChangeFinish), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WarmCoolColorControl));

        private int MaxTemperatureValue
        {
            get { return ColorModel?.MaximumCCTValue ?? ImageMaxCCT; }
        }

        private int MinTemperatureValue
        {
            get { return ColorModel?.MinimumCCTValue ?? ImageMinCCT; }
        }


        public WarmCoolColorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs whenever ColorModel is set, including to null, in which case the helpers do
        /// nothing. The PropertyChanged subscription moves from the old model to the new one so the
        /// control stops following a model it no longer shows.
        /// </summary>
        private static void OnColorModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (WarmCoolColorControl)d;

            control.UpdateHandlePositon();
            control.HookPropertyChanged(e.OldValue as ColorModel, e.NewValue as ColorModel);
            control.SetYPositionLimits();
            control.UpdateGradientViewbox();
        }

        private void HookPropertyChanged(ColorModel oldValue, ColorModel newValue)
        {
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= ColorModel_PropertyChanged;
            }

            if (newValue != null)
            {
                newValue.PropertyChanged += ColorModel_PropertyChanged;
            }
        }

        /// <summary>
        /// A new CCTColor only moves the handle; a new range bound changes the pixel limits, the
        /// handle row for the same value and the visible part of the gradient.
        /// </summary>
        private void ColorModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ColorModel.CCTColor):
                    UpdateHandlePositon();
                    break;
                case nameof(ColorModel.MaximumCCTValue):
                case nameof(ColorModel.MinimumCCTValue):
                    SetYPositionLimits();
                    UpdateHandlePositon();
                    UpdateGradientViewbox();
                    break;
            }
        }


        public ColorModel ColorModel
        {
            get { return GetValue(ColorModelProperty) as ColorModel; }
            set { SetValue(ColorModelProperty, value); }
        }

        public double YMaxValue { get; set; }

        public double YMinValue { get; set; }

        /// <summary>
        /// A click on the canvas jumps the handle to the click height and gives mouse capture to
        /// the handle, so later moves and the release reach the handle's handlers.
        /// </summary>
        private void Canvas_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                MoveColorHandle(e.GetPosition(this.canvas));
                this.handle.CaptureMouse();
            }
        }

        private void Handle_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Example: with no render transform and a grab 6 px below the handle's top, the
                // offset is (−x, −6), so a pointer at canvas row 120 puts the handle top at 114.
                dragOffset = (handle.RenderTransform.Inverse.Transform(new Point()) - e.GetPosition(handle));
                handle.CaptureMouse();
                e.Handled = true;
            }
        }

        private void Handle_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (handle.IsMouseCaptured)
            {
                MoveColorHandle(e.GetPosition(canvas) + dragOffset);
            }
        }

        private void Handle_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
            {
                handle.ReleaseMouseCapture();
                dragOffset = new Vector();

                RaiseLoggingEvent();
            }
        }

        public event RoutedEventHandler OnCCTChangeFinish
        {
            add { AddHandler(LoggingEvent, value); }
            remove { RemoveHandler(LoggingEvent, value); }
        }

        private void RaiseLoggingEvent()
        {
            var newEventArgs = new RoutedEventArgs(LoggingEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Clamps the row between the range limits and the canvas edges, places the handle, then
        /// converts the row to a temperature for the model. A PreValidationException drops the
        /// value quietly and an ArgumentException shows its message; either way the handle stays
        /// where it was placed.
        /// </summary>
        private void MoveColorHandle(Point position)
        {
            if (position.Y < YMaxValue || position.Y < 0)
            {
                position.Y = Math.Max(YMaxValue, 0);
            }
            else if (position.Y > YMinValue || position.Y > canvas.ActualHeight)
            {
                position.Y = Math.Min(canvas.ActualHeight, YMinValue);
            }

            Canvas.SetTop(handle, position.Y);

            if (ColorModel != null)
            {
                try
                {
                    ColorModel.CCTColor = GetColorTemperature(position);
                }
                catch (PreValidationException)
                {
                }
                catch (ArgumentException ex)
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Both rows depend on canvas.ActualHeight, which is zero before layout, so Canvas_Loaded
        /// runs this again.
        /// </summary>
        private void SetYPositionLimits()
        {
            if (ColorModel != null)
            {
                YMaxValue = GetPositionFromCCT(ColorModel.MaximumCCTValue);
                YMinValue = GetPositionFromCCT(ColorModel.MinimumCCTValue);
            }
        }

        /// <summary>
        /// Example: height 200, range 2700 to 6500: 4600 normalises to 0.5 and lands at row 100,
        /// and 6500 lands at row 0.
        /// </summary>
        private double GetPositionFromCCT(int cct)
        {
            var normalizedPosition = (double)(cct - MinTemperatureValue) / (MaxTemperatureValue - MinTemperatureValue);

            return canvas.ActualHeight - (normalizedPosition * canvas.ActualHeight);
        }

        /// <summary>
        /// With the same numbers, row 100 gives (200 − 100) / 200 × 3800 + 2700 = 4600; the int
        /// cast truncates any fraction.
        /// </summary>
        private int GetColorTemperature(Point position)
        {
            return (int)((canvas.ActualHeight - position.Y) / canvas.ActualHeight * (MaxTemperatureValue - MinTemperatureValue) + MinTemperatureValue);
        }

        private void UpdateHandlePositon()
        {
            if (ColorModel != null)
            {
                var normalizedPosition = (double)(ColorModel.CCTColor - MinTemperatureValue) / (MaxTemperatureValue - MinTemperatureValue);
                var positionY = canvas.ActualHeight - (normalizedPosition * canvas.ActualHeight);

                Canvas.SetTop(handle, positionY);
            }
        }

        /// <summary>
        /// Shows only the model's range of the gradient. Example: range 2700 to 6500 over the 1400
        /// to 10000 image gives top 3500 / 8600 ≈ 0.41 and height 3800 / 8600 ≈ 0.44, as fractions
        /// of the image.
        /// </summary>
        private void UpdateGradientViewbox()
        {
            if (ColorModel == null)
            {
                return;
            }

            if (gradientBrush == null)
            {
                gradientBrush = ((System.Windows.Media.ImageBrush)FindResource("WarmCoolColorBrush")).Clone();
                canvas.Background = gradientBrush;
            }

            var fullScale = (double)(ImageMaxCCT - ImageMinCCT);

            var top = (ImageMaxCCT - MaxTemperatureValue) / fullScale;
            var height = (MaxTemperatureValue - MinTemperatureValue) / fullScale;

            gradientBrush.Viewbox = new Rect(0, top, 1f, height);
        }

        /// <summary>
        /// Positions computed before the canvas had a height are recomputed here.
        /// </summary>
        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            if (ColorModel != null)
            {
                UpdateHandlePositon();
                SetYPositionLimits();
                UpdateGradientViewbox();
            }
        }

        /// <summary>
        /// Int32.MinValue in CCTColor counts as no value; focusing the box seeds DefaultCCTValue,
        /// or the model's minimum when white tuning is on and the default falls outside the range.
        /// </summary>
        private void CCTColorTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            if (ColorModel != null && ColorModel.CCTColor == Int32.MinValue)
            {
                var defaultCCT = ColorModel.DefaultCCTValue;

                if (ColorModel.IsWhiteTuning && !ColorModel.IsValidCCTValue(defaultCCT, ColorModel.MinimumCCTValue, ColorModel.MaximumCCTValue))
                {
                    ColorModel.CCTColor = ColorModel.MinimumCCTValue;
                }
                else
                {
                    ColorModel.CCTColor = defaultCCT;
                }
            }

        }

    }
}

/*
 * Builds the on-screen picture of a wall keypad as shapes on a canvas, choosing the layout from
 * the device's model and class. Draw is the single entry point. It clears the old shapes, stores
 * gangableWidth, sets the control width, and then hands off to the area or zone layout, or to a
 * plain bar when the model has no IRKeypadInfo. Every helper reads the stored gangableWidth and
 * subtracts it from each left offset, so the whole face shifts left as that value grows. Each
 * measurement is passed through ScreenDpiInfo.CalculateDpiX or CalculateDpiY before it is used.
 * Shapes are drawn in the order they are added, so a later shape paints over an earlier one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.LedControl;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    /// <summary>
    /// A keypad face whose parts are all rebuilt on every Draw call; the only state kept between
    /// calls is DeviceInfo and the gangableWidth field inherited from the base class.
    /// </summary>
    internal class IRKeypad : ControlStationDeviceControl
    {
        /// <summary>
        /// The 2.625 given to the base here is the same figure Draw uses as the width before
        /// gangableWidth is subtracted.
        /// </summary>
        public IRKeypad(ControlStationDeviceInfo deviceInfo)
            : base(4.5, 2.625)
        {
            // Draw reads DeviceInfo, its ModelInfo and DeviceClassType without null checks, so a
            // device info with those filled in must be supplied.
            DeviceInfo = deviceInfo;
        }

        public override void Draw(double gangableWidth)
        {
            // Clearing first means that calling Draw again, for example with a new gangable width,
            // replaces the shapes instead of stacking a second set on top of the first.
            Children.Clear();
            // This must be stored before any drawing helper runs, because every helper reads the
            // field instead of taking it as a parameter.
            this.gangableWidth = gangableWidth;

            DrawOpening();

            if (DeviceInfo.DeviceClassType == DeviceKitsTypes.SPC1PS)
            {
                // The SPC1PS class gets a fixed width that does not depend on gangableWidth.
                Width = ScreenDpiInfo.CalculateDpiX(3.5600);
            }
            else
            {
                // For example, a gangableWidth of 0.3 gives 2.625 - 0.3 = 2.325 before DPI
                // conversion, and every button left edge moves from 0.867 to 0.567.
                Width = ScreenDpiInfo.CalculateDpiX(2.625 - gangableWidth);
            }

            if (DeviceInfo.ModelInfo.IRKeypadInfo != null)
            {
                // Only the first entry of the controllable-type list picks the layout; any value
                // other than Area or Zone leaves just the opening drawn.
                switch (DeviceInfo.ModelInfo.IRKeypadInfo.DeviceControllableTypeList[0])
                {
                    case DeviceControllableType.LightingAreas:
                        DrawLightingAreasControlKeypad();
                        break;
                    case DeviceControllableType.LightingZones:
                        DrawLightingZonesControlKeypad();
                        break;
                }
            }
            else //For PS device with Male OccQS plug
            {
                // Without IRKeypadInfo, only the SCSPSV model gets an extra shape; every other
                // model shows only what DrawOpening produced.
                if (DeviceInfo.ModelInfo.Id == DeviceKits.SCSPSV)
                {
                    var AddOccupancyPercentageBar = new Rectangle();
                    AddOccupancyPercentageBar.Stretch = Stretch.Fill;
                    // TryFindResource returns null when the key is not found, so the bar is then
                    // added with no fill.
                    AddOccupancyPercentageBar.Fill = TryFindResource("SC1PSDevice") as Brush;
                    AddOccupancyPercentageBar.Width = ScreenDpiInfo.CalculateDpiX(1);
                    AddOccupancyPercentageBar.Height = ScreenDpiInfo.CalculateDpiY(2.3229);
                    Canvas.SetLeft(AddOccupancyPercentageBar, ScreenDpiInfo.CalculateDpiX(0.820 - gangableWidth));
                    Canvas.SetTop(AddOccupancyPercentageBar, ScreenDpiInfo.CalculateDpiY(1.0700));
                    Children.Add(AddOccupancyPercentageBar);
                }
            }

        }

        /// <summary>
        /// Maps the model id to its layout; an id that is not listed hits the default case and adds
        /// nothing.
        /// </summary>
        private void DrawLightingAreasControlKeypad()
        {
            switch (DeviceInfo.ModelInfo.Id)
            {
                case DeviceKits.SCSPCCRL4B:
                    DrawCC4BRL();
                    break;
                case DeviceKits.SCSIRPX2B:
                    DrawPX2B();
                    break;
                case DeviceKits.SCSIRPX2BRL:
                    DrawPX2BRL();
                    break;
                case DeviceKits.SCSIRPX3B:
                    DrawPX3B();
                    break;
                case DeviceKits.SCSIRPX3BRL:
                    DrawPX3BRL();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Two tall buttons, one above the other: the top one spans 1.07125 to 2.19125, and the
        /// bottom one starts at 2.27, leaving a gap of 0.07875.
        /// </summary>
        private void DrawPX2B()
        {
            var pxtopButton = new Rectangle()
            {
                Name = "topButton"
            };
            Canvas.SetLeft(pxtopButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxtopButton, ScreenDpiInfo.CalculateDpiY(1.0700 + 0.00125));
            // SquareButtonEffect sets a default height of 0.5 and adds the rectangle to Children,
            // so the height has to be overridden after the call; a height set before the call
            // would be overwritten.
            SquareButtonEffect(pxtopButton);
            pxtopButton.Height = ScreenDpiInfo.CalculateDpiY(1.1200);

            double top = 1.0700 + 1.2;
            var pxbottomButton = new Rectangle()
            {
                Name = "bottomButton"
            };
            Canvas.SetLeft(pxbottomButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxbottomButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxbottomButton);
            pxbottomButton.Height = ScreenDpiInfo.CalculateDpiY(1.1200);
        }

        /// <summary>
        /// Three stacked buttons with a diagonal stroke across the middle one.
        /// </summary>
        private void DrawPX2BRL()
        {
            var pxtopButton = new Rectangle()
            {
                Name = "topButton"
            };
            Canvas.SetLeft(pxtopButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxtopButton, ScreenDpiInfo.CalculateDpiY(1.0700 + 0.01125));
            SquareButtonEffect(pxtopButton);
            pxtopButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);

            // The middle button starts 0.1 below the end of the top button: 1.08125 + 0.52 =
            // 1.60125, and the middle starts at 1.70125.
            double top = 1.0700 + 0.63125;
            var pxMiddleButton = new Rectangle()
            {
                Name = "middleButton"
            };
            Canvas.SetLeft(pxMiddleButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxMiddleButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxMiddleButton);
            pxMiddleButton.Height = ScreenDpiInfo.CalculateDpiY(0.9600);

            // The stroke runs from the lower-left corner (0, 0.96) to near the upper-right corner
            // (0.875, 0.01), so it spans the full button width of 0.875 and almost the full
            // middle-button height of 0.96.
            var line = new Line();
            Canvas.SetLeft(line, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            // This is placed with SetBottom, measured from the canvas bottom edge, unlike the
            // buttons, which are placed with SetTop.
            Canvas.SetBottom(line, ScreenDpiInfo.CalculateDpiY(top + 0.148));
            line.X1 = ScreenDpiInfo.CalculateDpiX(0.0000);
            line.Y1 = ScreenDpiInfo.CalculateDpiY(0.9600);
            line.X2 = ScreenDpiInfo.CalculateDpiX(0.875);
            line.Y2 = ScreenDpiInfo.CalculateDpiY(0.0100);

            line.Visibility = Visibility.Visible;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1.4000;
            Children.Add(line);

            // The bottom button starts at 1.70125 + 1.1 = 2.80125, which is 0.14 below the end of
            // the middle button at 2.66125.
            top += 1.1;
            var pxBottomButton = new Rectangle()
            {
                Name = "bottomButton"
            };
            Canvas.SetLeft(pxBottomButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxBottomButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxBottomButton);
            pxBottomButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);
        }

        /// <summary>
        /// The same three-button stack as DrawPX2BRL, but without the diagonal stroke.
        /// </summary>
        private void DrawPX3B()
        {
            var pxtopButton = new Rectangle
            {
                Name = "topButton"
            };
            Canvas.SetLeft(pxtopButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxtopButton, ScreenDpiInfo.CalculateDpiY(1.0700 + 0.01125));
            SquareButtonEffect(pxtopButton);
            pxtopButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);

            double top = 1.0700 + 0.63125;
            var pxMiddleButton = new Rectangle()
            {
                Name = "middleButton"
            };
            Canvas.SetLeft(pxMiddleButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxMiddleButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxMiddleButton);
            pxMiddleButton.Height = ScreenDpiInfo.CalculateDpiY(0.9600);

            top += 1.1;
            var pxBottomButton = new Rectangle()
            {
                Name = "bottomButton"
            };
            Canvas.SetLeft(pxBottomButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxBottomButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxBottomButton);
            pxBottomButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);
        }

        /// <summary>
        /// The DrawPX2BRL layout, plus a silver circle drawn over the middle button.
        /// </summary>
        private void DrawPX3BRL()
        {
            var pxtopButton = new Rectangle
            {
                Name = "topButton"
            };
            Canvas.SetLeft(pxtopButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxtopButton, ScreenDpiInfo.CalculateDpiY(1.0700 + 0.01125));
            SquareButtonEffect(pxtopButton);
            pxtopButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);

            double top = 1.0700 + 0.63125;
            var pxMiddleButton = new Rectangle()
            {
                Name = "middleButton"
            };
            Canvas.SetLeft(pxMiddleButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxMiddleButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxMiddleButton);
            pxMiddleButton.Height = ScreenDpiInfo.CalculateDpiY(0.9600);

            var line = new Line();
            Canvas.SetLeft(line, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetBottom(line, ScreenDpiInfo.CalculateDpiY(top + 0.148));
            line.X1 = ScreenDpiInfo.CalculateDpiX(0.0000);
            line.Y1 = ScreenDpiInfo.CalculateDpiY(0.9600);
            line.X2 = ScreenDpiInfo.CalculateDpiX(0.875);
            line.Y2 = ScreenDpiInfo.CalculateDpiY(0.0100);

            line.Visibility = Visibility.Visible;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1.4000;
            Children.Add(line);

            // The circle is added after the middle button and the stroke, so it paints over both.
            var pxbutton = new Ellipse();
            // The circle spans 1.117 to 1.477 across, centred at 1.297, close to the middle
            // button's centre of 1.3045 (0.867 + 0.875 / 2). Vertically it is centred at 1.98125 +
            // 0.18 = 2.16125, against the button's 2.18125.
            Canvas.SetLeft(pxbutton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth + 0.25));
            Canvas.SetTop(pxbutton, ScreenDpiInfo.CalculateDpiY(top + 0.28));
            pxbutton.Fill = Brushes.Silver;
            pxbutton.StrokeThickness = 1.0000;
            pxbutton.Stroke = Brushes.Black;
            pxbutton.Width = ScreenDpiInfo.CalculateDpiX(0.3600);
            pxbutton.Height = ScreenDpiInfo.CalculateDpiY(0.3600);
            pxbutton.Visibility = Visibility.Visible;
            Children.Add(pxbutton);

            top += 1.1;
            var pxBottomButton = new Rectangle
            {
                Name = "bottomButton"
            };
            Canvas.SetLeft(pxBottomButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(pxBottomButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(pxBottomButton);
            pxBottomButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);
        }

        /// <summary>
        /// A square top button, then four short regular buttons, each with an LED, then a square
        /// bottom button, the IR window and the rocker strip.
        /// </summary>
        private void DrawCC4BRL()
        {
            var topButton = new Rectangle
            {
                Name = "topButton"
            };
            Canvas.SetLeft(topButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(topButton, ScreenDpiInfo.CalculateDpiY(1.0700 + 0.01125));
            SquareButtonEffect(topButton);
            topButton.Height = ScreenDpiInfo.CalculateDpiY(0.5200);

            // The first regular button starts at 1.58125, and the loop places the others at
            // 1.89375, 2.20625 and 2.51875.
            double top = 1.0700 + 0.51125;

            for (int i = 0; i < 4; i++)
            {
                var button = new Rectangle()
                {
                    Name = "button"
                };

                Canvas.SetLeft(button, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
                Canvas.SetTop(button, ScreenDpiInfo.CalculateDpiY(top));
                // RegButtonEffect gives a height of 0.3125, equal to the loop step, so the four
                // buttons touch with no gap.
                RegButtonEffect(button);

                // The class is written in full because, in this namespace, LedControl alone refers
                // to the namespace and not to the class.
                LedControl.LedControl ledRegular = LedControl.LedControl.Create();
                ledRegular.DrawLedOff();
                // Each LED sits 0.0975 to the left of its button's left edge and 0.145 below the
                // button's top. Because it is added after the button, it paints over the button.
                Canvas.SetLeft(ledRegular, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth - 0.09750));
                Canvas.SetTop(ledRegular, ScreenDpiInfo.CalculateDpiY(top + 0.14500));

                Children.Add(ledRegular);

                top += 0.3125;
            }

            IRWindow(2.6200, 0.9900);

            // After the loop, top is 2.83125, and this button keeps the default height of 0.5 from
            // SquareButtonEffect.
            var toggleButton = new Rectangle()
            {
                Name = "bottomButton"
            };

            Canvas.SetLeft(toggleButton, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(toggleButton, ScreenDpiInfo.CalculateDpiY(top));
            SquareButtonEffect(toggleButton);

            LRButton();
        }

        /// <summary>
        /// Zone keypads get one tall rocker instead of separate buttons.
        /// </summary>
        private void DrawLightingZonesControlKeypad()
        {
            var rocker = new Rectangle()
            {
                Name = "oneButton"
            };
            Canvas.SetLeft(rocker, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth));
            Canvas.SetTop(rocker, ScreenDpiInfo.CalculateDpiY(1.0700 + 0.01125));
            SquareButtonEffect(rocker);
            // The rocker spans 1.08125 to 3.33125.
            rocker.Height = ScreenDpiInfo.CalculateDpiY(2.25);

            LRButton();
            IRWindow(2.6200, 0.9900);

            LedControl.LedControl led = LedControl.LedControl.Create();
            led.DrawLedOff();
            Canvas.SetLeft(led, ScreenDpiInfo.CalculateDpiX(0.8670 - gangableWidth - 0.09750));
            // The offset 1.08125 + 1.125 = 2.20625 is half of the rocker's 2.25 height below its
            // top, so the LED sits at the rocker's vertical midpoint.
            Canvas.SetTop(led, ScreenDpiInfo.CalculateDpiY(1.0700 + 1.13625));

            Children.Add(led);
        }

        /// <summary>
        /// Gives a button the default square size of 0.875 by 0.5, a black outline, a light fill
        /// and a bevel, and adds it to Children. Callers that need another height must set it after
        /// this call.
        /// </summary>
        private void SquareButtonEffect(Rectangle button)
        {
            button.Width = ScreenDpiInfo.CalculateDpiX(0.875);
            button.Height = ScreenDpiInfo.CalculateDpiY(0.5);
            button.Stretch = Stretch.Fill;
            button.StrokeLineJoin = PenLineJoin.Round;
            button.Stroke = (Brush)new BrushConverter().ConvertFromString("#FF000000");
            button.Fill = (Brush)new BrushConverter().ConvertFromString("#FFEEEEED");

            Children.Add(button);

            // Apply BevelBitmapEffect
            var befButton = new BevelBitmapEffect
            {
                BevelWidth = 3.02362,
                Relief = 0.3,
                Smoothness = 0.2,
                EdgeProfile = EdgeProfile.CurvedOut,
                LightAngle = 90.0
            };
            button.BitmapEffect = befButton;
        }

        /// <summary>
        /// Gives a short button (0.875 by 0.3125) a shaded fill and a drop shadow, and adds it to
        /// Children.
        /// </summary>
        private void RegButtonEffect(Rectangle button)
        {
            button.Width = ScreenDpiInfo.CalculateDpiX(0.875);
            button.Height = ScreenDpiInfo.CalculateDpiY(0.3125);
            button.Stretch = Stretch.Fill;
            button.StrokeLineJoin = PenLineJoin.Round;
            button.Stroke = (Brush)new BrushConverter().ConvertFromString("#FF000000");

            Children.Add(button);

            // StartPoint and EndPoint share the same X, so the shading changes only from top to
            // bottom: grey at the top edge, white from 0.1 to about 0.31, then darker down to 0.9,
            // and white again at the bottom edge.
            LinearGradientBrush lgbStop5Sharp = new LinearGradientBrush();
            lgbStop5Sharp.StartPoint = new Point(0.385833, 0.0025);
            lgbStop5Sharp.EndPoint = new Point(0.385833, 1.0025);
            // The stops are added after the brush is assigned. This still shows in the fill,
            // because the button holds this same brush object.
            button.Fill = lgbStop5Sharp;
            lgbStop5Sharp.GradientStops.Add(new GradientStop(Color.FromRgb(211, 211, 206), 0.0000));
            lgbStop5Sharp.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 0.1000));
            lgbStop5Sharp.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 0.309322));
            lgbStop5Sharp.GradientStops.Add(new GradientStop(Color.FromRgb(215, 215, 215), 0.669676));
            lgbStop5Sharp.GradientStops.Add(new GradientStop(Color.FromRgb(175, 176, 175), 0.9000));
            lgbStop5Sharp.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 1.0000));

            // Apply DropShadowBitmapEffect
            var dropShadowBitmapEffect = new DropShadowBitmapEffect
            {
                Softness = 1.0000,
                ShadowDepth = 5.0000,
                Opacity = 0.2000,
                Color = Color.FromRgb(0, 0, 0),
                Direction = 355,
                Noise = 0.0000
            };
            button.BitmapEffect = dropShadowBitmapEffect;
        }

        /// <summary>
        /// Draws a narrow white strip and a thin marker, both 0.088 wide at left 1.78 -
        /// gangableWidth, with the marker painted over the strip.
        /// </summary>
        private void LRButton()
        {
            var regoffsetForRa2CCKLRL1Trio = new Rectangle()
            {
                Name = "LRButton"
            };
            regoffsetForRa2CCKLRL1Trio.Width = ScreenDpiInfo.CalculateDpiX(0.08800);
            regoffsetForRa2CCKLRL1Trio.Height = ScreenDpiInfo.CalculateDpiY(1);
            Canvas.SetLeft(regoffsetForRa2CCKLRL1Trio, ScreenDpiInfo.CalculateDpiX(1.78000 - gangableWidth));
            // The strip runs from 1.7375 to 2.7375, so its midpoint is 2.2375.
            Canvas.SetTop(regoffsetForRa2CCKLRL1Trio, ScreenDpiInfo.CalculateDpiY(1.07000 + 0.66750));

            regoffsetForRa2CCKLRL1Trio.Stretch = Stretch.Fill;
            regoffsetForRa2CCKLRL1Trio.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");

            Children.Add(regoffsetForRa2CCKLRL1Trio);

            // Create a BitmapEffectGroup to hold multiple effects
            var bitmapEffectGroup = new BitmapEffectGroup();

            // Apply BevelBitmapEffect
            var bevelEffect = new BevelBitmapEffect
            {
                BevelWidth = 7.0000,
                Relief = 0.2000,
                Smoothness = 0.2000,
                EdgeProfile = EdgeProfile.BulgedUp,
                LightAngle = 135.0000
            };
            // BitmapEffect takes a single effect, so the bevel and the shadow are combined in a
            // group before being assigned.
            bitmapEffectGroup.Children.Add(bevelEffect);

            // Apply DropShadowBitmapEffect
            var dropShadowEffect = new DropShadowBitmapEffect
            {
                Softness = 0.0600,
                ShadowDepth = 4.9000,
                Opacity = 0.1000,
                Color = Color.FromRgb(0x00, 0x00, 0x00),
                Direction = 180,
                Noise = 0.0000
            };
            bitmapEffectGroup.Children.Add(dropShadowEffect);

            // Apply the BitmapEffectGroup to the button
            regoffsetForRa2CCKLRL1Trio.BitmapEffect = bitmapEffectGroup;

            var regoffsetForRa2CCKLRL1Trio2 = new Rectangle()
            {
                Name = "RLLine"
            };
            regoffsetForRa2CCKLRL1Trio2.Width = ScreenDpiInfo.CalculateDpiX(0.08800);
            regoffsetForRa2CCKLRL1Trio2.Height = ScreenDpiInfo.CalculateDpiY(0.0500);
            Canvas.SetLeft(regoffsetForRa2CCKLRL1Trio2, ScreenDpiInfo.CalculateDpiX(1.78000 - gangableWidth));
            // The marker spans 2.195 to 2.245, which lies inside the strip's span.
            Canvas.SetTop(regoffsetForRa2CCKLRL1Trio2, ScreenDpiInfo.CalculateDpiY(1.07000 + 1.12500));

            regoffsetForRa2CCKLRL1Trio2.Stretch = Stretch.Fill;
            regoffsetForRa2CCKLRL1Trio2.Fill = (Brush)new BrushConverter().ConvertFromString("#FFEEEEED");

            Children.Add(regoffsetForRa2CCKLRL1Trio2);

            // This makes a new bevel object, so the effect already given to the strip is not
            // changed by these settings.
            bevelEffect = new BevelBitmapEffect
            {
                BevelWidth = 0.1,
                Relief = 0.2,
                Smoothness = 0,
                EdgeProfile = EdgeProfile.CurvedIn,
                LightAngle = 270
            };
            regoffsetForRa2CCKLRL1Trio2.BitmapEffect = bevelEffect;
        }
    }
}

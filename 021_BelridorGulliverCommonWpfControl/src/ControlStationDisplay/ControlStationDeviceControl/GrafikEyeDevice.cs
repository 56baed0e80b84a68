/*
 * Draws the GrafikEye main units as layered, bevelled bands. The constructor picks a fixed height
 * and width from the device type. Draw then switches on that same type and uses the resulting
 * Width to stack full-width rectangles and one small black ellipse at set offsets. Each shape gets
 * its own bevel effect. Every length passes through ScreenDpiInfo before use. A device type
 * outside the listed cases gets no size from the constructor and nothing from Draw.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    class GrafikEyeDevice : ControlStationDeviceControl
    {
        /// <summary>
        /// Zero sizes go to the base because the real size depends on the device type and is set
        /// below. DeviceInfo is assigned first because Draw later switches on its DeviceType.
        /// </summary>
        public GrafikEyeDevice(ControlStationDeviceInfo deviceInfo) : base(0.0, 0.0)
        {
            DeviceInfo = deviceInfo;
            switch (deviceInfo.DeviceType)
            {
                // The 4.4375 height is exactly the black band's 2.1875 plus the white band's 2.25
                // as drawn in Draw.
                case DeviceType.GrafikEyeFour:
                    Height = ScreenDpiInfo.CalculateDpiY(4.4375);
                    Width = ScreenDpiInfo.CalculateDpiX(8.8125);
                    break;
                // These three types share one size and one layout. The matching case in Draw must
                // list the same types so that every type sized here is also drawn.
                case DeviceType.GrafikEyeThree:
                case DeviceType.GrafikEyeQuantum1:
                case DeviceType.GrafikEyeQuantum2:
                    Height = ScreenDpiInfo.CalculateDpiY(4.6875);
                    Width = ScreenDpiInfo.CalculateDpiX(9.375);
                    break;
            }
        }

        /// <summary>
        /// Each call appends new shapes to Children without removing earlier ones. Every band is as
        /// wide as the Width set by the constructor, and gangableWidth plays no part in this
        /// drawing.
        /// </summary>
        public override void Draw(double gangableWidth)
        {
            switch (DeviceInfo.DeviceType)
            {
                // The black band runs from 0 to 2.1875 and the white band from 2.1875 to 4.4375.
                // The two meet with no gap or overlap and together fill the full height.
                case DeviceType.GrafikEyeFour:
                    // White Piece
                    Rectangle rectangleWhite = new Rectangle();
                    rectangleWhite.Name = "WhitePart";
                    rectangleWhite.Width = Width;
                    rectangleWhite.Height = ScreenDpiInfo.CalculateDpiY(2.25);
                    Canvas.SetLeft(rectangleWhite, 0);
                    // The top offset equals the black band's height, so the white band starts
                    // exactly where the black one ends.
                    Canvas.SetTop(rectangleWhite, ScreenDpiInfo.CalculateDpiY(2.1875));
                    rectangleWhite.Stretch = Stretch.Fill;
                    rectangleWhite.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");
                    Children.Add(rectangleWhite);

                    // Effect on White Piece
                    BevelBitmapEffect bmpWhitePiece = new BevelBitmapEffect();
                    bmpWhitePiece.BevelWidth = 3.77953;
                    bmpWhitePiece.Relief = 0.2;
                    bmpWhitePiece.Smoothness = 0.1;
                    bmpWhitePiece.EdgeProfile = EdgeProfile.Linear;
                    // Light comes from 90 degrees here but from 135 on the black band, so the two
                    // bands are shaded from different directions.
                    bmpWhitePiece.LightAngle = 90.0;
                    rectangleWhite.BitmapEffect = bmpWhitePiece;
                    // End Effect on White Piece


                    // Black Piece
                    Rectangle rectangleBlack = new Rectangle();
                    rectangleBlack.Name = "BlackPart";
                    rectangleBlack.Width = Width;
                    rectangleBlack.Height = ScreenDpiInfo.CalculateDpiY(2.1875);
                    Canvas.SetLeft(rectangleBlack, 0);
                    Canvas.SetTop(rectangleBlack, 0);
                    rectangleBlack.Stretch = Stretch.Fill;
                    rectangleBlack.Fill = (Brush)new BrushConverter().ConvertFromString("#FF000000");
                    Children.Add(rectangleBlack);

                    // Effect on Black piece
                    BevelBitmapEffect bmpBlack = new BevelBitmapEffect();
                    bmpBlack.BevelWidth = 4.91339;
                    bmpBlack.Relief = 0.5;
                    bmpBlack.Smoothness = 0.2;
                    bmpBlack.EdgeProfile = EdgeProfile.Linear;
                    bmpBlack.LightAngle = 135.0;
                    rectangleBlack.BitmapEffect = bmpBlack;
                    // End Effect on Black Piece



                    // Ellipse Piece
                    Ellipse ellipseEDG = new Ellipse();
                    ellipseEDG.Name = "Ellipse";
                    // This is a 0.1875 circle placed 6.5625 across and 2.45 down, which puts it
                    // 0.2625 inside the white band. It is added after both bands, so it renders on
                    // top of them.
                    ellipseEDG.Width = ScreenDpiInfo.CalculateDpiX(0.1875);
                    ellipseEDG.Height = ScreenDpiInfo.CalculateDpiY(0.1875);
                    Canvas.SetLeft(ellipseEDG, ScreenDpiInfo.CalculateDpiX(6.5625));
                    Canvas.SetTop(ellipseEDG, ScreenDpiInfo.CalculateDpiY(2.45));
                    ellipseEDG.Stretch = Stretch.Fill;
                    ellipseEDG.Fill = (Brush)new BrushConverter().ConvertFromString("#FF000000");
                    Children.Add(ellipseEDG);

                    // Effect on Ellipse
                    BevelBitmapEffect bmpEllipseEDG = new BevelBitmapEffect();
                    bmpEllipseEDG.BevelWidth = 0.566929;
                    bmpEllipseEDG.Relief = 0.3;
                    bmpEllipseEDG.Smoothness = 0.2;
                    // CurvedOut rounds the circle's edge, while the bands use Linear edges.
                    bmpEllipseEDG.EdgeProfile = EdgeProfile.CurvedOut;
                    bmpEllipseEDG.LightAngle = 135.0;
                    ellipseEDG.BitmapEffect = bmpEllipseEDG;
                    // End Ellipse Piece
                    break;
                // Shapes are added in this order: gray strip, top white, bottom white, ellipse. At
                // equal z-index, later children render over earlier ones, so both white pieces
                // cover the edges of the strip.
                case DeviceType.GrafikEyeThree:
                case DeviceType.GrafikEyeQuantum1:
                case DeviceType.GrafikEyeQuantum2:
                    // Strip with beveled effect
                    Rectangle rectangleGrayStrip = new Rectangle();
                    rectangleGrayStrip.Name = "GrayStrip";
                    rectangleGrayStrip.Width = Width;
                    rectangleGrayStrip.Height = ScreenDpiInfo.CalculateDpiY(0.55);
                    Canvas.SetLeft(rectangleGrayStrip, 0);
                    // The strip spans 1.9 to 2.45. It overlaps the top white, which ends at
                    // 2.0625, and the bottom white, which starts at 2.375. Only the 0.3125 between
                    // 2.0625 and 2.375 stays visible.
                    Canvas.SetTop(rectangleGrayStrip, ScreenDpiInfo.CalculateDpiY(1.9));
                    rectangleGrayStrip.Stretch = Stretch.Fill;
                    rectangleGrayStrip.Fill = (Brush)new BrushConverter().ConvertFromString("#FFC0C0BA");
                    Children.Add(rectangleGrayStrip);

                    // Effect on GrayStrip Piece
                    BevelBitmapEffect bmpGrayStrip = new BevelBitmapEffect();
                    bmpGrayStrip.BevelWidth = 3.40157;
                    bmpGrayStrip.Relief = 0.2;
                    bmpGrayStrip.Smoothness = 0.2;
                    bmpGrayStrip.EdgeProfile = EdgeProfile.Linear;
                    bmpGrayStrip.LightAngle = 90.0;
                    rectangleGrayStrip.BitmapEffect = bmpGrayStrip;
                    // End Effect on GrayStrip Piece


                    // White Piece on the top of the strip
                    Rectangle rectangleWhiteTop = new Rectangle();
                    rectangleWhiteTop.Name = "TopWhite";
                    rectangleWhiteTop.Width = Width;
                    rectangleWhiteTop.Height = ScreenDpiInfo.CalculateDpiY(2.0625);
                    Canvas.SetLeft(rectangleWhiteTop, 0);
                    Canvas.SetTop(rectangleWhiteTop, 0);
                    rectangleWhiteTop.Stretch = Stretch.Fill;
                    rectangleWhiteTop.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");
                    Children.Add(rectangleWhiteTop);

                    // Effect on White Piece on the top of the strip
                    BevelBitmapEffect bmpWhiteTop = new BevelBitmapEffect();
                    bmpWhiteTop.BevelWidth = 3.40157;
                    bmpWhiteTop.Relief = 0.2;
                    bmpWhiteTop.Smoothness = 0.2;
                    bmpWhiteTop.EdgeProfile = EdgeProfile.Linear;
                    // 270 degrees lights this piece from the opposite direction to the 90 used on
                    // the strip and the bottom white.
                    bmpWhiteTop.LightAngle = 270.0;
                    rectangleWhiteTop.BitmapEffect = bmpWhiteTop;
                    // End Effect on White Piece on top



                    // White Piece on the bottom of the strip
                    Rectangle rectangleWhiteBottom = new Rectangle();
                    rectangleWhiteBottom.Name = "bottomWhite";
                    rectangleWhiteBottom.Width = Width;
                    rectangleWhiteBottom.Height = ScreenDpiInfo.CalculateDpiY(2.3);
                    Canvas.SetLeft(rectangleWhiteBottom, 0);
                    // The bottom white runs from 2.375 to 4.675, leaving 0.0125 of the 4.6875
                    // height uncovered at the bottom.
                    Canvas.SetTop(rectangleWhiteBottom, ScreenDpiInfo.CalculateDpiY(2.375));
                    rectangleWhiteBottom.Stretch = Stretch.Fill;
                    // This fill is a slightly off-white, unlike the pure white of the top piece.
                    rectangleWhiteBottom.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFCFCFB");
                    Children.Add(rectangleWhiteBottom);

                    // Effect on White Piece on the bottom of the strip
                    BevelBitmapEffect bmpWhiteBottom = new BevelBitmapEffect();
                    bmpWhiteBottom.BevelWidth = 3.40157;
                    bmpWhiteBottom.Relief = 0.2;
                    bmpWhiteBottom.Smoothness = 0.2;
                    bmpWhiteBottom.EdgeProfile = EdgeProfile.Linear;
                    bmpWhiteBottom.LightAngle = 90.0;
                    rectangleWhiteBottom.BitmapEffect = bmpWhiteBottom;
                    // End Effect on White Piece on bottom



                    // Ellipse Piece
                    Ellipse ellipseEthernet = new Ellipse();
                    ellipseEthernet.Name = "Ellipse";
                    ellipseEthernet.Width = ScreenDpiInfo.CalculateDpiX(0.1875);
                    ellipseEthernet.Height = ScreenDpiInfo.CalculateDpiY(0.1875);
                    // At 7.0 across and 2.625 down, the ellipse sits 0.25 below the top of the
                    // bottom white band. It is added last, so it renders above that band.
                    Canvas.SetLeft(ellipseEthernet, ScreenDpiInfo.CalculateDpiX(7.0));
                    Canvas.SetTop(ellipseEthernet, ScreenDpiInfo.CalculateDpiY(2.625));
                    ellipseEthernet.Stretch = Stretch.Fill;
                    ellipseEthernet.Fill = (Brush)new BrushConverter().ConvertFromString("#FF000000");
                    Children.Add(ellipseEthernet);

                    // Effect on Ellipse
                    BevelBitmapEffect bmpEllipseEthernet = new BevelBitmapEffect();
                    bmpEllipseEthernet.BevelWidth = 0.566929;
                    bmpEllipseEthernet.Relief = 0.3;
                    bmpEllipseEthernet.Smoothness = 0.2;
                    bmpEllipseEthernet.EdgeProfile = EdgeProfile.CurvedOut;
                    bmpEllipseEthernet.LightAngle = 135.0;
                    ellipseEthernet.BitmapEffect = bmpEllipseEthernet;
                    // End Ellipse Piece
                    break;
            }
        }
    }
}

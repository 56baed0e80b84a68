/*
 * Draws a GRX8IT unit from a fixed 5.5625 by 1.375 size given to the base. It draws a gray
 * bevelled backplate the size of the control and a slightly smaller off-white front plate inset
 * over it.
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
    class GRX8ITDevice : ControlStationDeviceControl
    {
        public GRX8ITDevice() : base(5.5625, 1.375)
        {
        }

        public override void Draw(double gangableWidth)
        {
            // Backplate
            Rectangle rectangleBackplate = new Rectangle();
            rectangleBackplate.Name = "BackShadow";
            rectangleBackplate.Width = Width;
            rectangleBackplate.Height = Height;
            // This raw 0.5 offset is not passed through ScreenDpiInfo. At full Width and Height,
            // the backplate extends half a unit past the right and bottom edges.
            Canvas.SetLeft(rectangleBackplate, 0.5);
            Canvas.SetTop(rectangleBackplate, 0.5);
            rectangleBackplate.Stretch = Stretch.Fill;
            rectangleBackplate.Fill = (Brush)new BrushConverter().ConvertFromString("#FFC0C0C1");
            // Z-indexes -2 and -1 keep the backplate under the front plate and both under any
            // child left at the default 0, whatever order they are added in.
            Panel.SetZIndex(rectangleBackplate, -2);
            Children.Add(rectangleBackplate);

            // Effect on Backplate
            BevelBitmapEffect bmpBackplateDevice = new BevelBitmapEffect();
            bmpBackplateDevice.BevelWidth = 3.77953;
            bmpBackplateDevice.Relief = 0.1;
            bmpBackplateDevice.Smoothness = 0.2;
            bmpBackplateDevice.EdgeProfile = EdgeProfile.Linear;
            bmpBackplateDevice.LightAngle = 94.0;
            rectangleBackplate.BitmapEffect = bmpBackplateDevice;
            // End Effect on Backplate




            // Big Piece
            Rectangle rectangleFrontPlate = new Rectangle();
            rectangleFrontPlate.Name = "FrontPlate";
            // The front plate is 0.0625 smaller each way and starts 0.03646 in. That leaves
            // 0.03646 on the left and top and about 0.026 on the right and bottom, all scaled.
            rectangleFrontPlate.Width = Width - ScreenDpiInfo.CalculateDpiX(0.0625);
            rectangleFrontPlate.Height = Height - ScreenDpiInfo.CalculateDpiY(0.0625);
            Canvas.SetLeft(rectangleFrontPlate, ScreenDpiInfo.CalculateDpiX(0.03646));
            Canvas.SetTop(rectangleFrontPlate, ScreenDpiInfo.CalculateDpiY(0.03646));
            rectangleFrontPlate.Stretch = Stretch.Fill;
            rectangleFrontPlate.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFCFBF7");
            Panel.SetZIndex(rectangleFrontPlate, -1);
            Children.Add(rectangleFrontPlate);
        }
    }
}

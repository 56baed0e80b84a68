/*
 * Draws a remote's body as two rounded rectangles on the device canvas. A gray back shadow fills
 * the full control size and carries a bevel effect. A lighter front plate sits slightly inset on
 * top of it. The gangableWidth argument is not read; the size comes only from Width and Height.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    class RegularRemoteDevice : ControlStationDeviceControl
    {
        public RegularRemoteDevice() : base(4.5625, 1.4375)
        {
        }

        public override void Draw(double gangableWidth)
        {
            // Back Shadow
            Rectangle backShadow = new Rectangle();
            backShadow.RadiusX = ScreenDpiInfo.CalculateDpiX(0.1);
            backShadow.RadiusY = ScreenDpiInfo.CalculateDpiY(0.1);
            backShadow.Name = "BackShadow";
            backShadow.Width = Width;
            backShadow.Height = Height;
            Canvas.SetLeft(backShadow, 0.5);
            Canvas.SetTop(backShadow, 0.5);
            backShadow.Stretch = Stretch.Fill;
            backShadow.Fill = (Brush)new BrushConverter().ConvertFromString("#FFC0C0C1");
            // A z-index of -2 keeps the shadow under the front plate (-1) whatever order they are
            // added in. Both stay below children left at the default z-index of 0.
            Panel.SetZIndex(backShadow, -2);
            Children.Add(backShadow); ;
            System.Windows.Media.Effects.BevelBitmapEffect bebf = new System.Windows.Media.Effects.BevelBitmapEffect();
            bebf.BevelWidth = 3.77953;
            bebf.Relief = 0.1;
            bebf.Smoothness = 0.2;
            bebf.EdgeProfile = System.Windows.Media.Effects.EdgeProfile.Linear;
            bebf.LightAngle = 94;
            // Bevel width, relief, smoothness and light angle are fixed literals, so every regular
            // remote is drawn with the same bevel.
            backShadow.BitmapEffect = bebf;           

            // FrontPlate
            Rectangle frontPlate = new Rectangle();
            frontPlate.RadiusX = ScreenDpiInfo.CalculateDpiX(0.1);
            frontPlate.RadiusY = ScreenDpiInfo.CalculateDpiY(0.1);
            frontPlate.Name = "FrontPlate";
            // Before scaling, the plate is 0.0625 smaller and offset by 0.03646. That leaves a
            // 0.03646 border of shadow on the left and top and 0.02604 on the right and bottom.
            // The shadow's own 0.5 offset is not passed through the DPI calculation.
            frontPlate.Width = Width - ScreenDpiInfo.CalculateDpiX(0.0625);
            frontPlate.Height = Height - ScreenDpiInfo.CalculateDpiY(0.0625);
            Canvas.SetLeft(frontPlate, ScreenDpiInfo.CalculateDpiX(0.03646));
            Canvas.SetTop(frontPlate, ScreenDpiInfo.CalculateDpiY(0.03646));
            frontPlate.Stretch = Stretch.Fill;
            frontPlate.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFCFBF7");
            Panel.SetZIndex(frontPlate, -1);
            Children.Add(frontPlate);
        }
    }
}

/*
 * Draws the off look of a larger round indicator, 0.0625 inch across. It reuses the same style and
 * off-fill resources as the SeeTouch indicator. The ellipse is added as a child, and the host is
 * sized to exactly the ellipse's size. Only the off drawing is overridden here.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.LedControl
{
    internal class StanzaLED : LedControl
    {

        public StanzaLED(LedInfo ledInfo) : base(ledInfo)
        {
        }

        public override void DrawLedOff()
        {
            Ellipse e = new Ellipse();
            e.Name = "LED";
            // Both sides go through the Y conversion, so the dot stays circular whatever the
            // screen's DPI ratio.
            e.Width = ScreenDpiInfo.CalculateDpiY(0.0625);
            e.Height = ScreenDpiInfo.CalculateDpiY(0.0625);
            // The style key is shared with the SeeTouch indicator, so changing that resource
            // changes both.
            e.Style = TryFindResource("SeeTouchLED") as Style;
            e.Fill = TryFindResource("LEDOff") as Brush;
            Width = ScreenDpiInfo.CalculateDpiY(0.0625);
            Height = ScreenDpiInfo.CalculateDpiY(0.0625);
            Children.Add(e);
        }

        /// <summary>
        /// The same dot as DrawLedOff, filled with the LEDOn brush.
        /// </summary>
        public override void DrawLedOn()
        {
            DrawLedOff();
            ((Ellipse)Children[Children.Count - 1]).Fill = TryFindResource("LEDOn") as Brush;
        }
    }
}

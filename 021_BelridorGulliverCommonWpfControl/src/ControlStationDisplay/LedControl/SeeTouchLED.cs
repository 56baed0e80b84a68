/*
 * Draws the off look of a small round keypad indicator. It builds one ellipse whose size is a
 * fixed inch value converted for the screen's vertical DPI. The ellipse gets its style and fill
 * from named resources, is added as a child, and the host is sized to match. Everything except the
 * off drawing comes from LedControl.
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
    internal class SeeTouchLED : LedControl
    {

        public SeeTouchLED(LedInfo ledInfo) : base(ledInfo)
        {
        }

        public SeeTouchLED()
        {
        }

        public override void DrawLedOff()
        {
            Ellipse e = new Ellipse();
            e.Name = "LED";
            // Both sides use the same Y conversion, so the ellipse stays circular on screens whose
            // horizontal and vertical DPI differ.
            e.Width = ScreenDpiInfo.CalculateDpiY(.0313);
            e.Height = ScreenDpiInfo.CalculateDpiY(.0313);
            // TryFindResource returns null when the key is absent, and the as-cast then leaves
            // Style and Fill null rather than throwing.
            e.Style = TryFindResource("SeeTouchLED") as Style;
            e.Fill = TryFindResource("LEDOff") as Brush;
            // The host size uses 0.03125 inch while the ellipse uses 0.0313 inch.
            Width = ScreenDpiInfo.CalculateDpiY(.03125);
            Height = ScreenDpiInfo.CalculateDpiY(.03125);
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

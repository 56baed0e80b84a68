/*
 * Draws a slim indicator in either state. Each draw adds one ellipse, 0.09 inch across and
 * converted with the horizontal DPI. The on and off states differ only in the child name and in
 * the style resource they look up, SlimLEDOn or SlimLEDOff. Unlike the other indicators, this one
 * sets no fill and no host size, so its look comes wholly from the style.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.LedControl
{
    internal class SlimLED : LedControl
    {
        public SlimLED(LedInfo ledInfo) : base(ledInfo)
        {
        }
        public override void DrawLedOff()
        {
            Ellipse e = new Ellipse();
            e.Name = "LEDOff";
            // Width and height use the same X conversion, so the ellipse stays round.
            e.Width = ScreenDpiInfo.CalculateDpiX(.09);
            e.Height = ScreenDpiInfo.CalculateDpiX(.09);
            e.Style = TryFindResource("SlimLEDOff") as Style;
            Children.Add(e);
        }
        public override void DrawLedOn()
        {
            // Mirrors DrawLedOff exactly, except for the name and the style key, so both states
            // occupy the same footprint.
            Ellipse e = new Ellipse();
            e.Name = "LEDOn";
            e.Width = ScreenDpiInfo.CalculateDpiX(.09);
            e.Height = ScreenDpiInfo.CalculateDpiX(.09);
            e.Style = TryFindResource("SlimLEDOn") as Style;
            Children.Add(e);
        }
    }
}

/*
 * SeeTouchScrewTerminalDraw passes height 0.15 and width 0.6 to the base for DPI conversion and
 * applies the SeeTouchScrewTerminal style when drawn.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;

internal class SeeTouchScrewTerminalDraw : SensorConnectionControl
{
    public SeeTouchScrewTerminalDraw()
        : base(0.15, 0.6)
    {
    }

    public override void Draw()
    {
        Style = TryFindResource("SeeTouchScrewTerminal") as Style;
    }
}

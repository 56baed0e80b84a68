/*
 * InternationalSeeTouchScrewTerminalDraw passes height 0.125 and width 0.5 to the base for DPI
 * conversion and takes its look from the InternationalSeeTouchScrewTerminal style.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;

internal class InternationalSeeTouchScrewTerminalDraw : SensorConnectionControl
{
    public InternationalSeeTouchScrewTerminalDraw()
        : base(0.125, 0.5)
    {
    }

    public override void Draw()
    {
        Style = TryFindResource("InternationalSeeTouchScrewTerminal") as Style;
    }
}

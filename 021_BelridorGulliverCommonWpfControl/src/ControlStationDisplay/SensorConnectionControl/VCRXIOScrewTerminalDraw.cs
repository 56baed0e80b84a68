/*
 * VCRXIOScrewTerminalDraw passes height 0.25 and width 0.25 to the base for DPI conversion and
 * applies the VCRXIOScrewTerminal style when drawn.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;

internal class VCRXIOScrewTerminalDraw : SensorConnectionControl
{
    public VCRXIOScrewTerminalDraw()
        : base(0.25, 0.25)
    {
    }
    public override void Draw()
    {
        Style = TryFindResource("VCRXIOScrewTerminal") as Style;
    }
}

/*
 * Fills the {inpv1} voltage placeholder for a control station device, putting commas in place of
 * slashes for in-wall sensors that serve several zones.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

internal class ControlStationDeviceDecorator(
    IOneLineItem objToDecorate,
    PageSizeType pageSizeType
) : PhysicalPositionAwareDecorator(objToDecorate, pageSizeType)
{
    public override void FillTextReplacementContext()
    {
        var controlStationDevice = this.GetObjectOfType<IOneLineControlStationDevice>();

        // A single-zone in-wall sensor takes the else branch and keeps its voltage text unchanged.
        if (controlStationDevice.IsInWallSensor() && controlStationDevice.Zones.Count > 1)
        {
            // Every slash becomes a comma, so "120/277" becomes "120,277".
            var voltage = controlStationDevice.Voltage.Replace("/", ",");
            AddTextReplacement("{inpv1}", voltage);
        }
        else
        {
            AddTextReplacement("{inpv1}", controlStationDevice.Voltage);
        }
    }
}

/*
 * What the button selector shows for a control station or enclosure device: its buttons, its contact-closure inputs
 * (CCI) or its IR inputs.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum ControlStationDisplayMode
    {
        BUTTON,
        CCI,
        IR
    }
}

/*
 * Byte-backed infrared button actions with fixed codes 0 to 3; only the three real actions carry a
 * localisation key.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum InfraRedActionEnum:byte
    {
        NoAction = 0x00,
        [I18NInformation(12749)] ButtonPressed = 0x01,
        [I18NInformation(12750)] ButtonReleased = 0x02,
        [I18NInformation(12751)] ButtonPressedAndHeld = 0x03
    }
}

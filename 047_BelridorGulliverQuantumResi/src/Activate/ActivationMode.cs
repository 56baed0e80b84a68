/*
 * Five activation modes numbered 1 to 5, each tagged with its I18N display text. No member has
 * value 0, so default(ActivationMode) matches none of them.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivationMode
    {
        [I18NInformation(Id.IDS_PRESSING_DEVICE_BUTTONS)] PressingDeviceButtons = 1,
        [I18NInformation(Id.IDS_USING_PC)] UsingPC = 2,
        [I18NInformation(Id.IDS_TYPED_IN_SERIAL_NUMBERS)] TypedInSerialNumbers = 3,
        [I18NInformation(Id.IDS_USING_NEXT_PREVIOUS)] UsingNextPrevious = 4,
        [I18NInformation(Id.IDS_USING_MOBILE_APP)] UsingMobileApp = 5
    }
}

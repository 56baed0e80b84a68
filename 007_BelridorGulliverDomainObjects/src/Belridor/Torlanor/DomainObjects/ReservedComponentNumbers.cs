/*
 * Written here from its callers, VirtualButtonGroup and VoiceCommandLed, which the first commit
 * leaves without it. The numbers are inferred from the component ranges beside them: a voice command keypad's
 * LEDs start at 4001 (VoiceCommandKeypad.StartLedComponentNumber), so its LED for button 1 is the offset itself;
 * a phantom keypad's buttons and LEDs take 1 to 4000, so its virtual button group takes the next number, as the
 * voice command button group takes 8001 after its LEDs' 8000.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum ReservedComponentNumbers : ushort
    {
        VirtualButtonGroup = 4001,
        VirtualLedOffset = 4001
    }
}

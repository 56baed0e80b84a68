/*
 * Represents the LED paired with a phantom keypad button, tagged with the phantom LED type. Its
 * component number is worked out from the paired button's number, offset by the keypad's LED
 * start, so the button and LED numbers line up.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Phantom Led.
    /// </summary>
    public class PhantomLed : VirtualLed
    {
        /// <summary>
        /// For Fixup to work
        /// </summary>
        internal PhantomLed() : base()
        {
        }

        protected PhantomLed(string name, ProjectDomainObjectBase belridorParent, ushort componentNumber)
            : base(name, belridorParent, componentNumber)
        {
            ledType = LedType.PhantomLed;
        }

        public override ushort CalculateComponentNumber()
        {
            ushort componentNumber = 0;
            // The result is the button number plus StartLEDComponentNumber minus 1, so button 3
            // gives 2003 on a standard keypad and 83 on HWI. With no corresponding button, or a
            // parent that is not a PhantomKeypad, the result is 0.
            KeypadButton correspondingButton = this.GetCorrespondingButton();
            PhantomKeypad phantomKeypad = this.BelridorParent as PhantomKeypad;
            if (correspondingButton != null && phantomKeypad != null)
            {
                componentNumber = (ushort)(correspondingButton.ComponentNumber + (phantomKeypad.StartLEDComponentNumber - 1));
            }
            return componentNumber;
        }

        internal new static PhantomLed Create(string name, ProjectDomainObjectBase belridorParent, ushort componentNumber)
        {
            return new PhantomLed(name, belridorParent, componentNumber);
        }
    }
}

/*
 * Adds a dynamic LED for one keypad button to an audio touchscreen keypad interface as a command.
 * ExecuteDo hands the stored button to the interface's internal add method, and undoing always
 * throws.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewDynamicLedForAudioCommand : CommandBase
    {
        private DynamicKeypadButton dynamicKeypadButton;
        
        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();
        
        /// <summary>
        /// The constructor only accepts a TouchscreenAudioKeypadUserInterface parent, which is the
        /// type ExecuteDo casts Target to.
        /// </summary>
        public AddNewDynamicLedForAudioCommand(TouchscreenAudioKeypadUserInterface parent, DynamicKeypadButton keypadButton) : base(parent)
        {
            dynamicKeypadButton = keypadButton;
        }
        protected override void ExecuteDo()
        {
            ((TouchscreenAudioKeypadUserInterface)Target).AddNewDynamicLedInternal(dynamicKeypadButton);
        }

        protected override void UndoDo()
        {
            // Undo always fails with a localised invalid-operation message that names this command
            // and method.
            throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { "AddNewDynamicLedForAudioCommand", "UndoDo" }));
        }

        protected override string GetName()
        {
            return "AddNewDynamicLedForAudioCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                {
                    Target
                };
            }
        }
    }
}

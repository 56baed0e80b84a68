/*
 * Serializable holder for a keypad button's number and for its programming model's object type as
 * text, both copied from a KeypadButton.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{    
    [Serializable]
    public class KeypadButtonInfo
    {
        private UInt32 keypadButtonId;
        private string programmingModel;
        

        public UInt32 KeypadButtonId
        {
            get { return keypadButtonId; }
            set { keypadButtonId = value; }
        }

        public string ProgrammingModel
        {
            get { return programmingModel; }
            set { programmingModel = value; }
        }

        public void SetKeypadButtonInfoParameters(KeypadButton keypadButton)
        {
            this.keypadButtonId = keypadButton.ButtonNumber;
            // Keeps the ToString text of the ObjectType value, so the model is held as a string
            // rather than as an object reference.
            this.programmingModel = keypadButton.ProgrammingModel.ObjectType.ToString();            
        }
    }
}

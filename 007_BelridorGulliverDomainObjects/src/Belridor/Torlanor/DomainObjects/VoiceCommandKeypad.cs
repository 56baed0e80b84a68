/*
 * A control station device for voice commands whose buttons and LEDs are created in pairs with
 * automatically chosen component numbers. Creating the keypad also creates its single voice
 * command button group. Adding a VoiceCommandButton child first makes an LED numbered in 4001 to
 * 8000, then a button numbered in 1 to 4000 linked to that LED; other child types go to the base
 * class. A static rule limits how many buttons the keypad may hold, and the keypad is left out of
 * engraving.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Voice Command Keypad Device.
    /// </summary>
    public class VoiceCommandKeypad : ControlStationDevice
    {
        #region Constants

        /// <summary>
        /// Button numbers run from 1 to 4000 and LED numbers from 4001 to 8000, so the two ranges
        /// never overlap, and MaxButtonOrLeds is passed as 99 to each number search.
        /// </summary>
        internal const int StartButtonComponentNumber = 1;
        internal const int MaxButtonComponentNumbers  = 4000;
        public const int MaxButtonOrLeds = 99;
        internal const int StartLedComponentNumber = 4001;
        internal const int MaxLedComponentNumbers = 8000;

        #endregion Constants

        #region Constructors

        static VoiceCommandKeypad()
        {
            // Runs once for the type before its first use, registering the maximum-buttons rule
            // for add-child commands on this keypad type.
            Belridor.Gulliver.DomainObjects.BusinessRules.MaximumAllowedButtonsOnKeypadsRule.Create(
                typeof(Belridor.Gulliver.DomainObjects.Commands.AddNewChildCommand), typeof(VoiceCommandKeypad),
                I18NStringKey.ControlStationCausesTooManyButtons_OVER_MAX_BUTTONS);
        }

        internal VoiceCommandKeypad()
        {
        }

        private VoiceCommandKeypad(string name, ModelInfo modelInfo, ControlStation belridorParent)
            : base(name, modelInfo, belridorParent)
        {
            // Every new keypad gets its one voice command group here;
            // VoiceCommandButton.ButtonGroupAssignedTo reads it as the first group.
            ChildButtonGroups.AddNewVoiceCommandButtonGroup();
        }

        #endregion Constructors

        #region Properties

        internal override bool IsHiddenInEngravingReport
        {
            get
            {
                return true;
            }
        }

        public override bool CanDeviceBeOrderedForEngraving
        {
            get
            {
                return false;
            }
        }

        public override bool IsEngravingSupported
        {
            get
            {
                return false;
            }
        }

        #endregion Properties

        #region Methods

        internal override ObjectType GetObjectType()
        {
            return ObjectType.VoiceCommandKeypad;
        }

        internal static VoiceCommandKeypad Create(string name, ModelInfo modelInfo, ControlStation belridorParent)
        {
            return new VoiceCommandKeypad(name, modelInfo, belridorParent);
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            return this.AddNewChildInternal(childObjectType, string.Empty);
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            DomainObjectBase retVal;
            // Only voice command buttons take the paired button-and-LED path; all other child
            // types keep the base behaviour.
            if (childObjectType == ObjectType.Button)
            {
                retVal = this.AddNewVoiceCommandButton(name);
            }
            else
            {
                retVal = base.AddNewChildInternal(childObjectType, name);
            }

            return retVal;
        }

        private VoiceCommandButton AddNewVoiceCommandButton(string name)
        {
            // Collects the numbers already used by the keypad's buttons and passes them, with
            // start 1, maximum 4000 and limit 99, to GetNextAvailableNumber.
            ushort nextAvailableButtonNumber = Belridor.Gulliver.Infrastructure.Utilities.CollectionUtilities.GetNextAvailableNumber(
                                                        (from button in ObservableButtons select button.ComponentNumber).ToArray(),
                                                        VoiceCommandKeypad.StartButtonComponentNumber,
                                                        VoiceCommandKeypad.MaxButtonComponentNumbers, VoiceCommandKeypad.MaxButtonOrLeds);
            return AddNewVoiceCommandButton(name, nextAvailableButtonNumber);
        }

        private VoiceCommandButton AddNewVoiceCommandButton(string name, ushort buttonComponentNumber)
        {
            // The LED is made first so the button can be constructed already linked to it.
            VoiceCommandLed led = AddNewVoiceCommandLed();
            return ChildButtons.AddNewVoiceCommandButton(name, buttonComponentNumber, led);
        }
    
        private VoiceCommandLed AddNewVoiceCommandLed()
        {
            // Same search over the existing LED numbers, with start 4001, maximum 8000 and limit
            // 99.
            ushort nextAvailableLedNumber = Belridor.Gulliver.Infrastructure.Utilities.CollectionUtilities.GetNextAvailableNumber (
                                                (from led in ChildLeds select led.ComponentNumber).ToArray(),
                                                 VoiceCommandKeypad.StartLedComponentNumber,
                                                 VoiceCommandKeypad.MaxLedComponentNumbers , VoiceCommandKeypad.MaxButtonOrLeds);
            return ChildLeds.AddNewVoiceCommandLed(nextAvailableLedNumber);
        }
        #endregion Methods
    }
}

/*
 * Represents a virtual button on a phantom keypad. Its LEAP number is its component number, and it
 * always reports the keypad's first button group as its group. The static constructor registers a
 * range check on ComponentNumber. Cloning picks its target from the parent's type: an existing
 * button, a new button in another phantom keypad that keeps the component number, or a component
 * group. It then copies this button's properties onto that target.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Phantom button
    /// </summary>
    public class PhantomKeypadButton : VirtualButton
    {
        /// <summary>
        /// Maximum length of the text for the phantom buttons with icon
        /// </summary>
        public const double MaxTextLengthWithIcon = 17f;

        /// <summary>
        /// Maximum length of the text for the phantom buttons without icon
        /// </summary>
        public const double MaxTextLengthWithoutIcon = 20f;

        #region Rules
        /// <summary>
        /// Registered once for the type; it checks ComponentNumber against its allowed range and
        /// shows the out-of-range message on failure.
        /// </summary>
        static PhantomKeypadButton()
        {
            ValidateComponentNumber.Create(typeof(PhantomKeypadButton), "ComponentNumber", I18NStringKey.ComponentNumberOutOrrangeErrorMessage);
        }
        #endregion

        /// <summary>
        /// For Fixup to work
        /// </summary>
        internal PhantomKeypadButton() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PhantomKeypadButton(string name, DomainDeviceBase belridorParent, ushort componentNumber, PhantomLed correspondingLed)
            : base(name, belridorParent, componentNumber, correspondingLed)
        {
            buttonType = ButtonType.PhantomButton;
        }

        /// <summary>
        /// Gets the ButtonGroup to which this object is assigned.
        /// </summary>
        public override ButtonGroup ButtonGroupAssignedTo
        {
            // Casts the parent to PhantomKeypad, which throws under any other parent type. Returns
            // the first button group, or null when the keypad has none; a keypad built through
            // PhantomKeypad.Create always has one.
            get
            {
                //For PhantomButtonGroup simply assigning it is the same as assigning the first of the radio buttongroups.
                if (((PhantomKeypad)BelridorParent).ChildButtonGroups.Count > 0)
                {
                    return (PhantomButtonGroup)((PhantomKeypad)BelridorParent).ChildButtonGroups[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Leap button reference.
        /// </summary>
        public override UInt32 LEAPButtonNumber
        {
            get
            {
                // The LEAP number equals the component number, so button 12 reports 12.
                return ComponentNumber;
            }
        }

        internal static PhantomKeypadButton Create(string name, DomainDeviceBase belridorParent, ushort componentNumber, PhantomLed led)
        {
            return new PhantomKeypadButton(name, belridorParent, componentNumber, led);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            DomainObjectBase newClone = null;

            // Every supported branch ends in CopySingleChildPropertyInternal, which copies this
            // button's properties onto the chosen target.
            switch (parent.ObjectType)
            {
                case ObjectType.Button:
                    {
                        // Pasting onto an existing keypad button reuses that button as the target,
                        // so no button or LED is created.
                        newClone = (KeypadButton)parent;
                        break;
                    }

                case ObjectType.Device:
                    {
                        // A Device parent that is not a PhantomKeypad leaves newClone null.
                        if (parent is PhantomKeypad)
                        {
                            var newParent = parent as PhantomKeypad;
                            // The area is the keypad's grandparent, and the new name is made
                            // unique among its keypad buttons. The component number is kept, so
                            // button 5 stays 5, while its new LED takes the next free LED number.
                            var area = newParent.BelridorParent.BelridorParent as Area;
                            newClone = newParent.AddNewChildInternal(ObjectType.Button, area.GetNextAvailableNameInList(ObjectType.Button, Name), this.ComponentNumber) as PhantomKeypadButton;
                        }
                        break;
                    }

                case ObjectType.ComponentGroup:
                    {
                        // A component group is itself the target of the copy.
                        newClone = parent;
                        break;
                    }

                default:
                    {
                        // Any other parent type is unsupported and throws.
                        throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
                    }
            }

            CopySingleChildPropertyInternal(newClone);
            return newClone;
        }
    }
}

/*
 * A voice command button on a voice command keypad: a virtual button paired with a VoiceCommandLed
 * and programmed with the dual-action model. It reports the keypad's first button group as its
 * group. Like every VirtualButton, it makes sure at least one engraving entry exists on first
 * access.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class VoiceCommandButton : VirtualButton
    {
        #region Constants

        /// <summary>
        /// Limit on a voice command name's length, declared as a double.
        /// </summary>
        public const double MaxVoiceCommandNameLength = 50;

        #endregion Constants

        #region Constructors

        internal VoiceCommandButton()
        {

        }
        public VoiceCommandButton(string name, DomainDeviceBase belridorParent, ushort componentNumber, VoiceCommandLed correspondingLed)
            : base(name, belridorParent, componentNumber, (VirtualLed)correspondingLed)
        {
            // Sets the button type and attaches a dual-action programming model for new buttons;
            // the parameterless constructor used for loading sets neither.
            this.buttonType = Belridor.Gulliver.DomainObjects.ButtonType.VoiceCommandButton;
            this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.DualActionProgrammingModel);
        }

        #endregion Constructors

        #region Properties

        internal override EngravingPositionList EngravingMembers
        {
            get
            {
                if (engravingMembers == null)
                {
                    engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions");
                    engravingMembers.Fetch();
                    // If nothing is stored, one entry is added, so the list is never empty after
                    // the first read.
                    if (engravingMembers.Count == 0)
                    {
                        engravingMembers.AddNew();
                    }
                }

                return engravingMembers;
            }
        }

        public override ButtonGroup ButtonGroupAssignedTo
        {
            get
            {
                // Assumes the parent is a VoiceCommandKeypad. Returns null when the keypad has no
                // groups, and otherwise the first group, which the keypad constructor creates.
                VoiceCommandKeypad keypad = this.BelridorParent as VoiceCommandKeypad;
                if (keypad.ChildButtonGroups.Count <= 0)
                {
                    return null;
                }
                return (VoiceCommandButtonGroup)keypad.ChildButtonGroups[0];
            }
        }
        #endregion Properties

        #region Methods

        internal static VoiceCommandButton Create(string name, DomainDeviceBase belridorParent, ushort componentNumber, VoiceCommandLed led)
        {
            return new VoiceCommandButton(name, belridorParent, componentNumber, led);
        }

        #endregion Methods
    }
}

/*
 * The single button group of a voice command keypad. It differs from its base only in its object
 * type and in a fixed component number just past the keypad's LED range.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	internal class VoiceCommandButtonGroup : VirtualButtonGroup
	{

        #region Constants

        /// <summary>
        /// VoiceCommandKeypad gives buttons 1 to 4000 and LEDs 4001 to 8000, so 8001 comes after
        /// both ranges.
        /// </summary>
        private const ushort ButtonGroupComponentNumber = 8001;

        #endregion Constants

        #region Constructors

        internal VoiceCommandButtonGroup()
        {

        }

        private VoiceCommandButtonGroup(string name, ProjectDomainObjectBase belridorParent) :
            base(name, belridorParent)
        {
            // Tags newly created groups as voice command groups.
            this.buttonGroupObjectType = Belridor.Gulliver.DomainObjects.ButtonGroupObjectType.VoiceCommandButtonGroup;
        }

        #endregion Constructors

        #region Properties

        public override ushort ComponentNumber
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return ButtonGroupComponentNumber; 
            }
        }

        #endregion Properties

        #region Methods

        internal static VoiceCommandButtonGroup Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new VoiceCommandButtonGroup(name, belridorParent);
        }

        #endregion Methods
    }
}

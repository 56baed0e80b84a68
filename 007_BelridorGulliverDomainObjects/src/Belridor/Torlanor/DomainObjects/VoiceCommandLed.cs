/*
 * The LED paired with a voice command button. The component number it writes out is derived from
 * the button's number plus a reserved offset. When no button is found, it falls back to its stored
 * number and logs an information entry.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class VoiceCommandLed : VirtualLed
    {
        #region Constructors

        internal VoiceCommandLed()
        {

        }

        protected VoiceCommandLed(string name, ProjectDomainObjectBase belridorParent, ushort componentNumber) :
            base(name, belridorParent, componentNumber) 
        {
            this.ledType = Belridor.Gulliver.DomainObjects.LedType.VoiceCommandLed;
        }

        #endregion Constructors

        #region Properties

        private static ILogger<VoiceCommandLed> Log
        {
            get
            {
                return BelridorLogging<VoiceCommandLed>.Log;
            }
        }

        #endregion Properties

        #region Methods

        internal static VoiceCommandLed Create(string name, ProjectDomainObjectBase belridorParent, ushort componentNumber)
        {
            return new VoiceCommandLed(name, belridorParent, componentNumber);
        }

        public override ushort CalculateComponentNumber()
        {
            KeypadButton correspondingButton = GetCorrespondingButton();
            
            if (correspondingButton == null)
            {
                // Without a button there is nothing to derive from, so the stored number is kept.
                Log.LogInformation("No corresponding button for {TypeName} led id {LedId}, led number {LedNumber} !",
                GetType().Name, id, ledNumber);
                return ComponentNumber;
            }
         
            // Button number plus VirtualLedOffset minus one: button 1 maps to the offset itself
            // and button 2 to the offset plus one.
            return (ushort)(correspondingButton.ComponentNumber + (uint)ReservedComponentNumbers.VirtualLedOffset -1);

        }

        #endregion Methods
    }
}

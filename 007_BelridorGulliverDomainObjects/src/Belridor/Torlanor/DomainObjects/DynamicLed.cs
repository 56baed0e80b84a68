/*
 * Models an LED on a touchscreen keypad that is paired with a DynamicKeypadButton. It is created
 * either from a touchscreen LED model entry or directly for a given button. Its component number
 * is not stored: it is the button's offset from the first button number, added to the first LED
 * number, with both starting numbers taken from the ancestor DynamicKeypad's device info. The
 * paired button is found by asking each of the parent's buttons for its LED, with the button given
 * at creation as a fallback. Under an audio keypad user interface the LED maps itself to the
 * parent's processors; elsewhere the base Led mapping applies.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class DynamicLed : Led, IDynamicComponent
    {
        /// <summary>
        /// This member variable is temporary as DevDef cannot create this Led so we do not have ledDefintion available
        /// at the time of creation.
        /// </summary>
        private readonly DynamicKeypadButton correspondingButton;
        internal DynamicLed()
        {
        }

        /// <summary>
        /// Records the model entry id. This path leaves correspondingButton unset.
        /// </summary>
        protected DynamicLed(string name, ProjectDomainObjectBase belridorParent,TouchscreenLedInfo ledInfo)
            : base(name, belridorParent)
        {
            

            ledType = LedType.DynamicKeypadLed;
            ledInfoId = ledInfo.Id;
        }

        /// <summary>
        /// No model entry id is set. The button passed in becomes the fallback that
        /// GetCorrespondingButton returns.
        /// </summary>
        protected DynamicLed(string name, ProjectDomainObjectBase belridorParent,DynamicKeypadButton dynamicKeypadButton)
            : base(name, belridorParent)
        {


            ledType = LedType.DynamicKeypadLed;

            correspondingButton = dynamicKeypadButton;
        }


        /// <summary>
        /// Always null, so this class provides no LedInfo.
        /// </summary>
        protected override LedInfo LedInfo
        {
            get { return null; }
        }


        public override DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                return (DomainDeviceBase)GetAncestorObject(ObjectType.DynamicKeypad);
            }
        }


        /// <summary>
        /// Logs when no paired button is found. Example: with first button number 100, first LED
        /// number 200 and a button numbered 103, the result is 200 + (103 - 100) = 203.
        /// </summary>
        public override ushort ComponentNumber
        {
            get
            {
                DynamicKeypadButton correspondingbutton = (DynamicKeypadButton)GetCorrespondingButton();

                if(correspondingbutton==null)
                {
                    Log.LogInformation("No corresponding button for {TypeName} led id {LedId}, led number {LedNumber} !", 
                        GetType().Name,id,this.ledNumber);
                    return (ushort)this.ledNumber;
                }
                return (ushort)(StartingComponentNumber +
                    (correspondingbutton.ComponentNumber - correspondingbutton.StartingComponentNumber));
            }
        }
        /// <summary>
        /// First touchscreen LED component number from the ancestor DynamicKeypad's device info.
        /// </summary>
        public ushort StartingComponentNumber
        {
            get
            {
                DynamicKeypad csDevice =
                    (DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad);
                return (ushort)csDevice.TouchscreenDeviceInfo.FirstTouchscreenLedComponentNumber;
            }
        }

        /// <summary>
        /// Taken from the maximum number of touchscreen LEDs on the ancestor DynamicKeypad.
        /// </summary>
        public ushort MaximumNumberOfComponents
        {
            get
            {
                

                DynamicKeypad csDevice =
                    (DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad);
                return (ushort)csDevice.TouchscreenDeviceInfo.MaxNumberOfTouchscreenLeds;
            }
        }
        

        internal static DynamicLed Create(string name, ProjectDomainObjectBase belridorParent,
          TouchscreenLedInfo ledInfo)
        {
            return new DynamicLed(name, belridorParent, ledInfo);
        }
        internal static DynamicLed Create(string name, ProjectDomainObjectBase belridorParent,DynamicKeypadButton dynamicKeypadButton)
        {
            return new DynamicLed(name, belridorParent, dynamicKeypadButton);
        }
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        /// <summary>
        /// Searches the parent's dynamic buttons for one whose GetCorrespondingLed returns an LED
        /// with this id, so the parent must be a TouchscreenKeypadUserInterface. Falls back to the
        /// button given at creation, and otherwise returns null.
        /// </summary>
        public override KeypadButton GetCorrespondingButton()
        {
            foreach (DynamicKeypadButton tsButton in ((TouchscreenKeypadUserInterface)BelridorParent)
                .GetChildDynamicKeypadButtons())
            {
                DynamicLed correspondingLed = (DynamicLed)tsButton.GetCorrespondingLed();
                if (correspondingLed != null &&
                     correspondingLed.Id == id)
                {
                    return tsButton;
                }
            }
            if(correspondingButton!=null)
            {
                return correspondingButton;
            }
            return null;
        }

        /// <summary>
        /// Under an audio keypad user interface, the LED is mapped to the parent's processors when
        /// at least one exists and a master is set, the same way the button is. Otherwise the base
        /// Led logic decides.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if ((this.GetAncestorObject(ObjectType.TouchscreenKeypadUserInterface) 
                as TouchscreenAudioKeypadUserInterface) != null)
            {
                ReadOnlyCollection<uint> procIds =
                  ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
                uint? masterID = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
                if (procIds.Count > 0 && masterID != null)
                    ObjectToProcessorMap.Add(this, procIds, masterID);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }           
        }

        private static ILogger<DynamicLed> Log
        {
            get { return BelridorLogging<DynamicLed>.Log; }
        }
    }
}

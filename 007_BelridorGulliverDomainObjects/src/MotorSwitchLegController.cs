/*
 * Defines the motor variant of a switch-leg controller. A static constructor registers the
 * validation rules that apply when items are assigned to it, the constructors fix its object type
 * to MOTOR_SWITCHED_OUTPUT, and compilation decides how it is recorded against processors. Each
 * rule is registered with a controller type, AssignItemCommand as the triggering command, and an
 * I18N message key that is reported when the rule breaks. The static constructor runs once, before
 * the first instance is created or any static member is used, so the rules exist before any
 * assignment of this type is validated.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class MotorSwitchLegController : SwitchLegController
    {
        static MotorSwitchLegController()
        {
            // Remote SLC CompatibleWith Switch legController

            RemoteSwitchLegControllerCompatibleWithSwitchLegController.Create(typeof(SwitchLegController), typeof(AssignItemCommand),
                                                                                                        I18NStringKey.Validation_InvalidConfig_RemoteNotCompatibleWithSwitchLeg);

            // AHU Consumer shouldn't be linked with motor SLC. 

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(MotorSwitchLegController), typeof(AssignItemCommand),
                                                                                            I18NStringKey.Validation_InvalidConfig_SwitchLegAssignedToNotCompatibleSwitchLeg);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(MotorSwitchLegController), typeof(AssignItemCommand),
                                                                                            I18NStringKey.Validation_InvalidConfig_PowerVoltage);

            /* When HomeWorks device is recreated within a system, its links have to be recreated by tisystem.exe.
                    Licensing for this device depends on lodram.cpp code to evaluate the number of control stations connected.
                    But tisystem evaluates the licenses before creating the devices. Hence link count usage is not the same.
                    Configuration is not deleted between the system creation and hence this device licenses are not valid.
                    This puts the system in invalid licensing state. In such cases, this error is handled by making feed unique.*/

            UniqueFeedForDevice.Create(typeof(AssignItemCommand), typeof(MotorSwitchLegController),
                                                          I18NStringKey.Validation_InvalidConfig_SwitchLegControllerAlreadyFeedingToAControlDevice);
        }

        /// <summary>
        /// Parameterless construction for use inside this assembly; the base constructor runs
        /// first, then the type is fixed to a motor output.
        /// </summary>
        internal MotorSwitchLegController() : base()
        {
            ObjectType = ObjectType.MotorSwitchLegController;
        }

        protected MotorSwitchLegController(ObjectType objectType, string name, ushort outputNumber, DomainDeviceBase belridorParent)
            : base(objectType, name, outputNumber, belridorParent)
        {
            // The base constructor is handed the caller's objectType, but this assignment runs
            // after it, so every instance built here reports MOTOR_SWITCHED_OUTPUT.
            ObjectType = ObjectType.MotorSwitchLegController;
        }

        /// <summary>
        /// Internal factory that gives code in this assembly access to the protected constructor;
        /// the result is always a MotorSwitchLegController, whatever objectType is passed.
        /// </summary>
        internal static MotorSwitchLegController Create(ObjectType objectType, string name, ushort outputNumber, DomainDeviceBase belridorParent)
        {
            return new MotorSwitchLegController(objectType, name, outputNumber, belridorParent);
        }

        /// <summary>Compiles the user object to processor.</summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Existing Alcon RR products had links between consumers without any inputs - Case 'Remove unassigned Consumers after system compile' is
            // a primary example for Alcon products.
            // Processor only reserves the links if it has any inputs. Sparky links were not part of the processor map, hence they were not considered for linkcount.
            // The non consumer objects were not covered before the processor map feature for radio ra products was implemented.
            // Moving the switch-leg controller assignment to processor map would result in updated linkcount for legacy systems, which includes Alcon products.
            // Hence limiting this to only Alcon products and only if linkcount is defined. A migrated system obviously wont have linkcount from thoes versions.

            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                // For RadioRa product types the controller only adds its own Id to
                // ObjectToProcessorMap, and the inherited processor selection is not run at all.
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                // All other product types keep the inherited compile behaviour unchanged.
                base.CompileProcessorsToTransferTo();
            }
        }
    }
}

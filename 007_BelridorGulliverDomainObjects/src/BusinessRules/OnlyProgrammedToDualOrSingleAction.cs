/*
 * Restricts which programming model a create command may build, before the command runs.
 * ValidateRule defers to a private check that accepts CreateProgrammingModelCommand only for
 * SimpleAWOValcassassPedestal, SimpleDoubleSidedSV2_1_3_Ped or GFSNetworkSimplePowerButtonsOnly.
 * Any other model type is rejected, and every other command passes.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// BR_872734
    /// Pre-VALIDATION
    /// User must select either 'Dual-Action' or 'Single-Action', when GFSNetworkSimplePowerButtonsOnly/SimpleAWOValcassassPedestal/SimpleDoubleSidedSV2_1_3_Ped are chosen.
    /// </summary>
    [OwningProgrammerTeam("Team Now You See Him")]
    class OnlyProgrammedToDualOrSingleAction : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private; instances come from Create, which forwards the command type, domain object type
        /// and message key to the base unchanged.
        /// </summary>
        private OnlyProgrammedToDualOrSingleAction(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {

        }
        public static OnlyProgrammedToDualOrSingleAction Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new OnlyProgrammedToDualOrSingleAction(commandType, domainObjectType, errorMessageStringKey);
        }
        /// <summary>
        /// Narrow BR_872734
        /// Pre-VALIDATION
        /// User must select either 'Dual-Action' or 'Single-Action', when GFSNetworkSimplePowerButtonsOnly/SimpleAWOValcassassPedestal/SimpleDoubleSidedSV2_1_3_Ped are chosen.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool ChecktoValidateGFSpedestalControlStationDevice(ICommand command, IDomainObject target)
        {
            // The cast of ushort.MaxValue is only a starting value and is overwritten before it is
            // compared.
            ObjectType programmingModelObjectType = (ObjectType)ushort.MaxValue;
            // Starts true so that commands other than CreateProgrammingModelCommand pass.
            bool IsValid = true;
            if (command is CreateProgrammingModelCommand)
            {

                programmingModelObjectType = ((CreateProgrammingModelCommand)command).ProgrammingModelObjectType;
                // The two pedestal types and the power-buttons type each set true in separate
                // branches, with the same result. Example: a create command for
                // GFSNetworkSimplePowerButtonsOnly returns true, while one for any other model
                // type drops to the last branch and returns false.
                if (programmingModelObjectType == ObjectType.SimpleAWOValcassassPedestal ||
                    programmingModelObjectType == ObjectType.SimpleDoubleSidedSV2_1_3_Ped)
                   
                {
                    IsValid = true;
                }
                else if (programmingModelObjectType == ObjectType.GFSNetworkSimplePowerButtonsOnly)
                {
                    IsValid = true;
                }
                else
                {
                    IsValid = false;
                }
            }
            return IsValid;
        }
        /// <summary>
        /// Returns the private check's result as it is, so false rejects the command.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            return (ChecktoValidateGFSpedestalControlStationDevice(command, target));
        }
    }
}

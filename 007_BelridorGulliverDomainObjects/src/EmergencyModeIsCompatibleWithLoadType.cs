using System.Linq;
using LoadType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType;
using Infrastructure = Belridor.Gulliver.Infrastructure;
using BRF = Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Check function for determining if the load type can have a given mode
    /// </summary>
    internal class EmergencyModeIsCompatibleWithLoadType : BRF.PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObjectType">The domainObjectType that the business 
        /// rule belongs do</param>
        /// <param name="propertyName">The property that the business rule is to be applied to</param>
        /// <param name="errorMessageStringKey">The errorMessageStringKey for this business rule</param>
        private EmergencyModeIsCompatibleWithLoadType(System.Type domainObjectType, string propertyName,
            Infrastructure.I18N.I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BRF.BusinessRulesErrorCodeEnum.EMERGENCYMODE_NOT_COMPATIBLE_WITH_LOAD_TYPE;
        }
        public static EmergencyModeIsCompatibleWithLoadType Create(System.Type domainObjectType, string propertyName,
            Infrastructure.I18N.I18NStringKey errorMessageStringKey)
        {
            return new EmergencyModeIsCompatibleWithLoadType(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObjectType">The domainObjectType that the business 
        /// rule belongs do</param>
        /// <param name="commandType">The command that the business rule is to be applied to</param>
        /// <param name="errorMessageStringKey">The errorMessageStringKey for this business rule</param>
        private EmergencyModeIsCompatibleWithLoadType(System.Type domainObjectType, System.Type commandType,
            Infrastructure.I18N.I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BRF.BusinessRulesErrorCodeEnum.EMERGENCYMODE_NOT_COMPATIBLE_WITH_LOAD_TYPE;
        }
        public static EmergencyModeIsCompatibleWithLoadType Create(System.Type domainObjectType, System.Type commandType,
            Infrastructure.I18N.I18NStringKey errorMessageStringKey)
        {
            return new EmergencyModeIsCompatibleWithLoadType(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        /// <summary>
        /// Apply the function to determine if the emergency mode and 
        /// load type combo is valid.
        /// </summary>
        protected override bool ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target,                                             
                                             object propertyValue)
        {
            bool isValid = true;

            if (target is SwitchLeg)
            {
                // cps = current property to business rule was applied to
                EmergencyModeType cpsEmergencyModeType = (EmergencyModeType) propertyValue;

                SwitchLeg switchLeg = (SwitchLeg)target;
                LoadType cpsLoadType = switchLeg.GetFixtureAssignments()[0].AssignedFixture.LoadType;

                // determine if EM setting is compatible with load type
                if (cpsEmergencyModeType.IsEmergencyModeType() && !cpsLoadType.IsColorTempLoad())
                {
                    if (cpsLoadType.SupportsEmergencyOnlyWithEmergencyController())
                    {
                        isValid = switchLeg.CanSetAsEmergency;
                    }
                    else
                    {
                        isValid = cpsLoadType.SupportsEmergencyMode();
                    }
                }

                if (isValid && switchLeg.IsAlwaysEmergency() &&
                   (   (cpsEmergencyModeType == EmergencyModeType.Normal) 
                    || (cpsEmergencyModeType == EmergencyModeType.NormalEmergency)))
                {
                    isValid = false;
                }
            }
            else if (target is GraphicalFixtureAssignment)
            {
                //check if domain object is fixture assignment
                GraphicalFixtureAssignment gfa = (GraphicalFixtureAssignment)target;

                bool newEmergencyValue = (bool)propertyValue;
                isValid = gfa.AssociatedFixture.IsAlwaysEmergency ? newEmergencyValue : true;
                if (isValid && newEmergencyValue && gfa.AssociatedFixture.LoadType.SupportsEmergencyOnlyWithEmergencyController())
                {
                    isValid = gfa.AssociatedDomainObject.CanSetAsEmergency;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Apply the function to determine if the command can be executed.
        /// </summary>
        protected override bool ValidateRule(Infrastructure.CommandFramework.ICommand command,
                                             Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            bool isValid = true;

            if (command is Commands.SetEmergencyLevelForSwitchLegAndGraphicalItem && target is SwitchLeg)
            {
                Commands.SetEmergencyLevelForSwitchLegAndGraphicalItem castCommand = (Commands.SetEmergencyLevelForSwitchLegAndGraphicalItem)command;

                System.Collections.Generic.List<GraphicalObjectBase> items = castCommand.CommandParameters[0] as System.Collections.Generic.List<GraphicalObjectBase>;

                if ((EmergencyModeType)castCommand.CommandParameters[2] != EmergencyModeType.Emergency && items.Any())
                {
                    isValid = !items.OfType<GraphicalFixtureAssignment>().Any(gdo => gdo.AssociatedFixture.IsAlwaysEmergency);
                }
            }
            else if (command is Commands.MergeLoadCommand && target is SwitchLeg)
            {
                SwitchLeg source = ((Commands.MergeLoadCommand)command).Source;
                SwitchLeg destinationSwitchLeg = (SwitchLeg)target;
                isValid = ((Project.Fetch().AreELCDsAllowedInProjectPreference.HasValue == false
                    || Project.Fetch().AreELCDsAllowedInProjectPreference == false)
                && !EmergencyModeTypeExtensionMethods.IsEmergencyModeType(destinationSwitchLeg.EmergencyModeType)
                && source.IsAlwaysEmergency()) ? false : true;
            }

            return isValid;
        }
    }
}

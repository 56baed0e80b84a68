/*
 * Pre-validation rule that keeps receptacle loads away from zones, switch legs and fixtures that
 * are not backed by receptacle devices. One constructor and factory pair binds it to command types
 * and the other to a LoadType property change, and each pair has its own ValidateRule overload.
 * Both overloads return true at once unless the configured product type supports receptacle
 * devices with load. On the command path, new or pasted switch legs and zones with a receptacle
 * load are refused. On the property path, changing a zone or fixture to a receptacle load is
 * refused while any of its assignments lacks a receptacle device.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.DomainObjects.Commands;

    /// <summary>
    /// Business rule to allow only a receptacle device to be added to the Zone with NonDimReceptacle/NonDimPSContact load not !  
    /// </summary>
    internal class CanAddLoadToZoneRule : PreValidationBusinessRuleBase
    {
        #region Constructor(s)
        /// <summary>
        /// Constructor for CanAddLoadToZoneRule
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private CanAddLoadToZoneRule(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAddLoadToZoneRule</returns>
        public static CanAddLoadToZoneRule Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAddLoadToZoneRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// This method is used to validate the business rule before executing a command.
        /// </summary>
        /// <param name="command"> Command that may be executed if this rule passed validation </param>
        /// <param name="target"> Object on which the command will be executed</param>
        /// <returns> true if a rule validates successfully, false otherwise.</returns>        
        protected override bool ValidateRule(Infrastructure.CommandFramework.ICommand command, Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            // Product gate: when receptacle devices with load are unsupported, every command is
            // allowed.
            if (GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported())
            {
                if (command is AddNewSwitchLegAndAssignToZoneCommand)
                {
                    // The zone is read from the first command parameter; if that parameter is not
                    // a Zone, the command is not checked and passes.
                    Zone zone = ((object[])command.CommandParameters)[0] as Zone;
                    if (zone != null)
                    {
                        // Both the zone's current load type and the load type of the switch leg
                        // being added must be non-receptacle; either one being a receptacle load
                        // blocks the command.
                        return (!zone.LoadType.IsReceptacleLoad() && !(command as AddNewSwitchLegAndAssignToZoneCommand).LoadType.IsReceptacleLoad());
                    }
                }
                else if (command is AddNewSwitchLegWithLoadTypeCommand)
                {
                    return (!(command as AddNewSwitchLegWithLoadTypeCommand).LoadType.IsReceptacleLoad());
                }
                else if (command is PasteCommand)
                {
                    // A pasted Zone is checked first. Only when the source is not a Zone is it
                    // tried as a SwitchLeg, and any other source passes.
                    Zone zone = (command as PasteCommand).Source as Zone;
                    if (zone != null)
                    {
                        return (!zone.LoadType.IsReceptacleLoad());
                    }
                    else
                    {
                        SwitchLeg switchleg = (command as PasteCommand).Source as SwitchLeg;
                        if (switchleg != null)
                        {
                            return (!switchleg.LoadType.IsReceptacleLoad());
                        }
                    }
                }
            }

            // Reached for unsupported products, unmatched command types, and commands whose zone
            // or paste source could not be resolved.
            return true;
        }

        #endregion
        #region Constructor(s)
        /// <summary>
        /// Constructor for CanAddLoadToZoneRule
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="propertyName">name of the property on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private CanAddLoadToZoneRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        #endregion

        #region Method(s)
        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="propertyName">name of the property on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAddLoadToZoneRule </returns>
        public static CanAddLoadToZoneRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return (new CanAddLoadToZoneRule(domainObjectType, propertyName, errorMessageStringKey));
        }
        /// <summary>
        /// This method is used to perform any business logic before commit.
        /// </summary>
        /// <param name="target"> domain object that should be pre-validated. </param>
        /// <param name="propertyValue"> Changed property value based on which validation needs to be performed </param>
        /// <returns> true if pre-validation succeeds, false otherwise.</returns>
        protected override bool ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target, object propertyValue)
        {
            if (GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported())
            {
                if (target is Zone)
                {
                    Zone zone = (Zone)target;
                    // propertyValue is unboxed to LoadType, so this overload must only be bound to
                    // a property of that type. Non-receptacle values always pass.
                    if (((LoadType)propertyValue).IsReceptacleLoad())
                    {
                        // Fails if even one assigned switch leg has no associated receptacle
                        // device. A zone with three switch legs, one of them without receptacle
                        // devices, rejects the change. A zone with no assigned switch legs accepts
                        // it, because Any over an empty sequence is false.
                        if (zone.GetAssignedSwitchLegs().Any(swl => !swl.GetAllAssociatedReceptacleDevices().Any()))
                        {
                            return false;
                        }
                    }
                }
                else if (target is Fixture)
                {
                    Fixture fixture = (Fixture)target;
                    if (((LoadType)propertyValue).IsReceptacleLoad())
                    {
                        // Same test for fixtures, applied to each fixture assignment instead of
                        // each switch leg.
                        if (fixture.GetAllFixtureAssignments().Any(fa => !fa.GetAssociatedReceptacleDevices().Any()))
                        {
                            return false;
                        }
                    }
                }
            }

            // Targets other than Zone and Fixture are never checked.
            return true;
        }

        #endregion
    }
}

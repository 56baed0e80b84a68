/*
 * Pre-validation rule that rejects a new blink-warning timeout when it is longer than the
 * after-hours timeout already set on the same Domain or OccupancyGroup. Instances come only from
 * the two Create factories: one binds the rule to a property change and the other to a command
 * type. The base class calls ValidateRule with the target object and the proposed value. Targets
 * of any other type always pass.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// BlinwarnRules: Greater Than AfterHoursTimeout
    /// </summary>
    internal class BlinkwarnRulesGreaterThanAfterHoursTimeout : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor of BlinkwarnRules.GreaterThanAfterHoursTimeout class
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="propertyName">name of the property on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private BlinkwarnRulesGreaterThanAfterHoursTimeout(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command-bound variant. The base constructor receives the command type first and the
        /// domain object type second, the reverse of this constructor's parameter order.
        /// </summary>
        private BlinkwarnRulesGreaterThanAfterHoursTimeout(Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="propertyName">name of the property on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of BlinkwarnRules.GreaterThanAfterHoursTimeout class</returns>
        public static BlinkwarnRulesGreaterThanAfterHoursTimeout Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return (new BlinkwarnRulesGreaterThanAfterHoursTimeout(domainObjectType, propertyName, errorMessageStringKey));
        }

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of BlinkwarnRules.GreaterThanAfterHoursTimeout class</returns>
        public static BlinkwarnRulesGreaterThanAfterHoursTimeout Create(Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Factory for the command-bound variant. It keeps the same domain-object-first
            // argument order as the property factory.
            return (new BlinkwarnRulesGreaterThanAfterHoursTimeout(domainObjectType, commandType, errorMessageStringKey));
        }

        /// <summary>
        /// This method is used to perform any business logic before commit.
        /// </summary>
        /// <param name="target"> domain object that should be pre-validated. </param>
        /// <param name="propertyValue"> Changed property value based on which validation needs to be performed </param>
        /// <returns> true if pre-validation succeeds, false otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Pattern matching on the runtime type picks the object whose AfterHoursTimeout is
            // compared. The cast of propertyValue to int is an unboxing, so the proposed value
            // must arrive as a boxed int or an InvalidCastException is thrown.
            switch (target)
            {
                case Domain:
                    {
                        var domain = (Domain)target;
                        // Fails only when an after-hours timeout is set above zero and is strictly
                        // smaller than the proposed value. With AfterHoursTimeout 300, a value of
                        // 600 fails and 300 passes; with AfterHoursTimeout 0, any value passes.
                        if (domain.AfterHoursTimeout > 0 && domain.AfterHoursTimeout < (int)propertyValue)
                        {
                            return false;
                        }

                        break;
                    }

                case OccupancyGroup:
                    {
                        OccupancyGroup occupancyGroup = (OccupancyGroup)target;
                        // Same comparison as for Domain, applied to the occupancy group's own
                        // after-hours timeout.
                        if (occupancyGroup.AfterHoursTimeout > 0 && occupancyGroup.AfterHoursTimeout < (int)propertyValue)
                        {
                            return false;
                        }

                        break;
                    }
            }

            // Reached by both passing cases and by any target that is neither a Domain nor an
            // OccupancyGroup.
            return true;
        }
    }
}

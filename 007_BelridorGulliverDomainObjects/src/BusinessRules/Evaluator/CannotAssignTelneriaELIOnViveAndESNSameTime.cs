/*
 * Guards sensor assignment so that a sensor's processor associations are either all on energy
 * TriPak hubs or all on other processors, never a mix. It overrides Validate directly and inspects
 * only AssignItemCommand calls targeting a Sensor whose child is a DeviceSensorAssociation
 * parented by a Processor. The kind of the new processor decides the check against the sensor's
 * existing associations. On failure it throws PreValidationException instead of returning false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules.Evaluator
{
    internal class CannotAssignTelneriaELIOnViveAndESNSameTime : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private CannotAssignTelneriaELIOnViveAndESNSameTime(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The error code is set by casting the lower-limit constant into the error-code enum.
            base.businessRulesErrorCodeEnum = (BusinessRulesErrorCodeEnum)BusinessRulesExceptionLowerLimit.CANNOT_ASSIGN_ELI_ON_VIVE_AND_ESN_SAME_TIME;
            // This overwrites the errorMessageStringKey passed to Create, so the caller's key
            // never reaches the thrown exception.
            base.errorMessageStringKey = (I18NStringKey)I18NConstants.CANNOT_ASSIGN_ELI_ON_VIVE_AND_ESN_SAME_TIME;
        }

       
        public static CannotAssignTelneriaELIOnViveAndESNSameTime Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignTelneriaELIOnViveAndESNSameTime(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Overriding Validate itself lets the rule throw on failure rather than only report it.
        /// </summary>
        public override bool Validate(ICommand command, IDomainObject target)
        {
            bool ruleStatus = true;
            // Any other target or command passes untouched.
            if (target is Sensor && command is AssignItemCommand)
            {
                Sensor sensor = target as Sensor;
                DeviceSensorAssociation dsAssoc = (command as AssignItemCommand).Child as DeviceSensorAssociation;
                // A child that is not a DeviceSensorAssociation, or one without a Processor
                // parent, leaves ruleStatus true.
                if (dsAssoc != null)
                {
                    Processor procToAssigned = dsAssoc.BelridorParent as Processor;
                    if (procToAssigned != null)
                    {
                        if (procToAssigned.ParentEnclosureType.IsEnergyTriPakHub())
                        {
                            // For a hub processor, every existing association must also be on a
                            // hub, and one without a processor parent counts as non-hub; with no
                            // existing associations, All returns true and the rule passes.
                            ruleStatus = sensor.GetAssignedDeviceSensorAssociation().All(ds =>
                            {
                                Processor assignedProc = ds.BelridorParent as Processor;
                                return assignedProc is null ? false : assignedProc.ParentEnclosureType.IsEnergyTriPakHub();
                            });
                        }
                        else
                        {
                        // For a non-hub processor, the rule fails if any existing association is
                        // on a hub; for example, an existing hub association plus a new standard
                        // processor fails.
                        ruleStatus = !sensor.GetAssignedDeviceSensorAssociation().Any(ds =>
                        {
                            Processor assignedProc = ds.BelridorParent as Processor;
                                return assignedProc is null ? false : assignedProc.ParentEnclosureType.IsEnergyTriPakHub();
                        });
                        }
                    }
                }

                if (!ruleStatus)
                {
                    // Failure always throws, using the overridden message key and error code.
                    throw new PreValidationException(errorMessageStringKey, businessRulesErrorCodeEnum);
                }
            }
            // This line is reached only with true, because every false result throws first.
            return ruleStatus;
        }
    }
}

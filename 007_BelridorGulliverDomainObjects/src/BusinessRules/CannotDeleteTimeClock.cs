/*
 * Decides whether a TimeClock may be deleted, based on its TimeClockType, its initial state and
 * its siblings under the owning Domain. Only a DeleteCommand on a TimeClock that is not
 * IsSystemTimeclock and whose parent is a Domain is examined; everything else passes. A Default
 * clock must not be the last Default clock, and the last one starting in VacationLockout is
 * rejected by exception. VacationMode clocks depend on configuration, and every other type is
 * refused.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of last time clock.
    /// </summary>
    internal class CannotDeleteTimeClock : PreValidationBusinessRuleBase
    {
        private CannotDeleteTimeClock(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the inherited error code; it is also handed to the exception thrown in the
            // vacation lockout case.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TimeclockCannotBeDeletedError;
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteTimeClock"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteTimeClock"/></returns>
        public static CannotDeleteTimeClock Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteTimeClock(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts valid, so every case not examined below passes.
            bool result = true;

            var deleteCommand = command as DeleteCommand;
            TimeClock timeClockToBeDeleted = target as TimeClock;
            // A clock with IsSystemTimeclock set is not examined and passes, as does any
            // non-delete command or non-TimeClock target.
            if (timeClockToBeDeleted != null && deleteCommand != null && !timeClockToBeDeleted.IsSystemTimeclock)
            {
                Domain domain = timeClockToBeDeleted.BelridorParent as Domain;
                // A clock whose parent is not a Domain passes.
                if (domain != null)
                {
                    if (timeClockToBeDeleted.TimeClockType == TimeClockType.Default)
                    {
                        if (timeClockToBeDeleted.DefaultInitialState == TimeclockEnableStateEnum.VacationLockout)
                        {
                            // Counts Default clocks in the domain that also start in
                            // VacationLockout; the target itself is one of them.
                            var vacationLockoutTimeClocks = domain.ChildTimeClocks.Where(tc => tc.TimeClockType == TimeClockType.Default && tc.DefaultInitialState == TimeclockEnableStateEnum.VacationLockout).ToList();
                            if (vacationLockoutTimeClocks.Count == 1)
                            {
                                // When the target is the only one, the rule throws with a
                                // dedicated string and this rule's error code instead of returning
                                // false.
                                throw new PreValidationException(StringConstants.StringIdCannotDeleteLastVacationLockoutTimeclock, businessRulesErrorCodeEnum);
                            }
                        }

                        // Otherwise a Default clock needs at least one other Default clock in the
                        // domain: 2 Default clocks give true and 1 gives false.
                        result = domain.ChildTimeClocks.Where(tc => tc.TimeClockType == TimeClockType.Default).ToList().Count > 1;
                    }
                    else if (timeClockToBeDeleted.TimeClockType == TimeClockType.VacationMode)
                    {
                        // A VacationMode clock can be deleted only when configuration reports that
                        // vacation mode time clocks are not supported.
                        result = !GulliverConfiguration.Instance.IsVacationModeTimeClockSupported();
                    }
                    else
                    {
                        // No other TimeClockType can be deleted while its parent is a Domain.
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}

/*
 * Keeps a by-day schedule's start date before its end date and not in the past. The rule is bound
 * to one property name, and ValidateRule sends StartDate and EndDate values to their own checks
 * while passing any other property. A null value passes and a value that is not a CustomDate
 * fails. A broken ordering is reported by throwing PreValidationException rather than by returning
 * false.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class StartDateShouldBeLessThanEndDate : PreValidationBusinessRuleBase
    {
        private const string StartDateProperty = "StartDate";
        private const string EndDateProperty = "EndDate";

        private StartDateShouldBeLessThanEndDate(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static StartDateShouldBeLessThanEndDate Create(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new StartDateShouldBeLessThanEndDate(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Runs ValidateRule directly in place of the base implementation.
        /// </summary>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            return this.ValidateRule(target, propertyValue);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool result = true;

            switch (this.PropertyName)
            {
                case StartDateProperty:
                    result = this.ValidateStartDate(target, propertyValue);
                    break;
                case EndDateProperty:
                    result = this.ValidateEndDate(target, propertyValue);
                    break;
            }

            return result;
        }

        private bool ValidateEndDate(IDomainObject target, object propertyValue) 
        {
            if (propertyValue == null)
            {
                return true;
            }

            if (IsValidDate(propertyValue))
            {
                    // The other bound is read from the target as it stands, so the new end date is
                    // compared with the stored start date. With no start date set, any end date
                    // passes.
                    CustomDate startDateValue = (target as TimeClockEventScheduleByDay).StartDate;
                    CustomDate endDateValue = (CustomDate)propertyValue;
                if (startDateValue != null)
                {
                    CustomDate defaultDate = CustomDate.FromDateTime(DateTime.Today);
                    // An end date equal to today fails even when the start is earlier. So does one
                    // on or before the start, for example a start and an end on the same day.
                    if (endDateValue.Equals(defaultDate) || (endDateValue <= startDateValue))
                    {
                        throw new PreValidationException(this.errorMessageStringKey);
                    }
                }
                return true;
            }

            return false;
        }

        private bool ValidateStartDate(IDomainObject target, object propertyValue)
        {
            if (propertyValue == null)
            {
                return true;
            }

            if (IsValidDate(propertyValue))
            {
                CustomDate endDateValue = (target as TimeClockEventScheduleByDay).EndDate;
                CustomDate startDateValue = (CustomDate)propertyValue;
                CustomDate defaultDate = Belridor.Gulliver.Infrastructure.DomainObjectFramework.CustomDate.FromDateTime(DateTime.Today);
                // Today is the earliest allowed start, so a start of today passes. A start of
                // yesterday throws, with its own message key instead of the rule's key.
                if (startDateValue < defaultDate) 
                {
                    throw new PreValidationException(I18NStringKey.StartDateGreaterThanCurrentDateValidationError);
                }

                // The start must be strictly before a stored end date, so equal dates throw.
                if (endDateValue != null && (startDateValue >= endDateValue))
                {                                       
                    throw new PreValidationException(this.errorMessageStringKey);
                }
                return true;
            }

            return false;
        }

        private bool IsValidDate(object propertyValue)
        {
            return (propertyValue is CustomDate);
        }
    }
}

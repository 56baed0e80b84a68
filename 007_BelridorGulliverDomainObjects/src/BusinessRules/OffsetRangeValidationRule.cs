/*
 * Pre-validation rule that limits time offsets in minutes and throws PreValidationException when a
 * limit is exceeded. The property path and AddNewTimeClockEventCommand compare the absolute offset
 * with maxOffsetForAstronomicTime. SetTimePropertiesCommand is instead checked through
 * IsOffsetForTimeTypeValid, which picks the fixed or astronomic limit by time type. Any other
 * command passes. The three factories choose between a single limit and separate fixed and
 * astronomic limits, and all of them use the OutOfRangeValue message key.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A rule to validate the range of time offsets against the maximum offset for fixed and astronomic times.
    /// </summary>
    internal class OffsetRangeValidationRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// This is the only limit in the single-limit constructors and the astronomic limit in the
        /// two-limit one.
        /// </summary>
        private readonly Int32 maxOffsetForAstronomicTime;
        /// <summary>
        /// Set by the command-based constructors, so it stays 0 in the property-based rule.
        /// </summary>
        private readonly Int32 maxOffsetForFixedTime;
        /// <summary>
        /// Formatted in the single-limit constructors and rewritten just before a
        /// SetTimePropertiesCommand failure is thrown, which is why it is not readonly.
        /// </summary>
        private string maxOffSetInHours;

        /// <summary>
        /// Lower bound shown in the SetTimePropertiesCommand error message.
        /// </summary>
        const string minOffSetInHours = "00:00";
        private OffsetRangeValidationRule(Type domainObjectType, string propertyName,
                                        I18NStringKey errorMessageStringKey, Int32 maxOffsetForAstronomicTime)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.maxOffsetForAstronomicTime = maxOffsetForAstronomicTime;
            // The minutes are split into hours and minutes, so 90 becomes hour 1 and minute 30,
            // giving "01:30". DateTime requires the hour to be 0 to 23, so a limit of 1440 minutes
            // or more, or a negative one, throws here.
            this.maxOffSetInHours = new DateTime(1, 1, 1, maxOffsetForAstronomicTime / 60, maxOffsetForAstronomicTime % 60,
        0, DateTimeKind.Unspecified).ToString("hh:mm");
        }

        /// <summary>
        /// Command-based rule with one limit, used for both time types.
        /// </summary>
        private OffsetRangeValidationRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey, Int32 maxOffsetAbsolute)
   : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.maxOffsetForAstronomicTime = maxOffsetAbsolute;
            this.maxOffsetForFixedTime = maxOffsetAbsolute;
            // The limit is formatted the same way as in the property-based constructor.
            this.maxOffSetInHours = new DateTime(1, 1, 1, maxOffsetAbsolute / 60,
maxOffsetAbsolute % 60, 0, DateTimeKind.Unspecified).ToString("hh:mm");
        }

        /// <summary>
        /// Command-based rule with separate limits. maxOffSetInHours stays null until a failure
        /// formats it.
        /// </summary>
        private OffsetRangeValidationRule(Type domainObjectType, Type commandType,
                                        I18NStringKey errorMessageStringKey, Int32 maxOffsetForFixedTime, Int32 maxOffsetForAstronomicTime)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.maxOffsetForAstronomicTime = maxOffsetForAstronomicTime;
            this.maxOffsetForFixedTime = maxOffsetForFixedTime;
        }

        public static OffsetRangeValidationRule Create(Type domainObjectType, string propertyName, Int32 maxOffsetAbsolute)
        {
            return new OffsetRangeValidationRule(domainObjectType, propertyName, I18NStringKey.OutOfRangeValue, maxOffsetAbsolute);
        }

        public static OffsetRangeValidationRule Create(Type domainObjectType, Type commandType, Int32 maxOffsetAbsolute)
        {
            return new OffsetRangeValidationRule(domainObjectType, commandType, I18NStringKey.OutOfRangeValue, maxOffsetAbsolute);
        }

        public static OffsetRangeValidationRule Create(Type domainObjectType, Type commandType, Int32 maxOffsetFixedTIme, Int32 maxOffsetAstronomicalTime)
        {
            return new OffsetRangeValidationRule(domainObjectType, commandType, I18NStringKey.OutOfRangeValue, maxOffsetFixedTIme, maxOffsetAstronomicalTime);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The limit applies to both signs, and the value must fit in a 16-bit integer. With a
            // limit of 120, both -90 and 90 pass, while 150 throws.
            Boolean returnValue = System.Math.Abs(System.Convert.ToInt16(propertyValue)) <= maxOffsetForAstronomicTime;
            if (!returnValue)
            {
                // Throwing instead of returning false lets the message carry 0 and the limit as
                // arguments.
                throw new PreValidationException(errorMessageStringKey, Convert.ToInt32(0), maxOffsetForAstronomicTime);
            }
            return returnValue;
        }

        protected override Boolean ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AddNewTimeClockEventCommand)
            {
                TimeClock tc = (TimeClock)target;
                AddNewTimeClockEventCommand addNewEventCommand = command as AddNewTimeClockEventCommand;

                if (addNewEventCommand != null)
                {
                    // New events are checked against the astronomic limit whatever their time
                    // type.
                    Boolean returnValue = System.Math.Abs(System.Convert.ToInt16(addNewEventCommand.Offset)) <= maxOffsetForAstronomicTime;
                    if (!returnValue)
                    {
                        throw new PreValidationException(errorMessageStringKey, Convert.ToInt32(0), maxOffsetForAstronomicTime);
                    }
                    return returnValue;
                }

            }
            else
            {
                // Every command except AddNewTimeClockEventCommand reaches here, and anything that
                // is not SetTimePropertiesCommand falls through to true.
                SetTimePropertiesCommand setEventPropertiesCommand = command as SetTimePropertiesCommand;
                if (setEventPropertiesCommand != null)
                {
                    Boolean returnValue = IsOffsetForTimeTypeValid(setEventPropertiesCommand.TimeSettings
                        , setEventPropertiesCommand.TimeOffset, maxOffsetForFixedTime, maxOffsetForAstronomicTime);
                    if (!returnValue)
                    {
                        // The message uses the limit that matches the time type. For example,
                        // FixedTime with a fixed limit of 90 is shown as "01:30".
                        int maxOffsetValue = (setEventPropertiesCommand.TimeSettings == BelridorTime.FixedTime) ? maxOffsetForFixedTime : maxOffsetForAstronomicTime;
                        maxOffSetInHours = new TimeSpan(0, maxOffsetValue, 0).ToString(@"hh\:mm");
                        throw new PreValidationException(errorMessageStringKey, minOffSetInHours, maxOffSetInHours);
                    }
                    return returnValue;
                }
            }


            return true;
        }

        /// <summary>
        /// compare offset value with max offset value based on time type
        /// Offset values are positive their is no negative offset observed or specified by design
        /// return false if time type is none of validate time types
        /// </summary>
        /// <param name="belridorTime"></param>
        /// <param name="offset"></param>
        /// <param name="maxOffsetForFixedTime"></param>
        /// <param name="maxOffsetForAstronmoicTime"></param>
        /// <returns></returns>
        public static Boolean IsOffsetForTimeTypeValid(BelridorTime belridorTime, Int32 offset, Int32 maxOffsetForFixedTime, Int32 maxOffsetForAstronmoicTime)
        {
            Boolean result = false;
            if (offset >= 0)
            {
                result = belridorTime == BelridorTime.FixedTime ? offset <= maxOffsetForFixedTime : offset <= maxOffsetForAstronmoicTime;
            }
            return result;
        }
    }
}

/*
 * Extension helpers on enums: a non-generic parse that accepts an exact member name or a defined
 * number, and a telemetry check that is true only for ActiveVariableState.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public static class EnumExtensionMethods
    {
        /// <summary>
        /// The extended instance serves only as the result on failure. Names match case-sensitively
        /// and only when value is a string, so "foo" fails for a member Foo. Both 3 and "3" succeed
        /// if 3 is defined. A number too large for the underlying type makes Convert.ChangeType
        /// throw instead of returning false.
        /// </summary>
        public static bool TryParse(this Enum theEnum, Type enumType, Object value, out Enum result)
        {
            int number;
            result = theEnum;
            foreach (var x in Enum.GetNames(enumType))
            {
                if (x.Equals(value))
                {
                    result = (Enum)Enum.Parse(enumType, value.ToString());
                    return true;
                }
            }
            if (int.TryParse(value.ToString(), out number))
            {
                if (Enum.IsDefined(enumType, Convert.ChangeType(value, Enum.GetUnderlyingType(enumType))))
                {
                    result = (Enum)Enum.Parse(enumType, value.ToString());
                    return true;
                }
            }
            return false;
        }

        public static bool SupportsSubsystemLevelTelemetry(this RuntimePropertyNumberEnum value)
        {
            bool supportsSubsystemLevelTelemetry = false;

            if (value == RuntimePropertyNumberEnum.ActiveVariableState)
            {
                supportsSubsystemLevelTelemetry = true;
            }

            return supportsSubsystemLevelTelemetry;
        }

    }
}

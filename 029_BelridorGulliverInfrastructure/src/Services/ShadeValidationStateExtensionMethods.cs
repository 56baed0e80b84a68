/*
 * Extension methods that rank validation states and sort them into groups for callers, where a
 * higher priority means a more severe state.
 */
namespace Belridor.Gulliver.Infrastructure.Services
{
    public static class ShadeValidationStateExtensionMethods
    {
        /// <summary>
        /// Valid and ValidationNotSupported fall through to 0, notices give 1, warnings, Unknown
        /// and WithoutFabric share 2, and Invalid gives 3. Messages for those three middle states
        /// are therefore stored and read together.
        /// </summary>
        public static uint GetPriority(this ShadeValidationState shadeValidationState)
        {
            var priority = uint.MinValue;
            if (shadeValidationState == ShadeValidationState.ValidWithNotices)
            {
                priority = 1;
            }
            else if (shadeValidationState == ShadeValidationState.ValidWithWarnings || shadeValidationState == ShadeValidationState.Unknown || shadeValidationState == ShadeValidationState.WithoutFabric)
            {
                priority = 2;
            }
            else if (shadeValidationState == ShadeValidationState.Invalid)
            {
                priority = 3;
            }
            return priority;
        }

        /// <summary>
        /// True for Valid, ValidWithNotices, ValidWithWarnings and WithoutFabric; Invalid, Unknown
        /// and ValidationNotSupported give false.
        /// </summary>
        public static bool ShadeValidatedWithInfo(this ShadeValidationState shadeValidationState)
        {
            var result = false;
            if (shadeValidationState == ShadeValidationState.Valid || shadeValidationState == ShadeValidationState.ValidWithNotices || shadeValidationState == ShadeValidationState.ValidWithWarnings || shadeValidationState == ShadeValidationState.WithoutFabric)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The same set as ShadeValidatedWithInfo plus Invalid; every other state gives false,
        /// Unknown and ValidationNotSupported among them.
        /// </summary>
        public static bool IsShadeValidated(this ShadeValidationState shadeValidationState)
        {
            var result = false;
            if (shadeValidationState == ShadeValidationState.Valid || shadeValidationState == ShadeValidationState.ValidWithNotices || shadeValidationState == ShadeValidationState.Invalid || shadeValidationState == ShadeValidationState.ValidWithWarnings || shadeValidationState == ShadeValidationState.WithoutFabric)
            {
                result = true;
            }
            return result;
        }
    }
}

/*
 * Gives the value that marks a lighting command parameter as unaffected, plus a separate form of
 * that value for storage in the database.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public static class AssignmentCommandParameterTypeExtensionMethods
    {
        /// <summary>
        /// AutoVibrancy maps to 0, the six listed colour parameters map to int.MinValue, and every
        /// other type maps to 0xFF00 (65280).
        /// </summary>
        public static int GetUnaffectedValue(this AssignmentCommandParameterType type)
        {
            switch (type)
            {
                case AssignmentCommandParameterType.AutoVibrancy:
                    return 0x000000;

                case AssignmentCommandParameterType.Vibrancy:
                case AssignmentCommandParameterType.CIE1931X:
                case AssignmentCommandParameterType.CIE1931Y:
                case AssignmentCommandParameterType.ColorSwatchTemplateID:
                case AssignmentCommandParameterType.WarmDimCurveId:
                case AssignmentCommandParameterType.CCT:
                    return int.MinValue;

                default:
                    return 0xFF00;
            }
        }

        /// <summary>
        /// Differs from GetUnaffectedValue only for ColorMode, which is 0 here instead of 0xFF00.
        /// AutoVibrancy is 0 in both forms, and Vibrancy stays int.MinValue.
        /// </summary>
        public static int GetDatabaseUnaffectedValue(this AssignmentCommandParameterType type)
        {
            switch (type)
            {
                case AssignmentCommandParameterType.AutoVibrancy:
                case AssignmentCommandParameterType.ColorMode:
                    return 0;

                default:
                    return type.GetUnaffectedValue();
            }
        }
    }
}

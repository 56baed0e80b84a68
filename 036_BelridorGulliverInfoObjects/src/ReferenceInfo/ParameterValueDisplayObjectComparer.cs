/*
 * Orders dropdown rows. Rows with the same command and label compare as equal. Rows whose command
 * is Unaffected or one of the two security flash commands sort first. All other rows sort by
 * value, from highest to lowest.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    [BelridorLogging]
    public class ParameterValueDisplayObjectComparer : System.Collections.Generic.IComparer<ParameterValueDisplayObject>
    {
        /**
        *\fn public int Compare(ParameterValueDisplayObject parameterValueDisplayObject1, ParameterValueDisplayObject parameterValueDisplayObject2);
        * @brief \n To Compare ParameterValueDisplayObject.
        * @param[in] parameterValueDisplayObject1 The parameterValueDisplayObject1.
        * @param[in] parameterValueDisplayObject2 The parameterValueDisplayObject2.
        * @returns Comparison of ParameterValueDisplayObject.
        */
        public int Compare(ParameterValueDisplayObject parameterValueDisplayObject1,
            ParameterValueDisplayObject parameterValueDisplayObject2)
        {
            if (parameterValueDisplayObject1 != null && parameterValueDisplayObject2 != null
                && (parameterValueDisplayObject1.DisplayObjectCommand == parameterValueDisplayObject2.DisplayObjectCommand)
                && (parameterValueDisplayObject1.DisplayString.Equals(parameterValueDisplayObject2.DisplayString)))
            {
                return 0;
            }
            else if (this.IsNonIntegralValue(parameterValueDisplayObject1)
                && this.IsNonIntegralValue(parameterValueDisplayObject2))
            {
                return 0;
            }
            else if (this.IsNonIntegralValue(parameterValueDisplayObject1))
            {
                return -1;
            }
            else if (this.IsNonIntegralValue(parameterValueDisplayObject2))
            {
                return 1;
            }
            else
            {
                // Sorts by descending value: comparing 75 with 25 gives 25 - 75 = -50, so the 75
                // row sorts before the 25 row.
                return parameterValueDisplayObject2.DisplayValue - parameterValueDisplayObject1.DisplayValue;
            }
        }


        /**
        *\fn private bool IsNonIntegralValue(ParameterValueDisplayObject parameterValueDisplayObject);
        * @brief \n To check if non Integral Value.
        * @param[in] parameterValueDisplayObject parameterValueDisplayObject.
        * @returns is non Integral value.
        */
        private bool IsNonIntegralValue(ParameterValueDisplayObject parameterValueDisplayObject)
        {
            bool isNonIntegralValue = false;
            // A null row counts as non-integral, as do rows with the Unaffected and the two
            // security flash commands; these rows are kept out of the value ordering.
            if (parameterValueDisplayObject == null ||
                parameterValueDisplayObject.DisplayObjectCommand == AssignmentCommandType.Unaffected ||
                parameterValueDisplayObject.DisplayObjectCommand == AssignmentCommandType.GoToSecurityFlash ||
                parameterValueDisplayObject.DisplayObjectCommand == AssignmentCommandType.GoToSecuritySwitchedFlash)
            {
                isNonIntegralValue = true;
            }
            return isNonIntegralValue;
        }
    }
}

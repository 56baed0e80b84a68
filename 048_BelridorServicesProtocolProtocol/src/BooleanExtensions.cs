/*
 * Converts booleans to and from the lower-case wire text "true" and "false".
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public static class  BooleanExtensions
    {
        private const string falseText = "false";
        private const string trueText = "true";

        public static bool? ParseBooleanIntegrationString(string value)
        {
            // The comparison ignores case: "TRUE" or "True" gives true, while any other text such
            // as "yes" or "1" gives null.
            string upperValue = value.ToUpperInvariant();
            if (upperValue == trueText.ToUpperInvariant())
            {
                return true;
            }
            else if (upperValue == falseText.ToUpperInvariant())
            {
                return false;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Always writes lower case, which the parser reads back.
        /// </summary>
        public static string ToIntegrationString(this bool value)
        {
            if (value)
            {
                return trueText;
            }
            else
            {
                return falseText;
            }
        }
    }
}

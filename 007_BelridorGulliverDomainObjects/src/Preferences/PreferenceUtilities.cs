/*
 * Converts a preference's stored text into a boxed typed value, chosen by its
 * PreferenceValueTypes. The result is a float, int, ulong, bool, enum value, DateTime or the
 * string itself, returned as object. Parse failures for the strict types are caught into one local
 * error and handled once at the end: either rethrown as a BelridorException with the
 * invalid-preference-value code, or turned into a null result. The nullable bool and date kinds
 * use TryParse instead, so they give null on bad text and never raise.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public static class PreferenceUtilities
    {
        /// <summary>
        /// Returns null for any type the switch does not handle. Example: ("1.5", Float, ...,
        /// false) gives 1.5f, ("abc", Int, ..., false) gives null, and ("abc", Int, ..., true)
        /// throws.
        /// </summary>
        public static object ParsePreferenceValue(string stringValue, PreferenceValueTypes type, string enumTypeString, bool errOnInvalid)
        {
            object toReturn = null;
            Type innerType;
            Exception error = null;

            switch (type)
            {
                case PreferenceValueTypes.Float:
                    try
                    {
                        // Float text is read with the invariant number format, so "1.5" means one
                        // and a half whatever the machine culture is; the Int, UInt64 and Bool
                        // cases below pass no format provider.
                        toReturn = float.Parse(stringValue, NumberFormatInfo.InvariantInfo);
                    }
                    catch (ArgumentException ae)
                    {
                        error = ae;
                    }
                    catch (FormatException fe)
                    {
                        error = fe;
                    }
                    break;

                case PreferenceValueTypes.Enum:
                case PreferenceValueTypes.MultiSelectEnum:
                    // Type.GetType returns null when the name does not resolve; Enum.Parse then
                    // throws ArgumentNullException, which derives from ArgumentException and so
                    // lands in the same error path. Both enum kinds share this parse.
                    innerType = Type.GetType(enumTypeString);
                    try
                    {
                        toReturn = Enum.Parse(innerType, stringValue);
                    }
                    catch (ArgumentException ae)
                    {
                        error = ae;
                    }
                    break;

                case PreferenceValueTypes.String:
                    toReturn = stringValue;
                    break;

                case PreferenceValueTypes.Int:
                    try
                    {
                        // An OverflowException from out-of-range text, such as "-1" for the UInt64
                        // case, is caught into the same error path, so errOnInvalid decides the
                        // outcome.
                        toReturn = int.Parse(stringValue);
                    }
                    catch (ArgumentException ae)
                    {
                        error = ae;
                    }
                    catch (FormatException fe)
                    {
                        error = fe;
                    }
                    catch (OverflowException oe)
                    {
                        error = oe;
                    }
                    break;

                case PreferenceValueTypes.UInt64:
                    try
                    {
                        toReturn = ulong.Parse(stringValue);
                    }
                    catch (ArgumentException ae)
                    {
                        error = ae;
                    }
                    catch (FormatException fe)
                    {
                        error = fe;
                    }
                    catch (OverflowException oe)
                    {
                        error = oe;
                    }
                    break;

                case PreferenceValueTypes.Bool:
                    try
                    {
                        toReturn = bool.Parse(stringValue);
                    }
                    catch (ArgumentException ae)
                    {
                        error = ae;
                    }
                    catch (FormatException fe)
                    {
                        error = fe;
                    }
                    break;

                case PreferenceValueTypes.NullableBool:
                    {
                        // Unparseable text, including null, gives null without setting error, so
                        // errOnInvalid has no effect for this kind.
                        if (bool.TryParse(stringValue, out var value))
                        {
                            toReturn = value;
                        }
                        else
                        {
                            toReturn = null;
                        }

                        break;
                    }

                case PreferenceValueTypes.DateTimeValue:
                    {
                        // Dates are read with the invariant culture; as with the nullable bool, a
                        // bad value becomes null without setting error.
                        if (DateTime.TryParse(stringValue, I18NManager.InvariantCulture, DateTimeStyles.None, out DateTime validValue))
                        {
                            toReturn = validValue;
                        }
                        else
                        {
                            toReturn = null;
                        }

                        break;
                    }
            }

            if (error != null)
            {
                if (errOnInvalid)
                {
                    throw new BelridorException(I18N.Preferences.Domain.Error.ErrorCodes.INVALID_PREFERENCE_VALUE, error);
                }
                else
                {
                    toReturn = null;
                }
            }

            return toReturn;
        }
    }
}

/*
 * Provides a generic pre-validation rule that checks a value against an inclusive range, a list of
 * allowed values, or both. The kind of check is fixed by whichever private constructor a Create
 * overload calls. Validate chooses the path: when errorStringHasTokens is false it defers to the
 * base class, and when it is true it dispatches by validationType. In the second case a failure
 * throws a PreValidationException that carries the limits for display. Limits can be fixed at
 * creation or fetched from a delegate on each range check, and a converter can change how the
 * limits are shown in the message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class RangeValidationRules<T> : PreValidationBusinessRuleBase
        where T : IComparable<T>
    {
        /// <summary>
        /// Setting this to true makes failures throw with the limits, and setting it to false makes
        /// failures return false through ProcessValidationResult.
        /// </summary>
        private bool errorStringHasTokens;

        private T minValue;
        private T maxValue;

        private string propertyName;

        /// <summary>
        /// BaseValidation is never assigned by any constructor here. Validate sends every value
        /// other than RangeValidation and ListValidation to the combined range-and-list check.
        /// </summary>
        enum ValidationType
        {
            BaseValidation,
            RangeValidation,
            ListValidation,
            RangeAndListValidation
        }

        private ValidationType validationType;
        private T[] listOfValues;
        /// <summary>
        /// Setting this to true makes the thrown exception carry only the two limits, with no
        /// property name or error code.
        /// </summary>
        private bool ignorePropertyNamePlaceHolder;

        /// <summary>
        /// Property to return Min value to be displayed in Error message.
        /// Uses the Culturespecfic value converter if not null otherwise returns minValue.
        /// </summary>
        T MinValueToDisplay
        {
            get
            {
                if (this.cultureBasedValueConverter != null)
                {
                    // The limit is converted to uint, passed through the converter, and then
                    // converted back to T using the invariant culture, so T must convert to and
                    // from uint.
                    return (T)System.Convert.ChangeType(this.cultureBasedValueConverter(System.Convert.ToUInt32(this.minValue)), typeof(T), CultureInfo.InvariantCulture);
                }

                return this.minValue;
            }
        }

        /// <summary>
        /// Property to return Max value to be displayed in Error message.
        /// Uses the Culturespecfic value converter if not null otherwise returns maxValue.
        /// </summary>
        T MaxValueToDisplay
        {
            get
            {
                if (this.cultureBasedValueConverter != null)
                {
                    return (T)System.Convert.ChangeType(this.cultureBasedValueConverter(System.Convert.ToUInt32(this.maxValue)), typeof(T), CultureInfo.InvariantCulture);
                }

                return this.maxValue;
            }
        }

        private CultureBasedValueConverter cultureBasedValueConverter;

        private RangeValidationRules(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T minValue, T maxValue, bool errorStringHasTokens, CultureBasedValueConverter cultureBasedValueConverter = null, bool ignorePropertyNamePlaceHolder = false)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.errorStringHasTokens = errorStringHasTokens;
            validationType = ValidationType.RangeValidation;
            this.cultureBasedValueConverter = cultureBasedValueConverter;
            this.ignorePropertyNamePlaceHolder = ignorePropertyNamePlaceHolder;
        }

        /// <summary>
        /// When this delegate is set, ValidateRule calls it on every range check and overwrites
        /// minValue and maxValue with its result. MinValueToDisplay and MaxValueToDisplay then show
        /// the most recently fetched limits.
        /// </summary>
        private System.Func<System.Tuple<T, T>> methodToGetMinAndMaxValue;

        /// <summary>
        /// This constructor leaves minValue and maxValue at default(T) until the delegate first
        /// runs, and it sets no converter and no placeholder flag.
        /// </summary>
        private RangeValidationRules(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, System.Func<System.Tuple<T, T>> methodToGetMinAndMaxValue, bool errorStringHasTokens)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
            this.methodToGetMinAndMaxValue = methodToGetMinAndMaxValue;
            this.errorStringHasTokens = errorStringHasTokens;
            validationType = ValidationType.RangeValidation;
        }

        /// <summary>
        /// This is for list-only rules, so minValue and maxValue stay at default(T).
        /// </summary>
        private RangeValidationRules(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T[] listOfValues, bool errorStringHasTokens)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
            this.listOfValues = listOfValues;
            this.errorStringHasTokens = errorStringHasTokens;
            validationType = ValidationType.ListValidation;
        }

        private RangeValidationRules(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T minValue, T maxValue, T[] listOfValues, bool errorStringHasTokens)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.listOfValues = listOfValues;
            this.errorStringHasTokens = errorStringHasTokens;
            validationType = ValidationType.RangeAndListValidation;
        }

        /// <summary>
        /// Chains with errorStringHasTokens set to false, so a rule built this way reports failures
        /// by returning false instead of throwing.
        /// </summary>
        private RangeValidationRules(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T minValue, T maxValue)
            : this(domainObjectType, propertyName, errorMessageStringKey, minValue, maxValue, false)
        {
        }

        public static RangeValidationRules<T> Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,
                                                     T minValue, T maxValue, bool errorStringHasTokens)
        {
            return new RangeValidationRules<T>(domainObjectType, propertyName, errorMessageStringKey, minValue, maxValue, errorStringHasTokens);
        }

        public static RangeValidationRules<T> Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,
                                                     System.Func<System.Tuple<T, T>> methodToGetMinAndMaxVale, bool errorStringHasTokens)
        {
            return new RangeValidationRules<T>(domainObjectType, propertyName, errorMessageStringKey, methodToGetMinAndMaxVale, errorStringHasTokens);
        }

        public static RangeValidationRules<T> Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,
                                             T minValue, T maxValue, T[] listOfValues, bool errorStringHasTokens)
        {
            return new RangeValidationRules<T>(domainObjectType, propertyName, errorMessageStringKey, minValue, maxValue, listOfValues, errorStringHasTokens);
        }

        public static RangeValidationRules<T> Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T[] listOfValues, bool errorStringHasTokens)
        {
            return new RangeValidationRules<T>(domainObjectType, propertyName, errorMessageStringKey, listOfValues, errorStringHasTokens);
        }

        public static RangeValidationRules<T> Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,
                                                     T minValue, T maxValue)
        {
            return new RangeValidationRules<T>(domainObjectType, propertyName, errorMessageStringKey, minValue, maxValue);
        }

        /// <summary>
        /// Factory Method: Returns RangeValidationRules with Culture based validation for both min and max value.
        /// </summary>
        /// <param name="converter">If no token is used in error message pass null. This paramater can only 
        /// take a CultureBasedValueConverter object if tokens are expected in Error message. Hence error Message token can also be passed 
        /// if converter is not null.Pass null if tokens are not used in Error Message.</param>                                     
        /// <param name="ignorePropertyNamePlaceHolder">
        ///  When the error message string has name property token(i.e does not have() PropertyName}) as one of the tokens 
        /// (This happens when a common error string is used for multipl properties: for example) then-
        /// this member should be set to true. Since common error string is common for min and max range then error message will be HAS to be raised 
        /// in this case. The other overload is not used in such cases since there can be a condition when the ReportProperty methid can be called with 
        /// ThrowException flag set to false.However in the case of PreValidationExceptions the error/warning has to happen and hence an overload is provided for this.
        /// </param>
        public static RangeValidationRules<T>Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,
                                                    T minValue, T maxValue,
                                                    CultureBasedValueConverter converter, bool ignorePropertyNamePlaceHolder)
        {
            // This overload always sets errorStringHasTokens to true, so its failures throw with
            // converted limits.
            return new RangeValidationRules<T>(domainObjectType, propertyName, errorMessageStringKey, minValue, maxValue, true, converter, ignorePropertyNamePlaceHolder);
        }

        /// <summary>
        /// Factory Method: Returns RangeValidationRules with the default level out of range error message
        /// </summary>
        public static RangeValidationRules<T> Create(System.Type domainObjectType, string propertyName, T minValue, T maxValue)
        {
            // Uses the shared out-of-range message key with ignorePropertyNamePlaceHolder set to
            // true, so the exception gets only the minimum and maximum.
            return new RangeValidationRules<T>(domainObjectType, propertyName, I18NStringKey.PropertyValue_LevelOutOfRange, minValue, maxValue, true, ignorePropertyNamePlaceHolder: true);
        }

        /// <summary>
        /// To show Error messages with Min and Max range we need pass in true for Error string having tokens.
        /// </summary>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // With no tokens, the base class handles validation; otherwise the rule calls its own
            // check methods directly.
            if (!errorStringHasTokens)
            {
                return base.Validate(target, propertyValue);
            }

            switch (validationType)
            {
                case ValidationType.RangeValidation:
                    return ValidateRule(target, propertyValue);
                case ValidationType.ListValidation:
                    return ValidateListRule(target, propertyValue);
                case ValidationType.RangeAndListValidation:
                default:
                    return ValidateRangeAndListRule(target, propertyValue);
            }
        }

        /// <summary>
        /// Validates that Property Value is in the specified Range
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (validationType == ValidationType.ListValidation)
            {
                return ValidateListRule(target, propertyValue);
            }
            if (validationType == ValidationType.RangeAndListValidation)
            {
                return ValidateRangeAndListRule(target, propertyValue);
            }
            if (propertyValue == null) 
            {
                return true;
            }
            // The value is converted to T using the invariant culture, so a boxed int 50 works for
            // T as byte, and so does the string "50". A value outside T's range makes Convert
            // throw OverflowException.
            T lightingZoneLevel = (T)System.Convert.ChangeType(propertyValue, typeof(T), CultureInfo.InvariantCulture);

            // The delegate runs before the comparison, so a range that changes between calls is
            // used at once.
            if (methodToGetMinAndMaxValue != null)
            {
                Tuple<T, T> minMaxValue = methodToGetMinAndMaxValue();
                minValue = minMaxValue.Item1;
                maxValue = minMaxValue.Item2;
            }
            
            T min = minValue;
            T max = maxValue;

            // Both ends are inclusive. For example, with limits 10 and 100, the value 5 gives
            // CompareTo(10) less than 0, so the result is false and goes to
            // ProcessValidationResult.
            bool result = lightingZoneLevel.CompareTo(min) >= 0 && lightingZoneLevel.CompareTo(max) <= 0;

            return ProcessValidationResult(result, lightingZoneLevel);
        }

        /// <summary>
        /// Validates that the Property Value passed only has values from the List given in argument.
        /// </summary>
        private bool ValidateListRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue == null)
            {
                return true;
            }
            T lightingZoneLevel = (T)System.Convert.ChangeType(propertyValue, typeof(T), CultureInfo.InvariantCulture);

            bool result = false;
            // Matching uses Equals after conversion to T, and the loop stops at the first match.
            // An empty list leaves the result false, so every non-null value fails.
            foreach (T value in listOfValues)
            {
                result = lightingZoneLevel.Equals(value);
                if (result)
                {
                    break;
                }
            }

            return ProcessValidationResult(result, lightingZoneLevel);
        }

        /// <summary>
        /// Validates that the Property valuie passed is either in the range specified or present in the list of values given.
        /// </summary>
        private bool ValidateRangeAndListRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue == null) 
            {
                return true;
            }
            T lightingZoneLevel = (T)System.Convert.ChangeType(propertyValue, typeof(T), CultureInfo.InvariantCulture);

            // The range is checked first, and the list is only searched when the value falls
            // outside it. This method never calls the limit delegate. For example, with limits 0
            // and 100 and list {255}, 255 passes through the list and 150 fails.
            bool result = lightingZoneLevel.CompareTo(minValue) >= 0 && lightingZoneLevel.CompareTo(maxValue) <= 0;
            if (!result)
            {
                foreach (T value in listOfValues)
                {
                    result = lightingZoneLevel.Equals(value);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return ProcessValidationResult(result, lightingZoneLevel);
        }


        /// <summary>
        /// Uses errorStringHasTokens to decide whether to throw exception or return false
        /// </summary>
        private bool ProcessValidationResult(bool result, T newValue)
        {
            // A passing result is returned unchanged. A failure returns false only when
            // errorStringHasTokens is false, and from Validate's own path that flag is always
            // true, so a failure there always throws.
            if (result || !errorStringHasTokens)
            {
                return result;
            }

            if (ignorePropertyNamePlaceHolder)
            {
                throw new PreValidationException(errorMessageStringKey, MinValueToDisplay, MaxValueToDisplay);
            }

            // This form carries the PropertyValueOutOfRange code and the property name along with
            // the displayed limits, for messages that include the property name.
            throw new PreValidationException(errorMessageStringKey, BusinessRulesErrorCodeEnum.PropertyValueOutOfRange, propertyName, MinValueToDisplay, MaxValueToDisplay);
        }
    }
}

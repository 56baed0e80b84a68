/*
 * Validates integer text against an inclusive Min to Max range and reports failure with a
 * caller-chosen localized message. Also declares ViewCommandAttribute, a memberless marker for
 * methods.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Globalization;
using System.Windows.Controls;
 
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class IntegerRangeValidator : ValidationRule
    {
        public IntegerRangeValidator()
        {
        }
        int minRange = int.MinValue;
        public int Min
        {
            set { minRange = value; }
            get { return minRange; }
        }
        int maxRange = int.MaxValue;
        public int Max
        {
            set { maxRange = value; }
            get { return maxRange; }
        }
        I18NStringKey errorStringKey;
        /// <summary>
        /// Required, so every instance must set it. Its localized text is formatted with Min and
        /// Max as its two arguments.
        /// </summary>
        public required I18NStringKey ErrorStringKey
        {
            get { return errorStringKey; }
            set { errorStringKey = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int inputValue = 0;
            try
            {
                // Empty text counts as 0. Text beyond the int range, such as "3000000000", makes
                // int.Parse throw OverflowException, which is caught here like any other parse
                // failure. A null or non-string value is caught here too.
                if (((string)value).Length > 0)
                    inputValue = int.Parse((string)value);
            }
            catch (System.Exception)
            {
                return new ValidationResult(false, VisualIdManager.GetManager().GetString(this.ErrorStringKey, Min.ToString(), Max.ToString()));
            }

            if ((inputValue < Min) || (inputValue > Max))
            {
                return new ValidationResult(false, VisualIdManager.GetManager().GetString(this.ErrorStringKey, Min.ToString(), Max.ToString()));
            }

            return new ValidationResult(true, null);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ViewCommandAttribute : Attribute
    {
        public ViewCommandAttribute()
        {
        }
    }

}

/*
 * Wraps a double as a length in feet, with arithmetic, ordering and equality operators, plus a
 * TypeConverter that parses and prints the bare number using a given culture. Every operation
 * works on the single readonly double, so IEEE rules for infinity and NaN apply throughout, except
 * that dividing one Feet by another throws on a zero divisor. The TypeConverter attribute lets
 * property grids and other TypeDescriptor users turn text into Feet and back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Types
{
    /// <summary>
    /// Represents a measurement in feet (i.e. 4 feet, 5.5 feet, etc.).
    /// </summary>
    [TypeConverter(typeof(FeetConverter))]
    public struct Feet : IEquatable<Feet>, IComparable<Feet>
    {
        /// <summary>
        /// The underlying value in feet.
        /// </summary>
        private readonly double value;

        /// <summary>
        /// Construct a <see cref="Feet"/> object from a value in feet.
        /// </summary>
        /// <param name="feet">Number of feet to set the value to.</param>
        public Feet(double feet)
        {
            // Any double is accepted, including negatives, NaN and infinities; default(Feet) holds
            // 0.
            this.value = feet;
        }

        /// <summary>
        /// Implicit conversion from an integer.
        /// </summary>
        /// <param name="feet">An integer containing the feet value to convert to a <see cref="Feet"/> object.</param>
        /// <returns>A <see cref="Feet"/> object initialized with a value in feet.</returns>
        public static implicit operator Feet(int feet)
        {
            // Every int converts to double exactly, so no precision is lost. With both implicit
            // conversions present, an int argument selects this one.
            return new Feet(feet);
        }

        /// <summary>
        /// Implicit conversion from a double.
        /// </summary>
        /// <param name="feet">A double containing the feet value to convert to a <see cref="Feet"/> object.</param>
        /// <returns>A <see cref="Feet"/> object initialized with a value in feet.</returns>
        public static implicit operator Feet(double feet)
        {
            // Allows literals such as 5.5 wherever a Feet is expected. The + and - operators take
            // Feet operands, so mixing a double into them goes through this conversion.
            return new Feet(feet);
        }

        /// <summary>
        /// Gets the number of feet.
        /// </summary>
        public double Value
        {
            // The field is readonly and no member writes it after construction, so a Feet never
            // changes; every operator returns a new value.
            get { return this.value; }
        }

        /// <summary>
        /// Adds two <see cref="Feet"/> objects.
        /// </summary>
        /// <param name="a">The first <see cref="Feet"/> operand.</param>
        /// <param name="b">The second <see cref="Feet"/> operand.</param>
        /// <returns>A <see cref="Feet"/> object representing the sum of the two operands.</returns>
        public static Feet operator +(Feet a, Feet b)
        {
            // Sums follow double rules, so very large values overflow to infinity instead of
            // throwing.
            return new Feet(a.value + b.value);
        }

        /// <summary>
        /// Subtracts one <see cref="Feet"/> object from another.
        /// </summary>
        /// <param name="a">The value to subtract from.</param>
        /// <param name="b">The value to subtract.</param>
        /// <returns>A <see cref="Feet"/> object representing the difference between the two operands.</returns>
        public static Feet operator -(Feet a, Feet b)
        {
            // A difference can be negative, because no sign check is made.
            return new Feet(a.value - b.value);
        }

        /// <summary>
        /// Multiplies a <see cref="Feet"/> object by an integer.
        /// </summary>
        /// <param name="a">The <see cref="Feet"/> operand.</param>
        /// <param name="multiplier">The multiplier.</param>
        /// <returns>A <see cref="Feet"/> object representing the product of the two operands.</returns>
        public static Feet operator *(Feet a, int multiplier)
        {
            // Only int multipliers are declared, so multiplying a Feet by a double does not
            // compile unless the double is converted first.
            return new Feet(a.value * (double)multiplier);
        }

        /// <summary>
        /// Multiplies an integer by a <see cref="Feet"/> object.
        /// </summary>
        /// <param name="multiplier">The multiplier.</param>
        /// <param name="a">The <see cref="Feet"/> operand.</param>
        /// <returns>A <see cref="Feet"/> object representing the product of the two operands.</returns>
        public static Feet operator *(int multiplier, Feet a)
        {
            // Mirrors the previous operator so the integer may sit on either side: 3 * new
            // Feet(1.5) gives 4.5.
            return new Feet(a.value * (double)multiplier);
        }

        /// <summary>
        /// Divides a <see cref="Feet"/> object by an integer.
        /// </summary>
        /// <param name="a">The <see cref="Feet"/> dividend.</param>
        /// <param name="divisor">The divisor.</param>
        /// <returns>A <see cref="Feet"/> object representing the quotient of the two operands.</returns>
        public static Feet operator /(Feet a, int divisor)
        {
            // Unlike division by a Feet, a zero int divisor does not throw: 10 / 0 gives positive
            // infinity and 0 / 0 gives NaN.
            return new Feet(a.value / (double)divisor);
        }

        /// <summary>
        /// Divides a <see cref="Feet"/> object by another <see cref="Feet"/> object.
        /// </summary>
        /// <param name="a">The <see cref="Feet"/> object dividend.</param>
        /// <param name="b">The <see cref="Feet"/> object divisor.</param>
        /// <returns>A double the quotient of the two operands.</returns>
        public static double operator /(Feet a, Feet b)
        {
            // Both operands are lengths, so the result is a plain ratio: 10 feet over 4 feet gives
            // 2.5. Only an exact zero divisor is rejected, so a tiny non-zero divisor can still
            // yield infinity.
            if (b.value == 0)
            {
                throw new DivideByZeroException("Cannot divide by zero when dividing two Feet instances.");
            }

            return a.value / b.value;
        }

        /// <summary>
        /// Returns a string representation of this object.  The string includes the number of feet.
        /// </summary>
        /// <returns>string</returns>
        /// <remarks>When using this method, be sure to specify the culture before calling it, in the case that there feel several cultures used throughout the application.</remarks>
        public override string ToString()
        {
            // Interpolation formats the double with the current thread culture and adds no unit.
            // For example, 5.5 can appear as "5,5" under a comma-decimal culture, and that text
            // may not parse back under a different culture.
            return $"{this.value}";
        }

        /// <summary>
        /// Returns whether or not the provded object is equl to the current object.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>A boolean indicating whether or not the two objects are equal.</returns>
        public override bool Equals(object obj)
        {
            // Only a boxed Feet can be equal, so a boxed double with the same value compares
            // false.
            if (obj is Feet)
            {
                Feet b = (Feet)obj;
                // double.Equals treats NaN as equal to NaN, so == and != report two NaN Feet as
                // equal. The ordering operators compare the raw doubles and return false whenever
                // either operand is NaN.
                return this.value.Equals(b.value);
            }

            return false;
        }

        /// <summary>
        /// Compares two <see cref="Feet"/> objects to see if the left object is less than the right.
        /// </summary>
        /// <param name="left">The <see cref="Feet"/> object on the left side of the less-than comparison.</param>
        /// <param name="right">The <see cref="Feet"/> object on the right side of the less-than comparison.</param>
        /// <returns>A boolean indicating whether or not left is less than right.</returns>
        public static bool operator <(Feet left, Feet right)
        {
            return left.value < right.value;
        }

        /// <summary>
        /// Compares two <see cref="Feet"/> objects to see if the left object is greater than the right.
        /// </summary>
        /// <param name="left">The <see cref="Feet"/> object on the left side of the greater-than comparison.</param>
        /// <param name="right">The <see cref="Feet"/> object on the right side of the greater-than comparison.</param>
        /// <returns>A boolean indicating whether or not left is greater than right.</returns>
        public static bool operator >(Feet left, Feet right)
        {
            return left.value > right.value;
        }

        /// <summary>
        /// Compares two <see cref="Feet"/> objects to see if the left object is less than or equal to the right.
        /// </summary>
        /// <param name="left">The <see cref="Feet"/> object on the left side of the less-than-or-equal-to comparison.</param>
        /// <param name="right">The <see cref="Feet"/> object on the right side of the less-than-or-equal-to comparison.</param>
        /// <returns>A boolean indicating whether or not left is less than or equal to right.</returns>
        public static bool operator <=(Feet left, Feet right)
        {
            return left.value <= right.value;
        }

        /// <summary>
        /// Compares two <see cref="Feet"/> objects to see if the left object is greater than or equal to the right.
        /// </summary>
        /// <param name="left">The <see cref="Feet"/> object on the left side of the greater-than-or-equal-to comparison.</param>
        /// <param name="right">The <see cref="Feet"/> object on the right side of the greater-than-or-equal-to comparison.</param>
        /// <returns>A boolean indicating whether or not left is greater than or equal to right.</returns>
        public static bool operator >=(Feet left, Feet right)
        {
            return left.value >= right.value;
        }

        public override int GetHashCode()
        {
            // Uses the double's own hash, so values that Equals treats as equal also hash alike,
            // which keeps Feet usable as a dictionary key.
            return this.value.GetHashCode();
        }

        /// <summary>
        /// Compares two <see cref="Feet"/> objects to see if they are equal.
        /// </summary>
        /// <param name="a">The first <see cref="Feet"/> object.</param>
        /// <param name="b">The second <see cref="Feet"/> object.</param>
        /// <returns>A boolean indicating whether or not the two <see cref="Feet"/> objects are equal.</returns>
        public static bool operator ==(Feet a, Feet b)
        {
            // Overload resolution picks Equals(Feet) here, so no boxing occurs and the NaN rule
            // above applies.
            return a.Equals(b);
        }

        /// <summary>
        /// Compares two <see cref="Feet"/> objects to see if they are not equal.
        /// </summary>
        /// <param name="a">The first <see cref="Feet"/> object.</param>
        /// <param name="b">The second <see cref="Feet"/> object.</param>
        /// <returns>A boolean indicating whether or not the two <see cref="Feet"/> objects are different.</returns>
        public static bool operator !=(Feet a, Feet b)
        {
            return !a.Equals(b);
        }

        #region IEquatable<Feet> and IComparable<Feet> Members

        /// <summary>
        /// Returns whether or not the provded object is equl to the current object using the IEquatable<Feet> provision.
        /// </summary>
        /// <param name="other">The <see cref="Feet"/> object to compare.</param>
        /// <returns>A boolean indicating whether or not the two objects are equal.</returns>
        public bool Equals(Feet other)
        {
            // Performs the same test as Equals(object), without the type check or the boxing.
            return this.value.Equals(other.value);
        }

        /// <summary>
        /// Returns the numeric difference between two numbers using the IComparable<Feet> provision.
        /// </summary>
        /// <param name="other">The <see cref="Feet"/> object to compare.</param>
        /// <returns>A numeric value indicating the difference between the two objects.</returns>
        public int CompareTo(Feet other)
        {
            // Only the sign of the result is meaningful. double.CompareTo orders NaN before every
            // number, so sorting puts NaN values first, even though the < operator reports false
            // for them.
            return this.value.CompareTo(other.value);
        }

        #endregion
    }

    /// <summary>
    /// A type converter to support converting <see cref="Feet"/> objects to other data types.
    /// </summary>
    public class FeetConverter : TypeConverter
    {
        /// <summary>
        /// Method to determine whether or not a conversion to a type discribed by the parameters is possible.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that gives the context of the conversion.</param>
        /// <param name="sourceType">A <see cref="Type"/> object that tells the destination type of the conversion.</param>
        /// <returns>String if indicating whether or not the type in question can be converted.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are the only added source type; every other source type defers to the base
            // converter.
            if (sourceType == typeof(String))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Method to determine whether or not a conversion to a type discribed by the parameters is possible.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that gives the context of the conversion.</param>
        /// <param name="destinationType">A <see cref="Type"/> object that tells the destination type of the conversion.</param>
        /// <returns>String if indicating whether or not the type in question can be converted.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // String is the only added destination, matching the one case that ConvertTo handles
            // below.
            if (destinationType == typeof(String))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Method to perform the conversion to the given type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that gives the context of the conversion.</param>
        /// <param name="culture">An <see cref="CultureInfo"/> that gives the current cultrue of the system.</param>
        /// <param name="value">An <see cref="object"/> that provides the value to be converted to a new type.</param>
        /// <returns>An object repesenting the converted object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is String)
            {
                double feetValue;
                // NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal
                // point and an exponent, but no thousands separators, so "1,000" fails under an
                // English culture. A null culture makes TryParse use the current culture. For
                // example, "5.5" with the invariant culture gives Feet(5.5).
                if (Double.TryParse((string)value, NumberStyles.Float, culture, out feetValue))
                {
                    return new Feet(feetValue);
                }

                // Text that fails to parse raises BelridorException with a localized message, so
                // callers never receive a default Feet for bad input.
                throw new BelridorException(BelridorI18NReader.GetReader().
                                                            GetInstance().
                                                            GetString(I18NStringKey.StringExceptionInvalidFeetValue));
            }

            // Non-string inputs are handed to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Method to perform the conversion to the given type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that gives the context of the conversion.</param>
        /// <param name="culture">An <see cref="CultureInfo"/> that gives the culture to use when converting.</param>
        /// <param name="value">An <see cref="object"/> that provides the value to be converted to a new type.</param>
        /// <param name="destinationType">A <see cref="Type"/> object that tells the destination type of the conversion.</param>
        /// <returns>An object repesenting the converted object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String) &&
                value is Feet)
            {
                // Prints the bare number with the given culture and no unit, in the form
                // ConvertFrom expects under the same culture. A null culture falls back to the
                // current culture.
                return ((Feet)value).Value.ToString(culture);
            }

            // Any other destination type, or a value that is not a Feet, is left to the base
            // converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

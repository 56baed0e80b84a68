/*
 * Carries shade configuration requests and responses: a ShadeValidationInput names a product with
 * its selections and filters, and a ShadeValidationResult returns that product's features keyed by
 * name, along with errors, warnings and status. Features come from a hierarchy of option, yes-no,
 * text and single or listed numeric range types, and fabrics and fabric rolls extend ModelBase.
 * Inputs compare by a product-and-selections string and can match a subset of selections, while
 * IsResultValid reports whether a result carries any data at all.
 */
using Belridor.Gulliver.Infrastructure.Services;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Belridor.Common.DTO
{
    [System.Runtime.Serialization.DataContract]
    public class Fabric : ModelBase {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        [DataMember]
        public string BelridorFamilyName { get; set; }

        [DataMember]
        public string FabricColor { get; set; }

        [DataMember]
        public string OpennessFactor { get; set; }

        [DataMember]
        public bool PopularFabrics { get; set; }

        /// <summary>
        /// Strips every character that is not a digit or dot and parses the rest with the invariant
        /// culture, so "5%" gives 5 and "3.5 %" gives 3.5; a null OpennessFactor, or one with no
        /// digits, makes this throw instead of returning a value.
        /// </summary>
        public double OpennessFactorPercentage {
            get {
                return double.Parse(Regex.Replace(OpennessFactor, "[^0-9.]+", "", RegexOptions.NonBacktracking), CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Same value as Id, and so the same as ToString.
        /// </summary>
        public string ModelNumber {
            get {
                return Id;
            }
        }

        /// <summary>
        /// Joins family, openness, color and Id, e.g. family "Alpha", openness "5%", color "White"
        /// and Id "F1" give "Alpha - 5% - White (F1)"; null parts become empty text.
        /// </summary>
        public string FabricDescription {
            get {
                string fabricDescription = BelridorFamilyName + " - " + OpennessFactor + " - " + FabricColor + " (" + Id + ")";
                return fabricDescription;
            }
        }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class FabricRoll : ModelBase {
        #region Public Properties

        [DataMember]
        public double FabStockWidth { get; set; }

        [DataMember]
        public double UsableRollWidth { get; set; }

        [DataMember]
        public double CostPerLinearFoot { get; set; }

        /// <summary>
        /// Overridden so that PartNumber becomes a data member for rolls, since ModelBase leaves it
        /// unserialized.
        /// </summary>
        [DataMember]
        public override string PartNumber { get; set; }

        [DataMember]
        public string SupplierNumber { get; set; }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class PcUdc {
        #region Public Properties

        [DataMember]
        public string Pc { get; set; }

        [DataMember]
        public string Udc { get; set; }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class ConfigurationError {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        ///     Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [DataMember]
        public ErrorType Type { get; set; }

        [DataMember]
        public string FeatureName { get; set; }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class ConfigurationWarning {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        ///     Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [DataMember]
        public ErrorType Type { get; set; }

        [DataMember]
        public string FeatureName { get; set; }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class ShadeValidationInput {
        #region Public Properties

        [DataMember]
        public string Product { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string Details { get; set; }

        /// <summary>
        /// Only Selections and Product take part in ToString, equality, hashing and Match; Filters,
        /// Category, Details and ShadeCommunicationType are ignored by all of them.
        /// </summary>
        [DataMember]
        public IDictionary<string, string> Selections { get; set; }

        [DataMember]
        public IDictionary<string, string> Filters {
            get;
            set;
        }

        [DataMember]
        public string ShadeCommunicationType {
            get;
            set;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Two inputs are equal when their ToString texts match, which means the same product and
        /// the same selection pairs in the same enumeration order; GetHashCode hashes that same
        /// text, which keeps the two consistent.
        /// </summary>
        public override bool Equals(object obj) {
            if(this == obj) {
                return true;
            }

            if(obj == null) {
                return false;
            }
            return this.ToString().Equals(obj.ToString());
        }

        public override int GetHashCode() {
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Gives e.g. "Roller[[Color, White], [Size, 10]]", since each dictionary pair prints as
        /// [key, value]; Selections must be non-null or string.Join throws.
        /// </summary>
        public override string ToString() {
            return string.Format("{0}[{1}]", Product, string.Join(", ", this.Selections));
        }

        /// <summary>
        /// True when the products are equal (null equals null) and every selection in zoomInput
        /// appears here with the same value; extra selections here are allowed and order does not
        /// matter. For example {Color: White, Size: 10} matches {Color: White} but not {Color:
        /// Black}, and an empty zoomInput selection set matches any input of the same product.
        /// </summary>
        public bool Match(ShadeValidationInput zoomInput) {
            return Equals(this.Product, zoomInput.Product) && zoomInput.Selections.All(kv => {
                return
                Selections.ContainsKey(kv.Key) && Equals(Selections[kv.Key], kv.Value);
            });
        }
        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class ShadeValidationResult {
        #region Public Properties

        [DataMember]
        public string Product { get; set; }

        /// <summary>
        /// Values are concrete feature types such as OptionFeature or DoubleRangeFeature, which the
        /// KnownType list on FeatureBase lets the serializer restore.
        /// </summary>
        [DataMember]
        public IDictionary<string, FeatureBase> Features { get; set; }

        [DataMember]
        public IList<ConfigurationError> Errors { get; set; }

        [DataMember]
        public string ConfigurationStatus { get; set; }
        [DataMember]
        public string ModelType {
            get;
            set;
        }

        [DataMember]
        public IList<ConfigurationWarning> Warnings { get; set; }

        [DataMember]
        public IList<string> AdditionalWarnings { get; set; }

        [DataMember]
        public IDictionary<string, string> AdditionalAttributes { get; set; }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class DoubleRangeFeature : RangeFeature<double> { }

    [System.Runtime.Serialization.DataContract]
    public class ListDoubleRangeFeature : ListRangeFeature<double> { }

    [System.Runtime.Serialization.DataContract]
    public class ListNumberRangeFeature : ListRangeFeature<int> { }

    /// <summary>
    /// A range that also carries its own list of sub-ranges alongside the inherited From, To and
    /// Step.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public abstract class ListRangeFeature<T> : RangeFeature<T>
    {
        #region Constructors

        /// <summary>
        /// Starts with an empty list so new instances can add sub-ranges without a null check.
        /// </summary>
        protected ListRangeFeature()
        {
            this.RangeFeatures = new System.Collections.Generic.List<RangeFeature<T>>();
        }

        #endregion

        #region Public Properties

        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.IList<RangeFeature<T>> RangeFeatures
        {
            get;
            set;
        }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class NumberRangeFeature : RangeFeature<int> { }

    [System.Runtime.Serialization.DataContract]
    public class OptionFeature<T> : FeatureBase<T>
    {
        #region Constructors

        /// <summary>
        /// Options and ValidKeys start empty while InValidKeys stays null; with EmitDefaultValue
        /// false the null InValidKeys is left out on output, but IsAuto is written because false is
        /// not the default of bool?.
        /// </summary>
        public OptionFeature()
        {
            this.Options = new System.Collections.Generic.Dictionary<string, T>();
            this.ValidKeys = new System.Collections.Generic.List<string>();
            this.IsAuto = false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Maps an option key to its value of type T, e.g. a Fabric for
        /// OptionFeature&lt;Fabric&gt;.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.IDictionary<string, T> Options
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.IList<string> ValidKeys
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.IList<string> InValidKeys
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool? IsAuto
        {
            get;
            set;
        }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public abstract class RangeFeature<R> : FeatureBase<R>
    {
        #region Public Properties

        [System.Runtime.Serialization.DataMember]
        public R From
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public R To
        {
            get;
            set;
        }

        /// <summary>
        /// Left out of the output when it is 0 for the int and double ranges, so a missing Step
        /// reads back as 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public R Step
        {
            get;
            set;
        }

        #endregion
    }

    [System.Runtime.Serialization.DataContract]
    public class TextFeature : FeatureBase<string> { }

    /// <summary>
    /// Yes-no choices reuse the string option shape and add no members.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class YesNoFeature : OptionFeature<string> { }

    public static class ShadeValidationResultExtensionMethods {
        #region Public Methods
        /// <summary>
        /// Returns false only when every string member is null or empty and every collection is
        /// null; any one set member, even an empty list, makes the result count as valid. For
        /// example a result whose only set member is an empty Errors list returns true.
        /// </summary>
        public static bool IsResultValid(this ShadeValidationResult validationResult){
            if(
                (validationResult.Product == null || validationResult.Product.Equals(string.Empty))
                &&
                (validationResult.ConfigurationStatus == null || validationResult.ConfigurationStatus.Equals(string.Empty))                 
                &&
                validationResult.Features == null
                &&
                validationResult.Errors == null
                &&
                validationResult.Warnings == null
                &&
                validationResult.AdditionalAttributes == null
                &&
                validationResult.AdditionalWarnings == null
                &&
                ( validationResult.ModelType == null || validationResult.ModelType.Equals(string.Empty))) {

                return false;
            }
            return true;
        }
        #endregion
    }
}

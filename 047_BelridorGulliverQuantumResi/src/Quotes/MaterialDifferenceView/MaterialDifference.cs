/*
 * Models one row of a material comparison between a source and a target quantity for a single
 * model number, with the target split into released and unreleased amounts. The constructor fills
 * a category label when none is given, then the computed properties turn the quantities into
 * signed difference strings. ShouldDisplayProperty decides, per column, whether a row should show
 * a value, judged by whether the relevant quantity is zero.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using System;
using System.Linq.Expressions;

namespace Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView
{
    public class MaterialDifference
    {
        /// <summary>
        /// Both model numbers start as the same value. Only SourceModelNumber can be changed later.
        /// </summary>
        public MaterialDifference(string groupHeader, string categoryType, string modelNumber, string lineItemName, ModelNumberType modelNumberType, bool isOQTModel, int sourceQuantity, int targetQuantity, int targetReleasedQty)
        {
            // A blank model number is rejected here, so SourceModelNumber and TargetModelNumber
            // start out non-empty.
            if (string.IsNullOrEmpty(modelNumber))
            {
                throw new ArgumentException("Model number can't be empty");
            }

            GroupHeader = groupHeader;
            IsOQTModel = isOQTModel;
            // A blank or whitespace category falls back to the model number type's display string
            // followed by a localized label in parentheses.
            CategoryType = string.IsNullOrWhiteSpace(categoryType) ? BelridorEnum.GetValueString(modelNumberType) + " (" + VisualIdManager.GetManager().GetString(I18NStringKey.ColumnModelUnique) + ")" : categoryType;
            SourceModelNumber = modelNumber;
            TargetModelNumber = modelNumber;
            LineItemName = lineItemName;
            ModelNumberType = modelNumberType;
            SourceQuantity = sourceQuantity;
            TargetQuantity = targetQuantity;
            TargetReleasedQuantity = targetReleasedQty;
        }

        /// <summary>
        /// IsOQTModel is true exactly when no category was supplied, which is also when the
        /// fallback label is used.
        /// </summary>
        public MaterialDifference(string groupHeader, string categoryType, string modelNumber, string lineItemName, ModelNumberType modelNumberType, int sourceQuantity, int targetQuantity, int targetReleasedQty)
            : this(groupHeader, categoryType, modelNumber, lineItemName, modelNumberType, string.IsNullOrWhiteSpace(categoryType), sourceQuantity, targetQuantity, targetReleasedQty)
        {
        }

        public string SourceModelNumber { get; set; }

        public string TargetModelNumber { get; }

        public string LineItemName { get; }

        /// <summary>
        /// The line item name is appended directly with no space, for example "ABC(Kitchen)".
        /// </summary>
        public string SourceModelNumberWithName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(LineItemName))
                {
                    return SourceModelNumber + "(" + LineItemName + ")";
                }
                return SourceModelNumber;
            }
        }
        public string TargetModelNumberWithName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(LineItemName))
                {
                    return TargetModelNumber + "(" + LineItemName + ")";
                }
                return TargetModelNumber;
            }
        }

        public ModelNumberType ModelNumberType { get; }

        public bool IsOQTModel { get; private set; }

        public string CategoryType { get; }

        public string GroupHeader { get; }

        public int SourceQuantity { get; set; }

        public int TargetQuantity { get; set; }

        public int TargetReleasedQuantity { get; set; }

        /// <summary>
        /// This can go negative when the released amount exceeds the target, for example target 2
        /// with 3 released gives -1.
        /// </summary>
        public int TargetUnreleasedQuantity
        {
            get
            {
                return TargetQuantity - TargetReleasedQuantity;
            }
        }

        public bool IsQuantityChanged
        {
            get
            {
                return SourceQuantity != TargetQuantity;
            }
        }

        /// <summary>
        /// The sign is "+" when the source is larger, so source 5 and target 3 give "+2", and
        /// source 3 and target 5 give "-2". It is empty when the two are equal.
        /// </summary>
        public string QuantityDifferenceText
        {
            get
            {
                var quantityDiff = string.Empty;
                if (IsQuantityChanged)
                {
                    var sign = SourceQuantity > TargetQuantity ? "+" : "-";
                    quantityDiff = $"{sign}{Math.Max(TargetQuantity, SourceQuantity) - Math.Min(TargetQuantity, SourceQuantity)}";
                }
                return quantityDiff;
            }
        }

        /// <summary>
        /// A decrease from source to target is shown as in QuantityDifferenceText. An increase
        /// gives a plain negative difference when the source still covers the released amount, for
        /// example source 3, target 5, released 2 gives "-2". When the source is below the released
        /// amount it shows the unreleased count with a trailing "*", for example source 1, target
        /// 5, released 3 gives "-2*". A zero unreleased count gives "0*".
        /// </summary>
        public string ChangeOrderQuantityText
        {
            get
            {
                var quantityDiff = string.Empty;
                if (IsQuantityChanged)
                {
                    if (SourceQuantity > TargetQuantity)
                    {
                        quantityDiff = "+" + (SourceQuantity - TargetQuantity).ToString();
                    }
                    else if (SourceQuantity >= TargetReleasedQuantity)
                    {
                        quantityDiff = (SourceQuantity - TargetQuantity).ToString();
                    }
                    else if (SourceQuantity < TargetReleasedQuantity)
                    {
                        quantityDiff = (TargetUnreleasedQuantity > 0 ? "-" : string.Empty) + TargetUnreleasedQuantity.ToString() + "*";
                    }
                }
                return quantityDiff;
            }
        }

        /// <summary>
        /// The selector must be a direct property access such as x =&gt; x.TargetQuantity, because
        /// the name is read from its MemberExpression. GroupHeader is shown only when it differs
        /// from the parameter. Target and released columns need a nonzero target, and source
        /// columns need a nonzero source. Any other property returns false.
        /// </summary>
        public bool ShouldDisplayProperty<T>(Expression<Func<MaterialDifference, T>> propertySelector, string parmeter = null)
        {
            var memberExpression = propertySelector.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;
            switch (propertyName)
            {
                case nameof(GroupHeader):
                    return parmeter != GroupHeader;
                case nameof(TargetModelNumber):
                case nameof(TargetQuantity):
                    return TargetQuantity != 0;
                case nameof(SourceModelNumber):
                case nameof(SourceQuantity):
                    return SourceQuantity != 0;
                case nameof(TargetReleasedQuantity):
                case nameof(TargetUnreleasedQuantity):
                    return TargetQuantity != 0;
                default:
                    break;
            }
            return false;
        }
    }
}

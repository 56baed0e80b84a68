/*
 * Extension methods on cloud catalogue product details that treat the AdditionalAttributes list as
 * a name/value store. Adding creates the list on first use and appends to it, and lookup returns
 * the first attribute with a matching name. UpdateSortOrder uses lookup to find the existing
 * ProductCategorySortOrder attribute. It resolves the model number's order from the shared
 * ModelToCategoryMap singleton, registering the model under a category when needed, and writes the
 * result into that attribute.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    /// <summary>
    /// Extension methods for product details
    /// </summary>
    public static class ProductDetailsHelper
    {
        /// <summary>
        /// Names of the attributes this helper reads and writes; lookups compare names with
        /// ordinal, case-sensitive string equality.
        /// </summary>
        public const string SortOrderNameString = "ProductCategorySortOrder";

        public const string LineItemNameString = "LineItemName";

        /// <summary>
        /// Adds an additional attribute to the product details
        /// </summary>
        /// <param name="productDetailDto">The product details</param>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public static void AddAdditionalAttribute(this ProductDetailDto productDetailDto, string name, string value)
        {
            // A null target is ignored rather than throwing, as it is in GetAdditionalAttribute.
            if (productDetailDto == null)
            {
                return;
            }

            if (productDetailDto.AdditionalAttributes == null)
            {
                productDetailDto.AdditionalAttributes = new List<AdditionalAttribute>();
            }

            // Appends without checking for an existing name, so adding the same name twice leaves
            // two entries and GetAdditionalAttribute returns the first.
            productDetailDto.AdditionalAttributes.Add(new AdditionalAttribute { Name = name, Value = value });
        }

        /// <summary>
        /// Gets an additional attribute by name
        /// </summary>
        /// <param name="productDetailDto">The product details</param>
        /// <param name="name">Attribute name</param>
        /// <returns>The attribute, or null</returns>
        public static AdditionalAttribute GetAdditionalAttribute(this ProductDetailDto productDetailDto, string name)
        {
            if (productDetailDto == null)
            {
                return null;
            }

            List<AdditionalAttribute> additionalAttributes = productDetailDto.AdditionalAttributes;
            if (additionalAttributes == null)
            {
                return null;
            }

            return additionalAttributes.FirstOrDefault(addAttr => addAttr.Name == name);
        }

        /// <summary>
        /// Updates the sort order attribute of the product details
        /// </summary>
        /// <param name="productDetailDto">The product details</param>
        /// <param name="additionalInfoAttribute">Name of the attribute holding additional info</param>
        /// <param name="category">The category</param>
        public static void UpdateSortOrder(this ProductDetailDto productDetailDto, string additionalInfoAttribute, string category)
        {
            int sortOrder;
            // GetAdditionalAttribute returns null for a null product, so this check also ends the
            // method when the product itself is null; no sort order attribute is ever created
            // here.
            AdditionalAttribute sortOrderAttribute = productDetailDto.GetAdditionalAttribute(SortOrderNameString);
            if (sortOrderAttribute == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(additionalInfoAttribute))
            {
                // With no additional info attribute named, the order comes from the model number
                // alone and is written as returned, even if it is -1.
                sortOrder = Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(productDetailDto.ModelNumber);
            }
            else
            {
                AdditionalAttribute additionalInfo = productDetailDto.GetAdditionalAttribute(additionalInfoAttribute);
                sortOrder = Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(productDetailDto.ModelNumber, additionalInfo.Value);
                // A result of -1 makes the code register the model and the additional info value
                // under the category, then look the order up again.
                if (sortOrder == -1)
                {
                    Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(category, productDetailDto.ModelNumber, additionalInfo.Value);
                    sortOrder = Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(productDetailDto.ModelNumber, additionalInfo.Value);
                }
            }

            // The resolved order is stored as text through ToString.
            sortOrderAttribute.Value = sortOrder.ToString();
        }
    }
}

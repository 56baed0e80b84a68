/*
 * Turns a non-physical item's model number into a quote DTO marked as neither physical nor
 * QTT-specific. It records the model's category in the shared model-to-category map. It then
 * attaches the sort order from that map to the product details as an additional attribute.
 */
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common
{
    public class NonPhysicalProductInstanceHelper : INonPhysicalProductInstanceHelper
    {
        #region Public Methods

        public NonPhysicalProductDto CreateNonPhysicalProductDto(string modelNumber, string productCategory)
        {
            // A null or empty category is replaced by the non-physical items category string. That
            // replacement value is what goes into both the map and the DTO metadata.
            if (string.IsNullOrEmpty(productCategory))
            {
                productCategory = BelridorEnum.GetValueString(Belridor.Gulliver.InfoObjects.ModelInfo.ReportControlCategoryTypeOptions.NonPhysicalItems, null);
            }
            Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(productCategory, modelNumber, null);
            var nonPhysicalProductInstanceDto = new NonPhysicalProductDto
            {
                ProductDescription = new ProductDetailDto
                {
                    IsPhysicalProduct = false,
                    IsQTTSpecific = false,
                    ModelNumber = modelNumber
                },
                MetaData = new NonSyncableDtoMetaData
                {
                    ProductCategory = productCategory
                }
            };
            // The sort order is stored as a string attribute named ProductCategorySortOrder. It is
            // read from the same shared map that the model was added to above.
            ProductDetailsHelper.AddAdditionalAttribute(nonPhysicalProductInstanceDto.ProductDescription, "ProductCategorySortOrder", Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(modelNumber).ToString());
            return nonPhysicalProductInstanceDto;
        }

        #endregion

    }
}

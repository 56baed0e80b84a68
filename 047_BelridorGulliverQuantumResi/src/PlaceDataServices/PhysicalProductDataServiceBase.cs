/*
 * Turns a cloud-syncable domain object into physical product instance DTOs for a quote. Subclasses
 * supply the raw DTOs through the protected abstract overload, and the public overload passes them
 * through the injected filter helper together with any quote filters. Each single DTO is built by
 * a helper taken from the UnifiedBomQuoteLogicContainer singleton, and building one with
 * isQttSpecific set first raises a shared analytics flag. Once a DTO has an Id,
 * UpdateDomainObjectAndDtoMapping writes that Id back onto the domain object it came from.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Quotes;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
   public abstract class PhysicalProductDataServiceBase : IPhysicalProductDataService
   {
      public const string LineItemNameString = "LineItemName";
      private readonly IProductInstanceFilterHelper filterHelper;

      protected PhysicalProductDataServiceBase(IProductInstanceFilterHelper filterHelper)
      {
         this.filterHelper = filterHelper;
      }

      /// <summary>
      /// Implemented for each device kind; its output is unfiltered until the public overload below
      /// passes it to the filter helper.
      /// </summary>
      protected abstract IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(
         IBelridorCloudSyncable belridorCloudSyncable);

      public IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(
         IBelridorCloudSyncable belridorCloudSyncable, IEnumerable<DesignOptionQuoteFilterDto> filterDtos = null)
      {
         var physicalProductInstances = CreatePhysicalProductInstanceDto(belridorCloudSyncable);
         return filterHelper.GetFilteredProductInstanceDtos(physicalProductInstances, filterDtos);
      }

      /// <summary>
      /// Does nothing unless the DTO has an Id and is not a dependent product. The domain object is
      /// looked up by the metadata's object id and type, and it is updated only if it implements
      /// IBelridorCloudSyncable, so any other object is skipped without error.
      /// </summary>
      public void UpdateDomainObjectAndDtoMapping(PhysicalProductInstanceDto physicalProductInstanceDto)
      {
         if (physicalProductInstanceDto.Id.HasValue && !physicalProductInstanceDto.MetaData.IsDependentProduct)
            if (
               DomainObjectUtilities.GetDomainObject(physicalProductInstanceDto.MetaData.ObjectId,
                  (ObjectType)physicalProductInstanceDto.MetaData.ObjectType) is
               IBelridorCloudSyncable belridorCloudSyncable)
            {
               belridorCloudSyncable.GetCloudSyncableObjectDetails()
                  .UpdateCloudObjectDetails(physicalProductInstanceDto.Id.Value);
            }
      }

      protected static string GetProductCategory(ModelInfo modelInfo)
      {
         return BelridorEnum.GetValueString(BomControlCategoryFamilyTypesMapInfo.GetControlCategory(modelInfo));
      }

      /// <summary>
      /// The forwarded call passes isQttSpecific before description, an order that differs from
      /// this method's parameters, so keep the two in step when changing either signature.
      /// </summary>
      protected PhysicalProductInstanceDto CreatePhysicalProductInstanceDto(
         DomainObjectBase domainObjectBase, string modelNumber,
         string productCategory = "", bool isDependentProduct = false,
         string lineItemName = "", 
         string description = "", bool isQttSpecific = false)
      {
         var _physicalProductInstanceHelper = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance.GetPhysicalProductInstanceHelper();
         // The analytics flag is raised before the DTO is created, so it stays set even if
         // creation then fails.
         if (isQttSpecific)
         {
            FillAnalyticsDataForCustomDevices(domainObjectBase);
         }
         return _physicalProductInstanceHelper.CreatePhysicalProductInstanceDto(domainObjectBase, modelNumber,
            productCategory, isDependentProduct, lineItemName,
            isQttSpecific, description);
      }

      /// <summary>
      /// Sets the shared QuoteAnalyticsManager flag once; later calls find it already true and
      /// leave it, and nothing here ever clears it.
      /// </summary>
      protected virtual void FillAnalyticsDataForCustomDevices(DomainObjectBase domainObjectBase)
      {
         if (!Singleton<Quotes.QuoteAnalyticsManager>.Instance.HasCustomDevices)
         {
            Singleton<Quotes.QuoteAnalyticsManager>.Instance.HasCustomDevices = true;
         }
      }
   }
}

/*
 * Maps touch-panel device types to models for the current product mode. Rows come from the listing
 * or single-device procedures, and a row counts only if its model id is among ProductInfo's
 * filtered models. Instances are cached by model id; Fetch finds one by its device type among those
 * models and on a miss runs DBFetch to pick the first row whose model is valid for the product.
 * GetGrafikTDeviceFilterInfoForModelInfoId looks up by model id instead: it checks the same cache
 * under that id but builds its result without adding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class GrafikTDeviceFilterInfo: FilterInfoBase
	{
		private GrafikTDeviceFilterInfo()
			: base(ModelInfoObjectType.GrafikTDevice)
		{
		}

		public GrafikTDeviceType GrafikTFilterInfoDeviceType { get; set; }

		public static List<GrafikTDeviceType> GetFilteredGrafikTDevicesForCurrentProduct()
		{
			uint modelInfoId;
			var grafikTDeviceTypes = new List<GrafikTDeviceType>();
			var provider = DataAccessManager.NewModelInfoProvider("SEL_ALLGRAFIKTFILTERINFO", true);
			try
			{
				var reader = provider.ExecuteReader();

				while (reader.Read())
				{
					// The product's filtered model set is read again for every row, and a row
					// counts only if its MODELINFOID is among those models' ids.
					var validModelInfosForProduct = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode();
					modelInfoId = reader.GetNotNullUInt32("MODELINFOID");

					if (validModelInfosForProduct.Select(modelInfo => modelInfo.Id).Contains(modelInfoId))
					{
						var currentGrafikTDeviceType = (GrafikTDeviceType)reader.GetNotNullUInt32("GRAFIKTDEVICETYPEID");

						// Device types are deduplicated in first-seen order. For example, rows
						// (model 5, type A), (model 7, type A) and (model 9, type B), with all
						// three models valid, give [A, B].
						if (!grafikTDeviceTypes.Any(deviceType => deviceType == currentGrafikTDeviceType))
						{
							grafikTDeviceTypes.Add(currentGrafikTDeviceType);
						}
					}
				}
			}
			finally
			{
				// Disposal sits in finally so the provider is released even when reading throws.
				provider?.Dispose();
			}
			return grafikTDeviceTypes;
		}

		public static List<GrafikTDeviceFilterInfo> GetAllGrafikTDeviceFilterInfosForCurrentProduct()
		{
			uint modelInfoId;
			var grafikTDevices = new List<GrafikTDeviceFilterInfo>();
			var provider = DataAccessManager.NewModelInfoProvider("SEL_ALLGRAFIKTFILTERINFO", true);
			try
			{
				var reader = provider.ExecuteReader();

				while (reader.Read())
				{
					var validModelInfosForProduct = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode();
					modelInfoId = reader.GetNotNullUInt32("MODELINFOID");

					if (validModelInfosForProduct.Select(modelInfo => modelInfo.Id).Contains(modelInfoId))
					{
						// Unlike the method above, there is no deduplication. Each qualifying row
						// fetches by its device type id, so two rows sharing a type add that type
						// twice.
						grafikTDevices.Add(Fetch(reader.GetNotNullUInt32("GRAFIKTDEVICETYPEID")));
					}
				}
			}
			finally
			{
				provider?.Dispose();
			}
			return grafikTDevices;
		}

		public static GrafikTDeviceFilterInfo Fetch(uint id)
		{
			var filter = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode()
				.Select(modelInfo => (GrafikTDeviceFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.GrafikTDevice, modelInfo.Id))
				.FirstOrDefault(cached => cached != null && cached.GrafikTFilterInfoDeviceType == (GrafikTDeviceType)id);

			if (filter == null)
			{
				filter = new GrafikTDeviceFilterInfo();
				filter.DBFetch(id);

				if (!filter.HasValidId)
				{
					filter = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(filter);
				}
			}
			return filter;
		}

		public static GrafikTDeviceFilterInfo GetGrafikTDeviceFilterInfoForModelInfoId(uint modelInfoId)
		{
			var filter =
				 (GrafikTDeviceFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.GrafikTDevice, modelInfoId);

			if (filter == null)
			{
				filter = new GrafikTDeviceFilterInfo();
				using (var provider = DataAccessManager.NewModelInfoProvider("SEL_GRAFIKTFILTERINFOFOrMDLINFO", true))
				{
					provider.Add("@InpMODELINFOID", modelInfoId);
					var reader = provider.ExecuteReader();
					var validModelInfosForProduct = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode();
					while (reader.Read())
					{

						// The validity test uses the requested id, not anything in the row, so it
						// passes on the first row or on none. When it fails, Id is still set but
						// ModelInfo and the device type stay unset.
						filter.Id = modelInfoId;
						if (validModelInfosForProduct.Select(modelInfo => modelInfo.Id).Contains(modelInfoId))
						{
							filter.ModelInfo = ModelInfo.Fetch(modelInfoId);
							filter.GrafikTFilterInfoDeviceType = (GrafikTDeviceType)reader.GetNotNullUInt32("GRAFIKTDEVICETYPEID");
							break;
						}
					}
				}
			}
			return filter;
		}
		protected override void DBFetch(uint id)
		{
			const string procName = "SEL_GRAFIKTFILTERINFO";
			using (var provider = DataAccessManager.NewModelInfoProvider(procName, true))
			{
				provider.Add("@InpGRAFIKTDEVICETYPEID", id);
				var reader = provider.ExecuteReader();
				var validModelInfosForProduct = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode();
				while (reader.Read())
				{

					// Id is overwritten with each row's model id until a row's model is valid for
					// the product, which stops the loop. If none is valid, Id keeps the last row's
					// value and ModelInfo stays unset.
					Id = reader.GetNotNullUInt32("ModelInfoID");
					if (validModelInfosForProduct.Select(modelInfo => modelInfo.Id).Contains(Id))
					{
						ModelInfo = ModelInfo.Fetch(Id);
						GrafikTFilterInfoDeviceType = (GrafikTDeviceType)reader.GetNotNullUInt32("GRAFIKTDEVICETYPEID");
						break;
					}
				}
			}
		}
	}
}

/*
 * Describes a power-pack device model and its device type, fetched singly through the model-info
 * cache or all at once for the current product mode. GetAllPowPakDeviceInfos reads every row and
 * keeps only those whose ModelInfoID is among the product mode's model ids. It then hands each
 * kept id to Fetch. Fetch reads the record when it is not cached and caches it only when a valid
 * id was read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PowPakDeviceInfo : ModelInfoComponentObjectBase
    {
		private PowPakDeviceType powPakDeviceType;

	    public PowPakDeviceType PowPakDeviceType
	    {
			get { return powPakDeviceType; }
	    }

		private PowPakDeviceInfo() : base(ModelInfoObjectType.PowPakDeviceInfo)
        {
        }

	    public static ReadOnlyCollection<PowPakDeviceInfo> GetAllPowPakDeviceInfos()
	    {
		    List<PowPakDeviceInfo> returnList = new List<PowPakDeviceInfo>();
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ALLTBLPowPakDEVICETYPEINFO"))
            {
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                
                //we need to filter out all model devices that aren't valid for this product mode
                IEnumerable<uint> validModelIds = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();

                while (reader.Read())
                {
                    uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");

                    //if this model id isn't valid for this product, skip it
                    if (!validModelIds.Contains(modelInfoId))
                        continue;

                    // Fetch can return null, and whatever it returns is added, so the list may
                    // hold null entries.
                    returnList.Add(Fetch(modelInfoId));
                }
            }
            // The result is a read-only view of a list built fresh on each call, in the order the
            // query returns rows.
            return returnList.AsReadOnly();
        }
        public static PowPakDeviceInfo Fetch(uint id)
        {
            PowPakDeviceInfo info = (PowPakDeviceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PowPakDeviceInfo, id);
            if (info == null)
            {
                info = new PowPakDeviceInfo();
                info.DBFetch(id);
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }
            return info;
        }

        private void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_TBLPowPakDEVICETYPEINFO"))
            {
                dbProvider.Add("@InpPowPakDeviceTypeInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Id comes from PowPakDEVICEINFOID and the model link from ModelInfoID; the device
            // type column is cast to the enum without checking that it names a member.
            Id = reader.GetNotNullUInt32("PowPakDEVICEINFOID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
				powPakDeviceType = (PowPakDeviceType) reader.GetNotNullUInt32("PowPakDEVICETYPE");
        }
	}
}

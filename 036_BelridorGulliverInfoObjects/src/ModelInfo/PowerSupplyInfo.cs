/*
 * Describes a power supply model: how many outputs it has, the maximum power per output and which
 * link types it can feed. Fetch checks the model-info cache first. If the record is not cached, it
 * reads it and caches it only when a valid id was read. Link types are stored as a list id and are
 * resolved against the controller's LinkTypeLists the first time LinkTypeList is read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PowerSupplyInfo : ModelInfoComponentObjectBase
    {
        private uint maximumPowerPerOutput;
        private uint numberOfOutputs;
        private uint linkTypeListID;
        private List<LinkType> linkTypeList;
        private bool canBeAssignedToAllDevices;

        private PowerSupplyInfo()
            : base(ModelInfoObjectType.PowerSupplyInfo)
        {
        }

        public uint MaximumPowerPerOutput
        {
            get { return maximumPowerPerOutput; }
        }


        public uint NumberOfOutputs
        {
            get { return numberOfOutputs; }
        }

        public uint LinkTypeListID
        {
            get { return linkTypeListID; }
        }


        /// <summary>
        /// Resolved once and then kept; when the controller has no entry for linkTypeListID, the
        /// empty list is kept and the lookup is not retried later.
        /// </summary>
        public ReadOnlyCollection<LinkType> LinkTypeList
        {
            get
            {
                if (linkTypeList == null)
                {
                    linkTypeList = new List<LinkType>();
                    if (ModelInfoController.GetController().LinkTypeLists.ContainsKey(linkTypeListID))
                    {
                        // The cast hands back the list object stored in LinkTypeLists itself, so
                        // removing Unknown here also removes it from that shared list for every
                        // other reader.
                        linkTypeList = (List<LinkType>)ModelInfoController.GetController().LinkTypeLists[linkTypeListID];
                        linkTypeList.Remove(LinkType.Unknown);
                    }

                }

                // Each read returns a new read-only wrapper over the same list.
                return linkTypeList.AsReadOnly();
            }
        }

        public int TotalPowerSupply
        {
            // Multiplies in uint before casting to int; for example, 4 outputs at 60 each give
            // 240.
            get { return (int)(NumberOfOutputs * MaximumPowerPerOutput); }
        }

        public bool CanBeAssignedToAllDevices
        {
            get { return canBeAssignedToAllDevices; }
        }

        public static PowerSupplyInfo Fetch(uint id)
        {
            PowerSupplyInfo info = (PowerSupplyInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PowerSupplyInfo, id);
            if (info == null)
            {
                info = new PowerSupplyInfo();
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

        /// <summary>
        /// Only the first row is read; when none comes back the id stays unset and Fetch returns
        /// null.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PowerSupplyInfo"))
            {
                dbProvider.Add("@PowerSupplyInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("PowerSupplyInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            maximumPowerPerOutput = reader.GetNotNullUInt32("MaximumPowerPerOutput");
            numberOfOutputs = reader.GetNotNullUInt32("NumberOfOutputs");
            canBeAssignedToAllDevices = reader.GetBool("CanBeAssignedToAllDevices");
            linkTypeListID = reader.GetNotNullUInt32("LinkTypeListID");
        }
    }
}

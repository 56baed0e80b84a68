/*
 * Describes a processor model: how many zones it can control, its processor type and its mount
 * type. Fetch returns the cached instance or reads the record by id, caching it only when a valid
 * id was read.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ProcessorInfo : ModelInfoComponentObjectBase
    {
        private uint controllableNumberOfZones;
        private ProcessorType processorType;
        private ProcessorMountType mountType;

        private ProcessorInfo() : base(ModelInfoObjectType.ProcessorInfo)
        {
        }

        public uint ControllableNumberOfZones
        {
            get { return controllableNumberOfZones; }
        }

        public ProcessorType ProcessorType
        {
            get { return processorType; }
        }

        public ProcessorMountType MountType
        {
            get { return mountType; }
        }

        /// <summary>
        /// Cache lookups are keyed by the ProcessorInfo object type together with the id.
        /// </summary>
        public static ProcessorInfo Fetch(uint id)
        {
            ProcessorInfo info = (ProcessorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ProcessorInfo, id);
            if (info == null)
            {
                info = new ProcessorInfo();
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
        /// Uses only the first row returned; with none, the id stays unset and Fetch gives null.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ProcessorInfo"))
            {
                dbProvider.Add("@ProcessorInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ProcessorInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            controllableNumberOfZones = reader.GetNotNullUInt32("ControllableNumberOfZones");
            // The nullable column is turned into text and parsed by Enum.Parse, which accepts
            // numeric strings; a number with no named member still parses to an unnamed value,
            // while a null column gives text that Enum.Parse rejects with an exception.
            processorType = (ProcessorType)Enum.Parse(typeof(ProcessorType), reader.GetUInt32("PROCESSORTYPEID").ToString());
            mountType = (ProcessorMountType)Enum.Parse(typeof(ProcessorMountType), reader.GetUInt32("MOUNTTYPEID").ToString());
        }
    }
}

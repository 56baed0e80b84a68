/*
 * Describes a programming jack model and its jack type, and keeps the full set of jacks in a
 * static list loaded once from the database. The first read of ProgrammingJackInfos runs the list
 * query and fetches each jack id through the private Fetch. Fetch reads the record and adds it to
 * the model-info cache. Later reads return the same collection, and GetProgrammingJackInfo picks a
 * jack by type from it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ProgrammingJackInfo : ModelInfoComponentObjectBase
    {
        private ProgrammingJackType jackType;

        private ProgrammingJackInfo() : base(ModelInfoObjectType.ProgrammingJackInfo)
        {
        }

        public ProgrammingJackType JackType
        {
            get
            {
                return jackType;
            }
        }

        private static ReadOnlyCollection<ProgrammingJackInfo> allProgrammingJackInfos;
        public static ReadOnlyCollection<ProgrammingJackInfo> ProgrammingJackInfos
        {
            get
            {
                // Loaded once and never reloaded, so database changes made after the first read
                // are not picked up.
                if (allProgrammingJackInfos == null)
                {
                    List<ProgrammingJackInfo> modelInfos = new List<ProgrammingJackInfo>();
                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ProgrammingJackInfos"))
                    {
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            modelInfos.Add(ProgrammingJackInfo.Fetch(reader.GetNotNullUInt32("JackInfoId")));
                        }
                    }
                    allProgrammingJackInfos = modelInfos.AsReadOnly();
                }
                return allProgrammingJackInfos;
            }
        }

        /// <summary>
        /// Adds the new object to the cache without a HasValidId check, so this Fetch never returns
        /// null.
        /// </summary>
        private static ProgrammingJackInfo Fetch(uint id)
        {
            ProgrammingJackInfo info = (ProgrammingJackInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ProgrammingJackInfo, id);
            if (info == null)
            {
                info = new ProgrammingJackInfo();
                info.DBFetch(id);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
            }
            return info;
        }

        private void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ProgrammingJackInfo"))
            {
                dbProvider.Add("@INPJACKINFOID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("JackInfoId");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // The jack type column is cast to the enum without checking that it names a member.
            jackType = (ProgrammingJackType)reader.GetNotNullUInt32("JackType");
        }

        public static ProgrammingJackInfo GetProgrammingJackInfo(ProgrammingJackType jackType)
        {
            // First throws InvalidOperationException when no jack has the requested type; with
            // several matches, the earliest in query order wins.
            return ProgrammingJackInfos.First(jackInfo => jackInfo.JackType == jackType);
        }
    }
}

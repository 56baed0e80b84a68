/*
 * Describes a slider model for the selection wizard's filters: its family, family group, number of
 * sliders and whether it has a take switch. Fetch returns the cached object for a model id or
 * loads one through DBFetch, which fills the fields from the first row of sel_QSSliderFilterInfo.
 * When no row comes back, the Id stays invalid, so Fetch returns null and nothing is cached. The
 * two static queries each list matching model ids and resolve every id through Fetch, so their
 * results share the cached objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  public class QSSliderFilterInfo : FilterInfoBase
    {
        private QSSliderFilterInfo() : base(ModelInfoObjectType.QSSliderFilterInfo)
        {
            //Do nothing
        }


        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Id is the model id, so the filter and the ModelInfo fetched next share the same id
            // value.
            Id = reader.GetNotNullUInt32("ModelInfoID");
            ModelInfo = InfoObjects.ModelInfo.ModelInfo.Fetch(Id);
            Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
            FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
            NumberOfSliders = reader.GetNotNullInt32("NumberOfSliders");
            // The column is read as a 16-bit number; Convert.ToBoolean gives true for any nonzero
            // value.
            IncludesTakeSwitch = Convert.ToBoolean(reader.GetNotNullUInt16("IncludesTakeSwitch"));
        }

        public int NumberOfSliders
        {
            get;
            private set;
        }

        public bool IncludesTakeSwitch
        {
            get;
            private set;
        }

        /// <summary>
        /// Takes a model id and returns the slider filters that the stored procedure reports for
        /// that model's family group.
        /// </summary>
        public static ReadOnlyCollection<QSSliderFilterInfo> GetQSSliderFilterInfosForFamilyGroup(uint modelInfoID)
        {
            List<QSSliderFilterInfo> filterInfoList = new List<QSSliderFilterInfo>();

            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("sel_QSSliderIdsInSameFamGrp", true))
            {
                spProvider.Add("@ModelInfoID", modelInfoID);

                var rdr = spProvider.ExecuteReader();
                while (rdr.Read())
                {
                    // When Fetch cannot load an id, it returns null, and that null is added to the
                    // list unchanged.
                    filterInfoList.Add(QSSliderFilterInfo.Fetch(rdr.GetNotNullUInt32("ModelInfoID")));
                }
            }

            return new ReadOnlyCollection<QSSliderFilterInfo>(filterInfoList);
        }

        public static ReadOnlyCollection<QSSliderFilterInfo> GetQSSliderFilterInfosWithNumSldsAndTakeSwtch(uint numberOfSliders, bool includesTakeSwitch)
        {
            List<QSSliderFilterInfo> filterInfoList = new List<QSSliderFilterInfo>();
            // The flag is sent as 0 or 1, the same form in which IncludesTakeSwitch is read back.
            UInt16 tsState = Convert.ToUInt16(includesTakeSwitch);

            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("sel_QSSlIdsWithNumSldsTS", true))
            {
                spProvider.Add("@InpNumOfSlds", numberOfSliders);
                spProvider.Add("@InpTakeSwitch", tsState);

                var rdr = spProvider.ExecuteReader();
                while (rdr.Read())
                {
                    filterInfoList.Add(QSSliderFilterInfo.Fetch(rdr.GetNotNullUInt32("ModelInfoID")));
                }
            }

            return new ReadOnlyCollection<QSSliderFilterInfo>(filterInfoList);
        }

        public static QSSliderFilterInfo Fetch(uint id)
        {

            QSSliderFilterInfo x = (QSSliderFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.QSSliderFilterInfo, id);
            if (x == null)
            {
                x = new QSSliderFilterInfo();
                x.DBFetch(id);
                /* If we don't have a valid Id at this point, something failed in the fetch of the data. */
                if (!x.HasValidId)
                {
                    x = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(x);
                }
            }
            return x;
        }

        /// <summary>
        /// Reads only the first row; with no row, InitializeFromDatabase never runs and Id keeps
        /// its default.
        /// </summary>
        protected override void DBFetch(uint id)
        {
            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("sel_QSSliderFilterInfo", true))
            {
                spProvider.Add("@ModelInfoID", id);

                IBelridorDataReader reader = spProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }
}

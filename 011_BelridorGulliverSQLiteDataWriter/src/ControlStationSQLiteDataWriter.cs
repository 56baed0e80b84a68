/*
 * Maps a ControlStationData object to a dictionary of ControlStation column names and values,
 * through a shared Instance that is created on first access. The writer holds no per-call state,
 * and GetDataDictionary builds a new dictionary each time.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ControlStationSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ControlStationSQLiteDataWriter instance;

        /// <summary>
        /// Double-checked creation: the unlocked check avoids taking the lock after the first
        /// access, and the check inside the lock keeps two racing threads from each creating an
        /// instance.
        /// </summary>
        public static ControlStationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ControlStationSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ControlStation;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument, or one that is not ControlStationData, makes data null; the method
            // then returns an empty dictionary instead of throwing.
            ControlStationData data = dataObject as ControlStationData;
            Dictionary<string, object> controlStationData = new Dictionary<string, object>();
            if (data != null)
            {
                // Keys are enum member names from ToString(); further down, e_tag takes Etag and
                // XId takes Xid. A repeated key would make Dictionary.Add throw, so each of the
                // fourteen column members is added once.
                controlStationData.Add(ControlStationTableColumns.ObjectID.ToString(), data.ObjectID);
                controlStationData.Add(ControlStationTableColumns.ParentID.ToString(), data.ParentID);
                controlStationData.Add(ControlStationTableColumns.ParentType.ToString(), data.ParentType);
                controlStationData.Add(ControlStationTableColumns.e_tag.ToString(), data.Etag);
                controlStationData.Add(ControlStationTableColumns.SortOrder.ToString(), data.SortOrder);
                controlStationData.Add(ControlStationTableColumns.ColorInfoId.ToString(), data.ColorInfoId);
                controlStationData.Add(ControlStationTableColumns.CustomSortOrder.ToString(), data.CustomSortOrder);
                controlStationData.Add(ControlStationTableColumns.Name.ToString(), data.Name);
                controlStationData.Add(ControlStationTableColumns.BoxNumber.ToString(), data.BoxNumber);
                controlStationData.Add(ControlStationTableColumns.ShadeGroupCount.ToString(), data.ShadeGroupCount);
                controlStationData.Add(ControlStationTableColumns.HasTranslucentCover.ToString(), data.HasTranslucentCover);
                controlStationData.Add(ControlStationTableColumns.UsePicoPedestal.ToString(), data.UsePicoPedestal);
                controlStationData.Add(ControlStationTableColumns.PicoAdapterKitRequired.ToString(), data.PicoAdapterKitRequired);
                controlStationData.Add(ControlStationTableColumns.XId.ToString(), data.Xid);
            }

            return controlStationData;
        }
    }
}

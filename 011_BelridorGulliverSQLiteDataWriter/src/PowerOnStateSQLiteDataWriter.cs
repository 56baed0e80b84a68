/*
 * Maps a power-on state record to the PowerOnState table through a single writer that is built on
 * first use. GetDataDictionary copies the identity columns and the lighting values into a map
 * keyed by PowerOnStateTableColumns member names. The lighting values are intensity, CIE 1931 x
 * and y, vibrancy, color temperature, the auto-vibrancy flag, the warm-dim reference and Xid.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;


namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PowerOnStateSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Double-checked creation: the unlocked test makes later reads cheap, and the locked
        /// re-test keeps two racing threads from each building a writer.
        /// </summary>
        public static PowerOnStateSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PowerOnStateSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PowerOnStateSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PowerOnState; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Any input that is not a PowerOnStateData, including null, gives an empty map.
            PowerOnStateData data = dataObject as PowerOnStateData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.ObjectID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.SortOrder.ToString(), data.SortOrder);
                // Intensity and the color values are stored exactly as the record holds them. No
                // range check or unit conversion is done, so any scaling must already be applied
                // on the record.
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.Intensity.ToString(), data.Intensity);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.CIE1931X.ToString(), data.CIE1931X);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.CIE1931Y.ToString(), data.CIE1931Y);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.Vibrancy.ToString(), data.Vibrancy);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.ColorTemperature.ToString(), data.ColorTemperature);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.GUIAutoVibrancy.ToString(), data.GUIAutoVibrancy);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.WarmDimID.ToString(), data.WarmDimID);
                dict.Add(SQLiteDBInfo.PowerOnStateTableColumns.Xid.ToString(), data.Xid);
            }
            return dict;
        }
    }
}

/*
 * Supplies the single row of the CcaTransferlessActivationSupported table. ObjectID is fixed at 1,
 * and IsSupported is 0 or 1 from the feature flag, read each time GetData runs. The lazy singleton
 * locks on objectLock, which this class doesn't declare, so it is a member inherited from
 * SQLiteStaticDataWriterBase.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class CcaTransferlessActivationSupportedSQLiteDataWriter : SQLiteStaticDataWriterBase
    {
        private static CcaTransferlessActivationSupportedSQLiteDataWriter instance;
        /// <summary>
        /// This is the ObjectID of the table's only row.
        /// </summary>
        private const int CcaTransferlessActivationSupportedID = 1;

        public static CcaTransferlessActivationSupportedSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new CcaTransferlessActivationSupportedSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable => InfoObjects.SQLiteDBInfo.SQLiteTables.CcaTransferlessActivationSupported;

        protected override List<Dictionary<string, object>> GetData()
        {
            var dataList = new List<Dictionary<string, object>>();
            
            var dataDictionary = GetDataDictionary();
            // The dictionary always holds two entries, so the list always carries exactly one row.
            if (dataDictionary.Any())
            {
                dataList.Add(dataDictionary);
            }
            
            return dataList;
        }

        private Dictionary<string, object> GetDataDictionary()
        {
            
            // Convert.ToInt32 turns the flag's bool into 1 when enabled and 0 when disabled.
            return new Dictionary<string, object>
            {
                {
                    InfoObjects.SQLiteDBInfo.CcaTransferlessActivationSupportedTableColumns.ObjectID.ToString(), CcaTransferlessActivationSupportedID
                },
                {
                    InfoObjects.SQLiteDBInfo.CcaTransferlessActivationSupportedTableColumns.IsSupported.ToString(), 
                    System.Convert.ToInt32(FeatureFlagType.CcaTransferlessActivation.IsFeatureFlagEnabled())
                }
            };
        }
    }
}

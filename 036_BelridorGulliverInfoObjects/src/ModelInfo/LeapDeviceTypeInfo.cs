/*
 * Maps model info ids to LEAP device type values, reading all mappings from the database once into
 * a static list the first time LeapDeviceTypeInfoList is read. Each row becomes an instance
 * through CreateNew and InitializeFromDatabase. GetLeapDeviceType scans that list for the first
 * entry whose ModelInfo.Id matches and returns its value; when none is found it logs and throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [BelridorLogging]
    public class LeapDeviceTypeInfo : ModelInfoComponentObjectBase
    {
        private uint leapDeviceTypeInfoID;
        private string leapDeviceTypeInfoValue;

        /// <summary>
        /// This stays null until the first read of LeapDeviceTypeInfoList. After that it is never
        /// reloaded, so database changes are not seen until the process restarts.
        /// </summary>
        private static List<LeapDeviceTypeInfo> leapDeviceTypeList;

        /// <summary>
        /// not exposed since this info cannot be created - fetched from database only
        /// </summary>
        private LeapDeviceTypeInfo()
            : base(ModelInfoObjectType.LeapDeviceTypeInfo)
        {
        }

        public uint LeapDeviceTypeInfoID
        {
            get
            {
                return leapDeviceTypeInfoID;
            }
        }

        public string LeapDeviceTypeInfoValue
        {
            get
            {
                return leapDeviceTypeInfoValue;
            }
        }

        public static ReadOnlyCollection<LeapDeviceTypeInfo> LeapDeviceTypeInfoList
        {
            get
            {
                // The list is assigned before reading starts. If reading throws, later calls
                // return the partly filled list without trying again.
                if (leapDeviceTypeList == null)
                {
                    leapDeviceTypeList = new List<LeapDeviceTypeInfo>();

                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_LeapDeviceTypeModelInfoMapping", true))
                    {
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            leapDeviceTypeList.Add(CreateNew(reader));
                        }
                    }
                }

                return leapDeviceTypeList.AsReadOnly();
            }
        }

        /// <summary>
        /// This reads the reader's current row, so the caller must already have moved the reader
        /// onto a row with Read.
        /// </summary>
        public static LeapDeviceTypeInfo CreateNew(IBelridorDataReader reader)
        {
            LeapDeviceTypeInfo newLedClassicInfo = new LeapDeviceTypeInfo();

            newLedClassicInfo.InitializeFromDatabase(reader);

            return newLedClassicInfo;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            leapDeviceTypeInfoID = reader.GetNotNullUInt32("LeapDeviceTypeID");
            // The stored model info is what GetLeapDeviceType later compares through ModelInfo.Id.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            leapDeviceTypeInfoValue = reader.GetString("LeapDeviceTypeValue");
        }

        public static string GetLeapDeviceType(uint modelInfoId)
        {
            // If several rows share a model info id, the first one in the order the database
            // returned wins.
            var leapDeviceTypeInfoValue = LeapDeviceTypeInfoList?.FirstOrDefault(leapDeviceTypeInfo => leapDeviceTypeInfo.ModelInfo.Id == modelInfoId)?.LeapDeviceTypeInfoValue;
            if (leapDeviceTypeInfoValue != null)
            {
                return leapDeviceTypeInfoValue.ToString();
            }
            // Both cases reach this point: no entry for the id, and a matching entry whose value
            // is null. Callers therefore get an exception rather than a null.
            Log.LogInformation("GetLeapDeviceTypeInfo | leapDeviceTypeInfoValue is null");
            throw new NotImplementedException();
        }

        private static ILogger<LeapDeviceTypeInfo> Log
        {
            get
            {
                return BelridorLogging<LeapDeviceTypeInfo>.Log;
            }
        }
    }
}

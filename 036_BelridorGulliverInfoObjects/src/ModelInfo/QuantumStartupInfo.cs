/*
 * Holds startup service packages and what each one includes (startup, prewire, remote prewire and
 * training), along with the model it belongs to. Fetch caches each package by id after loading it
 * through DBFetch and returns null when no row was found. GetAllQuantumStartupInfo loads every
 * package once into a static read-only list that lasts for the life of the process.
 * GetFilteredQuantumStartupInfos narrows that list to the packages whose model id is among the
 * licenses ProductInfo reports for a location.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    public class QuantumStartupInfo : ModelInfoComponentObjectBase
    {
        private bool startUpIncluded;
        private bool prewireIncluded;        
        private bool trainingIncluded;
        /// <summary>
        /// Shared by all callers and built on the first read of GetAllQuantumStartupInfo; nothing
        /// in this class resets it, so later database changes are not picked up.
        /// </summary>
        private static ReadOnlyCollection<QuantumStartupInfo> allQuantumStartupInfo;

        private QuantumStartupInfo()
          : base(ModelInfoObjectType.QuantumStartupInfo)
        {
            //Do nothing;
        }

        public bool StartUpIncluded
        {
            get
            {
                return startUpIncluded;
            }
        }

        public bool PrewireIncluded
        {
            get
            {
                return prewireIncluded;
            }
        }

        public bool RemotePrewireIncluded
        {
            get;
            private set;
        }

        public bool TrainingIncluded
        {
            get
            {
                return trainingIncluded;
            }
        }

        public static ReadOnlyCollection<QuantumStartupInfo> GetAllQuantumStartupInfo
        {
            get
            {
                if (allQuantumStartupInfo == null)
                {
                    List<QuantumStartupInfo> allQuantumStartupInfoList = new List<QuantumStartupInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_QUANTUMSTARTUPINFOS", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // A package id that Fetch cannot load adds a null entry to the list.
                            allQuantumStartupInfoList.Add(QuantumStartupInfo.Fetch(reader.GetNotNullUInt32("QuantumStartupInfoID")));
                        }
                    }

                    allQuantumStartupInfo = allQuantumStartupInfoList.AsReadOnly();
                }
                return allQuantumStartupInfo;
            }
        }

        public static QuantumStartupInfo Fetch(uint id)
        {
            QuantumStartupInfo x = (QuantumStartupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.QuantumStartupInfo, id);
            if (x == null)
            {
                x = new QuantumStartupInfo();
                x.DBFetch(id);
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

        protected void DBFetch(uint id)
        {
            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("SEL_QUANTUMSTARTUPINFO", true))
            {
                spProvider.Add("@INPQUANTUMSTARTUPINFOID", id);
                IBelridorDataReader reader = spProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Id comes from the row, so HasValidId in Fetch shows whether a row was found.
            Id = reader.GetNotNullUInt32("QuantumStartupInfoID");
            startUpIncluded = reader.GetBool("StartUpIncluded");
            prewireIncluded = reader.GetBool("PrewireIncluded");
            RemotePrewireIncluded = reader.GetBool("RemotePrewireIncluded");
            trainingIncluded = reader.GetBool("TrainingIncluded");
            uint modelInfoID = reader.GetNotNullUInt32("ModelInfoID");
            // Links the package to its model, whose Id the location filter compares against the
            // available licenses.
            SetModelInfo(modelInfoID);
        }

        public static List<QuantumStartupInfo> GetFilteredQuantumStartupInfos(LocationCountryInfo locationCountry)
        {
            // The license list is fetched once per call and then checked for every package.
            var availableLicenses = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(locationCountry);

            // A package is kept when its model id appears in the location's licenses, and the
            // result keeps the order of the cached list. Every entry must have its model set,
            // because service.ModelInfo.Id is read for each one.
            return GetAllQuantumStartupInfo.Where(service => availableLicenses.Contains(service.ModelInfo.Id)).ToList();
        }
    }
}

/*
 * Provides a single shared helper that reads the ids of the countries under EN standards from the
 * reference database once and hands them out as a read-only collection. Both the instance and the
 * list are created with double-checked locking on the same static lock object, so concurrent first
 * calls create one instance and run one query.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Singleton class contains list of countries which comes under EN standards.
    /// </summary>
    public class LocationCountryWithENStandardsHelper
    {
        #region Constructor and private variables

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static LocationCountryWithENStandardsHelper instance;

        /// <summary>
        /// Contains list of countries which comes under EN standards
        /// </summary>
        private ReadOnlyCollection<uint> countryListForENStandards;

        /// <summary>
        /// Private constructor
        /// </summary>
        private LocationCountryWithENStandardsHelper()
        {
        }
        #endregion

        /// <summary>
        /// Double check singleton instance
        /// </summary>
        public static LocationCountryWithENStandardsHelper Instance
        {
            get
            {
                // The unlocked check avoids taking the lock once the instance exists, and the
                // second check inside the lock stops two threads that both saw null from each
                // creating an instance.
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                           
                            instance = new LocationCountryWithENStandardsHelper();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Property contains countries which come under EN standards 
        /// </summary>
        public ReadOnlyCollection<uint> CountryListForENStandards
        {
            get
            {
                // Uses the same double-checked pattern and the same syncObject as Instance. If the
                // query throws, the field stays null and the next call tries again.
                if (countryListForENStandards == null)
                {
                    lock (syncObject)
                    {
                        if (countryListForENStandards == null)
                        {
                            //get all countries under EN standards
                            List<uint> countriesUnderENStandards = new List<uint>();
                            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_LocationCountryWithENStandardsAll", true))
                            {
                                IBelridorDataReader reader = provider.ExecuteReader();

                                while (reader.Read())
                                {
                                    // Each row adds its LocationCountryInfoID; the value is
                                    // unwrapped, so a null id throws InvalidOperationException.
                                    countriesUnderENStandards.Add(reader.GetUInt32("LocationCountryInfoID").Value);
                                }
                            }
                            // The field is assigned only after every row has been read, so it
                            // never holds a partial list. An empty result is kept as an empty
                            // collection and is not queried again.
                            countryListForENStandards = countriesUnderENStandards.AsReadOnly();
                        }
                    }
                }
                return countryListForENStandards;
            }
        }

        /// <summary>
        /// Object to access singleton instance across threads.
        /// </summary>
        volatile static object syncObject = new object();
    }
}

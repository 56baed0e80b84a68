/*
 * Reads every universal channel config row once into a process-wide static list and hands out
 * read-only views of it. Each row becomes a fresh object through CreateNew and
 * InitializeFromDatabase. These copy the controller id, the optional channel coordinates,
 * brightness and colour temperature, the sort order and the mixing strategy. The objects are not
 * placed in the model info object cache; the static list is the only store, and it is never
 * refreshed after the first load.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Newtonsoft.Json;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a universal channel config info.
    /// </summary>
    public class UniversalChannelConfigInfo : ModelInfoObjectBase
    {
        #region Properties
        /// <summary>
        /// Null until the first read of UniversalChannelConfigInfoList, then shared by all callers.
        /// </summary>
        private static List<UniversalChannelConfigInfo> universalChannelConfigInfoList;

        /// <summary>
        /// Gets or sets the universal channel config controller id
        /// </summary>

        public uint UniversalChannelConfigControllerID { get; set; }

        /// <summary>
        /// Gets the channel number "x"
        /// </summary>
        public uint? X { get; private set; }

        /// <summary>
        /// Gets the channel number "y"
        /// </summary>
        public uint? Y { get; private set; }

        /// <summary>
        /// Gets brightness
        /// </summary>
        public uint? Brightness { get; private set; }

        /// <summary>
        /// Gets correlated color temeprature
        /// </summary>
        public uint? CCT { get; private set; }

        /// <summary>
        /// Gets sort order
        /// </summary>
        public uint SortOrder { get; private set; }

        /// <summary>
        /// Represents the CCT mixing strategy.
        /// </summary>
        public CctMixingStrategy CctMixingStrategy { get; private set; }

        /// <summary>
        /// Gets all the universal channel config infos
        /// </summary>
        public static ReadOnlyCollection<UniversalChannelConfigInfo> UniversalChannelConfigInfoList
        {
            get
            {
                // Once assigned, the list is reused even when the query returned no rows.
                if (universalChannelConfigInfoList == null)
                {
                    List<UniversalChannelConfigInfo> loadedList = new List<UniversalChannelConfigInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_UniversalChannelConfigInfoAll"))
                    {

                        // The query takes no parameters, so every config row is loaded regardless
                        // of model.
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Rows are kept in the order the reader returns them; SortOrder is
                            // read but not used to reorder the list here.
                            loadedList.Add(CreateNew(reader));
                        }
                    }
                    universalChannelConfigInfoList = loadedList;
                }
                return universalChannelConfigInfoList.AsReadOnly();
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor for UniversalChannelConfigInfo
        /// </summary>
        private UniversalChannelConfigInfo() : base(ModelInfoObjectType.UniversalChannelConfigInfo)
        {

        }

        /// <summary>
        /// Create a new UniversalChannelConfigInfo object.
        /// </summary>
        /// <returns>The new UniversalChannelConfigInfo object.</returns>
        private static UniversalChannelConfigInfo CreateNew(
             IBelridorDataReader reader
        )
        {
            // Always builds a new object, and no cache lookup is made, unlike the Fetch methods of
            // the other info types.
            UniversalChannelConfigInfo universalChannelConfigInfo = new UniversalChannelConfigInfo();
            universalChannelConfigInfo.InitializeFromDatabase(reader);
            return universalChannelConfigInfo;
        }

        /// <summary>
        /// Reads the contents of a data reader in order to populate the UniversalChannelConfigInfo object.
        /// </summary>
        /// <param name="reader">The database reader from which the UniversalChannelConfigInfo will be initialized.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("UniversalChannelConfigInfoID");
            UniversalChannelConfigControllerID = reader.GetNotNullUInt32("UniversalChannelConfigControllerID");
            // These four columns are read with GetUInt32 rather than GetNotNullUInt32 into
            // nullable properties, so a row may leave any of them without a value.
            X = reader.GetUInt32("X");
            Y = reader.GetUInt32("Y");
            CCT = reader.GetUInt32("CCT");
            Brightness = reader.GetUInt32("Brightness");
            SortOrder = reader.GetNotNullUInt32("SortOrder");
            // The stored number is cast without checking, so a number with no matching
            // CctMixingStrategy member still becomes that enum value.
            CctMixingStrategy = (CctMixingStrategy)reader.GetNotNullUInt32("CctMixingStrategy");
        }
        #endregion Methods

    }
}

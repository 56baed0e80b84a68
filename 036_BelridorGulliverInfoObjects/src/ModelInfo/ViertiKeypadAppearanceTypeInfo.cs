/*
 * Builds, for each keypad appearance, the list of target appearances it can map to, with a button
 * mapping for each, and caches one instance per id. Fetch turns the id into an appearance name,
 * then DBFetch queries the targets for that name. InitializeFromDatabase collects them without
 * duplicates, and a ButtonMappingInfo is created for each target and stored in the inherited
 * buttonMappingInfoList.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a viersti keypad appearance type info.
    /// </summary>
    public class ViertiKeypadAppearanceTypeInfo : AppearanceTypeInfo
    {
        #region Properties
        /// <summary>
        /// Gets the source model appearance value
        /// </summary>
        public string ModelAppearanceTypeInfoId { get; private set; }

        /// <summary>
        /// Gets the target appearance types defined for the source model appearance value
        /// </summary>
        public List<string> TargetAppearanceTypes { get; set; }
        #endregion Properties

        #region Ctor
        
        /// <summary>
        /// Constructor
        /// </summary>
        private ViertiKeypadAppearanceTypeInfo() : base(ModelInfoObjectType.ViertiAppearanceTypeInfo)
        {
        }
        #endregion Ctor

        #region Interface Methods
        /// <summary>
        /// Gets an existing ViertiKeyPadAppearanceTypeInfo, or fetches a new one from the database given an id.
        /// </summary>
        public static ViertiKeypadAppearanceTypeInfo Fetch(uint id)
        {
            // The id is used as a position in Enum.GetNames, which lists names in order of their
            // underlying values, and an id past the last member throws before the cache is
            // checked; with members ordered A, B, C, id 1 gives the name B.
            string modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.ViertiKeypads))[(int)id];
            var viertiAppearanceTypeInfo =
                ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ViertiAppearanceTypeInfo,
                                                                          id) as ViertiKeypadAppearanceTypeInfo;

            // Unlike the other Fetch methods, the new object is cached even when no targets are
            // found.
            if (viertiAppearanceTypeInfo is null)
            {
                viertiAppearanceTypeInfo = new ViertiKeypadAppearanceTypeInfo();
                // Both values must be set before DBFetch, which passes ModelAppearanceTypeInfoId
                // to each ButtonMappingInfo.
                viertiAppearanceTypeInfo.ModelAppearanceTypeInfoId = modelAppearanceValue;
                viertiAppearanceTypeInfo.Id = id;
                viertiAppearanceTypeInfo.DBFetch(modelAppearanceValue);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(viertiAppearanceTypeInfo);

            }
            return viertiAppearanceTypeInfo;
        }
        #endregion Interface Methods

        #region Helper Methods
        /// <summary>
        /// Loads a ViertiKeypadAppearanceTypeInfo from the database.
        /// </summary>
        /// <param name="modelAppearanceValue">The source model appearance value whose target appearance types are loaded from the database.</param>
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORKYPD"))
            {
                provider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
                IBelridorDataReader reader = provider.ExecuteReader();
                InitializeFromDatabase(reader);
            }
            // Runs after the reader is disposed and relies on InitializeFromDatabase having set
            // TargetAppearanceTypes.
            foreach(string appearanceValue in TargetAppearanceTypes)
            {
                // Targets are trimmed here but were deduplicated untrimmed, so values that differ
                // only by surrounding spaces each add an entry under the same trimmed key.
                var buttonMappingInfo = ButtonMappingInfo.CreateNew(appearanceValue.Trim(), ModelAppearanceTypeInfoId);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(appearanceValue.Trim(), buttonMappingInfo)); 
            }

        }

        /// <summary>
        /// Reads the contents of a data reader in order to populate the ViertiKeypadAppearanceTypeInfo.
        /// </summary>
        /// <param name="reader">The database reader from which the ViertiKeypadAppearanceTypeInfo 
        /// will be initialized.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The HashSet drops repeated target values, so the order of the resulting list is not
            // guaranteed to follow the row order.
            HashSet<string> targetAppearanceTypes = new HashSet<string>();
            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            TargetAppearanceTypes = targetAppearanceTypes.ToList();
        }
        #endregion Helper Methods
    }
}

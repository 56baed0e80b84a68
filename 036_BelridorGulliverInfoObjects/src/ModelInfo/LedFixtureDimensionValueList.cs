/*
 * Reads, once per instance, the model-database table that assigns LED fixture dimension values to
 * numbered value lists. It keeps the table as a map from dimension type to list ID to the values
 * in that list. The lookups treat list IDs as bit flags: one finds the first list whose ID shares
 * a bit with a mask, the other sums the IDs of every list holding a value.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LedFixtureDimensionValueList : Singleton<LedFixtureDimensionValueList>
    {
        /// <summary>
        /// Inner lists keep rows in reader order, duplicates included.
        /// </summary>
        private readonly Dictionary<LedFixtureDimensionType, Dictionary<uint, IList<LedFixtureDimension>>> ledFixtureDimensionValueListMap ;

        private LedFixtureDimensionValueList()
        {
            ledFixtureDimensionValueListMap = new Dictionary<LedFixtureDimensionType, Dictionary<uint, IList<LedFixtureDimension>>>();
            DBFetch();

        }

        public Dictionary<LedFixtureDimensionType, Dictionary<uint, IList<LedFixtureDimension>>> LedFixtureDimensionValueListMap
        {
            get { return ledFixtureDimensionValueListMap; }
        }
        private void DBFetch()
        {
            // The reader is fully consumed inside the using block, before the provider is
            // disposed.
            using (var ilDbProvider = DataAccessManager.NewModelInfoProvider("SEL_LEDFixtureDimensionValueList", true))
            {
                var reader = ilDbProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }
        }
        private void InitializeFromDatabase(IBelridorDataReader reader)
        {

            // Never stored; the first row always replaces it because the map starts empty.
            Dictionary<uint, IList<LedFixtureDimension>> tempLedFixtureDimValueList = new Dictionary<uint, IList<LedFixtureDimension>>();
            while (reader.Read())
            {
                var dimensionType = (LedFixtureDimensionType)reader.GetNotNullUInt32("LedFixtureDimensionTypeID");
                var dimensionValueListId = reader.GetNotNullUInt32("LedFixtureDimValueListId");
                var dimValueListEntry = LedFixtureDimensionTypeExtensionMethods.GetLedFixtureDimensionTypeInstance(dimensionType,reader.GetNotNullInt32("LedFixtureDimValue"));
               
                // The inner dictionary changes only when a new dimension type first appears, so
                // rows must arrive grouped by type; a later row for an earlier type would go into
                // the most recently created type's table.
                if (!ledFixtureDimensionValueListMap.ContainsKey(dimensionType))
                {
                    tempLedFixtureDimValueList = new Dictionary<uint, IList<LedFixtureDimension>>();
                    ledFixtureDimensionValueListMap.Add(dimensionType, tempLedFixtureDimValueList);
                }

                if (!tempLedFixtureDimValueList.ContainsKey(dimensionValueListId))
                {
                    tempLedFixtureDimValueList.Add(dimensionValueListId, new List<LedFixtureDimension>());
                }
               
                tempLedFixtureDimValueList[dimensionValueListId].Add(dimValueListEntry);
               


            }
        }

        public LedFixtureDimension GetFirstLedFixtureDimension(LedFixtureDimensionType ledFixtureDimensionType, int fixtureDimensionListId)
        {
            LedFixtureDimension ledFixtureDimension = null;
            if (LedFixtureDimensionValueListMap.ContainsKey(ledFixtureDimensionType))
            {
                // Any shared bit counts: a mask of 6 matches a list keyed 2 or 4. With no match
                // the result is a default pair whose Value is null, so null is returned, as for an
                // unknown type.
                var ledFixtureDimensionList = LedFixtureDimensionValueListMap[ledFixtureDimensionType].FirstOrDefault(dimValueList =>   (dimValueList.Key & fixtureDimensionListId) > 0 );
                if (ledFixtureDimensionList.Value != null)
                {
                    ledFixtureDimension = ledFixtureDimensionList.Value.FirstOrDefault();
                }
            }
            return ledFixtureDimension;
        }

        public int GetFixtureDimensionId(LedFixtureDimension ledDimensionValue)
        {   
            // Keeps the value's ID when its type has no lists; otherwise resets to the sum of the
            // keys of the lists containing it, e.g. lists 2 and 8 give 10, and none gives 0.
            var fixtureDimensionId = ledDimensionValue.ID;
            var dimensionValueList = LedFixtureDimensionValueListMap.FirstOrDefault(led => led.Key.Equals(ledDimensionValue.GetDimensionType()));

            if (dimensionValueList.Value != null)
            {
                fixtureDimensionId = 0;
               
                foreach (var list in dimensionValueList.Value)
                {
                    if (list.Value.Contains(ledDimensionValue))
                    {
                        fixtureDimensionId = fixtureDimensionId + (int)list.Key;
                        
                    }
                }
            }
            return fixtureDimensionId;

        }

        /// <summary>
        /// True once any row of this dimension type has been loaded.
        /// </summary>
        public bool IsLedFixtureDimensionListExist(LedFixtureDimensionType dimensionType)
        {
            return LedFixtureDimensionValueListMap.ContainsKey(dimensionType);
        }
    }
}

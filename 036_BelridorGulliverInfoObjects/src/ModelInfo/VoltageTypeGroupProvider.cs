/*
 * Loads, once per process in the static constructor, a read-only map from voltage type to grouping
 * id. The map is then used to widen a voltage type to every type that shares a grouping with any
 * of its members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents an external class used to fetch voltgae types group from DB
    /// </summary>
    class VoltageTypeGroupProvider
    {
        static IDictionary<VoltageTypes, int> voltageTypeGroup;

        #region Static Constructor
        /// <summary>
        /// Initializes the static instance of VoltageTypeGroupProvider.
        /// </summary>
        static VoltageTypeGroupProvider()
        {
            voltageTypeGroup = new Dictionary<VoltageTypes, int>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_AllVoltageTypeGroupings"))
            {
                var reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    // A repeated voltage type overwrites the earlier row, so the last grouping
                    // read wins.
                    voltageTypeGroup[(VoltageTypes)reader.GetInt32("VoltageTypeId")] = reader.GetNotNullInt32("VoltageTypeGroupingId");
                }
            }
         voltageTypeGroup = new ReadOnlyDictionary<VoltageTypes,int>(voltageTypeGroup); //Changes voltageTypeGroup to be ReadOnly after populating it.
        }
        #endregion Static Constructor

        public static IEnumerable<VoltageTypes> GetVoltageTypeFromGroup(VoltageTypes voltages)
        {
            // The input always comes first; for None every intersection below is None, so only
            // [None] is returned.
            var retVoltages = new List<VoltageTypes>() { voltages};
            foreach (VoltageTypes voltage in Enum.GetValues(typeof(VoltageTypes)))
            {
                // Each defined member is intersected with the input as flags, so a combined input
                // is checked member by member.
                var voltageTypeFlag = voltage & voltages;
                if (voltageTypeFlag != VoltageTypes.None)
                {
                    if (voltageTypeGroup.ContainsKey(voltageTypeFlag))
                    {
                    
                    // Adds every type in the same grouping as the matched member; input A|B, with
                    // A and C in grouping 1 and B unmapped, gives [A|B, A, C], and duplicates are
                    // skipped.
                    foreach (var group in voltageTypeGroup.Keys.Where(voltage => voltageTypeGroup[voltage] == voltageTypeGroup[voltageTypeFlag]))
                    {
                        if(!retVoltages.Contains(group))
                            retVoltages.Add(group);
                    }
                }
                }
            }
            return retVoltages;
        }
    }
}

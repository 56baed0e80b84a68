/*
 * Holds one uint savings figure per savings strategy. Every strategy in
 * SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All) is a key from construction. That
 * list also fixes the wire order, since WriteTo and ReadFrom walk it in the same sequence, so
 * changing the list changes the stream format. Maps can be added key by key and compared by value.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public class EnergySavingsByStrategyMap : Dictionary<SavingsByStrategyTypes, uint>
    {
        #region Constructor
        public EnergySavingsByStrategyMap()
        {
            // initialize keys with default values
            InitilizeKeysWithDefaultValues();
        }
        #endregion
        #region Private Methods
        private void InitilizeKeysWithDefaultValues()
        {
            // Seeding every key with 0 lets the indexer reads in WriteTo, the + operator and
            // Equals find each strategy without a missing-key check.
            SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All).ForEach(sT =>
            {
                // all savings strategy initialized with 0 savings
                Add(sT, 0);
            });
        }
        #endregion Private Methods
        #region Public Methods
        public void WriteTo(GulliverProtocolWriter writer)
        {
            SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All).ForEach(sT =>
            {
                // Writes one value per strategy, in list order, with no count or key in front.
                writer.Write(this[sT]);
            });
        }
        public static EnergySavingsByStrategyMap ReadFrom(GulliverProtocolReader reader)
        {
            EnergySavingsByStrategyMap energySavingsByStrategyMap = new EnergySavingsByStrategyMap();
            SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All).ForEach(sT =>
            {
                // Reads one 32-bit value per strategy in list order, replacing the zero seeds.
                energySavingsByStrategyMap[sT] = reader.ReadUInt32();
            });
            return energySavingsByStrategyMap;
        }
        #endregion

        #region Operator Overloading
        public static EnergySavingsByStrategyMap operator + (EnergySavingsByStrategyMap energyInfoA, EnergySavingsByStrategyMap energyInfoB)
        {
            EnergySavingsByStrategyMap energySavingsByStrategyMap = new EnergySavingsByStrategyMap();
            SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All).ForEach(sT =>
            {
                // The sums are uint, so in the default unchecked context a total above
                // uint.MaxValue wraps around.
                energySavingsByStrategyMap[sT] = energyInfoA[sT] + energyInfoB[sT];
            });
            return energySavingsByStrategyMap;
        }
        #endregion
        public override bool Equals(object obj)
        {
            if (!(obj is EnergySavingsByStrategyMap))
                return false;
            EnergySavingsByStrategyMap objToCompareTo = (obj as EnergySavingsByStrategyMap);
            // Equal counts and equal values for every listed strategy make two maps equal.
            if (this.Count != objToCompareTo.Count)
                return false;
            return ! SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All).Any(sT =>
            {
                return this[sT] != objToCompareTo[sT];
            });
        }
        public override int GetHashCode()
        {
            int hash = 17;
            SavingsByStrategyExtensions.AsList(SavingsByStrategyTypes.All).ForEach(sT =>
            {
                uint value;
                TryGetValue(sT, out value);
                hash = unchecked(hash * 31 + value.GetHashCode());
            });
            return hash;
        }
    }
}

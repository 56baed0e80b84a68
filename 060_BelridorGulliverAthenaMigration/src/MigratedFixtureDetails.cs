/*
 * Record of one fixture's original and migrated names, plus the wattage and quantity used for
 * matching.
 */
namespace Belridor.Gulliver.AthenaMigration
{
    internal class MigratedFixtureDetails
    {

        public string OriginalName { get; set; }
        public string MigratedFixtureName { get; set; }
        public uint Wattage { get; set; }
        public uint FixtureQuantity { get; set; }
    }
}

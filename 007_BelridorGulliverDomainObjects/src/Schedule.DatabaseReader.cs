/*
 * Written here from InitializeFromDatabase: the schedule reads its database revision and sort
 * order from their columns, as the other domain objects read them.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Schedule
    {
        private ushort GetDatabaseRevisionFromReader(IBelridorDataReader reader)
        {
            return reader.GetNotNullUInt16("DatabaseRevision");
        }

        private int GetSortOrderFromReader(IBelridorDataReader reader)
        {
            return reader.GetInt32("SortOrder").Value;
        }
    }
}

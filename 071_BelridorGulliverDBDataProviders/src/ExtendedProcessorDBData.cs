/*
 * Adds a required ExtendedObjectID to processor records and lets each subclass name the column it
 * comes from.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public abstract class ExtendedProcessorDBData
		: ProcessorDBDataBase
	{
		/// <summary>
		/// Called from this class's constructor before the subclass constructor runs, so overrides
		/// must return a fixed name.
		/// </summary>
		protected abstract string ExtendedObjectIDColumnName { get; }

		public string ExtendedObjectID { get; private set; }

		protected ExtendedProcessorDBData(IBelridorDataReader reader)
			: base(reader)
		{
			ExtendedObjectID = reader.GetNotNullString(ExtendedObjectIDColumnName);
		}
	}
}

/*
 * Reads one version history row: a version's ID and name, the ID and name of the version it came
 * from, and an author, description and conversion date, all as stored.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class VersionInfoDBData
		: DBDataBase
	{
		public long VersionInfoID { get; private set; }
		public string Version { get; private set; }
		public long PreviousVersionInfoID { get; private set; }
		public string PreviousVersion { get; private set; }
		public string Author { get; private set; }
		public string Description { get; private set; }
		public string ConversionDate { get; private set; }

		public VersionInfoDBData(IBelridorDataReader reader)
			: base(reader)
		{
		}

		/// <summary>
		/// This type derives straight from DBDataBase and doesn't call the base initializer, so no
		/// ObjectID or parent columns are read. Both IDs are required unsigned 32-bit values widened
		/// to long.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			VersionInfoID = reader.GetNotNullUInt32(VersionInfoTableColumns.VersionInfoID.ToString());
			Version = reader.GetString(VersionInfoTableColumns.Version.ToString());
			PreviousVersionInfoID = reader.GetNotNullUInt32(VersionInfoTableColumns.PreviousVersionInfoID.ToString());
			PreviousVersion = reader.GetString(VersionInfoTableColumns.PreviousVersion.ToString());
			Author = reader.GetString(VersionInfoTableColumns.Author.ToString());
			Description = reader.GetString(VersionInfoTableColumns.Description.ToString());
			// ConversionDate stays a string exactly as stored; it isn't parsed here.
			ConversionDate = reader.GetString(VersionInfoTableColumns.ConversionDate.ToString());
		}
	}
}

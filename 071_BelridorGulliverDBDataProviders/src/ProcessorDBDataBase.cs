/*
 * Reads the identity columns that every processor record shares: its own ObjectID and, when present,
 * a parent ID and type.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public abstract class ProcessorDBDataBase
		: DBDataBase, IProcessorDBData
	{
		public uint ObjectID { get; private set; }
		/// <summary>
		/// Unlike ObjectID, ParentID and ParentType have public setters, so callers can change them
		/// after loading; IProcessorDBData exposes only their getters.
		/// </summary>
		public uint? ParentID { get; set; }
		public ObjectType ParentType { get; set; }

		protected ProcessorDBDataBase(IBelridorDataReader reader)
			: base(reader)
		{
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			ObjectID = reader.GetNotNullUInt32(nameof(TableDefaultColumns.ObjectID));
			// If the query has no ParentId column, ParentID stays null; ParentType is read whether
			// or not that column exists.
			ParentID = reader.ColumnExists(nameof(TableDefaultColumns.ParentID)) ? reader.GetUInt32(nameof(TableDefaultColumns.ParentID)) : default(uint?);			
			ParentType = reader.GetObjectType(nameof(TableDefaultColumns.ParentType));
		}
	}
}

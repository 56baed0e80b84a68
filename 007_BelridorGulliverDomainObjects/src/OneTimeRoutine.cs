/*
 * Represents the daily routine owned by a OneTimeSchedule and handles its loading, caching and
 * transfer writing. FetchInternal is the single path for loads. It skips deleted ids and returns a
 * cached instance when one exists. Otherwise it fills a new instance either from a given reader
 * row or by querying by id. InitializeFromDatabase marks the loaded object as saved and binds its
 * parent schedule lazily. Only then does it add the object to the cache, so later fetches of the
 * same id return that instance.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Daily routine domain object
	/// </summary>
	public class OneTimeRoutine : DailyRoutine
	{
		/// <summary>
		/// Sets the object type only; FetchInternal fills the rest from the database.
		/// </summary>
		public OneTimeRoutine()=> ObjectType = ObjectType.OneTimeRoutine;

		public OneTimeRoutine(string name, OneTimeSchedule belridorParent)
			:base(name, ObjectType.OneTimeRoutine, belridorParent)
		{
		}

		#region Private Methods
		/// <summary>
		/// Fetch representation inner
		/// </summary>
		/// <param name="id"></param>
		private static OneTimeRoutine FetchInternal(uint id, IBelridorDataReader reader)
		{
			OneTimeRoutine oneTimeRoutine = null;
			// An id pending deletion yields null instead of a reloaded object.
			if (DeleteManager.IsContained(ObjectType.OneTimeRoutine, id))
				return oneTimeRoutine;
			oneTimeRoutine = Cache.GetCache().Get(ObjectType.OneTimeRoutine, id) as OneTimeRoutine;

			if (oneTimeRoutine == null)
			{
				oneTimeRoutine = new OneTimeRoutine();
				// With no reader, the row is queried by id; with a reader, its current row is used
				// without advancing it.
				if (reader == null)
				{
					oneTimeRoutine.DBFetch(id);
				}
				else
				{
					oneTimeRoutine.InitializeFromDatabase(reader);
				}
			}
			return ValidateAndReturn(oneTimeRoutine);
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Factory method to create Daily Routine
		/// </summary>
		/// <param name="name"></param>
		/// <param name="belridorParent"></param>
		/// <returns></returns>
		internal static OneTimeRoutine Create(string name, OneTimeSchedule belridorParent)
		{
			return new OneTimeRoutine(name, belridorParent);
		}
		/// <summary>
		/// Create a OneTimeRoutine from the data reader, or get it from the cache if it exists
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		internal static OneTimeRoutine CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			// The reader must already be on a row. Its id is read first so that a cached instance
			// can be returned without reading the rest of the row.
			return FetchInternal(GetOneTimeRoutineIdFromReader(reader), reader);
		}
		#endregion
		#region Public factory methods

		public static OneTimeRoutine Fetch(uint id)
		{
			return FetchInternal(id, null);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Get the OneTimeRoutine ID from the supplied reader
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static uint GetOneTimeRoutineIdFromReader(IBelridorDataReader reader)
		{
			// The id comes from the DailyRoutineID column, the same key the sel_DailyRoutine query
			// takes.
			return (uint)reader.GetUInt32("DailyRoutineID");
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Initialize custom object from database using the object id.
		/// </summary>
		/// <param name="id"></param>
		protected void DBFetch(uint id)
		{

			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DailyRoutine"))
			{
				provider.Add("@InpDailyRoutineID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				// When no row matches, the instance is left uninitialized and is still passed to
				// ValidateAndReturn.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Events stay suppressed while the fields are filled, so loading raises no change
			// notifications.
			SuppressEvent = true;
			base.InitializeFromDatabase(reader);

			needsTransfer = reader.GetBool("NeedsTransfer");
			// The parent is not loaded now; the reference resolves ParentID through
			// OneTimeSchedule.Fetch when it is first needed.
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), OneTimeSchedule.Fetch));
			MarkOld();
			SuppressEvent = false;
			// Added to the cache last, after MarkOld, so the cached instance is already
			// initialized.
			Cache.GetCache().Add(this);
		}

		protected override void DeleteDescendants()
		{
			// A routine owns no child objects, so there is nothing beneath it to delete.
			return;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Internal method to set the value of a property by name
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="propertyValue"></param>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Runs the business rules for this type, then lets the base class apply the change.
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			return base.SetPropertyInternal(propertyName, propertyValue);
		}
		/// <summary>
		/// Writes properties of daily routine
		/// </summary>
		/// <param name="writer"></param>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);
			// A deleted routine writes only its Id and NeedsTransfer.
			if (!IsDeleted)
			{
				writer.Write("WhereUsedId", GetWhereUsedId());
				writer.Write("ObjectType", (ushort)ObjectType);
				writer.Write("ParentID", BelridorParent.Id);
				writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
				writer.Write("DesignRevision", (ushort)1);
				writer.Write("DatabaseRevision", DatabaseRevision);
				writer.Write("SortOrder", SortOrder);
				writer.Write("Name", Name);
				writer.Write("Color", (byte)0); //hardcoded values
				writer.Write("ExceptionScheduleType", (byte)0); //hardcoded values
			}
			writer.Write("NeedsTransfer", NeedsTransfer);
		}
		
		
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			// Walks every result set of the reader. Each row is cached through
			// CreateNewIfNotInCacheElseReturnCachedVersion, and the returned objects are
			// discarded.
			while (true)
			{
				while (reader.Read())
				{
					OneTimeRoutine.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}

				if (!reader.NextResult())
					break;
			}
		}
		#endregion
	}
}

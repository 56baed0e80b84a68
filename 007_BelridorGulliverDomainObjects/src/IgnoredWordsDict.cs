/*
 * Represents a project's ignored-words entry as a cached domain object. The static constructor
 * registers a word-count business rule. Every fetch path goes through FetchInternal, which skips
 * ids pending deletion, prefers the cache, and otherwise fills a new instance from a supplied
 * reader or from the sel_IgnoredWord stored procedure. InitializeFromDatabase loads the fields
 * with events suppressed and then adds the object to the cache, so later fetches by the same id
 * return that instance. Edits are pre-validated in SetPropertyInternal before any state changes,
 * and WriteProperties emits the values for export.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	public class IgnoredWordsDict : ProjectDomainObjectBase
	{
		#region Static Construction for Business Rules

		static IgnoredWordsDict()
		{
			// Runs once per type, before any instance exists, keyed by the "IgnoredWords" name
			// that SetPropertyInternal passes to PreValidate.
			MaximumNumberOfIgnoredWords.Create(typeof(IgnoredWordsDict), "IgnoredWords", I18NStringKey.C_IGNORED_WORDS_DICT_ENG);
		}
		#endregion

		#region Fields/Properties

		private string ignoredWords = string.Empty;
		public string IgnoredWords
		{
			get { return ignoredWords; }
			// The name string must match the one SetPropertyInternal compares against, or the
			// value falls through to the base class handler.
			set { SetProperty("IgnoredWords", value); }
		}

		public override int SortOrder
		{
			get
			{
				return base.sortOrder;
			}
			internal set
			{
				// Notifies only on an actual change, so assigning the same order again raises
				// nothing.
				if (base.sortOrder != value)
				{
					base.sortOrder = value;
					OnPropertyChanged("SortOrder");
				}
			}
		}

		#endregion Fields/Properties

		#region Constuctors

		/// <summary>
		/// Used only by FetchInternal, which fills the remaining fields from the database right
		/// after construction.
		/// </summary>
		private IgnoredWordsDict()
		{
			this.ObjectType = ObjectType.IgnoredWordsDict;
		}

		private IgnoredWordsDict(string name, ProjectDomainObjectBase belridorParent)
			: base(ObjectType.IgnoredWordsDict, name, belridorParent)
		{
		}

		#endregion

		#region Fetching - common private methods
		/// <summary>
		/// Fetch-common private method used by all fetching methods.
		/// </summary>
		private static IgnoredWordsDict FetchInternal(uint id, IBelridorDataReader reader)
		{
			// If id is contained in delete manager, then do not fetch from database.
			if (DeleteManager.IsContained(ObjectType.IgnoredWordsDict, id))
				return null;

			// On a cache hit the cached instance is returned as it is, and any row in the supplied
			// reader is ignored.
			IgnoredWordsDict ignoredWordsDict = Cache.GetCache().Get(ObjectType.IgnoredWordsDict, id) as IgnoredWordsDict;

			if (ignoredWordsDict == null)
			{
				ignoredWordsDict = new IgnoredWordsDict();
				// A null reader means the Fetch(uint) path, which queries by id; otherwise the
				// reader's current row is used. If DBFetch finds no row, the object keeps its
				// defaults and is never added to the cache.
				if (reader == null)
					ignoredWordsDict.DBFetch(id);
				else
					ignoredWordsDict.InitializeFromDatabase(reader);
			}

			return ValidateAndReturn(ignoredWordsDict);
		}

		#endregion Fetching - common private methods

		/// <summary>
		/// Creates a new IgnoredWordsDict object.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="belridorParent"></param>
		internal static IgnoredWordsDict Create(string name, ProjectDomainObjectBase belridorParent)
		{
			IgnoredWordsDict p = new IgnoredWordsDict(name, belridorParent);
			return p;
		}

		/// <summary>
		/// This method will be used mainly from Project Fetch method.
		/// This method return IgnoredWordsDict object contructed from BelridorDataReader.
		/// If the object is already in the cache (by id), then return cached version.
		/// </summary>
		/// <param name="reader"></param>
		internal static IgnoredWordsDict CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			return FetchInternal(GetIgnoredWordIdFromReader(reader), reader);
		}

		/// <summary>
		/// Look for object in cache first ... If not there Fetch using database sp
		/// </summary>
		public static IgnoredWordsDict Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		public static uint GetIgnoredWordIdFromReader(IBelridorDataReader reader)
		{
			// Assumes the column is non-null; reading Value on an empty nullable throws
			// InvalidOperationException.
			return reader.GetUInt32("IgnoredWordsID").Value;
		}

		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_IgnoredWord"))
			{

				provider.Add("@InpIgnoredWordsID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		#region Initialize from DB

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Keeps the direct field assignments below from raising change notifications during
			// load; turned back off just before caching.
			SuppressEvent = true;

			// base properties
			id = reader.GetUInt32("IgnoredWordsID").Value;
			uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(whereUsedId);

			// instance properties
			ignoredWords = reader.GetNotNullString("WORD");

			// set the parent
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Project.Fetch));

			MarkOld();

			SuppressEvent = false;

			// Caching comes last, so other lookups only ever see a fully populated instance.
			Cache.GetCache().Add(this);
		}

		#endregion

		protected override void DeleteDescendants()
		{
		}

		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Validation runs before the old value is captured or any field changes.
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			object returnValue = null;

			if (propertyName == "IgnoredWords")
			{
				// The previous value is returned to the caller even when nothing is changed.
				returnValue = IgnoredWords;

				// No change in value ... Skip.
				if (propertyValue != null && ignoredWords != (string)propertyValue)
				{
					// Reached only for a non-null string that differs from the current one; null
					// or equal values leave the object neither changed nor dirty.
					ignoredWords = (string)propertyValue;
					RaisePropertyChangeAndMarkDirty("IgnoredWords");
				}
			}
			else
			{
				return base.SetPropertyInternal(propertyName, propertyValue);
			}

			return returnValue;
		}

		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);

			// A deleted entry exports only its Id, with none of its other properties.
			if (IsDeleted == true)
				return;

			// base properties
			writer.Write("WhereUsedId", GetWhereUsedId());
			writer.Write("ObjectType", (ushort)ObjectType);
			// BelridorParent must be non-null by this point; both the parent's id and its type are
			// written.
			writer.Write("ParentID", BelridorParent.Id);
			writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

			// instance properties
			writer.Write("WORD", IgnoredWords);
		}

		public override void CompileProcessorsToTransferTo()
		{
			// Add to processor map
			Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
		}

		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
				throw new BelridorInvalidArgumentException(I18NStringKey.C_OBJECT_NULL_INVALID_ARG_EXCEPTION_1_ARGS, "reader");

			// Walks every result set, not just the first. Rows whose id is already cached keep
			// their cached instance untouched.
			do
			{
				while (reader.Read())
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			}
			while (reader.NextResult());
		}

	}
}

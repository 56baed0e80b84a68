/*
 * Represents one read-only button group template row from the reference database. An instance is
 * built either from an open reader (CreateNew) or by Id (Fetch). Both paths go through
 * ReferenceInfoObjectCache first, so one Id maps to one shared instance, and
 * InitializeFromDatabase fills the fields only on a cache miss. Child templates load on first
 * access through a query keyed by this Id. The parent is looked up through Fetch on every read. A
 * static list of light templates is queried once and then served to every caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public class StandAloneQSTemplateButtonGroupInfo : ReferenceInfoObjectBase
	{
		#region Fields

		/// <summary>
		/// Shared by all callers. It is null until
		/// MostCommonStandAloneQSTemplateButtonGroupInfosForLights is first read, and nothing in
		/// this class clears it afterwards.
		/// </summary>
		private static List<StandAloneQSTemplateButtonGroupInfo> mostCommonStandAloneQSTemplateButtonGroupInfosForLights = null;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> for <see cref="ControlType"/>.
		/// </summary>
		private ManualControlType controlType;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> for <see cref="FunctionType"/>.
		/// </summary>
		private AreaControlFunctionType functionType;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> that defines the total number of buttons that are contained in this <see cref="StandAloneQSTemplateButtonGroupInfo"/>.
		/// </summary>
		private int? numberOfButtons;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> that defines whether this <see cref="StandAloneQSTemplateButtonGroupInfo"/> has raise/lower buttons.
		/// </summary>
		private bool? hasRaiseLower;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> that defines the ParentStandAloneQSTemplateButtonGroupInfoId.
		/// </summary>
		private uint parentStandAloneQSTemplateButtonGroupInfoId;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> that defines the ChildStandAloneQSTemplateButtonGroupInfos.
		/// </summary>
		private List<StandAloneQSTemplateButtonGroupInfo> childStandAloneQSTemplateButtonGroupInfos;

		/// <summary>
		/// IsOther is true only for the template with this Id.
		/// </summary>
		private const int OtherFunctionTemplateId = 167;
		#endregion

		#region Constructors

		/// <summary>
		/// Default ctor.
		/// </summary>
		private StandAloneQSTemplateButtonGroupInfo()
			: base(ReferenceInfoObjectType.StandAloneQSTemplateButtonGroupInfo)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Provides access to the <see cref="ControlType"/>.
		/// </summary>
		public ManualControlType ControlType
		{
			get
			{
				return this.controlType;
			}
		}

		/// <summary>
		/// Provides access to the <see cref="FunctionType"/>.
		/// </summary>
		public AreaControlFunctionType FunctionType
		{
			get
			{
				return this.functionType;
			}
		}

		/// <summary>
		/// Provides access to the <see cref="NumberOfButtons"/>.
		/// </summary>
		public int? NumberOfButtons
		{
			get
			{
				return this.numberOfButtons;
			}
		}

		/// <summary>
		/// Provides access to the <see cref="HasRaiseLower"/>.
		/// </summary>
		public bool? HasRaiseLower
		{
			get
			{
				return this.hasRaiseLower;
			}
		}

		/// <summary>
		/// Provides access to the whether or not this <see cref="StandAloneQSTemplateButtonGroupInfo"/> is an Other function template.
		/// </summary>
		public bool IsOther
		{
			get
			{
				return Id == OtherFunctionTemplateId;
			}
		}

		/// <summary>
		/// Provides a readonly list of any <see cref="ChildStandAloneQSTemplateButtonGroupInfos"/> related to this <see cref="StandAloneQSTemplateButtonGroupInfo"/>.
		/// </summary>
		public ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> ChildStandAloneQSTemplateButtonGroupInfos
		{
			get
			{
				// Lazy loaded.
				if (this.childStandAloneQSTemplateButtonGroupInfos == null)
				{
					// The empty list is assigned before the query runs. If the query throws, later
					// reads return whatever was added so far instead of querying again.
					this.childStandAloneQSTemplateButtonGroupInfos = new List<StandAloneQSTemplateButtonGroupInfo>();

					using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_STNDALNQSTMPLBTNGRPBYPRNTID", true))
					{
						// Selects the rows whose parent id is this template's Id.
						dbProvider.Add("@ParentID", Id);

						IBelridorDataReader reader = dbProvider.ExecuteReader();
						while (reader.Read())
						{
							// CreateNew returns the cached instance when one exists, so a child
							// object is the same one other lookups return.
							this.childStandAloneQSTemplateButtonGroupInfos.Add(CreateNew(reader));
						}
					}
				}

				// The read-only wrapper stops callers from changing the list, but every read still
				// shares the same underlying list.
				return this.childStandAloneQSTemplateButtonGroupInfos.AsReadOnly();
			}
		}

		/// <summary>
		/// Provides access to the parent <see cref="StandAloneQSTemplateButtonGroupInfo"/>.
		/// </summary>
		public StandAloneQSTemplateButtonGroupInfo ParentStandAloneQSTemplateButtonGroupInfo
		{
			get
			{
				// Lazy loaded.
				if (this.parentStandAloneQSTemplateButtonGroupInfoId > 0)
				{
					// Zero means there is no parent. The parent is not stored on this object; each
					// read calls Fetch, which returns the cached instance after the first load and
					// returns null if the id has no row.
					return Fetch(this.parentStandAloneQSTemplateButtonGroupInfoId);
				}

				return null;
			}
		}

		/// <summary>
		/// Provides a readonly list of any <see cref="MostCommonStandAloneQSTemplateButtonGroupInfosForLights"/>.
		/// </summary>
		public static ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> MostCommonStandAloneQSTemplateButtonGroupInfosForLights
		{
			get
			{
				// Lazy loaded.
				if (mostCommonStandAloneQSTemplateButtonGroupInfosForLights == null)
				{
					SetMostCommonStandAloneQSTemplateButtonGroupInfosForLights();
				}

				return mostCommonStandAloneQSTemplateButtonGroupInfosForLights.AsReadOnly();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Provides a readonly list of the <see cref="StandAloneQSTemplateButtonGroupInfo"/>s related to the passed in <see cref="ButtonGroupInfo"/>.
		/// </summary>
		public static ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> GetStandAloneQSTemplateButtonGroupInfos(ButtonGroupInfo buttonGroupInfo)
		{
			// A null buttonGroupInfo gives an empty read-only list without touching the database.
			var standAloneQSTemplateButtonGroupInfos = new List<StandAloneQSTemplateButtonGroupInfo>();

			if (buttonGroupInfo != null)
			{
				using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_StndAlnQSTmplBtnGrpByBtnGrp", true))
				{
					dbProvider.Add("@ButtonGroupInfoID", buttonGroupInfo.Id);

					IBelridorDataReader reader = dbProvider.ExecuteReader();
					while (reader.Read())
					{
						standAloneQSTemplateButtonGroupInfos.Add(CreateNew(reader));
					}
				}
			}

			return standAloneQSTemplateButtonGroupInfos.AsReadOnly();
		}

		/// <summary>
		/// Creates a new <see cref="StandAloneQSTemplateButtonGroupInfo"/> from a passed in
		/// <see cref="IBelridorDataReader"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="IBelridorDataReader"/> we are creating the <see cref="StandAloneQSTemplateButtonGroupInfo"/> from.
		/// </param>
		/// <returns>Returns an object from this object cache, a new one if it doesn't exist.</returns>
		public static StandAloneQSTemplateButtonGroupInfo CreateNew(IBelridorDataReader reader)
		{
			var cache = ReferenceInfoObjectCache.GetCache();

			// Only the Id column is read before the cache lookup. On a hit, the rest of the row is
			// ignored and the cached instance is not refreshed.
			StandAloneQSTemplateButtonGroupInfo info =
				cache.Cache.Get(
				ReferenceInfoObjectType.StandAloneQSTemplateButtonGroupInfo,
				reader.GetNotNullUInt32("StndAlnQSTmplBtnGrpInfoId")) as StandAloneQSTemplateButtonGroupInfo;

			if (info == null)
			{
				info = new StandAloneQSTemplateButtonGroupInfo();
				info.InitializeFromDatabase(reader);
				// Added to the cache only after InitializeFromDatabase has run, so cached
				// instances always carry their Id and column values.
				cache.Cache.Add(info);
			}

			return info;
		}

		private static void SetMostCommonStandAloneQSTemplateButtonGroupInfosForLights()
		{
			// Assigned before the query runs, so a failed query leaves an empty or partial list in
			// place that later reads will not reload.
			mostCommonStandAloneQSTemplateButtonGroupInfosForLights = new List<StandAloneQSTemplateButtonGroupInfo>();

			using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_MstCmnStndAlnQSTmplBtnGrp", true))
			{
				var reader = dbProvider.ExecuteReader();
				while (reader.Read())
				{
					// This is a bit-flag test. A row qualifies when its FunctionType contains
					// every bit of ManualLightFunction, including when other flags are also set.
					// The second CreateNew call finds the instance the first call just cached, so
					// it does not build a new one.
					if ((CreateNew(reader).FunctionType & AreaControlFunctionType.ManualLightFunction) ==
						AreaControlFunctionType.ManualLightFunction)
					{
						mostCommonStandAloneQSTemplateButtonGroupInfosForLights.Add(CreateNew(reader));
					}
				}
			}
		}

		public string GetDescription(System.Globalization.CultureInfo culture)
		{
			// Resolves DescriptionStringKey through the I18N string reader for the given culture.
			return BelridorI18NReader.GetReader().GetInstance().GetString(
				DescriptionStringKey,
				culture);
		}

		/// <summary>
		/// Method that fetches a <see cref="StandAloneQSTemplateButtonGroupInfo"/> by its unique id.
		/// </summary>
		/// <param name="id">Parameter that defines the unique id that we are looking for a <see cref="StandAloneQSTemplateButtonGroupInfo"/> for.</param>
		/// <returns>Returns the <see cref="StandAloneQSTemplateButtonGroupInfo"/> with the corresponding id.</returns>
		public static StandAloneQSTemplateButtonGroupInfo Fetch(uint id)
		{
			IReferenceInfoObjectCache cache = ReferenceInfoObjectCache.GetCache();

			StandAloneQSTemplateButtonGroupInfo info = cache.Cache.Get(ReferenceInfoObjectType.StandAloneQSTemplateButtonGroupInfo, id) as StandAloneQSTemplateButtonGroupInfo;

			if(info == null)
			{
				info = new StandAloneQSTemplateButtonGroupInfo();
				info.DBFetch(id);
				// An instance that fails HasValidId is dropped and not cached. Fetch then returns
				// null, and a later call for the same id queries the database again.
				if(!info.HasValidId)
				{
					info = null;
				}
				else
				{
					cache.Cache.Add(info);
				}
			}

			return info;
		}

		/// <summary>
		/// Method that actually fetches values for this <see cref="StandAloneQSTemplateButtonGroupInfo"/> from the database.
		/// </summary>
		/// <param name="id">Parameter that defines the unique id that we are looking for a <see cref="StandAloneQSTemplateButtonGroupInfo"/> for.</param>
		protected void DBFetch(uint id)
		{
			// Using block that creates and get rid of the provider when we are done.
			using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_StndAlnQSTmplBtnGrpInfo", true))
			{
				provider.Add("@InpStndAlnQSTmplBtnGrpInfoID", id);

				IBelridorDataReader reader = provider.ExecuteReader();
				// Only the first row is used. If no row comes back, the object is left
				// uninitialized.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// This method initializes all of the properties for this <see cref="StandAloneQSTemplateButtonGroupInfo"/> from a database reader.
		/// </summary>
		/// <param name="reader">Parameter that defines the <see cref="IBelridorDataReader"/> that has the information we need to initialize this object.</param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("StndAlnQSTmplBtnGrpInfoId");
			DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");

			// A null column becomes Unknown. Any byte value is cast directly, so a number with no
			// matching enum member is kept as that number.
			byte? controlTypeDB = reader.GetNullableByte("ControlType");
			if (!controlTypeDB.HasValue)
			{
				controlType = ManualControlType.Unknown;
			}
			else
			{
				controlType = (ManualControlType)controlTypeDB.Value;
			}

			// Handled the same way as ControlType: null becomes Unknown, and any other byte is
			// cast without checking.
			byte? functionTypeDB = reader.GetNullableByte("FunctionType");
			if (!functionTypeDB.HasValue)
			{
				functionType = AreaControlFunctionType.Unknown;
			}
			else
			{
				functionType = (AreaControlFunctionType)functionTypeDB.Value;
			}

			// A null column stays null, so callers can tell "unknown" from false. Any nonzero
			// value becomes true, so 2 reads as true.
			int? hasRaiseLowerI = reader.GetInt16("HasRaiseLower");
			if (!hasRaiseLowerI.HasValue)
			{
				hasRaiseLower = null;
			}
			else
			{
				hasRaiseLower = Convert.ToBoolean(hasRaiseLowerI);
			}

			numberOfButtons = reader.GetInt16("NumberOfBtn");
			// This column must be non-null. Zero is what ParentStandAloneQSTemplateButtonGroupInfo
			// treats as having no parent.
			parentStandAloneQSTemplateButtonGroupInfoId = reader.GetNotNullUInt32("ParentStndAlnQSTmplBtnGrpInfoId");
		}

		#endregion
	}
}

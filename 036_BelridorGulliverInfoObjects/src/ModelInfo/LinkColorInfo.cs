/*
 * Holds the background, font and emergency colours used for one link, as strings read from the
 * model info database. Both entry points go through FetchInternal, which checks the shared object
 * cache first. On a miss it either reads the given row or queries by ID, and it caches only
 * objects with a valid ID.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// ModelInfo object that corresponds to the link color model infos stored in
	/// the Model Info DB. This object is cached via the ModelInfoController.
	/// 
	/// These objects are queried for statically by calling LinkColorInfo.Fetch(1).
	/// </summary>
	public class LinkColorInfo : ModelInfoComponentObjectBase
	{
		#region Member Variables

		private string backgroundColor;
		private string fontColor;
		private string emergencyColor;
		#endregion

		#region Public Properties

		public string BackgroundColor
		{
			get { return this.backgroundColor; }
		}

		public string FontColor
		{
			get { return this.fontColor; }
		}

		public string EmergencyColor
		{
			get { return this.emergencyColor; }
		}
		#endregion

		private LinkColorInfo() : base(ModelInfoObjectType.LinkColorInfo)
		{
		}

		#region Public Static Methods

		internal static LinkColorInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			// Calling .Value on the nullable ID throws InvalidOperationException when the column
			// is null, before the cache is consulted.
			uint linkColorInfoId = reader.GetUInt32("LinkColorInfoID").Value;
			return FetchInternal(linkColorInfoId, reader);
		}

		public static LinkColorInfo Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		private static LinkColorInfo FetchInternal(uint id, IBelridorDataReader reader)
		{
			LinkColorInfo info = (LinkColorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LinkColorInfo, id);
			if (info == null)
			{
				info = new LinkColorInfo();
				// A null reader selects the database query; otherwise the caller's current row is
				// used, and Read must already have positioned it.
				if (reader == null)
					info.DBFetch(id);
				else
					info.InitializeFromDatabase(reader);

				// Failed loads return null without being cached, so the same ID is looked up again
				// on the next call.
				if (!info.HasValidId)
				{
					info = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
				}
			}
			return info;
		}
		#endregion

		#region Fetch

		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LinkColorInfo", true))
			{
				provider.Add("@InpLinkColorInfoID", id);
				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					this.InitializeFromDatabase(reader);
				}
			}
		}
		#endregion Fetch

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			this.Id = reader.GetNotNullUInt32("LinkColorInfoId");
			// The colours stay as the stored strings; no parsing or checking happens here.
			this.backgroundColor = reader.GetString("BackgroundColor");
			this.fontColor = reader.GetString("FontColor");
			this.emergencyColor = reader.GetString("EmergencyColor");
		}
	}
}

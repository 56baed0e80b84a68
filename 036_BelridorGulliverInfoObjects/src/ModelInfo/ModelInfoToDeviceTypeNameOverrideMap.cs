/*
 * Maps model info ids to localized device type names. The whole override table is read from the
 * model database once, on first use, and kept for the rest of the process. Lookups turn the stored
 * string key into text through the I18N reader. Ids with no override get an empty string.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Maps model info ids to their device type name overrides.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposed via an Extension method")]
	public class ModelInfoToDeviceTypeNameOverrideMap
	{
		private static readonly object syncLock = new object();

		private ModelInfoToDeviceTypeNameOverrideMap()
		{
		}

		#region Lazy Load
		private static Dictionary<uint, I18NStringKey> dictOfModelInfoToDeviceTypeNameStringKeyMap;

		/// <summary>
		/// Initialize and return a dictionary Of model info to device Type name string key map.
		/// </summary>
		private static Dictionary<uint, I18NStringKey> DictOfModelInfoToDeviceTypeNameStringKeyMap
		{
			get
			{
				// The outer test skips the lock once the table is loaded; the inner test stops a
				// thread that waited on the lock from running the query again.
				if (dictOfModelInfoToDeviceTypeNameStringKeyMap == null)
				{
					lock (syncLock)
					{
						if (dictOfModelInfoToDeviceTypeNameStringKeyMap == null)
						{
							var dict = new Dictionary<uint, I18NStringKey>();

							using (var dbProvider = DataAccessManager.NewModelInfoProvider("FETCHDEVICETYPENAMEOVERRIDESTRINGIDS", true))
							{
								var dataReader = dbProvider.ExecuteReader();

								while (dataReader.Read())
								{
									var infoId = dataReader.GetNotNullUInt32("ModelInfoId");
									var stringKey = dataReader.GetNotNullI18NStringKey("DeviceTypeNameStringKey", "DeviceTypeNameStringId");

									// Indexer assignment means a repeated ModelInfoId does not
									// throw; the last row read wins.
									dict[infoId] = stringKey;
								}
							}

							// The field is set only after every row is read, so no caller sees a
							// partial dictionary. If the query throws, the field stays null and
							// the next call tries again.
							dictOfModelInfoToDeviceTypeNameStringKeyMap = dict;
						};
					}
				}
				return dictOfModelInfoToDeviceTypeNameStringKeyMap;
			}
		}
		#endregion Lazy Load

		#region Public Methods

		/// <summary>
		/// Gets the localized device type name override for the given model info id,
		/// as defined in the database.
		/// </summary>
		/// <param name="id">Model info id.</param>
		/// <returns>Localized device type name override, or an empty string if there is none.</returns>
		public static string GetDeviceTypeNameForGivenModelInfo(uint id)
		{
			if (DictOfModelInfoToDeviceTypeNameStringKeyMap.ContainsKey (id))
			{
				var stringKey = DictOfModelInfoToDeviceTypeNameStringKeyMap[id];
				// Only the string key is cached; the text itself is looked up through the I18N
				// reader on every call.
				return (BelridorI18NReader.GetReader().GetInstance().GetString(stringKey));
			}

			return string.Empty;
		}

		#endregion
	}
}

/*
 * Maps a model info id plus a colour id to a button kit model number, and maps a model number back
 * to its ModelInfo. All rows of one query are loaded once, on first use, into a list with one
 * tuple per row. Each tuple holds the model id and a single-entry dictionary from colour id to
 * model number. Both lookups scan that list in row order and take the first match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Maps model info ids and color ids to p store button kit model numbers.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposed via an Extension method")]
	public class ModelInfoToPStoreButtonKitNumberMap
	{
		private static readonly object syncLock = new object();

		private ModelInfoToPStoreButtonKitNumberMap()
		{
		}

		#region Lazy Load
		private static List<Tuple<uint, Dictionary<uint, string>>> listOfModelInfoToPStoreEngravingIdMap;

		/// <summary>
		/// Initialize and return a list Of model info to p store engraving id map.
		/// </summary>
		private static List<Tuple<uint, Dictionary<uint, string>>> ListOfModelInfoToPStoreEngravingIdMap
		{
			get
			{
				// The outer test avoids the lock after loading; the inner test makes sure only one
				// thread runs the query.
				if (listOfModelInfoToPStoreEngravingIdMap == null)
				{
					lock (syncLock)
					{
						if (listOfModelInfoToPStoreEngravingIdMap == null)
						{
							var list = new List<Tuple<uint, Dictionary<uint, string>>>();

							using (var dbProvider = DataAccessManager.NewModelInfoProvider("SEL_PStoreEngravingIdByModelInfoId", true))
							{
								var dataReader = dbProvider.ExecuteReader();

								while (dataReader.Read())
								{
									var infoId = dataReader.GetNotNullUInt32("ModelInfoId");
									var colorInfoId = dataReader.GetNotNullUInt32("ColorInfoId");
									var pstoreModelNumber = dataReader.GetNotNullString("PStoreButtonKitModelNumber");

									// A fresh dictionary per row means one model id can appear in
									// many tuples, one per colour.
									var dict = new Dictionary<uint, string>();
									dict.Add(colorInfoId, pstoreModelNumber);
									list.Add(new Tuple<uint, Dictionary<uint, string>>(infoId, dict));
								}
							}

							// The field is set only after all rows are read, so readers never see
							// a partial list; a failed query leaves it null, and the next call
							// retries.
							listOfModelInfoToPStoreEngravingIdMap = list;
						};

					}
				}
				return listOfModelInfoToPStoreEngravingIdMap;
			}
		}
		#endregion Lazy Load

		#region Public Methods

		/// <summary>
		/// Gets the p store button kit model number for the given model info and color.
		/// </summary>
		/// <param name="id">Model info id.</param>
		/// <param name="deviceColorId">Color info id.</param>
		/// <returns>Button kit model number, or an empty string if none is found.</returns>
		public static string GetButtonKitNumberForGivenModelInfo(uint id, uint deviceColorId)
		{
			var modelNumber = string.Empty;

			// Find Tuple with matching modelInfoId AND with a dictionary that contains the key provided.
			var dict = ListOfModelInfoToPStoreEngravingIdMap.FirstOrDefault(item => (item.Item1 == id) && item.Item2.ContainsKey(deviceColorId));
			if (dict != null)
			{
				//dict was found that contains our key. Grab the corresponding value.
				modelNumber = dict.Item2[deviceColorId];
			}

			return modelNumber;
		}

		/// <summary>
		/// Find the Gui Model info object that has a matching PSToreKitModelNumber.
		/// </summary>
		/// <param name="pstoreModelNumber">p store model number found in designer.</param>
		/// <returns>Matching ModelInfo, or null if none is found.</returns>
		public static ModelInfo GetGuiModelInfo(string pstoreModelNumber)
		{
			ModelInfo info = null;

			// Each stored model number must equal the given text exactly. The first tuple in row
			// order wins.
			var qId = ListOfModelInfoToPStoreEngravingIdMap
				.FirstOrDefault(item => item.Item2
					.Values.Any(map => string.Equals(map, pstoreModelNumber, StringComparison.Ordinal)))?.Item1;

			if (qId != null)
			{
				// The null check above guarantees the nullable id has a value, so the cast cannot
				// fail.
				info = ModelInfo.Fetch((uint)qId);
			}

			return info;
		}
		#endregion
	}
}

/*
 * Describes one LED fixture trim option as a combination of trim option, series, flange, aperture,
 * trim style and size, read from the model info database. All rows are loaded lazily into a static
 * list on first access, and every lookup shares that list. GetValidTrimOptionInfo picks the exact
 * match for all five attributes. The private helpers look for a nearby combination around one
 * attribute and rank the candidates through GetMatchingTrimOptionInfo. A single row can also be
 * loaded by ID without going through the shared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	///<summary>
	/// Custom class to hold TrimOptionInfo data from the database
	///</summary>
	public class TrimOptionInfo
	{
		private uint trimOptionInfoID;
		private LedFixtureTrimOptionType trimOption;
		private LedFixtureSeriesType series;
		private LedFixtureFlangeType flange;
		private LedFixtureApertureType aperture;
		private LedFixtureTrimStyleType trimStyle;
		/// <summary>
		/// Static cache of all rows; it is null until TrimOptionInfoList is first read.
		/// </summary>
		private static List<TrimOptionInfo> trimOptionInfoList;
		private LedFixtureSizeType sizeType;

		private TrimOptionInfo()
		{
		}

		#region Properties

		public uint TrimOptionInfoID { get { return this.trimOptionInfoID; } }

		public LedFixtureTrimOptionType TrimOption { get { return this.trimOption; } }

		public LedFixtureSeriesType Series { get { return this.series; } }

		public LedFixtureFlangeType Flange { get { return this.flange; } }

		public LedFixtureApertureType Aperture { get { return this.aperture; } }

		public LedFixtureTrimStyleType TrimStyle { get { return this.trimStyle; } }

		public LedFixtureSizeType SizeType { get { return this.sizeType; } }

		public static ReadOnlyCollection<TrimOptionInfo> TrimOptionInfoList 
		{ 
			get 
			{
				// The query runs only on the first access. Later calls return a read-only view
				// over the same instances, which lets the helpers compare entries by reference.
				if (trimOptionInfoList == null)
				{
					trimOptionInfoList = new List<TrimOptionInfo>();
					using (var dbProvider = DataAccessManager.NewModelInfoProvider("SEL_TRIMOPTIONSINFOALL", true))
					{
						var dataReader = dbProvider.ExecuteReader();
						while (dataReader.Read())
						{
							trimOptionInfoList.Add(CreateNew(dataReader));
						}
					}
				}
				return trimOptionInfoList.AsReadOnly();
			} 
		}
		#endregion

		public static TrimOptionInfo GetValidTrimOptionInfo(LedFixtureTrimStyleType trimStyle, LedFixtureSeriesType series, LedFixtureFlangeType flange, LedFixtureApertureType aperture, LedFixtureSizeType sizeType)
		{
			TrimOptionInfo trimOptionInfoToReturn;
			// First throws InvalidOperationException when no row matches all five values; when
			// several rows match, the earliest in query order wins.
			trimOptionInfoToReturn = TrimOptionInfoList.First(p => p.Aperture == aperture && p.Flange == flange && p.Series == series && p.TrimStyle == trimStyle && p.SizeType == sizeType);
			return trimOptionInfoToReturn;
		}

		#region Helper methods
		/// <summary>
		/// Builds three candidate lists that all share the requested aperture and each also match
		/// one of flange, series or trim style, then ranks them. If all three lists are empty it
		/// falls back to the first option with the requested trim style, which throws if there is
		/// none.
		/// </summary>
		private static TrimOptionInfo GetNewTrimOptionByAperture(LedFixtureTrimStyleType trimStyle, LedFixtureSeriesType series, LedFixtureFlangeType flange, LedFixtureApertureType aperture)
		{
			IList<TrimOptionInfo> aperturesMatchingFlangeList = TrimOptionInfoList.Where(p => p.Flange == flange && p.Aperture == aperture).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> aperturesMatchingSeries = TrimOptionInfoList.Where(p => p.Series == series && p.Aperture == aperture).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> aperturesMatchingTrimStyle = TrimOptionInfoList.Where(p => p.TrimStyle == trimStyle && p.Aperture == aperture).ToList<TrimOptionInfo>();
			return GetMatchingTrimOptionInfo(aperturesMatchingTrimStyle, aperturesMatchingFlangeList, aperturesMatchingSeries) ??
				TrimOptionInfoList.First(p => p.TrimStyle == trimStyle); 
		}

		/// <summary>
		/// Same scheme around flange: the candidates share the flange and match aperture, trim
		/// style or series, with the same trim style fallback.
		/// </summary>
		private static TrimOptionInfo GetNewTrimOptionByFlange(LedFixtureTrimStyleType trimStyle, LedFixtureSeriesType series, LedFixtureFlangeType flange, LedFixtureApertureType aperture)
		{
			IList<TrimOptionInfo> flangesMatchingAperturesList = TrimOptionInfoList.Where(p => p.Aperture == aperture && p.Flange == flange).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> flangesMatchingTrimStyle = TrimOptionInfoList.Where(p => p.TrimStyle == trimStyle && p.Flange == flange).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> flangesMatchingSeries = TrimOptionInfoList.Where(p => p.Series == series && p.Flange == flange).ToList<TrimOptionInfo>();
			return GetMatchingTrimOptionInfo(flangesMatchingTrimStyle, flangesMatchingAperturesList, flangesMatchingSeries) ??
				TrimOptionInfoList.First(p => p.TrimStyle == trimStyle);
		}

		/// <summary>
		/// Around series; its last resort is the first option with the requested series rather than
		/// the requested trim style.
		/// </summary>
		private static TrimOptionInfo GetNewTrimOptionBySeries(LedFixtureTrimStyleType trimStyle, LedFixtureSeriesType series, LedFixtureFlangeType flange, LedFixtureApertureType aperture)
		{
			IList<TrimOptionInfo> seriesMatchingFlangeList = TrimOptionInfoList.Where(p => p.Flange == flange && p.Series == series).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> seriesMatchingApertures = TrimOptionInfoList.Where(p => p.Aperture == aperture && p.Series == series).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> seriesMatchingTrimStyles = TrimOptionInfoList.Where(p => p.TrimStyle == trimStyle && p.Series == series).ToList<TrimOptionInfo>();
			return GetMatchingTrimOptionInfo(seriesMatchingApertures, seriesMatchingTrimStyles, seriesMatchingFlangeList) ??
				TrimOptionInfoList.First(p => p.Series == series);
		}

		/// <summary>
		/// Around trim style: the candidates share the trim style and match flange, aperture or
		/// series, passed in that order.
		/// </summary>
		private static TrimOptionInfo GetNewTrimOptionByTrimStyle(LedFixtureTrimStyleType trimStyle, LedFixtureSeriesType series, LedFixtureFlangeType flange, LedFixtureApertureType aperture)
		{
			IList<TrimOptionInfo> trimsMatchingFlangeList = TrimOptionInfoList.Where(p => p.Flange == flange && p.TrimStyle == trimStyle).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> trimsMatchingTrimStyle = TrimOptionInfoList.Where(p => p.Aperture == aperture && p.TrimStyle == trimStyle).ToList<TrimOptionInfo>();
			IList<TrimOptionInfo> trimsMatchingSeriesList = TrimOptionInfoList.Where(p => p.Series == series && p.TrimStyle == trimStyle).ToList<TrimOptionInfo>();
			return GetMatchingTrimOptionInfo(trimsMatchingFlangeList, trimsMatchingTrimStyle, trimsMatchingSeriesList) ??
				TrimOptionInfoList.First(p => p.TrimStyle == trimStyle);
		}

		/// <summary>
		/// Ranks candidates by overlap. The first option present in both lists 1 and 2 wins, then
		/// lists 2 and 3, then lists 3 and 1. With no overlap it takes the first entry of list 1, 2
		/// or 3, and it returns null only when all three are empty. Overlap uses reference
		/// equality, since the class does not override Equals. Example: list1 = {X, Y}, list2 = {Y}
		/// and list3 = {X} return Y from the first pair, not X.
		/// </summary>
		private static TrimOptionInfo GetMatchingTrimOptionInfo(IList<TrimOptionInfo> trimOptionInfoList1,
			IList<TrimOptionInfo> trimOptionInfoList2, IList<TrimOptionInfo> trimOptionInfoList3)
		{
			TrimOptionInfo trimOptionInfoToReturn = null;
			if (trimOptionInfoList1.Intersect(trimOptionInfoList2).Count() > 0)
			{
				// Intersect keeps the order of the first list, so this is the earliest of its
				// entries that also appears in the second list.
				trimOptionInfoToReturn = trimOptionInfoList1.Intersect(trimOptionInfoList2).ToList()[0];
			}
			else if (trimOptionInfoList2.Intersect(trimOptionInfoList3).Count() > 0)
			{
				trimOptionInfoToReturn = trimOptionInfoList2.Intersect(trimOptionInfoList3).ToList()[0];
			}
			else if (trimOptionInfoList3.Intersect(trimOptionInfoList1).Count() > 0)
			{
				trimOptionInfoToReturn = trimOptionInfoList3.Intersect(trimOptionInfoList1).ToList()[0];
			}
			else if (trimOptionInfoList1.Count > 0)
			{
				trimOptionInfoToReturn = trimOptionInfoList1[0];
			}
			else if (trimOptionInfoList2.Count > 0)
			{
				trimOptionInfoToReturn = trimOptionInfoList2[0];
			}
			else if (trimOptionInfoList3.Count > 0)
			{
				trimOptionInfoToReturn = trimOptionInfoList3[0];
			}

			return trimOptionInfoToReturn;
		}
		#endregion

		/// <summary>
		/// Builds an instance from the reader's current row without advancing it, so the caller
		/// must already have called Read.
		/// </summary>
		public static TrimOptionInfo CreateNew(IBelridorDataReader reader)
		{
			var trimOptionInfo = new TrimOptionInfo();
			trimOptionInfo.InitializeFromDatabase(reader);
			return trimOptionInfo;
		}
		/// <summary>
		/// Not cached: each call queries the database and returns a new instance. If no row has the
		/// ID, the instance keeps its default field values, including an ID of zero.
		/// </summary>
		public static TrimOptionInfo Fetch(uint id)
		{
			var trimOptionInfo = new TrimOptionInfo();
			trimOptionInfo.DBFetch(id);
			return trimOptionInfo;
		}
		protected void DBFetch(uint id)
		{
			using (var provider = DataAccessManager.NewModelInfoProvider("sel_TrimOptionsInfo", true))
			{
				provider.Add("@TrimOptionInfoID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		private void InitializeFromDatabase(IBelridorDataReader reader)
		{
			this.trimOptionInfoID = reader.GetNotNullUInt32("TrimOptionsInfoID");
			this.trimOption = LedFixtureTrimOptionType.FromID(reader.GetNotNullInt32("LedFixtureTrimOptionTypeID"));
			this.flange = LedFixtureFlangeType.FromID(reader.GetNotNullInt32("LedFixtureFlangeTypeID"));
			this.aperture = LedFixtureApertureType.FromID(reader.GetNotNullInt32("LedFixtureApertureTypeID"));
			this.series = LedFixtureSeriesType.FromID(reader.GetNotNullInt32("LedFixtureSeriesTypeID"));
			this.trimStyle = LedFixtureTrimStyleType.FromID(reader.GetNotNullInt32("LedFixtureTrimStyleID"));
			this.sizeType = LedFixtureSizeType.FromID(reader.GetNotNullInt32("LEDFIXTURESIZETYPEID"));
		}
	}
}

/*
 * Loads every fixture dimension restriction row once, when the singleton instance is first
 * created, and exposes the rows as a read-only list. Rows are grouped by their dimension value, so
 * each value yields one LedFixtureRestrictionInfo that carries all of its dependent values.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class LedFixtureRestrictionInfoList : Singleton<LedFixtureRestrictionInfoList>
	{
		private readonly List<LedFixtureRestrictionInfo> ledFixtureRestrictionInfos;

		private LedFixtureRestrictionInfoList()
		{
			this.ledFixtureRestrictionInfos = new List<LedFixtureRestrictionInfo>();
			// The load runs in the private constructor, so the list is already filled by the time
			// any caller can reach the instance, and nothing else in the class adds to it
			// afterwards.
			this.DBFetch();
		}

		public ReadOnlyCollection<LedFixtureRestrictionInfo> LedFixtureRestrictionInfos
		{
			get { return this.ledFixtureRestrictionInfos.AsReadOnly(); }
		}

		private void DBFetch()
		{
			using (var provider = DataAccessManager.NewModelInfoProvider("SEL_LEDFIXTURERESTRICTIONINFOS", true))
			{
				var reader = provider.ExecuteReader();
				InitializeFromDatabase(reader);
			}
		}

		private void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Keyed by the dimension value object, so two rows fall into one group only when their
			// values count as equal keys; duplicate dependent values within a group are all kept.
			var limits = new Dictionary<LedFixtureDimension, List<LedFixtureDimension>>();
			while (reader.Read())
			{
				var dimensionValue = ((LedFixtureDimensionType)(int)reader.GetNotNullUInt32("LedFixtureDimensionTypeID")).GetLedFixtureDimensionTypeInstance(reader.GetNotNullInt32("LedFixtureDimensionValue"));
				var restrictionDimension = ((LedFixtureDimensionType)(int)reader.GetNotNullUInt32("LedFixtureDependentDimTypeID")).GetLedFixtureDimensionTypeInstance(reader.GetNotNullInt32("LedFixtureDependentDimValue"));

				if (!limits.ContainsKey(dimensionValue))
				{
					limits.Add(dimensionValue, new List<LedFixtureDimension>());
				}

				limits[dimensionValue].Add(restrictionDimension);
			}

			foreach (var limit in limits.Keys)
			{
				// Each group becomes one info object, and the LedFixtureRestrictionInfo
				// constructor then splits its dependent values by type.
				this.ledFixtureRestrictionInfos.Add(new LedFixtureRestrictionInfo(limit, limits[limit].ToArray()));
			}
		}

	}
}

/*
 * Holds one fixture dimension value together with the dimension values it restricts, grouped by
 * each restriction's runtime type so callers can get all restrictions of one kind with a single
 * lookup. Instances are built only through the public constructor, because loading from a reader
 * is not supported.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class LedFixtureRestrictionInfo : ModelInfoObjectBase
	{
		#region Constructors

		private LedFixtureRestrictionInfo()
			: base(ModelInfoObjectType.LedFixtureRestrictionInfo)
		{ }

		public LedFixtureRestrictionInfo(LedFixtureDimension dimensionValue, params LedFixtureDimension[] restrictions)
			: base(ModelInfoObjectType.LedFixtureRestrictionInfo)
		{
			this.DimensionValue = dimensionValue;
			// Example: restrictions A1 and A2 of one type and B1 of another give two entries, the
			// first holding A1 and A2 in argument order; with no restrictions passed the
			// dictionary stays empty.
			this.Restrictions = new Dictionary<Type, IList<LedFixtureDimension>>();
			foreach (var restriction in restrictions)
			{
				var restrictionType = restriction.GetType();
				if (!this.Restrictions.ContainsKey(restrictionType))
				{
					this.Restrictions.Add(restrictionType, new List<LedFixtureDimension>());
				}

				this.Restrictions[restrictionType].Add(restriction);
			}
		}
		#endregion

		#region Properties

		public LedFixtureDimension DimensionValue { get; private set; }

		public IDictionary<Type, IList<LedFixtureDimension>> Restrictions { get; private set; }

		#endregion

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			throw new NotSupportedException();
		}
	}
}

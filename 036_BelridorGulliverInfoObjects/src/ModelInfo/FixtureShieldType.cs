/*
 * Defines the two shield options, None and RAD, with the same family filter, the same code and ID
 * lookups over a freshly built Values array, and GetDimensionType reporting the shield dimension.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Fixture Shield Type
	/// </summary>
	[I18NName(29734)]
	public class FixtureShieldType : FixtureDimension
	{
		#region Constructor

		private FixtureShieldType(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
		{
		}

		#endregion

		#region Public fields

		/// <summary>
		/// None has ID 0, so FromID(0), the int default, returns None. Its families are passed as
		/// an explicit array, which params accepts in the same way as a listed sequence.
		/// </summary>
		[I18NInformation(192)]
		public static FixtureShieldType None = new FixtureShieldType(0, "XX", new[] { FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.LPASC });

		[I18NInformation(29739)]
		public static FixtureShieldType RAD = new FixtureShieldType(1, "RAD", FixtureFamily.ASC);

		#endregion

		#region Public Properties

		/// <summary>
		/// Array of Fixture Shield Type enumeration values
		/// </summary>
		public static FixtureShieldType[] Values
		{
			get { return TypeSafeEnum.GetValues<FixtureShieldType>().ToArray(); }
		}

		#endregion

		#region Operation

		/// <summary>
		/// Get set of values for fixture type by based on family criteria
		/// </summary>
		/// <param name="family"></param>
		/// <returns>Fixture Type</returns>
		public static FixtureShieldType[] GetValues(FixtureFamily family)
		{
			// ASC lists only RAD, and TRI, SLI, LPEC and LPASC list only None, so each of those
			// families gets a single option; every other family gets an empty array.
			return TypeSafeEnum.GetValues<FixtureShieldType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
		}

		/// <summary>
		/// Gets the FixtureShieldType based on the Code
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public static FixtureShieldType FromCode(string code)
		{
			// "XX" finds None here even though FixtureType.Standard uses the same code, because
			// each lookup searches only its own class.
			return Values.SingleOrDefault(p => p.Code.Equals(code));
		}

		/// <summary>
		/// Gets the FixtureShieldType based on the ID
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static FixtureShieldType FromID(int id)
		{
			return Values.SingleOrDefault(p => p.ID.Equals(id));
		}

		/// <inheritdoc />
		public override FixtureDimensionType GetDimensionType()
		{
			return FixtureDimensionType.Shield;
		}

		#endregion
	}
}

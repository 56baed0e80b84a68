using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
	/// <summary>
	/// All engraving types and styles for a control station are exposed as items in a combo box.
	/// </summary>
	public enum ControlStationEngravingType
	{
		/// <summary>
		/// equalt to 0
		/// </summary>
		Faceplate,
		/// <summary>
		/// equalt to 1
		/// </summary>
		Button
	}
}

/*
 * Power panel models as uint with explicit numbers, so reordering members leaves every value
 * unchanged.
 */
namespace Belridor.Gulliver.DomainObjects
{
	public enum PowerPanelModel : uint
	{
		XPPanel= 3034,
		GPPanel = 2611,
		LPPanel = 2868,
		GPPanelWithInterface = 5260,
		XPPanelWithInterface = 5262,
		LPPanelWithInterface = 5261,
		SpecGrade = 3027,
		GenericPanel = 3389,
		GenericPanelWithQSInterface = 5451
	}
}

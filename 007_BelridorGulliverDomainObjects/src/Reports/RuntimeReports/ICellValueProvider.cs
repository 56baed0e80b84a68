/*
 * Returns one report cell's value, typed as object.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
	public interface ICellValueProvider
	{
		object GetValue();
	}
}

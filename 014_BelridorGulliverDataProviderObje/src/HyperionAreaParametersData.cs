/*
 * Wraps the area-parameters object with no properties of its own and relies only on what
 * DataObjectBase provides.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HyperionAreaParametersData : DataObjectBase
	{
		public HyperionAreaParametersData(IDomainObject hyperionAreaParametersDataObject) : base(hyperionAreaParametersDataObject) { }
	}
}

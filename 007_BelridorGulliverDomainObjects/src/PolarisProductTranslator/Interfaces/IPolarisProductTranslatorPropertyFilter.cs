/*
 * Filters properties for a product family; because it returns void, it works on the dictionary
 * passed in.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces
{
	public interface IPolarisProductTranslatorPropertyFilter
	{
		void FilterProperties(ConfigurableProductFamily productFamily, Dictionary<string, string> properties);
	}
}

/*
 * Holds the list of preset show templates for one product type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects;

public class AvailableNloTemplates
{
	public List<NaturalLightOptimizerTemplate> Shows { get; set; }
}

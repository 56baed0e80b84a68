/*
 * Maps each ProductType to the preset show templates offered for it.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.DomainObjects;

public class NaturalLightOptimizerTemplateInformation
{
	public Dictionary<ProductType, AvailableNloTemplates> Templates { get; set; }
}

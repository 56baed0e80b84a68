/*
 * Holds a single resource address read from a JSON "href" field.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class LinkHref
	{
		[JsonProperty("href")]
		public string Href { get; set; }
	}
}

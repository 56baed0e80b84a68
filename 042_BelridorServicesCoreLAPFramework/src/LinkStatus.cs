/*
 * Describes a link's reported operating modes and its resource address, with string constants for
 * the mode names a reply can list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
	public class LinkStatus
	{
		public List<string> OperatingModes { get; set; }

		[JsonProperty("href")]
		public string Href { get; set; }
		public LinkHref Link { get; set; }

		public const string ShadeLimitSet = "ShadeLimitSet";
		public const string Association = "Association";
		public const string Normal = "Normal";
		public const string Uninitialized = "Uninitialized";
	}
}

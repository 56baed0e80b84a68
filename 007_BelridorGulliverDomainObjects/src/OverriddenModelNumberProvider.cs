/*
 * Rewrites a faceplate model number whose start matches a key of a fixed map, ignoring case, by
 * replacing that key text with its mapped value; any other number comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Maps faceplate model numbers to the model numbers used for ordering.
	/// </summary>
	internal static class OverriddenModelNumberProvider
	{
		private static IDictionary<string, string> modelNumberMap = new Dictionary<string, string>
		{
			{ "NT-R3R3R3R3-FB-", "NT-R3R3R3R3-FB" }
		};

		internal static string GetOverriddenModelNumberForOQT(string faceplateModelNumber)
		{
			// Picks the first key that the number starts with, or null when no key matches.
			string matchingKey = modelNumberMap.Keys.FirstOrDefault(key => faceplateModelNumber.StartsWith(key, StringComparison.InvariantCultureIgnoreCase));

			if (!string.IsNullOrEmpty(matchingKey))
			{
				faceplateModelNumber = modelNumberMap[matchingKey] + faceplateModelNumber.Substring(matchingKey.Length);
			}
			return faceplateModelNumber;
		}
	}
}

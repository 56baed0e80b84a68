/*
 * Converts HTTP status codes to and from the "number name" text used in messages, such as "200
 * OK". ToIntegrationString writes that form, and ParseHttpStatusCodeIntegrationString reads it
 * back using only the name part.
 */
using System;
using System.Net;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	public static class HttpStatusCodeExtensions
	{
		public static HttpStatusCode? ParseHttpStatusCodeIntegrationString(this String value)
		{
			if (!String.IsNullOrEmpty(value))
			{
				var split = value.Split(' ');
				int statusCodeValueIndex = -1;
				if (split.Length == 1) // there is only an enum value
				{
					statusCodeValueIndex = 0;
				}
				else if (split.Length == 2) // there is both a number and an enum value
				{
					statusCodeValueIndex = 1;
				}

				// With two parts the number is ignored, so "404 OK" parses to OK; a single part
				// goes to Enum.Parse, which accepts a name or a number. Three or more parts, null
				// or empty give null; an unknown name throws ArgumentException.
				if (statusCodeValueIndex >= 0)
				{
					return (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), split[statusCodeValueIndex]);
				}
			}

			return null;
		}

		public static String ToIntegrationString(this HttpStatusCode value)
		{
			// the format is:
			// numeric value, followed by a string name of the value  EX: 200 OK
			return String.Format("{0} {1}", (int)value, value);
		}

		public static String ToIntegrationString(this HttpStatusCode? value)
		{
			// the format is:
			// numeric value, followed by a string name of the value  EX: 200 OK

			var retVal = value != null ? value.Value.ToIntegrationString() : null;
			return retVal;
		}
	}
}

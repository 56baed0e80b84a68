/*
 * Reads single fields out of serialized messages as raw text and turns a serialized response into
 * a typed object. Fields such as the ETag, client tag, message kind, status code, Url and area id
 * are found by regular expressions over the whole string, so one pattern serves both XML and JSON
 * and nothing is parsed. Header and body sections are pulled out by using the leading character to
 * choose the format and then parsing the text with XmlDocument or SimpleJsonParser.
 * CreateResponseCommunique ties these together: it reads the format and message kind, asks
 * ResponseCommuniqueFactory for the concrete response type, and deserializes into it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

using Belridor.Core.Utils;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Exception;


namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	public static class CommuniqueUtilities
	{
		/// <summary>
		/// UTF-8 encoding marker. Shows up in serialized data.
		/// </summary>
		private const ushort utf8EncodingMarker = 0xFEFF;

		// "ETag" attribute pattern
		private const string etagPattern = @".*(<|"")ETag(>|"":"")(?<eTagText>[-A-Za-z0-9]*)(</ETag>|"").*";
		/// <summary>
		/// Matches both the XML form &lt;ETag&gt;value&lt;/ETag&gt; and the JSON form
		/// "ETag":"value". Because the leading .* is greedy and '.' stops at newlines, the match
		/// taken is the last ETag on the first line that has one; for
		/// &lt;ETag&gt;a&lt;/ETag&gt;&lt;ETag&gt;b&lt;/ETag&gt; the result is b. The value may hold
		/// only letters, digits and '-', and may be empty, which returns an empty string rather
		/// than null.
		/// </summary>
		private static readonly Regex ETAG_REGEX = new Regex(etagPattern);

		// "CommuniqueType" attribute pattern
		private const string typeOfCommuniquePattern = @".*?( |"")CommuniqueType(=""|"":"")(?<typeOfCommuniqueText>[A-Za-z0-9]*)"".*";
		/// <summary>
		/// The lazy .*? takes the first CommuniqueType in the text. The name must follow a space or
		/// a double quote and the value must be followed by a double quote, which fits both the XML
		/// attribute CommuniqueType="ReadResponse" and the JSON member
		/// "CommuniqueType":"ReadResponse".
		/// </summary>
		private static readonly Regex COMMUNIQUE_TYPE_REGEX = new Regex(typeOfCommuniquePattern);

		// "StatusCode" attribute pattern
		private const string statusCodePattern = @".*(<|"")StatusCode(>|"":"")(?<statusCodeText>[0-9]* [A-Za-z]*)(</StatusCode>|"").*";
		/// <summary>
		/// The captured text must be digits, one space, then letters, as in "200 OK" or "404
		/// NotFound"; a bare "OK" does not match. Either part may be empty, so " OK" and "200 "
		/// also match and are left to ParseHttpStatusCodeIntegrationString.
		/// </summary>
		private static readonly Regex STATUS_CODE_REGEX = new Regex(statusCodePattern);

		// "ClientTag" attribute pattern
		private const string clienttagPattern = @".*(<|"")ClientTag(>|"":"")(?<clientTagText>[-A-Za-z0-9]*)(</ClientTag>|"").*";
		/// <summary>
		/// Same shape as the ETag pattern: XML element or JSON member, last occurrence on the first
		/// line that has one, value limited to letters, digits and '-'.
		/// </summary>
		private static readonly Regex CLIENTTAG_REGEX = new Regex(clienttagPattern);

		/// <summary>
		/// Retrieves the Etag value from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <returns>The Etag value if it exists; otherwise, null.</returns>
		public static string GetETagFromSerializedData(string serializedData)
		{
			// The pattern ignores message structure, so an ETag anywhere in the text, in header or
			// body, can be the one returned.
			Match match = ETAG_REGEX.Match(serializedData);
			if (match.Success)
			{
				return match.Groups["eTagText"].Value;
			}
			// Could not find a match.
			return null;
		}

		/// <summary>
		/// Retrieves the Client Tag value from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <returns>The Client Tag value if it exists; otherwise, null.</returns>
		public static string GetClientTagFromSerializedData(string serializedData)
		{
			Match match = CLIENTTAG_REGEX.Match(serializedData);
			if (match.Success)
			{
				return match.Groups["clientTagText"].Value;
			}
			// Could not find a match.
			return null;
		}

		/// <summary>
		/// Returns the format of the message body data in a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <returns>The format of the message body data (MessageBodyFormat.Unknown if it is unknown or cannot be determined).</returns>
		public static MessageBodyFormat GetFormatOfMessageBodyDataFromSerializedData(string serializedData)
		{
			// Trim leading character encoding marker if it exists.
			string serializedDataToCheck = TrimEncodingMarker(serializedData);

			// Check first character.
			switch (serializedDataToCheck[0])
			{
				// Only the first character after an optional byte order mark decides; leading
				// whitespace gives Unknown. An empty string, or one holding only the marker,
				// throws IndexOutOfRangeException instead of returning Unknown.
				case '<':
					return MessageBodyFormat.Xml;
				case '[':
				case '{':
					return MessageBodyFormat.Json;
			}
			return MessageBodyFormat.Unknown;
		}

		/// <summary>
		/// Returns the TypeOfCommunique enum value for the response Communique
		/// that corresponds to the specified request Communique type.
		/// </summary>
		/// <param name="requestCommuniqueType">The request Communique type.</param>
		/// <returns>The Communique type (enum value) for the corresponding response Communique (TypeOfCommunique.Unknown if it cannot be determined).</returns>
		public static TypeOfCommunique GetResponseCommuniqueTypeForRequestCommuniqueType(TypeOfCommunique requestCommuniqueType)
		{
			// Only these five request kinds have a mapped response; every other value, response
			// kinds and Unknown included, maps to Unknown.
			switch (requestCommuniqueType)
			{
				case TypeOfCommunique.CreateRequest: return TypeOfCommunique.CreateResponse;
				case TypeOfCommunique.DeleteRequest: return TypeOfCommunique.DeleteResponse;
				case TypeOfCommunique.MetaDataRequest: return TypeOfCommunique.MetaDataResponse;
				case TypeOfCommunique.ReadRequest: return TypeOfCommunique.ReadResponse;
				case TypeOfCommunique.UpdateRequest: return TypeOfCommunique.UpdateResponse;
			}
			return TypeOfCommunique.Unknown;
		}

		/// <summary>
		/// Extracts and returns the header section from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <returns>The header section.</returns>
		public static string GetSerializedHeaderFromSerializedData(string serializedData)
		{
			// Behavior: Returns null if the header element could not be found in the serialized data.

			return GetSerializedHeaderFromSerializedData(serializedData, GetFormatOfMessageBodyDataFromSerializedData(serializedData));
		}

		/// <summary>
		/// Extracts and returns the header section from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <param name="messageBodyDataFormat">The serialization format of the serialized data.</param>
		/// <returns>The header section.</returns>
		public static string GetSerializedHeaderFromSerializedData(string serializedData, MessageBodyFormat messageBodyDataFormat)
		{
			// Behavior: Returns null if the header element could not be found in the serialized data.

			switch (messageBodyDataFormat)
			{
				case MessageBodyFormat.Xml:
					return GetSerializedHeaderFromSerializedXml(serializedData);

				case MessageBodyFormat.Json:
					return GetSerializedHeaderFromSerializedJson(serializedData);
			}
			// An Unknown format returns null without parsing, the same result as a message with no
			// Header.
			return null;
		}

		/// <summary>
		/// Overloaded. Extracts and returns the header section from a string containing serialized JSON-formatted Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized JSON-formatted Communique data.</param>
		/// <returns>The serialized JSON-formatted header section.</returns>
		private static string GetSerializedHeaderFromSerializedJson(string serializedData)
		{
			// The parsed root must be an IJsonObjectValue, or the cast throws
			// InvalidCastException.
			IJsonObjectValue jsonCommunique = (IJsonObjectValue)SimpleJsonParser.Parse(TrimEncodingMarker(serializedData));
			if (!jsonCommunique.Lookup.ContainsKey("Header"))
			{
				return null;
			}

			return ((IJsonParsedValue)jsonCommunique.Lookup["Header"]).JsonText;
		}

		/// <summary>
		/// Overloaded. Extracts and returns the header section from a string containing serialized XML-formatted Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized XML-formatted Communique data.</param>
		/// <returns>The serialized XML-formatted header section.</returns>
		private static string GetSerializedHeaderFromSerializedXml(string serializedData)
		{
			XmlDocument xmlSerializedCommunique = new XmlDocument();
			// LoadXml throws XmlException for text that is not well-formed, so null here means
			// only a missing Header, not bad input.
			xmlSerializedCommunique.LoadXml(TrimEncodingMarker(serializedData));

			// The relative XPath "Header" finds only a direct child of the root element in no
			// namespace; a deeper Header, or one under a default namespace, gives null.
			XmlNode xmlHeaderNode = xmlSerializedCommunique.DocumentElement.SelectSingleNode("Header");
			if (xmlHeaderNode == null)
			{
				return null;
			}
			// OuterXml keeps the <Header> element itself, unlike the body extraction, which
			// returns only what is inside <Body>.
			return xmlHeaderNode.OuterXml;
		}

		/// <summary>
		/// Extracts and returns the body section from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <returns>The body section.</returns>
		public static string GetSerializedMessageBodyFromSerializedData(string serializedData)
		{
			// Behavior: Returns null if the body element could not be found in the serialized data.

			return GetSerializedMessageBodyFromSerializedData(serializedData, GetFormatOfMessageBodyDataFromSerializedData(serializedData));
		}

		/// <summary>
		/// Extracts and returns the body section from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <param name="messageBodyDataFormat">The serialization format of the serialized data.</param>
		/// <returns>The body section.</returns>
		public static string GetSerializedMessageBodyFromSerializedData(string serializedData, MessageBodyFormat messageBodyDataFormat)
		{
			// Behavior: Returns null if the body element could not be found in the serialized data.

			switch (messageBodyDataFormat)
			{
				case MessageBodyFormat.Xml:
					return GetSerializedMessageBodyFromSerializedXml(serializedData);

				case MessageBodyFormat.Json:
					return GetSerializedMessageBodyFromSerializedJson(serializedData);
			}
			return null;
		}

		/// <summary>
		/// Overloaded. Extracts and returns the body section from a string containing serialized JSON-formatted Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized JSON-formatted Communique data.</param>
		/// <returns>The serialized JSON-formatted body section.</returns>
		private static string GetSerializedMessageBodyFromSerializedJson(string serializedData)
		{
			IJsonObjectValue jsonCommunique = (IJsonObjectValue)SimpleJsonParser.Parse(TrimEncodingMarker(serializedData));
			if (!jsonCommunique.Lookup.ContainsKey("Body"))
			{
				return null;
			}

			// Takes the first member inside the Body object and returns the JsonText of that
			// member's value, dropping both the Body wrapper and the member name; for
			// "Body":{"Area":{"Name":"x"}} the text comes from the Area value. Body must be an
			// object with at least one member, since an empty object makes First() throw
			// InvalidOperationException; members after the first are ignored.
			return ((IJsonParsedValue)((IJsonObjectValue)jsonCommunique.Lookup["Body"]).Value.First().Value).JsonText;
		}

		/// <summary>
		/// Overloaded. Extracts and returns the body section from a string containing serialized XML-formatted Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized XML-formatted Communique data.</param>
		/// <returns>The serialized XML-formatted body section.</returns>
		private static string GetSerializedMessageBodyFromSerializedXml(string serializedData)
		{
			XmlDocument xmlSerializedCommunique = new XmlDocument();
			xmlSerializedCommunique.LoadXml(TrimEncodingMarker(serializedData));

			XmlNode xmlMessageBodyNode = xmlSerializedCommunique.DocumentElement.SelectSingleNode("Body");
			if (xmlMessageBodyNode == null)
			{
				return null;
			}
			// InnerXml drops the <Body> tags and returns their content, which may be several
			// sibling elements or plain text.
			return xmlMessageBodyNode.InnerXml;
		}

		/// <summary>
		/// Extracts and returns the message body serialization format value from a string containing serialized Communique data.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique data.</param>
		/// <returns>The message body serialization format value.</returns>
		public static string GetSerializedMessageBodyFormatFromSerializedData(string serializedData)
		{
			// Behavior: Returns null if the MessageBodyType element could not be found in the serialized data.

			IJsonObjectValue jsonCommunique = (IJsonObjectValue)SimpleJsonParser.Parse(TrimEncodingMarker(serializedData));
			// The text is parsed as JSON whatever its leading character.
			if (!jsonCommunique.Lookup.ContainsKey("Header"))
			{
				return null;
			}

			// Header must be an IJsonObjectValue or the cast throws; the key is matched exactly
			// and case-sensitively.
			var messageBodyType = ((IJsonObjectValue)jsonCommunique.Lookup["Header"]).Value.Where(a => a.Key.Value == "MessageBodyType");
			if (messageBodyType.Count() > 0)
			{
				// The member's value must be a JsonParsedStringValue, or the cast throws
				// InvalidCastException.
				return ((JsonParsedStringValue)(IJsonParsedValue)messageBodyType.First().Value).Value;
			}

			// Could not find a match.
			return null;
		}

		/// <summary>
		/// Returns the TypeOfCommunique enum value for the Communique serialized in a string.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique.</param>
		/// <returns>The Communique type.</returns>
		public static TypeOfCommunique GetTypeOfCommuniqueFromSerializedData(string serializedData)
		{
			Match match = COMMUNIQUE_TYPE_REGEX.Match(serializedData);
			if (match.Success)
			{
				TypeOfCommunique communiqueType;
				try
				{
					// A captured name the parse rejects with ArgumentException gives Unknown, the
					// same as no match; other exceptions propagate.
					communiqueType = Enum<TypeOfCommunique>.Parse(match.Groups["typeOfCommuniqueText"].Value);
				}
				catch (ArgumentException)
				{
					// There was a match but the string does not contain a valid Communique type.
					communiqueType = TypeOfCommunique.Unknown;
				}
				return communiqueType;
			}
			// Could not find a match.
			return TypeOfCommunique.Unknown;
		}

		/// <summary>
		/// Returns the status code for a Communique serialized in a string.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique.</param>
		/// <returns>The status code (null if none is present or cannot be found).</returns>
		public static HttpStatusCode? GetStatusCodeFromSerializedData(string serializedData)
		{
			Match match = STATUS_CODE_REGEX.Match(serializedData);
			if (match.Success)
			{
				HttpStatusCode? statusCode;
				try
				{
					// Trace: "404 NotFound" splits into two parts and the name NotFound is parsed;
					// "200 " splits into "200" and an empty name, Enum.Parse throws
					// ArgumentException and null is returned.
					statusCode = HttpStatusCodeExtensions.ParseHttpStatusCodeIntegrationString(match.Groups["statusCodeText"].Value);
				}
				catch (ArgumentException)
				{
					// There was a match but the string does not contain a value HTTP status code or you the version of the framework being used does not support the status code.
					statusCode = null;
				}
				return statusCode;
			}
			// Could not find a match.
			return null;
		}

		/// <summary>
		/// Returns the URL for a Communique serialized in a string.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique.</param>
		/// <returns>The URL for the Communique (null if none is present or cannot be found).</returns>
		public static string GetUrlFromSerializedData(string serializedData)
		{
			// Only backslash, '/', letters, digits, '?', '=', ':', double quote and '|' may appear
			// in the value; a Url holding any other character, such as '-' or '.', fails to match
			// and null is returned.
			string urlPattern = @".*(<|"")Url(>|"":"")(?<urlText>[\\/A-Za-z0-9\?=:""|]*)(</Url>|"").*";
			Regex urlRegex = new Regex(urlPattern);
			Match match = urlRegex.Match(serializedData);
			if (match.Success)
			{
				return match.Groups["urlText"].Value;
			}
			// Could not find a match.
			return null;
		}

		/// <summary>
		/// Extracts and returns the GatewayId value from a URL in a serialized Communique.
		/// </summary>
		/// <param name="serializedData">A string containing serialized Communique.</param>
		/// <returns>The GatewayId value if one is present and can be extracted from the URL in the communique; otherwise, null.</returns>
		public static string GetGatewayAreaIDFromSerializedData(string serializedData)
		{
			// Searches the whole text, not only the Url, for /gg:<name>::<number>/area/<number or
			// rootarea> and returns the number after "::". Example: "/gg:home-1::42/area/7" yields
			// "42"; groupName and objectId are captured but not returned.
			string gatewayAreaIDPattern = @"/gg:(?<groupName>[0-9A-Za-z-]+)::(?<areaID>[0-9]+)/area/(?<objectId>[0-9]+|rootarea)";
			Regex regex = new Regex(gatewayAreaIDPattern);
			Match matchOfGatewayAreaID = regex.Match(serializedData);
			if (matchOfGatewayAreaID.Success)
			{
				return matchOfGatewayAreaID.Groups["areaID"].Value;
			}
			return null;
		}

		/// <summary>
		/// Removes the UTF-8 encoding marker from the string of serialized data if it exists.
		/// </summary>
		/// <param name="stringToTrim">The string from which to remove the UTF-8 encoding marker if it exists.</param>
		/// <returns>The string of serialized data with the UTF-8 encoding marker removed.</returns>
		private static string TrimEncodingMarker(string stringToTrim)
		{
			// Compares the first char with U+FEFF, the byte order mark, and drops just that one
			// character. An empty string throws IndexOutOfRangeException.
			return (stringToTrim[0] == utf8EncodingMarker) ? stringToTrim.Substring(1) : stringToTrim;
		}

		/// <summary>
		/// Creates an instance of a Communique from the Communique serialized in a string using the default serializer for the serialized data format.
		/// </summary>
		/// <param name="response">A string containing serialized Communique.</param>
		/// <typeparam name="T">The type of the body of the Communique.</typeparam>
		/// <returns>The instance of the Communique.</returns>
		public static ResponseCommuniqueBase CreateResponseCommunique<T>(string response) where T : ICommuniqueBody
		{
			ISerializer serializer = Serializer.GetSerializer(GetFormatOfMessageBodyDataFromSerializedData(response));

			TypeOfCommunique communiqueType = GetTypeOfCommuniqueFromSerializedData(response);
			// An ExceptionResponse gets ExceptionDetail as its body type whatever T is. Because
			// the type passed is never null, generic kinds are built over it, for example
			// ReadResponseCommunique<T>, rather than over EmptyMessageBody.
			Type messageBodyType = (communiqueType == TypeOfCommunique.ExceptionResponse) ? typeof(ExceptionDetail) : typeof(T);
			// Request kinds and Unknown have no response type, so the factory returns null for
			// them and Deserialize receives that null.
			Type communiqueDerivedType = ResponseCommuniqueFactory.GetResponseCommuniqueType(communiqueType, messageBodyType);

			// The result is cast to ResponseCommuniqueBase, which throws InvalidCastException if
			// the deserialized object is not one.
			return (ResponseCommuniqueBase)serializer.Deserialize(response, communiqueDerivedType, SerializableTypeGenerator.Instance.GetKnownTypes());
		}
	}
}

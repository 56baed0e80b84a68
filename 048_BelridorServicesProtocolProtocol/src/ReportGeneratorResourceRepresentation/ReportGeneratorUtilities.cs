/*
 * Pulls the report type out of serialized ReportParameters text, in either XML or JSON form,
 * without deserializing the whole object. It returns ReportType.Unknown when no report type entry
 * matches.
 */
using System.Text.RegularExpressions;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// Represents a public static utility class used by those working with Report Generator Data Types
	/// </summary>
	public static class ReportGeneratorUtilities
	{
		/// <summary>
		/// Parses the given serialized ReportParameters string and returns the 
		/// serialized ReportType that it contains if it exists. Otherwise it returns
		/// ReportType.Unknown. 
		/// 
		/// NOTE: Currently the 'ReportType' text in the ReportParameters class must 
		///       must be the first one found in the string or else the parse will
		///       fail, therefore this is not to be used as a general case function
		///       and ONLY to be used against classes where 'ReportType' is known to 
		///       be listed first.
		/// </summary>
		/// <param name="serializedData">The serialized ReportParameters string</param>
		/// <returns>The serialized ReportType that it contains if it exists. Otherwise it returns ReportType.Unknown.</returns>
		public static ReportType GetReportTypeFromSerializedData(string serializedData)
		{
			// Matches either <ReportType>X</ReportType> or "ReportType":"X" and captures X, which
			// may hold only letters and digits; a value with any other character does not match. A
			// null argument makes Match throw ArgumentNullException.
			Regex reportTypeRegex = new Regex(".*(<|\")ReportType(>|\":\")(?<reportTypeText>[A-Za-z0-9]*)(</ReportType>|\").*");
			Match reportTypeMatch = reportTypeRegex.Match(serializedData);
			if (reportTypeMatch.Success)
			{
				return reportTypeMatch.Groups["reportTypeText"].Value.ParseIntegrationString<ReportType>();
			}
			return ReportType.Unknown;
		}
	}
}

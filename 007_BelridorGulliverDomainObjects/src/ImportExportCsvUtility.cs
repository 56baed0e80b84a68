/*
 * Builds CSV text for export and converts escaped command data. For the area and shade export, one
 * header row comes from the Exportable attributes on Area, its hyperion settings container and
 * ShadeGroup. Then comes one row per qualifying leaf area, with a row for each of its shade groups
 * under it, and the text is written to disk as UTF-8. Integration command sets and commands get a
 * header row from the first object's keys, one row per object and a footer line for their type.
 * Escape and UnEscape turn control characters into backslash sequences and back, and the direction
 * map turns command directions into CSV text and back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Input;
using System.Windows;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ImportExportCsvUtility
    {
        /// <summary>
        /// Cache for HyperionSettingsPropertyNames, filled on its first read and never cleared
        /// afterwards.
        /// </summary>
        private static List<string> hyperionSettingsPropertyNames = null;
        /// <summary>
        /// Export always writes these exact spellings; GetCommandDirection compares them
        /// upper-cased, so import accepts any letter case.
        /// </summary>
        private static Dictionary<Direction, string> CommandDirectionToStringMap = new Dictionary<Direction, string>()
        {
            { Direction.OUT, "To" },
            { Direction.IN, "From" },
            { Direction.BOTH, "Both" },
        };

        /// <summary>
        /// Maps the backslash and each control character to its two-character escape text. Escape
        /// uses it to write, and UnEscape uses its keys only to spot a character that starts an
        /// escape.
        /// </summary>
        private static readonly Dictionary<Char, String> escapeMapping = new Dictionary<Char, String>{
                                                                                                {'\\', "\\\\"},
                                                                                                {'\a', @"\a"},
                                                                                                {'\b', @"\b"},
                                                                                                {'\f', @"\f"},
                                                                                                {'\n', @"\n"},
                                                                                                {'\r', @"\r"},
                                                                                                {'\t', @"\t"},
                                                                                                {'\v', @"\v"},
                                                                                                {'\0', @"\0"}};

        /// <summary>
        /// Reverse lookup that UnEscape runs over the text it has already built; the last entry has
        /// a one-character key, a single backslash, mapped to itself.
        /// </summary>
        private static readonly Dictionary<String, Char> escapeMapping2 = new Dictionary<String, Char>{
                                                                                                {@"\a", '\a'},
                                                                                                {@"\b", '\b'},
                                                                                                {@"\f", '\f'},
                                                                                                {@"\n", '\n'},
                                                                                                {@"\r", '\r'},
                                                                                                {@"\t", '\t'},
                                                                                                {@"\v", '\v'},
                                                                                                {@"\0", '\0'},
                                                                                                {"\\", '\\'}};

        /// <summary>
        /// Header names for the area and shade export: Area properties come first, then ShadeGroup
        /// properties, keeping only ExportOnly attributes with a non-empty name, ordered by
        /// SortOrder. OrderBy is stable, so an Area name and a shade name with equal SortOrder keep
        /// Area first.
        /// </summary>
        internal static List<string> HyperionSettingsPropertyNames
        {
            get
            {
                if (hyperionSettingsPropertyNames == null)
                {
                    hyperionSettingsPropertyNames = new List<string>();
                    List<PropertyInfo> combinedList = new List<PropertyInfo>();
                    combinedList.AddRange(AreaProperties);
                    combinedList.AddRange(ShadeGroupProperties);
                    hyperionSettingsPropertyNames.AddRange(
                    combinedList.Select(property => (Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable)))
                                .Where(attribute => attribute.Name != String.Empty && attribute.ExportableReportingOption == ExportableReportingOptions.ExportOnly)
                                .OrderBy(attribute => attribute.SortOrder)
                                .Select(attribute => attribute.Name));
                }
                // Distinct keeps the first occurrence of a repeated name, and a new list is
                // returned on every read, so callers cannot change the cache.
                return hyperionSettingsPropertyNames.Distinct().ToList();
            }
        }

        /// <summary>
        /// Unlike HyperionSettingsPropertyNames, this keeps every reporting option and is not
        /// sorted, so names follow the order reflection returns.
        /// </summary>
        internal static List<string> AreaPropertyNames
        {
            get
            {
                return AreaProperties.Select(property => (Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable))).Where(attribute => attribute.Name != String.Empty)
                                     .Select(attribute => attribute.Name).ToList();
            }
        }

        internal static List<string> ShadeGroupPropertyNames
        {
            get
            {
                return ShadeGroupProperties.Select(property => (Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable))).Where(attribute => attribute.Name != String.Empty)
                                     .Select(attribute => attribute.Name).ToList();
            }
        }

        /// <summary>
        /// Takes public and non-public instance properties of Area and of the settings container.
        /// Only properties that declare Exportable directly count (inherit is false). The list is
        /// rebuilt on every read.
        /// </summary>
        private static List<PropertyInfo> AreaProperties
        {
            get
            {
                List<PropertyInfo> propList = new List<PropertyInfo>();
                propList.AddRange(typeof(Area).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(property => property.IsDefined(typeof(Exportable), false)));
                propList.AddRange(typeof(HyperionSettingProperties.AreaHyperionSettingsContainer).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(property => property.IsDefined(typeof(Exportable), false)));
                return propList;
            }
        }

        private static List<PropertyInfo> ShadeGroupProperties
        {
            get
            {
                return typeof(ShadeGroup).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(property => property.IsDefined(typeof(Exportable), false)).ToList();
            }
        }

        /// <summary>
        /// For ordinary values timeOfDay is read as minutes after midnight. Example: 810 gives hour
        /// 13, which is PM and becomes 1, with minute 30; 0 gives hour 0 with AM, shown as 12; 720
        /// stays 12 with PM. The values 2000 and 2001 are handled as solar time, where hour and
        /// minute come from the absolute offset instead: offset -75 gives 1 and 15.
        /// </summary>
        internal static string ConvertToAMPMTimeForTimeClock(UInt32 timeOfDay, int Offset)
        {
            // The same raw value is cast to an astronomic event type and combined with the offset,
            // giving the time object passed to the summary text.
            BelridorTime time = BelridorTime.GetBelridorTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)timeOfDay, Offset);

            string ampm = string.Empty;
            int hour = (int)timeOfDay / 60;
            ampm = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator; ;
            // For the two solar values timeOfDay / 60 is at least 33, so ampm is always the PM
            // designator there.
            if (hour >= 12)
            {
                ampm = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            }

            TimeStandard timeStandard;
            if (timeOfDay == 2000u ||
                timeOfDay == 2001u)
            {
                timeStandard = TimeStandard.SolarTime;
            }
            else
            {
                timeStandard = TimeStandard.ExciterTime;
            }

            if (timeStandard == TimeStandard.ExciterTime)
            {
                hour = (int)timeOfDay / 60;

                // Both designators come from the current culture, so these case-insensitive
                // comparisons match the value set above.
                if (string.Compare(ampm, DateTimeFormatInfo.CurrentInfo.AMDesignator, true, CultureInfo.CurrentCulture) == 0 && hour == 0)
                    hour = 12;
                if (string.Compare(ampm, DateTimeFormatInfo.CurrentInfo.PMDesignator, true, CultureInfo.CurrentCulture) == 0 && hour > 12)
                    hour -= 12;
            }
            else
            {
                hour = Math.Abs(Offset) / 60;
            }

            int minute = 0;
            if (timeStandard == TimeStandard.ExciterTime)
            {
                minute = (int)(timeOfDay % 60);
            }
            else
            {
                minute = Math.Abs(Offset) % 60;
            }

            return TimeSettingCommonFunctions.GetTimeSummaryText(time, hour, minute, ampm, null);
        }

        /// <summary>
        /// Builds the whole CSV in memory, then creates or overwrites the file at filePath.
        /// </summary>
        public static void ExportHyperionSettings(string filePath, bool showInEligibleShades)
        {
            ExportCSVFile(GetAreaAndShadeGroupAsCSVData(showInEligibleShades), filePath);
        }

        /// <summary>
        /// Each data row starts with AppendLine, so the header has no leading break and the text
        /// has no trailing one. Values go out in the order GetExportableData returns them, and
        /// nothing here lines them up with the header names.
        /// </summary>
        private static string GetAreaAndShadeGroupAsCSVData(bool showInEligibleShades)
        {
            StringBuilder csvStringBuilder = new StringBuilder();
            List<Area> leafAreas;
            if (!showInEligibleShades) {
                // Only the first domain's root area is walked. With showInEligibleShades false, an
                // area is kept only if at least one of its shades is eligible.
                leafAreas = Project.Fetch().GetDomains()[0].RootArea.GetAllLeafAreas(false).Where(area => area.ObservableShadeGroups.Any(shade => !shade.ShadeType.IsHyperionInEligibleShade())).ToList();
            }
            else {
                leafAreas = Project.Fetch().GetDomains()[0].RootArea.GetAllLeafAreas(false).Where(area => area.ObservableShadeGroups.Any()).ToList();
            }

            AddHeadersInCSVFile(csvStringBuilder);
            foreach (Area area in leafAreas)
            {
                List<KeyValuePair<string, object>> valueHeaderMap = area.GetExportableData();
                csvStringBuilder.AppendLine();
                AddCSVData(csvStringBuilder, valueHeaderMap);
                // Uses the same eligibility filter as the area selection, so an ineligible shade
                // never gets a row unless showInEligibleShades is true.
                var shadeList = !showInEligibleShades ? area.ObservableShadeGroups.Where(shade => !shade.ShadeType.IsHyperionInEligibleShade()) : area.ObservableShadeGroups;
                foreach (ShadeGroup shade in shadeList)
                {
                    valueHeaderMap = shade.GetExportableData();
                    csvStringBuilder.AppendLine();
                    AddCSVData(csvStringBuilder, valueHeaderMap);
                }
            }
            return csvStringBuilder.ToString();
        }

        /// <summary>
        /// Header names are written as they are, without MakeValueCsvFriendly.
        /// </summary>
        private static void AddHeadersInCSVFile(StringBuilder csvStringBuilder)
        {
            foreach (string header in HyperionSettingsPropertyNames)
            {
                csvStringBuilder.Append(header);
                csvStringBuilder.Append(',');
            }
            // Drops the trailing comma. With no headers the length is already zero, and setting it
            // to -1 throws ArgumentOutOfRangeException.
            csvStringBuilder.Length--;
        }

        /// <summary>
        /// Writes only the values and ignores the keys; the trailing comma is removed the same way,
        /// so an empty map on an empty builder throws.
        /// </summary>
        public static void AddCSVData(StringBuilder csvStringBuilder, List<KeyValuePair<string, object>> valueHeaderMap)
        {
            foreach (KeyValuePair<string, object> valueObject in valueHeaderMap)
            {
                string csvFriendlyString = DomainObjectImporter.MakeValueCsvFriendly(valueObject.Value);
                csvStringBuilder.Append(csvFriendlyString);
                csvStringBuilder.Append(',');
            }
            csvStringBuilder.Length--;
        }

        public static void ExportCSVFile(string csv, string filename)
        {
            // Opening with FileMode.Create creates the file or truncates it to zero length, so the
            // append that follows writes the CSV into an empty file.
            using (var stream = new FileStream(filename, FileMode.Create)) { }
            File.AppendAllText(filename, csv, Encoding.UTF8);
        }

        /// <summary>
        /// Only the two integration types have names; any other object type gives an empty list.
        /// </summary>
        public static List<String> GetExportablePropertiesName(ObjectType objectType)
        {
            List<string> properties = new List<string>();

            switch (objectType)
            {
                case ObjectType.IntegrationCommandSet:
                    properties = GetExportableProperties(typeof(IntegrationCommandSet));
                    break;
                case ObjectType.IntegrationCommand:
                    properties = GetExportableProperties(typeof(IntegrationCommand));
                    break;
            }
            return properties;
        }

        /// <summary>
        /// For any other object type the footer is empty, and GetDomianObjectDataAsCSVData then
        /// writes no footer line.
        /// </summary>
        public static String GetFooter(ObjectType objectType)
        {
            string footer = string.Empty;

            switch (objectType)
            {
                case ObjectType.IntegrationCommandSet:
                    footer = "---End of Integration Command Set---";
                    break;
                case ObjectType.IntegrationCommand:
                    footer = "---End of Integration Command---";
                    break;
            }
            return footer;
        }

        /// <summary>
        /// The header comes from the first object's keys, and the footer from the first object's
        /// type. Example for two commands: header line, row 1, break, row 2, break, "---End of
        /// Integration Command---", break. An empty sequence skips the loop and writes no footer,
        /// giving only the final line break.
        /// </summary>
        public static String GetDomianObjectDataAsCSVData(IEnumerable<ProjectDomainObjectBase> domainObjects)
        {
            StringBuilder csvStringBuilder = new StringBuilder();
            // Count() and ElementAt(i) walk the sequence again on each pass unless it is a list.
            for (int i = 0; i < domainObjects.Count(); i++)
            {
                List<KeyValuePair<string, object>> valueHeaderMap = domainObjects.ElementAt(i).GetExportableData();
                if (i == 0)
                {
                    // GetHeaders ends its text with a line break, so the first data row starts on
                    // a new line.
                    csvStringBuilder.Append(GetHeaders(valueHeaderMap.Select(value => value.Key).ToList<string>()));
                }
                foreach (KeyValuePair<string, object> valueObject in valueHeaderMap)
                {
                    string csvFriendlyString = DomainObjectImporter.MakeValueCsvFriendly(valueObject.Value);
                    csvStringBuilder.Append(csvFriendlyString);
                    csvStringBuilder.Append(',');
                }
                csvStringBuilder.Length--;
                if (i < domainObjects.Count() - 1)
                {
                    csvStringBuilder.AppendLine();
                }
            }

            string footer = domainObjects.Any() ? GetFooter(domainObjects.ElementAt(0).ObjectType) : string.Empty;
            if (!String.IsNullOrEmpty(footer))
            {
                csvStringBuilder.AppendLine();
                csvStringBuilder.Append(footer);
            }

            // The text always ends with a line break, so the next block appended after it starts
            // on its own line.
            csvStringBuilder.AppendLine();
            return csvStringBuilder.ToString();
        }

        /// <summary>
        /// Unlike AddHeadersInCSVFile, this passes each header through MakeValueCsvFriendly and
        /// ends with a line break.
        /// </summary>
        internal static String GetHeaders(List<String> headers)
        {
            StringBuilder csvStringBuilder = new StringBuilder();
            foreach (string header in headers)
            {
                string csvFriendlyString = DomainObjectImporter.MakeValueCsvFriendly(header);
                csvStringBuilder.Append(csvFriendlyString);
                csvStringBuilder.Append(',');
            }
            csvStringBuilder.Length--;
            csvStringBuilder.AppendLine();
            return csvStringBuilder.ToString();
        }

        /// <summary>
        /// GetProperties() with no flags returns only public properties, unlike the Area and
        /// ShadeGroup lookups. Names are ordered by SortOrder.
        /// </summary>
        internal static List<String> GetExportableProperties(Type type)
        {
            List<string> properties = new List<string>();
            properties.AddRange(
                 type.GetProperties()
                 .Where(property => property.IsDefined(typeof(Exportable), false))
                 .Select(property => (Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable)))
                 .Where(attribute => attribute.Name != String.Empty)
                 .OrderBy(attribute => attribute.SortOrder)
                 .Select(attribute => attribute.Name)
                 );
            return properties;
        }

        internal static Direction GetCommandDirection(string value)
        {
            // Example: "both" matches "Both" and gives Direction.BOTH. Text matching none, such as
            // "Out", makes First throw InvalidOperationException, and a null value throws
            // NullReferenceException.
            return CommandDirectionToStringMap.Where(map => map.Value.ToUpper() == value.ToUpper()).First().Key;
        }

        internal static string GetCommandDirectionAsString(Direction direction)
        {
            // A direction outside the three keys throws KeyNotFoundException.
            return CommandDirectionToStringMap[direction];
        }

        /// <summary>
        /// Example: "A", carriage return, line feed becomes the text A\r\n, five characters. The
        /// backslash itself is doubled, so a literal backslash comes back as one after UnEscape.
        /// </summary>
        public static String Escape(String input)
        {
            StringBuilder builder = new StringBuilder();

            foreach (var ch in input)
            {
                if (escapeMapping.ContainsKey(ch))
                {
                    builder.Append(escapeMapping[ch]);
                }
                else
                {
                    builder.Append(ch.ToString());
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads character by character. A backslash or control character sets a pending flag and
        /// is remembered. A second such character right after it is appended by itself and clears
        /// the flag, so a doubled backslash gives one backslash. An ordinary character after a
        /// pending one appends both, then runs every escapeMapping2 replacement over those two
        /// characters. A pending character at the very end of input is never appended.
        /// </summary>
        public static String UnEscape(String input)
        {
            StringBuilder builder = new StringBuilder();
            bool previousImmediateCharachterIsEscapeChar = false;
            char slashChar = '\\';

            foreach (var ch in input)
            {
                if (escapeMapping.ContainsKey(ch))
                {
                    if (!previousImmediateCharachterIsEscapeChar)
                    {
                        previousImmediateCharachterIsEscapeChar = true;
                        slashChar = ch;
                    }
                    else
                    {
                        builder.Append(ch.ToString());
                        previousImmediateCharachterIsEscapeChar = false;
                    }
                }
                else
                {
                    if (previousImmediateCharachterIsEscapeChar)
                    {
                        // Example: for A\r, the builder holds A, backslash and r at this point,
                        // and the replacements below turn that into A followed by a carriage
                        // return.
                        builder.Append(slashChar);
                        builder.Append(ch.ToString());
                        // The replacements run over the two new characters only, so text built
                        // earlier is left as it is.
                        int pairStart = builder.Length - 2;
                        foreach (var pair in escapeMapping2)
                        {
                            builder = builder.Replace(pair.Key, pair.Value.ToString(), pairStart, builder.Length - pairStart);
                        }
                    }
                    else
                    {
                        builder.Append(ch.ToString());
                    }
                    previousImmediateCharachterIsEscapeChar = false;
                }
            }
            return builder.ToString();
        }
    }
}

/*
 * Reads NaturalShowStep table rows into NaturalShowStepDBData and fills modification records for
 * show steps. PopulatePropertyData copies the step's parent id and then turns its step time string
 * into a minute offset and an astronomic event type. A clock time gives minutes since midnight,
 * and an "@sunrise±n" or "@sunset±n" string gives the signed offset and the event. Only an
 * addition whose string parsed records these two values.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Utilities;
using AstronomicUtilities = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    public class NaturalShowStepSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalShowStep; } }

        public override IList<string> TableColumns { get { return typeof(SQLiteDBInfo.NaturalShowStepTableColumns).GetEnumNames(); } }
        #endregion

        #region Constructors
        public NaturalShowStepSQLiteDataReader(uint systemId)
                : base(systemId)
        {
        }
        #endregion

        #region Overridable Functions
        /// <summary>
        /// Method to get processor DB data from the reader
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new NaturalShowStepDBData(reader);
        }
        #endregion


        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null result, from a missing row or a different data type, leaves the record
            // untouched.
            NaturalShowStepDBData showStepDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as NaturalShowStepDBData;

            if (showStepDBData != null)
            {
                databaseModificationsDBData.ParentID = showStepDBData.ParentID;

                // Defaults apply when nothing parses. The offset is 0, the event is Unknown, and
                // parsed stays false, which suppresses the properties.
                int minutes = 0;
                AstronomicUtilities.AstronomicEventType eventType = AstronomicUtilities.AstronomicEventType.Unknown;
                bool parsed = false;

                // Parsing runs for every action, though only ADD uses its results.
                switch (showStepDBData.TimeOfDayEvent)
                {
                    case TimeOfDayEvents.TimeOfDay:
                        {
                            // With a culture that uses colons, "07:30" gives 450 minutes, and
                            // "07:30:45" gives 450.75, which the int cast truncates to 450. The
                            // event type stays None.
                            if (System.TimeSpan.TryParse(showStepDBData.StepTimeString, CultureInfo.CurrentCulture, out System.TimeSpan timeSpanValue))
                            {
                                minutes = (int)timeSpanValue.TotalMinutes;
                                parsed = true;
                            }
                        }
                        break;
                    case TimeOfDayEvents.AstronomicEvent:
                        {
                            // "@sunset-30" gives group 1 "sunset" and group 2 "-30". The
                            // IgnoreCase option lets "@SunRise+15" match too.
                            const string TimeAstronomicPattern = @"@(sunrise|sunset)([+|-]\d+)";
                            GroupCollection groups = Regex.Match(showStepDBData.StepTimeString, TimeAstronomicPattern, RegexOptions.IgnoreCase).Groups;

                            // The event name must parse case-insensitively into
                            // AstronomicEventType, and the offset must parse as an int. For
                            // "@sunrise+15" the leading plus is accepted, giving 15. A '|' sign,
                            // which the character class also admits, fails the int parse, so
                            // nothing is recorded.
                            if (groups.Count == 3
                                && System.Enum.TryParse(groups[1].Value, ignoreCase: true, out AstronomicUtilities.AstronomicEventType tempEventType)
                                && int.TryParse(groups[2].Value, out int parsedMinutes))
                            {
                                minutes = parsedMinutes;
                                eventType = tempEventType;
                                parsed = true;
                            }
                        }
                        break;
                    // Any other TimeOfDayEvent value leaves parsed false, so no offset or event is
                    // written.
                    default:
                        break;
                }

                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Insert)
                {
                    // When the string did not parse, an addition still gets its parent id but
                    // neither time property.
                    if (parsed)
                    {
                        databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.NaturalShowStepTableColumns.StepTimeString, minutes);
                        databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.NaturalShowStepTableColumns.TimeOfDayEventType, eventType);
                    }
                }
            }
        }
        #endregion
    }
}

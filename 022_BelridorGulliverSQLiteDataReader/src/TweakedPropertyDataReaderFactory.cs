/*
 * Picks the property-data builder for a changed object, either by object type or, for assignment
 * parameters, by command type. Every call constructs a new reader bound to the given system ID, so
 * nothing is cached or shared between calls. Types with no case return null, and callers must
 * check for that before using the builder. The mapping is a plain switch, so a type only gets a
 * builder once it has a case here.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.SQLiteDataReaders.DataReader;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    internal static class TweakedPropertyDataReaderFactory
    {
        /// <summary>
        /// Each case passes systemId straight to the reader's constructor. The regions only group
        /// the cases for reading and have no effect on matching.
        /// </summary>
        internal static ITweakedPropertyDataBuilder GetPropertyDataBuilder(uint systemId, ObjectType objectType)
        {
            // Starts as null so that an unmatched type reaches the return with no builder.
            ITweakedPropertyDataBuilder propertyBuilder = null;

            switch (objectType)
            {
                #region Scheduling

                // The Scheduling region holds preset assignments, time-clock events and date
                // lists; the Natural region holds all remaining object types.
                case ObjectType.PresetAssignment:
                    propertyBuilder = new PresetAssignmentSQLiteDataReader(systemId);
                    break;

                // TimeClockEventSQLiteDataReader describes new events with column keys and updates
                // with PropertyId keys.
                case ObjectType.TimeClockEvent:
                    propertyBuilder = new TimeClockEventSQLiteDataReader(systemId);
                    break;

                case ObjectType.DateList:
                    propertyBuilder = new DateListSQLiteDataReader(systemId);
                    break;

                #endregion Scheduling

                #region Natural

                case ObjectType.Preset:
                    propertyBuilder = new PresetSQLiteDataReader(systemId);
                    break;

                case ObjectType.SingleActionProgrammingModel:
                    propertyBuilder = new SingleActionProgrammingModelSQLiteDataReader(systemId);
                    break;

                case ObjectType.ByDateEventSchedule:
                    propertyBuilder = new ByDateEventScheduleSQLiteDataReader(systemId);
                    break;

                // WeeklyEventScheduleSQLiteDataReader joins each stored date's month, day and year
                // into one value before adding it.
                case ObjectType.WeeklyEventSchedule:
                    propertyBuilder = new WeeklyEventScheduleSQLiteDataReader(systemId);
                    break;

                case ObjectType.ControlStationDevice:
                    propertyBuilder = new ControlStationDeviceSQLiteDataReader(systemId);
                    break;

                // SmartLampSQLiteDataReader adds properties only for new lamps, so other actions
                // produce just a parent link.
                case ObjectType.SmartLamp:
                    propertyBuilder = new SmartLampSQLiteDataReader(systemId);
                    break;

                case ObjectType.PegasusLinkNode:
                    propertyBuilder = new PegasusLinkNodeSQLiteDataReader(systemId);
                    break;

                case ObjectType.Zone:
                    propertyBuilder = new ZoneSQLiteDataReader(systemId);
                    break;

                case ObjectType.ChromaZone:
                    propertyBuilder = new ChromaZoneSQLiteDataReader(systemId);
                    break;

                case ObjectType.ShadeGroup:
                    propertyBuilder = new ShadeGroupSQLiteDataReader(systemId);
                    break;

                case ObjectType.Scene:
                    propertyBuilder = new SceneSQLiteDataReader(systemId);
                    break;

                case ObjectType.EnclosureDevice:
                    propertyBuilder = new EnclosureDeviceSQLiteDataReader(systemId);
                    break;

                case ObjectType.EngravingPosition:
                    propertyBuilder = new EngravingPositionSQLiteDataReader(systemId);
                    break;

                case ObjectType.HvacDailySchedule:
                    propertyBuilder = new HvacDailyScheduleSQLiteDataReader(systemId);
                    break;

                // HVAC scheduling has two readers: one for daily schedules and one for their
                // events.
                case ObjectType.HvacScheduleEvent:
                    propertyBuilder = new HvacScheduleEventSQLiteDataReader(systemId);
                    break;

                case ObjectType.Link:
                    propertyBuilder = new LinkSQLiteDataReader(systemId);
                    break;

                case ObjectType.ControlStation:
                    propertyBuilder = new ControlStationSQLiteDataReader(systemId);
                    break;

                // AreaSQLiteDataReader adds only the name, and only for new areas.
                case ObjectType.Area:
                    propertyBuilder = new AreaSQLiteDataReader(systemId);
                    break;

                case ObjectType.SwitchLeg:
                    propertyBuilder = new SwitchLegSQLiteDataReader(systemId);
                    break;

                case ObjectType.Fixture:
                    propertyBuilder = new FixtureSQLiteDataReader(systemId);
                    break;

                // ZoneController objects are read by ZoneControllerUserInterfaceSQLiteDataReader,
                // whose name differs from the type name.
                case ObjectType.ZoneController:
                    propertyBuilder = new ZoneControllerUserInterfaceSQLiteDataReader(systemId);
                    break;

                case ObjectType.SwitchLegController:
                    propertyBuilder = new SwitchLegControllerSQLiteDataReader(systemId);
                    break;

                case ObjectType.FixtureAssignment:
                    propertyBuilder = new FixtureAssignmentSQLiteDataReader(systemId);
                    break;

                case ObjectType.NaturalShowStep:
                    propertyBuilder = new NaturalShowStepSQLiteDataReader(systemId);
                    break;

                case ObjectType.ButtonGroup:
                    propertyBuilder = new ButtonGroupSQLiteDataReader(systemId);
                    break;

                case ObjectType.ButtonController:
                    propertyBuilder = new ButtonControllerSQLiteDataReader(systemId);
                    break;

                case ObjectType.LedController:
                    propertyBuilder = new LedControllerSQLiteDataReader(systemId);
                    break;

                case ObjectType.Led:
                    propertyBuilder = new LedSQLiteDataReader(systemId);
                    break;

                case ObjectType.Button:
                    propertyBuilder = new ButtonSQLiteDataReader(systemId);
                    break;

                // AdvancedToggleProgrammingModelSQLiteDataReader adds its four IDs only on Update.
                case ObjectType.AdvancedToggleProgrammingModel:
                    propertyBuilder = new AdvancedToggleProgrammingModelSQLiteDataReader(systemId);
                    break;

                // MasterRaiseLowerProgrammingModel maps to
                // MasterRaiseLowerProgrammingSQLiteDataReader, whose name drops the word Model.
                case ObjectType.MasterRaiseLowerProgrammingModel:
                    propertyBuilder = new MasterRaiseLowerProgrammingSQLiteDataReader(systemId);
                    break;

                #endregion Natural
                // Any ObjectType member without a case falls through here and leaves the result
                // null.
                default:
                    break;
            }
            return propertyBuilder;
        }

        /// <summary>
        /// Chooses the builder for an assignment's command parameters by command type rather than
        /// object type. Like GetPropertyDataBuilder, it builds a new instance on every call.
        /// </summary>
        internal static ITweakedPropertyDataBuilder GetWriter(uint systemId, AssignmentCommandType assignmentCommandType)
        {
            ITweakedPropertyDataBuilder propertyBuilder = null;

            switch (assignmentCommandType)
            {
                case AssignmentCommandType.GotoLevel:
                    propertyBuilder = new GoToLevelParameterSQLiteDataReader(systemId);
                    break;

                case AssignmentCommandType.GotoScene:
                    propertyBuilder = new GoToSceneParameterSQLiteDataReader(systemId);
                    break;

                case AssignmentCommandType.GoToLoadState:
                    propertyBuilder = new GoToLoadStateParameterSQLiteDataReader(systemId);
                    break;
                // Any other command type returns null, so callers must handle a missing builder
                // here too.
                default:
                    break;
            }

            return propertyBuilder;
        }
    }
}

/*
 * Before each project compile, finds every disabled daily schedule and resets it to an empty
 * default: a new name from its zone, no days and default setpoint events. The project is then
 * saved. One shared instance is exposed through Instance, and OnAfterCompile does nothing.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class HvacDailyScheduleCompiler : CompilerProcessorBase
    {
        private HvacDailyScheduleCompiler()
        {
        }

        private static HvacDailyScheduleCompiler instance = new HvacDailyScheduleCompiler();

        public static HvacDailyScheduleCompiler Instance
        {
            get
            {
                return instance;
            }
        }

        public override void OnBeforeCompile()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_DisabledHvacDailySchedules"))
            {
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // All schedules are collected and given the same placeholder name first, so none
                // keeps its old name while the later pass asks the zone for new names.
                List<HvacDailySchedule> allDisabledSchedules = new List<HvacDailySchedule>();

                while (reader.Read())
                {
                    HvacDailySchedule hvacDailySchedule = HvacDailySchedule.Fetch(reader.GetNotNullUInt32("HvacDailyScheduleID"));
                    hvacDailySchedule.Name = "DummySchedule";
                    allDisabledSchedules.Add(hvacDailySchedule);
                }

                foreach (HvacDailySchedule item in allDisabledSchedules)
                {
                    ResetToDefault(item);
                }
            }

            // Saves after the reader's block has closed, so the reset values are stored before
            // compiling goes on.
            Project.SaveProject(false, true);
        }

        private void ResetToDefault(HvacDailySchedule hvacDailySchedule)
        {
            // Enabling a schedule passes true, but here false is passed to both the name lookup
            // and the event reset.
            hvacDailySchedule.Name = (hvacDailySchedule.BelridorParent as HVACZone).GetNextHvacScheduleName(false);
            hvacDailySchedule.DaysAssignedTo = DayOfWeekTypes.None;
            foreach (HvacScheduleEvent childHvacScheduleEvent in hvacDailySchedule.ObservableHvacScheduleEvents)
            {
                childHvacScheduleEvent.ResetToAdjustedDefaults(false);
            }
        }

        public override void OnAfterCompile()
        {
        }
    }
}

/*
 * Reads an HVAC schedule event row: the event minute, the heating and cooling set points, and
 * whether the event is enabled. The base class fills its columns first.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class HvacScheduleEventDBData : ProcessorDBDataBase
    {
        public HvacScheduleEventDBData(IBelridorDataReader reader) : base(reader)
        { }

        public uint EventMinute { get; private set; }
        public double HeatSetPoint { get; private set; }
        public double CoolSetPoint { get; private set; }
        public bool EventEnabled { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            EventMinute = reader.GetNotNullUInt32(HvacScheduleEventTableColumns.EventMinute.ToString());
            // Each set point is stored as an unsigned 16-bit value and passed through
            // Utilities.ConvertValueFromQ87FormatToDouble. The double properties hold the
            // converted result, not the stored number.
            HeatSetPoint = Utilities.ConvertValueFromQ87FormatToDouble(reader.GetNotNullUInt16(HvacScheduleEventTableColumns.HeatSetPoint.ToString()));
            CoolSetPoint = Utilities.ConvertValueFromQ87FormatToDouble(reader.GetNotNullUInt16(HvacScheduleEventTableColumns.CoolSetPoint.ToString()));
            EventEnabled = reader.GetBool(HvacScheduleEventTableColumns.EventEnabled.ToString());
        }
    }
}

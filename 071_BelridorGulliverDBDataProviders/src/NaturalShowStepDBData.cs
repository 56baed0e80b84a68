/*
 * Reads a natural show step row. It takes the time-of-day event code and the step's absolute time,
 * which is kept as the raw string from its column and is not parsed.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class NaturalShowStepDBData : ProcessorDBDataBase
    {
        public NaturalShowStepDBData(IBelridorDataReader reader) : base(reader)
        { }

        public int TimeOfDayEvent { get; private set; }
        public string StepTimeString { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.TimeOfDayEvent = reader.GetNotNullInt32(NaturalShowStepTableColumns.TimeOfDayEventType.ToString());
            this.StepTimeString = reader.GetString(NaturalShowStepTableColumns.StepTimeString.ToString());
        }
    }
}

/*
 * Model view for one HVAC daily schedule under an HVAC zone, which may be a real or a phantom
 * zone. Day assignment and the enabled flag pass straight through to the domain object. The
 * schedule's events are wrapped in an event model view collection that is created on the first
 * read and then reused.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using System.Diagnostics.CodeAnalysis;
namespace Belridor.Gulliver.ModelViews
{
	public class HvacDailyScheduleModelView : DomainObjectModelViewBase, IParentModelViewType<HVACZoneModelView, HVACZone>, IParentModelViewType<HVACZoneModelView, PhantomHVACZone>
	{
        internal HvacDailySchedule HvacDailySchedule
        {
            get
            {
                return (HvacDailySchedule)DomainObject;
            }
        }

        public DayOfWeekTypes DaysAssignedTo
        {
            get
            {
                return HvacDailySchedule.DaysAssignedTo;
            }

            set
            {
                HvacDailySchedule.DaysAssignedTo = value;
            }
        }

        public bool ScheduleEnabled
        {
            get
            {
                return HvacDailySchedule.ScheduleEnabled;
            }

            set
            {
                HvacDailySchedule.ScheduleEnabled = value;
            }
        }

        private HvacScheduleEventModelViewCollection hvacScheduleEventModelViewCollection;
        public HvacScheduleEventModelViewCollection HvacScheduleEventModelViewCollection
        {
            get
            {
                if (hvacScheduleEventModelViewCollection == null)
                {
                    // Wraps the domain object's observable events and passes this schedule along
                    // with them.
                    hvacScheduleEventModelViewCollection = new HvacScheduleEventModelViewCollection(
                        HvacDailySchedule.ObservableHvacScheduleEvents, this);  
                }
                return hvacScheduleEventModelViewCollection;
            }
        }

        public bool IsCloneOf(HvacDailyScheduleModelView target)
        {
            // A null target is never a clone; otherwise the two domain objects are compared.
            return target != null && ((DomainObjectBase)HvacDailySchedule).IsCloneOf(target.HvacDailySchedule);
        }
	}
}

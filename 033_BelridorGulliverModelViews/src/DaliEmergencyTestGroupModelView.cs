/*
 * Exposes an emergency test group to the UI, mainly as a cached collection of schedule model views
 * that wrap the group's observable test schedules.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews
{
    public class DaliEmergencyTestGroupModelView : AssignableObjectModelViewBase, IParentModelViewType<DomainModelView, Domain>
    {
        private DaliEmergencyTestScheduleModelViewCollection daliEmergencyTestSchedules;

        internal DaliEmergencyTestGroup DaliEmergencyTestGroup => (DaliEmergencyTestGroup)DomainObject;

        public ObservableCollection<DaliEmergencyTestScheduleModelView> DaliEmergencyTestSchedules
        {
            get
            {
                // Built once and cached; while the group's domain object is null, nothing is
                // cached and null is returned.
                if (daliEmergencyTestSchedules == null && DaliEmergencyTestGroup != null)
                {
                    daliEmergencyTestSchedules = new DaliEmergencyTestScheduleModelViewCollection(DaliEmergencyTestGroup.ObservableTestSchedules, this);
                }
                return daliEmergencyTestSchedules;
            }
        }
    }
}

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that represents a System wide Time Clock single child
    /// Once a System Time Clock is set here, then all other Time Clock references are removed and set to this
    /// </summary>
    internal class SystemTimeClockSingleChild : DomainObjectSingleChildBase<TimeClock, Domain>
    {
        public SystemTimeClockSingleChild(Domain parent, string defaultName)
            : base(parent, defaultName)
        {

        }

        /// <summary>
        /// Fetches the System Time Clock to a system tree node
        /// </summary>
        public override void Fetch()
        {
            if (Owner.IsNew == false)
            {
                // Fetch the System Time Clock Entity for the parent
                using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_SystemTimeClockInObject"))
                {
                    dataAccess.Add("@ObjectID", Owner.Id);

                    IBelridorDataReader reader = dataAccess.ExecuteReader();

                    bool bSuppress = Owner.SuppressListChangedEvent;
                    Owner.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        TimeClock item = TimeClock.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        Set(item);
                    }
                    Owner.SuppressListChangedEvent = bSuppress;
                }
            }
        }

        /// <summary>
        /// Creates a new System Time Clock at the object level and populates the parent object in the UI
        /// </summary>
        /// <returns></returns>
        public TimeClock SetNew()
        {
            TimeClock timeClock = TimeClock.Create(DefaultName, true, Owner);

            Set(timeClock);

            return timeClock;
        }

        /// <summary>
        /// Disregards the Time Clocks which already exist at the object level and creates a new Time Clock object
        /// It then parents it to the provided Owner and returns it
        /// </summary>
        /// <returns></returns>
        public TimeClock ReplaceNew()
        {
            TimeClock newClock = TimeClock.Create(DefaultName, (ProjectDomainObjectBase)Owner);

            Replace(newClock);

            return newClock;
        }
    }
}

/*
 * Hands out one shared HVACScheduleEventInfoManager for each resolver instance, created along with
 * the resolver, so its lazily loaded caches are reused across calls.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class SingletonHVACScheduleEventInfoManagerResolver : IHVACScheduleEventInfoManagerResolver
    {
        private readonly HVACScheduleEventInfoManager hvacScheduleEventInfoManager = new HVACScheduleEventInfoManager();
        public IHVACScheduleEventInfoManager ResolveHVACScheduleEventInfoManager()
        {
            return hvacScheduleEventInfoManager;
        }
    }
}

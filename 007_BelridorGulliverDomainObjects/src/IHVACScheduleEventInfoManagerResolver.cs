/*
 * Gives callers the IHVACScheduleEventInfoManager without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IHVACScheduleEventInfoManagerResolver
    {
        IHVACScheduleEventInfoManager ResolveHVACScheduleEventInfoManager();
    }
}

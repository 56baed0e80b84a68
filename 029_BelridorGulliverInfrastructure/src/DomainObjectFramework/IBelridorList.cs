/*
 * Marks a list that exposes a read-only name.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   public interface IBelridorList
    {
        string ListName { get;}
    }
}

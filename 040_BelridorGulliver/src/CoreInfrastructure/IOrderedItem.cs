/*
 * Declares a settable integer sort position that items expose so that they can be ordered.
 */
namespace Belridor.Gulliver.CoreInfrastructure
{
    public interface IOrderedItem
    {
        int SortOrder { get; set; }
    }
}

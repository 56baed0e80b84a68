using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Decides whether an item should be ignored.
    /// </summary>
    /// <param name="item"> The item. </param>
    /// <returns> True if the item should be ignored. </returns>
    public delegate bool IgnoreItemDelegate(IDomainObject item);
}

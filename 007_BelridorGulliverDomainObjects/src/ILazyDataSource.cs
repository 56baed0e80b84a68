using System.Collections;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Load Lazy Data Source
    /// </summary>
    public interface ILazyDataSource
    {
        /// <summary>
        /// Gets If there are any Items
        /// </summary>
        bool HasItems { get; }

        /// <summary>
        /// Returns NextLevel Item
        /// </summary>
        IList GetNextLevelItems();
                
    }
}

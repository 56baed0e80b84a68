using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines device type
    /// </summary>
    public enum PriceGroupType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        [I18NInformation(12222)]
        Unknown = 0,
        /// <summary>
        /// System
        /// </summary>
        [I18NInformation(12223)]
        System = 1,
        /// <summary>
        /// NonSystem
        /// </summary>
        [I18NInformation(12224)]
        NonSystem = 2,
        /// <summary>
        /// Shade
        /// </summary>
        [I18NInformation(12225)]
        Shade = 3,
        // members named by 007, written here; numbers not in the first commit
        Null = 4,
        QuantityBased = 6,
        Plate = 7,
        Product = 8
    }
}

/*
 * Sellable item with a model number string and a colour that can be both read and replaced.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents an object that provides Belridor Model number and may also have an assigned Color Info
    /// </summary>
    public interface IFinishedGood
    {
        string BelridorModelNumber { get; }

        ColorInfo ColorInfo { get; set; }
    }

}

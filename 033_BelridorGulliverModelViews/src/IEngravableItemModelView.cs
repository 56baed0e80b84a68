/*
 * Exposes the engraving positions of an item that carries engraving.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the engravable item related functionality.
    /// </summary>
    public interface IEngravableItemModelView
    {      
        EngravingPositionModelViewCollection EngravingPositionModelViewCollection { get; }
    }
}

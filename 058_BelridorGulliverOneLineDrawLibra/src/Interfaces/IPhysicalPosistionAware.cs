/*
 * Gives a report item a place on a page: an insertion point, a page number and bounds.
 * CalculateBounds takes two separate offset points, one for the position and one for the bounds.
 * Bound has no setter in this contract.
 */
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    /// <summary>
    /// This interface is being added to support DXF generation. To cut down time
    /// the decision has been made to sacrifice design presipices. The long term
    /// solution would be to make the report item come pre wired into the physcial
    /// distribution model. But, for speed of development we are taking the quick 
    /// route of a datastructure that implements 2 interfaces.
    /// </summary>
    public interface IPhysicalPosistionAware
    {
        Point InsertionPoint { get; }
        
        int PageNumber { get; }

        Bounds Bound { get; }

        void CalculateBounds(Point offsetPoint, Point boundOffsetPoint);
    }
}

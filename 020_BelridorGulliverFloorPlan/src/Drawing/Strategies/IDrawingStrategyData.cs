/*
 * Strategy data bound to a parent graphical item, able to skip the unassigned icon.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public interface IDrawingStrategyData
    {
        void SetParentGraphicalItem(GraphicalObjectBase parentGraphicalItem);

        bool DoNotNeedUnassignedIcon();
    }
}

/*
 * Written for the build: GraphicalDomainObjectBase declares ResetGraphicalData abstract, and
 * ProjectDomainObjectBase.UpdateGraphicalObject calls it on the graphical objects assigned to a
 * domain object before moving them to the area's default floor. The device shapes reset to the
 * default shape of their device (GraphicalDeviceShapeDataProvider); a floor-plan sheet (and an area
 * outline, in GraphicalArea.cs) has no default shape of a domain object to go back to (the outline's points are drawn by
 * the user), so it keeps its drawing data.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class GraphicalSheet
    {
        /// <summary>A sheet keeps its size, images and children: it has no default shape.</summary>
        public override void ResetGraphicalData()
        {
        }
    }
}

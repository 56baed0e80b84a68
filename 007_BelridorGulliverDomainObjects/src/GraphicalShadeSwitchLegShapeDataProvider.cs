/*
 * Gives a shade switch leg its default position as a CompositeShapeData that wraps the centre
 * point of a bounding rectangle inside the parent area. The rectangle's size comes from the static
 * GetDefaultUndefinedShadeSize delegate, which outside code supplies.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalShadeSwitchLegShapeDataProvider : GraphicalShapeDataProvider
    {
        /// <summary>
        /// When left null, default(Size) is used, so the rectangle is 0 by 0.
        /// </summary>
        public static Func<Size> GetDefaultUndefinedShadeSize;
        private readonly ProjectDomainObjectBase shadeSwitchLeg;
        private const System.Drawing.ContentAlignment FixedPointPosition = System.Drawing.ContentAlignment.MiddleCenter;

        public GraphicalShadeSwitchLegShapeDataProvider(ProjectDomainObjectBase shadeSwitchLeg)
        {
            this.shadeSwitchLeg = shadeSwitchLeg;
        }

        internal IShapeData GetDefaultShapeData()
        {
            if (shadeSwitchLeg != null)
            {
                var parentArea = shadeSwitchLeg.GetAncestorObject(ObjectType.Area) as Area;
                // Only checks that an area exists and some graphical object is assigned; an object that is not a
                // GraphicalArea leads to an empty rectangle in GetDefaultBoundingRectangleData.
                if (parentArea != null && parentArea.DefaultAssignedGraphicalObject != null)
                {
                    var desiredSizeForControlCircle = GetDefaultUndefinedShadeSize == null ? default(Size) : GetDefaultUndefinedShadeSize();
                    return GetShapeData(parentArea, desiredSizeForControlCircle.Width, desiredSizeForControlCircle.Height);
                }
            }

            // Without a leg or an assigned graphical object, the result still comes wrapped in a
            // CompositeShapeData.
            return new CompositeShapeData(new SinglePointData());
        }
        private CompositeShapeData GetShapeData(Area parentArea, double widthOfShape, double heightOfShape)
        {
            var polygonData = GetDefaultBoundingRectangleData(parentArea, widthOfShape, heightOfShape);
            var singlePointData = GetSinglePointData(polygonData, FixedPointPosition);

            return new CompositeShapeData(singlePointData);
        }
    }
}

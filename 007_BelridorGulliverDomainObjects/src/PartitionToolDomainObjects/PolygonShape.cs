/*
 * Models a fixed polygon in the partition tool. Its points are copied in at creation, and a GDI+
 * Region is built from them both at construction and after loading from the database.
 * ContainsPoint tests that cached region, while CloseToPoint and PointLiesOn measure distance to
 * the edges between consecutive points. The shape refuses moves and reports that it cannot be
 * deleted externally.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
    public class PolygonShape : Shape
    {
        /// <summary>
        /// Cached fill area used by ContainsPoint and built only by CalculateRegion.
        /// </summary>
        private Region region;

        #region Constructors
        internal PolygonShape()
        {
            ObjectType = ObjectType.PolygonShape;
        }

        private PolygonShape(ProjectDomainObjectBase belridorParent, List<Point> pointList)
            : base("PolygonShape", belridorParent, ObjectType.PolygonShape)
        {
            // A null list gives a polygon with no points, and the region is still calculated.
            if (pointList != null)
            {
                foreach (Point p in pointList)
                {
                    this.Points.AddNew(p.X, p.Y);
                }
            }
            CalculateRegion();
        }
        #endregion

        #region Calculate Region
        private void CalculateRegion()
        {
            // Every point is marked as a straight Line point in the path. A Region fills the
            // figure as closed, so the last point joins back to the first.
            Point[] listPoint = new Point[this.Points.Count];
            for (int i = 0; i < this.Points.Count; i++)
            {
                listPoint[i] = Points[i].GetShapePointAsPoint();
            }
            byte[] pointType = new byte[this.Points.Count];
            for (int i = 0; i < pointType.Length; i++)
            {
                pointType[i] = (byte)System.Drawing.Drawing2D.PathPointType.Line;
            }
            using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(listPoint, pointType))
            {
                if (this.region != null)
                    this.region.Dispose();
                this.region = new Region(graphicsPath);
            }
        }
        #endregion        

        #region Public methods

        internal static PolygonShape Create(ProjectDomainObjectBase belridorParent, List<Point> listPoints)
        {
            return new PolygonShape(belridorParent, listPoints);
        }

        public override bool CloseToPoint(Point p)
        {
            // Only edges between consecutive stored points are tested, so n points give n−1 edges.
            // A point within 3 units of any of them (squared distance under 9) counts.
            for (int i = 0; i < this.Points.Count - 1; i++)
            {
                Point p1 = Points[i].GetShapePointAsPoint();
                Point p2 = Points[i + 1].GetShapePointAsPoint();
                double distance = CommonFunctions.SegmentToPointSquareDistance(p1, p2, p);
                // The clamp keeps Math.Sqrt from receiving negative input.
                if (distance < 0)
                    distance = 0;

                if (Math.Sqrt(distance) < 3)
                    return true;
            }
            return false;
        }

        public bool PointLiesOn(Point p)
        {
            // Same edge walk as CloseToPoint, but the squared distance must be under 1.
            for (int i = 0; i < this.Points.Count - 1; i++)
            {
                Point p1 = Points[i].GetShapePointAsPoint();
                Point p2 = Points[i + 1].GetShapePointAsPoint();
                double distance = CommonFunctions.SegmentToPointSquareDistance(p1, p2, p);
                if (distance < 0)
                    distance = 0;

                if (Math.Sqrt(distance) < 1)
                    return true;
            }
            return false;            
        }

        public override bool ContainsPoint(Point p)
        {
            // Because the region is built from the points, this tests whether p is inside the
            // filled polygon rather than near its outline.
            return region.IsVisible(p);
        }

        public bool PointContainedInPoints(Point p)
        {
            // Exact match against each stored vertex, with no tolerance.
            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].Equals(p))
                    return true;
            }
            return false;
        }

        public override void MoveBy(int dx, int dy)
        {
            // Polygons cannot be moved, so MoveBy always throws.
            throw new BelridorException(I18NStringsDomainObjectsCore.K_8145_POLYGONSHAPE_CANNOT_BE_MOVED);
        }
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // The parameterless constructor used for loading does not build the region, so it is
            // calculated here from the loaded points.
            CalculateRegion();
        }        
        public override bool CanBeDeletedExternally()
        {
            return false;
        }
        #endregion
    }
}

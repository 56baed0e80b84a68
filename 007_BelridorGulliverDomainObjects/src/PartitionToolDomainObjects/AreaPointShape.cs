/*
 * Represents a single point tied to one Area in the partition tool. Creating one adds the point
 * and a label shape just below it. It registers the shape with the area and subscribes to the
 * area, so the point deletes itself when the area's IsDeleted changes. The area link is stored as
 * AssociatedDomainObjectID and restored on load through Area.Fetch. It is also exposed to the
 * association framework through a getter, a setter and an unassign delegate. Hit-testing accepts
 * clicks within 3 units, and moving the point is refused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

using odf = Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
    public class AreaPointShape : Shape, IAssociationObject<AreaPointShape, Area>
    {
        #region Private member variables

        /// <summary>
        /// Area this point belongs to, read by the association callbacks and written out as
        /// AssociatedDomainObjectID. The load and write paths both allow it to be null.
        /// </summary>
        private Area associatedArea;
        /// <summary>
        /// Assigned only through the internal setter, which also raises a change and marks the
        /// object dirty.
        /// </summary>
        private List<Point> pointsForAssociatedArea;

        #endregion

        #region Constructors
        internal AreaPointShape()
        {
            ObjectType = ObjectType.AreaPointShape;
        }

        private AreaPointShape(ProjectDomainObjectBase belridorParent, Point point, Area area)
            : base("AreaPointShape", belridorParent, ObjectType.AreaPointShape)
        {
            this.Points.AddNew(point.X, point.Y);
            this.associatedArea = area;
            this.associatedArea.AssignItemInternal(this);
            // This subscription is what makes the point follow its area into deletion;
            // DeleteInternal removes it again.
            this.associatedArea.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(associatedArea_PropertyChanged);
            // The label sits 4 units below the point, e.g. a point at (20, 30) gets its text at
            // (20, 34).
            this.AddTextShape(new Point(this.Points[0].X, this.Points[0].Y + 4));
        }
        #endregion

        #region Private methods

        private void associatedArea_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property change of the area leaves this shape alone.
            if (e.PropertyName == "IsDeleted")
                this.Delete();
        }

        #endregion

        #region Properties

        public Area AssociatedArea
        {
            get 
            {
                return this.associatedArea;
            }
        }

        public List<Point> PointsForAssociatedArea
        {
            get
            {
                return this.pointsForAssociatedArea;
            }
            internal set
            {
                this.pointsForAssociatedArea = value;
                RaisePropertyChangeAndMarkDirty("PointsForAssociatedArea");
            }
        }

        #endregion

        #region Public methods
        internal static AreaPointShape Create(ProjectDomainObjectBase belridorParent, Point point, Area area)
        {
            return new AreaPointShape(belridorParent, point, area);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);

            // Events are suppressed while the area association is restored and switched back on
            // afterwards. The ID column is null for a shape saved without an area, which then loads
            // with no area. A fetched area that is already deleted is still stored but is not given
            // this shape. MarkOld comes last, after every change made during loading.
            this.SuppressEvent = true;
            this.associatedArea = reader.GetUInt32("AssociatedDomainObjectID") is uint areaId ? Area.Fetch(areaId) : null;
            if (this.associatedArea != null && !this.associatedArea.IsDeleted)
            {
                this.associatedArea.AssignItemInternal(this);
                this.associatedArea.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(associatedArea_PropertyChanged);
            }
            this.SuppressEvent = false;

            this.MarkOld();
        }

        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // A deleted shape writes only the base properties; otherwise the area ID, or null when
            // there is no area, is written.
            if (!IsDeleted)
            {
                if (this.AssociatedArea != null)
                    writer.Write("AssociatedDomainObjectID", this.AssociatedArea.Id);
                else
                    writer.Write("AssociatedDomainObjectID", (uint?)null);
            }
        }

        protected override void DeleteInternal()
        {
            // Removes the handler added by the constructor; a new delegate over the same instance
            // method compares equal to the one added, so -= finds it.
            if (this.associatedArea != null)
                this.associatedArea.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(associatedArea_PropertyChanged);

            base.DeleteInternal();
        }

        public override bool CloseToPoint(Point p)
        {
            // Within 3 units: the int cast truncates, but int(x) < 9 exactly when x < 9, so the
            // test is squared distance under 9; e.g. an offset of (2,2) gives 8 and hits, while
            // (3,0) gives 9 and misses.
            return Math.Sqrt((int)CommonFunctions.SquareDistance(Points[0].GetShapePointAsPoint(), p)) < 3;
        }

        public override bool ContainsPoint(Point p)
        {
            // Exact match only, unlike the 3-unit tolerance of CloseToPoint.
            return this.Points[0].Equals(p);
        }

        public override void MoveBy(int dx, int dy)
        {
            // An area point cannot be moved, so MoveBy always throws.
            throw new BelridorException(I18NStringsDomainObjectsCore.K_7077_UNABLE_TO_MOVE_AREA_POINT);
        }

        #endregion

        #region IAssociationObject<AreaPointShape, Area> Members

        void IAssociationObject<AreaPointShape, Area>.SetAssociationCallback(AssociationCallbackMethods<AreaPointShape, Area> callbackMethods)
        {
            // The unassign delegate is chosen from the area current at this call: the area's
            // UnassignAreaPointShape, or the framework's null delegate when there is no area.
            callbackMethods.SetCallbackMethods(this.GetAssociatedArea, this.SetAssociatedArea, (this.AssociatedArea == null) ? callbackMethods.NullUnassignDelegate : this.AssociatedArea.UnassignAreaPointShape);
        }

        private Area GetAssociatedArea()
        {
            return this.associatedArea;
        }

        private void SetAssociatedArea(Area area)
        {
            // The change is raised only when the reference actually differs, so setting the same
            // area again does not mark the object dirty.
            if (this.associatedArea != area)
            {
                this.associatedArea = area;
                this.RaisePropertyChangeAndMarkDirty("AssociatedArea");
            }
        }

        #endregion
    }
}

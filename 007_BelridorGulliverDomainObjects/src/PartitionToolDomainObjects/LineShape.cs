/*
 * Models a two-point partition-wall line in the partition tool. Each line may be owned by a
 * PartitionWall and may end at up to two AreaPointShapes. Whenever either end point shape is set,
 * replaced or deleted, the owning wall's matching AdjacentArea1 or AdjacentArea2 becomes that
 * point's area or null. PropertyChanged subscriptions on the two point shapes are kept in step
 * with the fields, so deleting a point shape clears its slot. Static rules on the type check the
 * shape's container and forbid crossing walls, and moves run through MoveLineShapeCommand.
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

using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
    public class LineShape : Shape, IAssociationObject<LineShape, PartitionWall>
    {
        /// <summary>
        /// Written only by SetAssociatedPartitionWall, the setter handed to the association
        /// framework. It is null when the line belongs to no wall.
        /// </summary>
        private PartitionWall partitionWallAssignedTo;
        /// <summary>
        /// End point shapes whose areas feed the wall's AdjacentArea1 and AdjacentArea2. Each has a
        /// PropertyChanged handler attached while it is set.
        /// </summary>
        private AreaPointShape associatedAreaPointShape1;
        private AreaPointShape associatedAreaPointShape2;
        
        static LineShape()
        {
            // Both rules are registered against the LineShape type when the class is first used,
            // before any instance exists.
            ValidShapeContainerRule.Create(typeof(LineShape), false, I18NStringsDomainObjectsCore.K_1869_INVALID_PARENT_SET);
            PartitionWallsMustNotCrossEachOther.Create(typeof(LineShape), false, I18NStringsDomainObjectsCore.K_1875_PARTITION_WALLS_CANNOT_CROSS);
        }
        
        #region Constructors
        internal LineShape()
        {
            ObjectType = ObjectType.LineShape;
        }

        private LineShape(ProjectDomainObjectBase belridorParent, List<Point> points)
            : base("LineShape", belridorParent, ObjectType.LineShape)
        {
            // Exactly two points are required; a three-point list, for example, throws before any
            // point is added.
            if (points.Count != 2)
                throw new BelridorException(I18NStringsDomainObjectsCore.K_8135_LINESHAPE_SHOULD_EXACTLY_HAVE_2_POINTS);
            foreach (Point point in points)
            {
                this.Points.AddNew(point.X, point.Y);
            }
            int x1 = this.Points[0].X;
            int y1 = this.Points[0].Y;
            int x2 = this.Points[1].X;
            int y2 = this.Points[1].Y;
            // The label goes at the midpoint shifted 12 left and 18 up. For ends (0,0) and
            // (100,40) the midpoint is (50,20) and the text goes to (38,2). Integer division
            // truncates, so (0,0)-(5,5) gives midpoint (2,2).
            this.AddTextShape(new Point(((x2 - x1) / 2) + x1 - 12, ((y2 - y1) / 2) + y1 - 18));
        }
        #endregion

        #region Properties

        public PartitionWall PartitionWallAssignedTo
        {
            get { return this.partitionWallAssignedTo; }
        }
        
        public AreaPointShape AssociatedAreaPointShape1
        {
            get
            {
                return this.associatedAreaPointShape1;
            }
            internal set
            {
                // First detach from the old point shape, because otherwise its later deletion
                // would still null this slot after it stopped being the end. Then attach to the
                // new one and push its area, or null, to the wall.
                StopListeningAssociatedAreaPointShape1();
                this.associatedAreaPointShape1 = value;
                StartListeningAssociatedAreaPointShape1();
                SetAdjacentArea1ForAssociatedPartitionWall();
            }
        }

        public AreaPointShape AssociatedAreaPointShape2
        {
            get
            {
                return this.associatedAreaPointShape2;
            }
            internal set
            {
                // Same sequence as slot 1, but driving the wall's AdjacentArea2.
                StopListeningAssociatedAreaPointShape2();
                this.associatedAreaPointShape2 = value;
                StartListeningAssociatedAreaPointShape2();
                SetAdjacentArea2ForAssociatedPartitionWall();
            }
        }

        #endregion

        private void StartListeningAssociatedAreaPointShape1()
        {
            if (this.associatedAreaPointShape1 != null)
                this.associatedAreaPointShape1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(associatedAreaPointShape1_PropertyChanged);
        }

        private void StartListeningAssociatedAreaPointShape2()
        {
            if (this.associatedAreaPointShape2 != null)
                this.associatedAreaPointShape2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(associatedAreaPointShape2_PropertyChanged);
        }

        private void StopListeningAssociatedAreaPointShape1()
        {
            if (this.associatedAreaPointShape1 != null)
                this.associatedAreaPointShape1.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(associatedAreaPointShape1_PropertyChanged);
        }

        private void StopListeningAssociatedAreaPointShape2()
        {
            if (this.associatedAreaPointShape2 != null)
                this.associatedAreaPointShape2.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(associatedAreaPointShape2_PropertyChanged);
        }

        /// <summary>
        /// Copies the area of end point shape 1 into the wall's AdjacentArea1 through SetProperty,
        /// or null when slot 1 is empty. With no wall assigned it does nothing.
        /// </summary>
        private void SetAdjacentArea1ForAssociatedPartitionWall()
        {
            if (this.partitionWallAssignedTo != null)
            {
                if (this.associatedAreaPointShape1 != null)
                    this.partitionWallAssignedTo.SetProperty("AdjacentArea1", this.associatedAreaPointShape1.AssociatedArea);
                else
                    this.partitionWallAssignedTo.SetProperty("AdjacentArea1", null);
            }
        }

        private void SetAdjacentArea2ForAssociatedPartitionWall()
        {
            if (this.partitionWallAssignedTo != null)
            {
                if (this.associatedAreaPointShape2 != null)
                    this.partitionWallAssignedTo.SetProperty("AdjacentArea2", this.associatedAreaPointShape2.AssociatedArea);
                else
                    this.partitionWallAssignedTo.SetProperty("AdjacentArea2", null);
            }
        }

        /// <summary>
        /// Deleting an end point shape empties this slot through the property setter, which
        /// unsubscribes and clears AdjacentArea1 on the wall.
        /// </summary>
        private void associatedAreaPointShape1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted")
                this.AssociatedAreaPointShape1 = null;
        }

        private void associatedAreaPointShape2_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same as slot 1, clearing AdjacentArea2.
            if (e.PropertyName == "IsDeleted")
                this.AssociatedAreaPointShape2 = null;
        }

        #region Public methods
        internal static LineShape Create(ProjectDomainObjectBase belridorParent, List<Point> points)
        {
            return new LineShape(belridorParent, points);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);

            // Events are off while the wall association is restored, and MarkOld runs last, after
            // the changes made during loading.
            this.SuppressEvent = true;

            // The ID column may be null for a line with no wall. Only a non-null ID is fetched,
            // and a deleted wall is not given this line.
            if (reader.GetUInt32("AssociatedDomainObjectID") != null)
            {
                PartitionWall partitionWall = PartitionWall.Fetch(reader.GetNotNullUInt32("AssociatedDomainObjectID"));
                if (partitionWall != null && !partitionWall.IsDeleted)
                    partitionWall.AssignItemInternal(this);
            }

            this.SuppressEvent = false;

            this.MarkOld();
        }

        protected override void DeleteInternal()
        {
            // Both adjacent areas on the wall are cleared before the base deletion, while the wall
            // is still referenced. The point-shape handlers are removed afterwards, so neither
            // slot reacts to later deletions.
            if (this.PartitionWallAssignedTo != null)
            {
                this.partitionWallAssignedTo.SetProperty("AdjacentArea1", null);
                this.partitionWallAssignedTo.SetProperty("AdjacentArea2", null);
            }

            base.DeleteInternal();
            StopListeningAssociatedAreaPointShape1();
            StopListeningAssociatedAreaPointShape2();
        }

        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // A deleted line writes only the base properties; otherwise the wall ID, or null when
            // there is no wall, is written.
            if (!IsDeleted)
            {
                if (this.partitionWallAssignedTo != null)                
                    writer.Write("AssociatedDomainObjectID", this.PartitionWallAssignedTo.Id);
                else                
                    writer.Write("AssociatedDomainObjectID", (uint?)null);                
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before anything changes, and the two cases
            // hand back the previous value. A non-null value that is not an AreaPointShape fails
            // the cast with InvalidCastException.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "AssociatedAreaPointShape1":
                    oldValue = this.AssociatedAreaPointShape1;
                    if (propertyValue != null)
                        AssociatedAreaPointShape1 = ((AreaPointShape)propertyValue);
                    else 
                        AssociatedAreaPointShape1 = null;
                    return oldValue;
                case "AssociatedAreaPointShape2":
                    oldValue = this.AssociatedAreaPointShape2;
                    if (propertyValue != null)
                        AssociatedAreaPointShape2 = ((AreaPointShape)propertyValue);
                    else
                        AssociatedAreaPointShape2 = null;
                    return oldValue;
                default:
                    // Any other property name is handled by the base class.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        public override bool CloseToPoint(Point p)
        {
            // Within 3 units of the segment, which is squared distance under 9; the int cast does
            // not change that comparison.
            return Math.Sqrt((int)CommonFunctions.SegmentToPointSquareDistance(Points[0].GetShapePointAsPoint(), Points[1].GetShapePointAsPoint(), p)) < 3;
        }

        public override bool ContainsPoint(Point p)
        {
            // A line has no interior, so containment is the same 3-unit proximity test.
            return this.CloseToPoint(p);
        }

        public bool PointLiesOn(Point p)
        {
            // Stricter than CloseToPoint, because the squared distance must be under 1. On
            // (0,0)-(10,0), the point (5,0) gives 0 and lies on the line, while (5,1) gives 1 and
            // does not.
            return Math.Sqrt((int)CommonFunctions.SegmentToPointSquareDistance(this.Points[0].GetShapePointAsPoint(), this.Points[1].GetShapePointAsPoint(), p)) < 1;
        }

        public bool PointLiesOnEnd(Point p)
        {
            // True when p is within 3 units of either end (squared distance under 9); e.g. an
            // offset of (2,2) from an end counts, (3,0) does not.
            if (CommonFunctions.SquareDistance(Points[0].GetShapePointAsPoint(), p) < 9)
                return true;
            if (CommonFunctions.SquareDistance(Points[1].GetShapePointAsPoint(), p) < 9)                
                return true;
            return false;
        }

        public override void MoveBy(int dx, int dy)
        {
            // Each end is moved by its own command. The second end's position is read only after
            // the first command has executed.
            MoveBy(dx, dy, Points[0].GetShapePointAsPoint());
            MoveBy(dx, dy, Points[1].GetShapePointAsPoint());
        }

        /// <summary>
        /// Builds a MoveLineShapeCommand for the end near pointToBeMoved and executes it at once.
        /// </summary>
        public void MoveBy(int dx, int dy, Point pointToBeMoved)
        {            
            ((ICommand)new MoveLineShapeCommand(this, dx, dy, pointToBeMoved)).Execute();            
        }

        public void MoveByDistance(int dx, int dy, Point pointToBeMoved)
        {
            // Only the end within 3 units of pointToBeMoved moves, and Points[0] is checked first.
            // If both ends are that close only Points[0] moves; if neither is, nothing moves.
            if (CommonFunctions.SquareDistance(Points[0].GetShapePointAsPoint(), pointToBeMoved) < 9)
                Points[0].MoveBy(dx, dy);
            else if (CommonFunctions.SquareDistance(Points[1].GetShapePointAsPoint(), pointToBeMoved) < 9)
                Points[1].MoveBy(dx, dy);
        }
        #endregion

        #region IAssociationObject<LineShape, PartitionWall> Members

        void IAssociationObject<LineShape, PartitionWall>.SetAssociationCallback(AssociationCallbackMethods<LineShape, PartitionWall> callbackMethods)
        {
            // The unassign delegate is taken from the wall assigned at this call: its
            // UnassignLineShape, or the framework's null delegate when there is no wall.
            callbackMethods.SetCallbackMethods(this.GetAssociatedPartitionWall, this.SetAssociatedPartitionWall, (this.PartitionWallAssignedTo == null) ? callbackMethods.NullUnassignDelegate : this.PartitionWallAssignedTo.UnassignLineShape);
        }

        private PartitionWall GetAssociatedPartitionWall()
        {
            return this.partitionWallAssignedTo;
        }

        private void SetAssociatedPartitionWall(PartitionWall partitionWall)
        {
            // PartitionWallAssignedTo is raised only on a real change, so assigning the same wall
            // again does not mark the object dirty.
            if (this.partitionWallAssignedTo != partitionWall)
            {
                this.partitionWallAssignedTo = partitionWall;
                this.RaisePropertyChangeAndMarkDirty("PartitionWallAssignedTo");
            }
        }

        #endregion
    }
}

/*
 * Keeps an ordered list of shapes that act as one group, and the first shape, the group owner,
 * drives group-wide work. Most handlers act only when their first parameter is that owner, and
 * then apply a move, rotation, transform, redraw or commit to every member. Operation is the mask
 * of allowed work, and currentRunningOperation marks what is in progress, so a request for an
 * operation that is already running is skipped instead of re-entered. RefreshEngineInternal lines
 * the members up from left to right, starting at the owner's left edge and level with its
 * centroid, and stores a bounding rectangle that is used for moves, bounds queries and tracker
 * drawing. When a removal leaves one member, that member's engine reference is cleared; when none
 * are left, the groupCleared callback tells the creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Grouping
{
    public class GroupingEngine : IGroupingEngine
    {
        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal GroupingEngine(OnGroupCleared groupCleared)
        {
            // Starts empty, and GroupOwnerShape uses First, which throws on an empty list, so a
            // member must be added before any call that uses the owner.
            items = new List<IDrawableShape>();
            // Invoked by RemoveShapeFromGroup when the last member leaves; a null callback is
            // allowed and is then skipped.
            this.groupCleared = groupCleared;
        }
        #endregion
         
        #region Properties

        /// <summary>
        /// Gets the drawable shape which forms a list 
        /// </summary>
        public ReadOnlyCollection<IDrawableShape> Items
        {
            // Returns a read-only wrapper over the live list, so callers see later additions and
            // removals but cannot change membership through it.
            get { return items.AsReadOnly(); }
        }

        /// <summary>
        /// First shape in list will be used as group owner
        /// </summary>
        public IDrawableShape GroupOwnerShape
        {
            // Ownership moves on its own: when the first member is removed, the next one in the
            // list becomes the owner.
            get { return Items.First(); }
        }

        /// <summary>
        /// Determines which operation are allowed to be performed by the owner of this instances.
        /// </summary>
        public GroupingOperation Operation { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Check whether given operation is allowed to be performed or not.
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public bool IsGroupOperation(GroupingOperation operation)
        {
            // An operation is allowed when every bit of it is in Operation, and it is either not
            // marked running or not one of the owner-performable kinds. During a move, Move is
            // running and owner-performable, so IsGroupOperation(Move) is false; Selection is not
            // in that set, so it stays true even while running. A combined value such as Move |
            // Rotation is never owner-performable, so the running state cannot block it.
            return ((this.Operation & operation) == operation) && (((this.currentRunningOperation & operation) != operation) || 
                !operation.CanRunningOpeationBePerformByShape());
        }
        /// <summary>
        /// Member operation. Do not invoke other member operation from within here, do that from Group owner.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="objectOnWhichToPerform"></param>
        /// <returns></returns>
        public object PerformOperation(GroupingOperation operation, params object[] objectOnWhichToPerform)
        {
            object result = null;
            if (((Operation & operation) == operation) &&
                                        ((currentRunningOperation & operation) != operation))
            {
                // The bit is set for the duration of the handler, so a call for the same operation
                // that arrives meanwhile returns null instead of re-entering; a disallowed
                // operation also returns null.
                currentRunningOperation |= operation;
                result = this.PerformOperationInternal(operation, objectOnWhichToPerform);
                currentRunningOperation &= ~operation;
            }
            return result; 
        }

        public void AddShapeInGroup(IDrawableShape shapeToAddInGroup)
        {
            // A shape that is already a member is ignored. After an addition the whole group is
            // laid out again, the owner's rotation is reapplied around its rotation point, and the
            // new member's data takes the owner's rotation angle.
            if(!items.Contains( shapeToAddInGroup))
            {
                items.Add(shapeToAddInGroup);
                RefreshEngineInternal();
                double angle = GroupOwnerShape.GetShapeData().RotationAngle;
                GroupOwnerShape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(angle,
                    GroupOwnerShape.GetShapePointFor(ShapePointTypes.Rotation)));
                shapeToAddInGroup.GetShapeData().RotationAngle = angle;
                GroupOwnerShape.RefreshDrawing();
            }
        }


        public void RemoveShapeFromGroup(IDrawableShape shapeToAddInGroup)
        {
            // The centroid is recorded only when the owner itself leaves, so that the member that
            // becomes owner can be moved onto the old owner's position.
            Point? prevCenter = new Point?();
            if (shapeToAddInGroup.Equals(GroupOwnerShape))
            {
                prevCenter = GroupOwnerShape.GetCentroid();
            }

            if (items.Contains(shapeToAddInGroup))
            {
                items.Remove(shapeToAddInGroup);
            }
            // Skipped when the removed shape's parent item is deleted. With an old owner centroid
            // of (100, 50) and a new owner centroid of (140, 50), the new owner is moved by (-40,
            // 0).
            if (Items.Any() && prevCenter.HasValue && !shapeToAddInGroup.ParentGraphicalItem.IsDeleted)
            {
                Point nextCenter = GroupOwnerShape.GetCentroid();
                GroupOwnerShape.Move(prevCenter.Value.X - nextCenter.X, prevCenter.Value.Y - nextCenter.Y, true);
            }
            // With two or more members left, the group is laid out again and redrawn unless the
            // removed shape was deleted. With exactly one left, that member's engine reference is
            // cleared but it stays in the list. With none left, groupCleared reports the empty
            // engine.
            if (Items.Count > 1)
            {
                RefreshEngineInternal();
                if (!shapeToAddInGroup.ParentGraphicalItem.IsDeleted)
                {
                    GroupOwnerShape.RefreshDrawing();
                }
            }
            else if (Items.Count == 1)
            {
                Items[0].SetGroupingEngine(null);
            }
            else if (groupCleared != null)
            {
                groupCleared(this);
            }
        }
        /// <summary>
        /// Searches for the operation and performs it if found
        /// </summary>
        /// <param name="operation">Operation to perform</param>
        /// <param name="objectOnWhichToPerform">Parameters to perform operation</param>
        /// <returns>Returns the result of operation</returns>
        private object PerformOperationInternal(GroupingOperation operation, params object[] objectOnWhichToPerform)
        {
            // Flags are tested in a fixed order and only the first match runs, so Move | Rotation
            // performs only the move. CalculateCentroid, CalculateBounds, CommitShape and
            // CalculateGroupedCenter are the only branches that give a result; the rest return
            // null.
            object result = null;
            if ((operation & GroupingOperation.DrawTracker) == GroupingOperation.DrawTracker)
            {
                HandleDrawTrackerOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.Move) == GroupingOperation.Move)
            {
                HandleMoveOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.Selection) == GroupingOperation.Selection)
            {
                HandleSelectionOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.Recreate) == GroupingOperation.Recreate)
            {
                HandleRecreateOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.RefreshDrawing) == GroupingOperation.RefreshDrawing)
            {
               HandleRefreshDrawing(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.CalculateCentroid) == GroupingOperation.CalculateCentroid)
            {
                // The group's centroid is taken from the owner alone.
                result = GroupOwnerShape.GetCentroid();
            }
            else if ((operation & GroupingOperation.CalculateBounds) == GroupingOperation.CalculateBounds)
            {
                // Returns the rectangle last built by RefreshEngineInternal and since shifted by
                // moves; it is not recomputed here.
                result = groupBoundaryRectange.GetBounds();
            }
            else if ((operation & GroupingOperation.Transform) == GroupingOperation.Transform)
            {
                HandleTransformOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.CommitShape) == GroupingOperation.CommitShape)
            {
                result = HandleCommitShapeOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.Rotation) == GroupingOperation.Rotation)
            {
                HandleRotationOperation(objectOnWhichToPerform);
            }
            else if ((operation & GroupingOperation.CalculateGroupedCenter) == GroupingOperation.CalculateGroupedCenter)
            {
                result = HandleCalculateGroupedCenterOperation(objectOnWhichToPerform);
            }
            return result;
        }
 
        private Point HandleCalculateGroupedCenterOperation(params object[] objectOnWhichToPerform)
        {
            // The first parameter must be a ShapePointTypes value, and the point is read from the
            // owner only.
            return GroupOwnerShape.GetShapePointFor((ShapePointTypes)objectOnWhichToPerform[0]);
        }

        private void HandleRotationOperation(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();

            // Only a request made through the owner rotates anything. The owner applies the angle
            // from the second parameter, which must be a double, and the owner's resulting
            // RotationAngle is then copied into every other member's data without transforming
            // those members.
            if (paramList[0].Equals(GroupOwnerShape))
            {
                GroupOwnerShape.ApplyRotation((double)paramList[1]);
                var angle = GroupOwnerShape.GetShapeData().RotationAngle;
                foreach (var item in Items)
                {
                    if (!item.Equals(GroupOwnerShape))
                    {
                        item.GetShapeData().RotationAngle = angle;
                    }
                }
            }
        }

        private bool HandleCommitShapeOperation(params object[] objectOnWhichToPerform)
        {
            // Starts as true, so a request that is not made through the owner, or that has
            // unparsable flags, reports success.
            bool result = true;
            List<object> paramList = objectOnWhichToPerform.ToList();

            if (paramList[0].Equals(GroupOwnerShape))
            {
                bool gripVisibility;
                bool foregroundVisibility;

                // Both flags are parsed from their text, so a bool or a string such as "True"
                // works; anything else skips the commit entirely.
                if (bool.TryParse(paramList[1].ToString(), out gripVisibility))
                {
                    if (bool.TryParse(paramList[2].ToString(), out foregroundVisibility))
                    {
                        foreach (IDrawableShape item in Items)
                        {
                            // Each member's Commit overwrites result, so the value returned is the
                            // last member's outcome.
                            result = item.Commit(gripVisibility, foregroundVisibility);
                        }
                    }
                }
            }
            return result;
        }

        private void HandleTransformOperation(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();

            if (paramList[0].Equals(GroupOwnerShape))
            {
                // A second parameter that is not a Transform gives null. Only members of type
                // CompositeShape receive the transform; other members are left as they are.
                Transform transform = paramList[1] as Transform;
                foreach (CompositeShape item in Items.OfType<CompositeShape>())
                {
                    item.ApplyTransform(transform);
                }
            }
        }

        private void HandleRefreshDrawing(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();
            if (paramList[0].Equals(GroupOwnerShape))
            {
                // While a move is running, the layout is skipped and only the redraw happens,
                // because RefreshEngineInternal would move every member again.
                if ((currentRunningOperation & GroupingOperation.Move) != GroupingOperation.Move)
                {
                    RefreshEngineInternal();
                }
                foreach (IDrawableShape item in Items)
                {
                    item.RefreshDrawing();
                }
            }
        }

        private void HandleRecreateOperation(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();
            if (paramList[0].Equals(GroupOwnerShape))
            {
                // ToList takes a snapshot of the members before any shape is recreated.
                foreach (var item in Items.OfType<CompositeShape>().ToList())
                {
                    item.ReCreateShape();
                }
                // The owner is used only when members remain, since GroupOwnerShape throws on an
                // empty list; the layout is then rebuilt and the owner's rotation reapplied around
                // its rotation point.
                if (Items.Any())
                {
                    RefreshEngineInternal();
                    GroupOwnerShape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(
                        GroupOwnerShape.GetShapeData().RotationAngle, GroupOwnerShape.GetShapePointFor(ShapePointTypes.Rotation)));
                    GroupOwnerShape.RefreshDrawing();
                }
            }
        }

        private void HandleSelectionOperation(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();
            // Unlike the other handlers, selection does not check for the owner. The first
            // parameter is an optional DrawingCanvas, and the second is the new selected state,
            // parsed from its text; if it cannot be parsed, nothing changes.
            bool isSelected = false;
            if (bool.TryParse(paramList[1].ToString(), out isSelected))
            {
                foreach (IDrawableShape item in Items)
                {
                    bool wasSelected = item.IsSelected;
                    item.IsSelected = isSelected;
                    // RefreshDrawing is marked as running around each member's redraw, so a
                    // RefreshDrawing request that reaches PerformOperation in the meantime is
                    // skipped.
                    currentRunningOperation |= GroupingOperation.RefreshDrawing;
                    item.RefreshDrawing();
                    currentRunningOperation &= ~GroupingOperation.RefreshDrawing;
                    if (paramList[0] != null)
                    {
                        DrawingCanvas canvas = (DrawingCanvas)paramList[0];
                        // The canvas is told only about real changes: a member that becomes
                        // selected is added with SelectShapes, one that becomes unselected is
                        // removed, and an unchanged member leaves the canvas alone.
                        if (!wasSelected && isSelected)
                        {
                            canvas.SelectShapes(new List<IDrawableShape> { item }, true);
                        }
                        else if(wasSelected && !isSelected)
                        {
                            canvas.RemoveSelection(new IDrawableShape[] { item });
                        }
                    }
                }
            }
        }

        private void HandleMoveOperation(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();
            if (paramList[0].Equals(GroupOwnerShape))
            {
                // Parameters are dx, dy and a flag that is passed on unchanged, boxed as double,
                // double and bool, or the casts throw. The boundary rectangle moves first, then
                // each member, and then the owner's rotation transform is rebuilt around its new
                // rotation point.
                groupBoundaryRectange.Move((double)paramList[1], (double)paramList[2], (bool)paramList[3]);
                foreach (IDrawableShape item in Items)
                {
                    item.Move((double)paramList[1], (double)paramList[2], (bool)paramList[3]);
                }
                GroupOwnerShape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(
                    GroupOwnerShape.GetShapeData().RotationAngle, GroupOwnerShape.GetShapePointFor(ShapePointTypes.Rotation)));
            }
        }

        private void HandleDrawTrackerOperation(params object[] objectOnWhichToPerform)
        {
            List<object> paramList = objectOnWhichToPerform.ToList();
            if (paramList[0].Equals(GroupOwnerShape))
            {
                DrawingContext dc = paramList[1] as DrawingContext;

                // One pen, sized from the group rectangle's line width, serves every tracker, and
                // its brush is reset before each draw into the DrawingContext passed as the second
                // parameter.
                Pen pen = Singleton<DrawingCommonData>.Instance.GetSelectionTrackerPen(groupBoundaryRectange.LineWidth);
                foreach (Tracker tracker in groupBoundaryRectange.TrackerRectangles)
                {
                    Geometry trackerGeometry = tracker.TrackerGeometry;
                    pen.Brush = tracker.BorderBrush;
                    // A tracker without geometry is skipped.
                    if (null != trackerGeometry)
                    {
                        dc.DrawGeometry(tracker.FillBrush, pen, trackerGeometry);
                    }
                }
            }
        }

        private void RefreshEngineInternal()
        {
            // The bounds start inverted, with Top and Left at MaxValue and Bottom and Right at
            // MinValue, so the first member's edges replace them.
            RectangleData bounds = new RectangleData
            {
                Top = double.MaxValue,
                Bottom = double.MinValue,
                Left = double.MaxValue,
                Right = double.MinValue
            };
            // CalculateBounds stays marked for the whole layout, so a bounds request that reaches
            // PerformOperation meanwhile is skipped.
            currentRunningOperation |= GroupingOperation.CalculateBounds;
            RectangleData parentBounds = GroupOwnerShape.GetBounds();

            Point parentCenter = GroupOwnerShape.GetCentroid();
            // Members are packed from left to right. Take owner bounds Left 10 and Right 40 with a
            // centroid Y of 50: the owner moves by (0, 0), and the cursor advances to 40. A
            // 20-wide member with a centroid Y of 70 then moves so that its left edge is 40 and
            // its centroid Y is 50, and the next member starts at 60.
            double lastLeft = parentBounds.Left;

            foreach (var item in Items)
            {
                RectangleData r = item.GetBounds();
                currentRunningOperation |= GroupingOperation.CalculateCentroid;
                Point center = item.GetCentroid();
                currentRunningOperation &= ~GroupingOperation.CalculateCentroid;

                // Move is marked while each member shifts, so a Move request that reaches
                // PerformOperation meanwhile is skipped.
                currentRunningOperation |= GroupingOperation.Move;
                item.Move(lastLeft - r.Left, parentCenter.Y - center.Y, false);
                currentRunningOperation &= ~GroupingOperation.Move;
                lastLeft += (r.Right - r.Left);

                // Bounds are read again after the move, so the group rectangle is built from the
                // final positions.
                r = item.GetBounds();
                if (r.Bottom > bounds.Bottom)
                {
                    bounds.Bottom = r.Bottom;
                }
                if (r.Top < bounds.Top)
                {
                    bounds.Top = r.Top;
                }
                if (r.Left < bounds.Left)
                {
                    bounds.Left = r.Left;
                }
                if (r.Right > bounds.Right)
                {
                    bounds.Right = r.Right;
                }

            }
            currentRunningOperation &= ~GroupingOperation.CalculateBounds;

            // Update the bounds
            groupBoundaryRectange.Left = bounds.Left;
            // This rectangle is what CalculateBounds returns, what HandleMoveOperation shifts and
            // what the tracker is drawn from.
            groupBoundaryRectange.Right = bounds.Right;
            groupBoundaryRectange.Top = bounds.Top;
            groupBoundaryRectange.Bottom = bounds.Bottom;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Group id used for objects that do not belong to any group.
        /// </summary>
        public const int DefaultGroupIdForNonGroupedObjects = -1;
        /// <summary>
        /// List of items. This will be elements of the shape when grouping.
        /// </summary>
        private List<IDrawableShape> items;
        /// <summary>
        /// Represents which grouping operations are currently performed
        /// </summary>
        protected GroupingOperation currentRunningOperation;
        /// <summary>
        /// Used as a bounding rectangle for group drawings.
        /// </summary>
        Rectangle groupBoundaryRectange = new Rectangle();
        private OnGroupCleared groupCleared;
        #endregion
    }
}
